// Stand-in for the outside PDF engine PDFTools.PDFStructure.Stamper, which can't be had. It keeps
// only the members StampApp calls and hands the PDF work to PDFsharp (open, draw, save) and to
// PDFium through Docnet.Core (page to pixels). The stamp itself is drawn by StampPicture.
// Not done here: the licence (every key is refused), PDF passwords beyond what PDFsharp opens,
// blend modes (PDFsharp can't set them on an image, so the stamp is always drawn Normal), rotated
// pages and page boxes that do not start at 0 0, and vector output (the stamp is a picture).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Docnet.Core;
using Docnet.Core.Models;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Annotations;
using PdfSharp.Pdf.IO;

namespace PDFTools.PDFStructure
{
    public enum Erresult { ERR_OK = 0, ERR_LICENSE, ERR_NO_LICENSE_KEY, ERR_FILE, ERR_NOT_PDF, ERR_NO_DOC, ERR_PAGE, ERR_WRITE, ERR_STAMP }

    public enum CanvasOrigin { CO_LEFT_BOTTOM, CO_LEFT_TOP }

    [Flags]
    public enum PictureOpt { PO_BGCOLOR = 1, PO_ALPHA = 2 }

    public class Stamper
    {
        byte[] doc;                 // the open document as PDF bytes, null when none is open
        int pageCount;
        int licenseError = (int)Erresult.ERR_NO_LICENSE_KEY;
        int dpi = 72;
        bool transparent;
        CanvasOrigin origin = CanvasOrigin.CO_LEFT_BOTTOM;
        int canvasWidth, canvasHeight;
        RectangleF boundary = RectangleF.Empty;
        string userFontFolder;
        Dictionary<string, string> userFonts;
        readonly Dictionary<string, PrivateFontCollection> fileFonts = new Dictionary<string, PrivateFontCollection>();
        readonly HashSet<string> addedFiles = new HashSet<string>();     // handed to fontconfig
        // the thread that draws the windows, where the font map is changed (none on the command line)
        readonly SynchronizationContext windows = SynchronizationContext.Current;
        Dictionary<string, string> fontFiles;
        HashSet<string> installed;
        string[] fontsList = new string[0];
        // Buffers handed back by FreePictBufEx are kept for reuse, because a Bitmap built over a
        // buffer may still be painted after the buffer was handed back.
        static readonly Dictionary<IntPtr, int> bufferSizes = new Dictionary<IntPtr, int>();
        static readonly List<IntPtr> spareBuffers = new List<IntPtr>();

        // Licence //
        /// <summary>
        /// The engine's licence check. The stand-in has no licence server, so it refuses every key.
        /// </summary>
        public int Initialize(string key)
        {
            licenseError = (int)(string.IsNullOrEmpty(key) ? Erresult.ERR_NO_LICENSE_KEY : Erresult.ERR_LICENSE);
            return licenseError;
        }

        public int GetLicenseError()
        {
            return licenseError;
        }

        public void Uninitialize()
        {
            CloseDoc();
        }

        // Documents //
        public int OpenNewDoc(int width, int height, int flag)
        {
            using (PdfDocument pdf = new PdfDocument()) {
                PdfPage page = pdf.AddPage();
                page.Width = XUnit.FromPoint(width);
                page.Height = XUnit.FromPoint(height);
                Keep(pdf);
            }
            return (int)Erresult.ERR_OK;
        }

        public int OpenDoc(string path, string password)
        {
            if (!File.Exists(path)) return (int)Erresult.ERR_FILE;
            try {
                byte[] bytes = File.ReadAllBytes(path);
                using (PdfDocument pdf = Open(bytes, password)) pageCount = pdf.PageCount;
                doc = bytes;
                return (int)Erresult.ERR_OK;
            } catch (Exception) {
                return (int)Erresult.ERR_NOT_PDF;
            }
        }

        public int PageCount()
        {
            return doc == null ? 0 : pageCount;
        }

        public int SavePDF(string path)
        {
            if (doc == null) return (int)Erresult.ERR_NO_DOC;
            try {
                File.WriteAllBytes(path, doc);
                return (int)Erresult.ERR_OK;
            } catch (Exception) {
                return (int)Erresult.ERR_WRITE;
            }
        }

        /// <summary>
        /// The canvas belongs to the document: closing it sets the origin and size back.
        /// </summary>
        public void CloseDoc()
        {
            doc = null;
            pageCount = 0;
            origin = CanvasOrigin.CO_LEFT_BOTTOM;
            canvasWidth = canvasHeight = 0;
        }

        static PdfDocument Open(byte[] bytes, string password)
        {
            return PdfReader.Open(new MemoryStream(bytes), password ?? "", PdfDocumentOpenMode.Modify);
        }

        void Keep(PdfDocument pdf)
        {
            pageCount = pdf.PageCount;
            MemoryStream ms = new MemoryStream();
            pdf.Save(ms, false);
            doc = ms.ToArray();
        }

        // Stamping //
        public void ResetStamp()
        {
            ClearStampBoundary();
        }

        public void ClearStampBoundary()
        {
            boundary = RectangleF.Empty;
        }

        /// <summary>
        /// The box of what was painted since the boundary was cleared, in points, x and y relative
        /// to the stamp's position.
        /// </summary>
        public void GetStampBoundary(ref float x, ref float y, ref float width, ref float height)
        {
            x = boundary.X;
            y = boundary.Y;
            width = boundary.Width;
            height = boundary.Height;
        }

        public void SetCanvasOrigin(CanvasOrigin origin)
        {
            this.origin = origin;
        }

        /// <summary>
        /// The canvas lies on the page's lower-left corner; 0 x 0 makes it the page.
        /// </summary>
        public void SetCanvasSize(int width, int height)
        {
            canvasWidth = width;
            canvasHeight = height;
        }

        /// <summary>
        /// Paints the stamp that a pdfstamp document describes onto the open document.
        /// </summary>
        public int PaintStampData(string xml)
        {
            if (doc == null) return (int)Erresult.ERR_NO_DOC;
            StampPicture pict;
            try {
                pict = StampPicture.Create(xml, Family);
            } catch (Exception) {
                return (int)Erresult.ERR_STAMP;
            }
            if (pict == null) return (int)Erresult.ERR_OK;     // nothing visible

            using (pict)
            using (PdfDocument pdf = Open(doc, "")) {
                List<int> pages = pict.Pages(pdf.PageCount);
                if (pages.Count == 0) return (int)Erresult.ERR_PAGE;
                MemoryStream png = new MemoryStream();
                pict.Bitmap.Save(png, ImageFormat.Png);
                png.Position = 0;
                XImage image = XImage.FromStream(png);
                RectangleF box = pict.Box;
                foreach (int n in pages) {
                    PdfPage page = pdf.Pages[n - 1];
                    float pageHeight = (float)page.Height.Point;
                    float left = pict.PosX + box.X;
                    float bottom = pict.PosY + box.Y;
                    if (origin == CanvasOrigin.CO_LEFT_TOP) {
                        // pos is the stamp's top-left corner, measured down from the canvas's top
                        float canvasTop = canvasHeight > 0 ? canvasHeight : pageHeight;
                        bottom = canvasTop - pict.PosY - box.Height;
                    }
                    XGraphicsPdfPageOptions where = pict.Layer == "background" ?
                        XGraphicsPdfPageOptions.Prepend : XGraphicsPdfPageOptions.Append;
                    using (XGraphics gfx = XGraphics.FromPdfPage(page, where)) {
                        gfx.DrawImage(image, left, pageHeight - bottom - box.Height, box.Width, box.Height);
                    }
                    if (pict.Layer != "foreground" && pict.Layer != "background") {
                        Annotate(pdf, page, pict, new XRect(left, bottom, box.Width, box.Height));
                    }
                }
                Keep(pdf);
            }
            boundary = boundary.IsEmpty ? pict.Box : RectangleF.Union(boundary, pict.Box);
            return (int)Erresult.ERR_OK;
        }

        /// <summary>
        /// A rubber-stamp annotation over the stamp's box. Its appearance is empty, so viewers show
        /// the stamp drawn on the page instead of an icon of their own.
        /// </summary>
        static void Annotate(PdfDocument pdf, PdfPage page, StampPicture pict, XRect rect)
        {
            PdfRubberStampAnnotation annot = new PdfRubberStampAnnotation();
            annot.Rectangle = new PdfRectangle(rect);
            annot.Title = pict.Author;
            annot.Subject = pict.Title;
            annot.Flags = pict.Lock ? PdfAnnotationFlags.Print | PdfAnnotationFlags.Locked : PdfAnnotationFlags.Print;
            annot.Elements.SetDateTime("/CreationDate", StampDate(pict.Creation));
            annot.Elements.SetDateTime("/M", StampDate(pict.Mod));

            PdfDictionary form = new PdfDictionary(pdf);
            form.Elements.SetName("/Type", "/XObject");
            form.Elements.SetName("/Subtype", "/Form");
            form.Elements["/BBox"] = new PdfRectangle(new XRect(0, 0, rect.Width, rect.Height));
            form.CreateStream(new byte[0]);
            pdf.Internals.AddObject(form);
            PdfDictionary appearance = new PdfDictionary(pdf);
            appearance.Elements["/N"] = form.Reference;
            annot.Elements["/AP"] = appearance;
            page.Annotations.Add(annot);
        }

        // "/" means the time of stamping
        static DateTime StampDate(string s)
        {
            DateTime d;
            if (s != null && s != "/" && DateTime.TryParse(s, out d)) return d;
            return DateTime.Now;
        }

        // Pictures //
        public void SetPictureResolution(int dpi)
        {
            this.dpi = dpi > 0 ? dpi : 72;
        }

        public void SetPictureTransparent(bool transparent)
        {
            this.transparent = transparent;
        }

        /// <summary>
        /// PO_ALPHA with 1 gives pictures a transparent background, with 0 a white one.
        /// </summary>
        public void SetPicture(PictureOpt option, int value)
        {
            if ((option & PictureOpt.PO_ALPHA) != 0) transparent = value != 0;
        }

        // PDFium's pixels, 4 bytes B G R A a pixel, with a transparent background
        byte[] RenderPage(int page, out int width, out int height)
        {
            if (doc == null) throw new InvalidOperationException("no document");
            using (var reader = DocLib.Instance.GetDocReader(doc, new PageDimensions(dpi / 72.0)))
            using (var pageReader = reader.GetPageReader(page - 1)) {
                width = pageReader.GetPageWidth();
                height = pageReader.GetPageHeight();
                return pageReader.GetImage();
            }
        }

        /// <summary>
        /// Renders the page into an unmanaged buffer: format 5 gives 32-bit ARGB on a transparent
        /// background, any other 24-bit RGB on white. Free it with FreePictBufEx.
        /// </summary>
        public int CreatePictBufPageEx(int page, uint format, uint flag, out IntPtr data,
                                       out int width, out int height, out int stride, out int w)
        {
            data = IntPtr.Zero;
            width = height = stride = w = 0;
            byte[] pixels;
            try {
                pixels = RenderPage(page, out width, out height);
            } catch (Exception) {
                return (int)(doc == null ? Erresult.ERR_NO_DOC : Erresult.ERR_PAGE);
            }
            bool alpha = format == 5;
            // Mono's libgdiplus reads a 24-bit Bitmap built over a buffer as 4 bytes a pixel
            int size = alpha || Type.GetType("Mono.Runtime") != null ? 4 : 3;
            stride = (width * size + 3) / 4 * 4;
            byte[] buffer = alpha ? pixels : new byte[stride * height];
            if (!alpha) {
                for (int y = 0; y < height; y++) {
                    for (int x = 0; x < width; x++) {
                        int s = (y * width + x) * 4;
                        int a = pixels[s + 3];
                        for (int c = 0; c < size; c++) {
                            buffer[y * stride + x * size + c] = (byte)(c == 3 ? 255 : (pixels[s + c] * a + 255 * (255 - a)) / 255);
                        }
                    }
                }
            }
            data = Alloc(buffer.Length);
            Marshal.Copy(buffer, 0, data, buffer.Length);
            w = width;
            return (int)Erresult.ERR_OK;
        }

        public void FreePictBufEx(IntPtr data)
        {
            if (data == IntPtr.Zero) return;
            lock (spareBuffers) {
                if (!bufferSizes.ContainsKey(data) || spareBuffers.Contains(data)) return;
                spareBuffers.Add(data);
                if (spareBuffers.Count > 8) {
                    Marshal.FreeHGlobal(spareBuffers[0]);
                    bufferSizes.Remove(spareBuffers[0]);
                    spareBuffers.RemoveAt(0);
                }
            }
        }

        static IntPtr Alloc(int size)
        {
            lock (spareBuffers) {
                foreach (IntPtr p in spareBuffers) {
                    if (bufferSizes[p] >= size) {
                        spareBuffers.Remove(p);
                        return p;
                    }
                }
                IntPtr data = Marshal.AllocHGlobal(size);
                bufferSizes[data] = size;
                return data;
            }
        }

        // The page as a Bitmap, on white unless the background is set transparent
        Bitmap PageBitmap(int page, bool canBeTransparent)
        {
            int width, height;
            byte[] pixels = RenderPage(page, out width, out height);
            Bitmap bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            BitmapData bits = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < height; y++) {
                Marshal.Copy(pixels, y * width * 4, bits.Scan0 + y * bits.Stride, width * 4);
            }
            bmp.UnlockBits(bits);
            bmp.SetResolution(dpi, dpi);
            if (transparent && canBeTransparent) return bmp;
            Bitmap white = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            white.SetResolution(dpi, dpi);
            using (Graphics g = Graphics.FromImage(white)) {
                g.Clear(System.Drawing.Color.White);
                g.DrawImage(bmp, 0, 0, width, height);
            }
            bmp.Dispose();
            return white;
        }

        /// <summary>
        /// Writes the page as PNG, JPEG, TIFF or BMP, chosen by the file's extension (PNG for any
        /// other).
        /// </summary>
        public int CreatePict(int page, string file)
        {
            string ext = Path.GetExtension(file).ToLower();
            ImageFormat format = ImageFormat.Png;
            if (ext == ".jpg" || ext == ".jpeg") format = ImageFormat.Jpeg;
            else if (ext == ".tif" || ext == ".tiff") format = ImageFormat.Tiff;
            else if (ext == ".bmp") format = ImageFormat.Bmp;
            try {
                using (Bitmap bmp = PageBitmap(page, format == ImageFormat.Png || format == ImageFormat.Tiff)) {
                    bmp.Save(file, format);
                }
                return (int)Erresult.ERR_OK;
            } catch (Exception) {
                return (int)(doc == null ? Erresult.ERR_NO_DOC : Erresult.ERR_WRITE);
            }
        }

        /// <summary>
        /// Writes an SVG of the page's size that shows the rendered page.
        /// </summary>
        public int PageToSvg(int page, string file)
        {
            try {
                using (Bitmap bmp = PageBitmap(page, true)) {
                    MemoryStream png = new MemoryStream();
                    bmp.Save(png, ImageFormat.Png);
                    double w, h;
                    using (PdfDocument pdf = Open(doc, "")) {
                        w = pdf.Pages[page - 1].Width.Point;
                        h = pdf.Pages[page - 1].Height.Point;
                    }
                    File.WriteAllText(file, string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" +
                        "<svg xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" " +
                        "width=\"{0}pt\" height=\"{1}pt\" viewBox=\"0 0 {0} {1}\">\n" +
                        "<image x=\"0\" y=\"0\" width=\"{0}\" height=\"{1}\" xlink:href=\"data:image/png;base64,{2}\"/>\n</svg>\n",
                        w, h, Convert.ToBase64String(png.ToArray())));
                }
                return (int)Erresult.ERR_OK;
            } catch (Exception) {
                return (int)(doc == null ? Erresult.ERR_NO_DOC : Erresult.ERR_WRITE);
            }
        }

        // Fonts //
        public void UserFontFolder(string folder)
        {
            userFontFolder = folder;
            userFonts = null;
            fontFiles = null;
        }

        // The families of the additional font folder, each with the file of its regular face
        Dictionary<string, string> UserFonts()
        {
            if (userFonts == null) userFonts = FamilyFiles(FontFilesIn(userFontFolder, SearchOption.TopDirectoryOnly));
            return userFonts;
        }

        static IEnumerable<string> FontFilesIn(string folder, SearchOption option)
        {
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) return new string[0];
            return Directory.EnumerateFiles(folder, "*.*", option).Where(f =>
                new[] { ".ttf", ".otf", ".ttc" }.Contains(Path.GetExtension(f).ToLower()));
        }

        /// <summary>
        /// Each family of the files with the file of its face nearest to regular (weight 400,
        /// normal width, upright); among equal faces the first file.
        /// </summary>
        Dictionary<string, string> FamilyFiles(IEnumerable<string> files)
        {
            Dictionary<string, string> found = new Dictionary<string, string>();
            Dictionary<string, int> distance = new Dictionary<string, int>();
            foreach (string file in files) {
                FontFamily f = FileFamily(file);
                if (f == null) continue;
                int d = FaceDistance(file);
                int best;
                if (distance.TryGetValue(f.Name, out best) && best <= d) continue;
                found[f.Name] = file;
                distance[f.Name] = d;
            }
            return found;
        }

        /// <summary>
        /// How far the file's (first) face is from regular, read from its OS/2 table: the weight's
        /// distance from 400, 100 a step of width from normal (5), 1000 for italic.
        /// </summary>
        static int FaceDistance(string file)
        {
            try {
                using (BinaryReader r = new BinaryReader(File.OpenRead(file))) {
                    Func<int, int> u16 = at => { r.BaseStream.Position = at; return r.ReadByte() << 8 | r.ReadByte(); };
                    Func<int, int> u32 = at => u16(at) << 16 | u16(at + 2);
                    int font = u32(0) == 0x74746366 ? u32(12) : 0;      // 'ttcf': the first font
                    for (int i = 0, n = u16(font + 4); i < n; i++) {
                        int record = font + 12 + 16 * i;
                        if (u32(record) != 0x4F532F32) continue;        // 'OS/2'
                        int os2 = u32(record + 8);
                        return Math.Abs(u16(os2 + 4) - 400) + 100 * Math.Abs(u16(os2 + 6) - 5) + 1000 * (u16(os2 + 62) & 1);
                    }
                }
            } catch (Exception) {
            }
            return int.MaxValue - 1;
        }

        /// <summary>
        /// The family of a font file as a PrivateFontCollection reads it, null when it is none.
        /// </summary>
        FontFamily FileFamily(string file)
        {
            PrivateFontCollection pfc;
            if (!fileFonts.TryGetValue(file, out pfc)) {
                pfc = new PrivateFontCollection();
                try { pfc.AddFontFile(file); } catch (Exception) { }
                fileFonts[file] = pfc;
            }
            return pfc.Families.FirstOrDefault();
        }

        [DllImport("libfontconfig.so.1")]
        static extern int FcConfigAppFontAddFile(IntPtr config, string file);

        [DllImport("libpangoft2-1.0.so.0")]
        static extern void pango_fc_font_map_config_changed(IntPtr fontMap);

        /// <summary>
        /// The family to draw a font file's texts with. Mono's libgdiplus draws a family of a
        /// PrivateFontCollection as specks, so there the file is handed to fontconfig, the font
        /// map of the installed fonts (the third member of libgdiplus's collection) is told so,
        /// and the family is taken by name as an installed one. The font map is changed on the
        /// windows' thread: changed under a window's text drawing, pango crashes.
        /// </summary>
        FontFamily DrawingFamily(string file)
        {
            FontFamily f = FileFamily(file);
            if (f == null || Type.GetType("Mono.Runtime") == null) return f;
            if (addedFiles.Add(file)) {
                SendOrPostCallback add = _ => {
                    if (FcConfigAppFontAddFile(IntPtr.Zero, file) == 0) return;
                    using (InstalledFontCollection fonts = new InstalledFontCollection()) {
                        IntPtr native = (IntPtr)typeof(FontCollection).GetField("_nativeFontCollection",
                            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(fonts);
                        pango_fc_font_map_config_changed(Marshal.ReadIntPtr(native, 2 * IntPtr.Size));
                    }
                };
                if (windows != null) windows.Send(add, null);
                else add(null);
            }
            return new FontFamily(f.Name);
        }

        // names of the installed families; a FontFamily is not made for an unknown name, since
        // libgdiplus keeps the name's stand-in family even once a file of that family is added
        HashSet<string> Installed()
        {
            if (installed == null) {
                using (InstalledFontCollection fonts = new InstalledFontCollection()) {
                    installed = new HashSet<string>(fonts.Families.Select(f => f.Name));
                }
            }
            return installed;
        }

        /// <summary>
        /// Builds the list of the font families of the system and of the additional font folder.
        /// </summary>
        public int CreateFontsList()
        {
            SortedSet<string> names = new SortedSet<string>(Installed());
            names.UnionWith(UserFonts().Keys);
            fontsList = names.ToArray();
            return fontsList.Length;
        }

        public int GetFontsList(out string[] names)
        {
            names = (string[])fontsList.Clone();
            return names.Length;
        }

        /// <summary>
        /// The file of a family's regular face, searched in the additional font folder and then in
        /// the system's font folders; "" where none is known.
        /// </summary>
        public string GetFontFile(string fontName)
        {
            if (fontFiles == null) {
                string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                var files = FontFilesIn(userFontFolder, SearchOption.TopDirectoryOnly);
                foreach (string dir in new[] { Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
                                               "/usr/share/fonts", "/usr/local/share/fonts",
                                               Path.Combine(home, ".fonts"), Path.Combine(home, ".local/share/fonts") }) {
                    files = files.Concat(FontFilesIn(dir, SearchOption.AllDirectories));
                }
                fontFiles = FamilyFiles(files);
            }
            string path;
            return fontName != null && fontFiles.TryGetValue(fontName, out path) ? path : "";
        }

        /// <summary>
        /// The family to draw with: the named one when the additional folder or the system has
        /// it, else the font file's, else a default one.
        /// </summary>
        FontFamily Family(string name, string file)
        {
            string path;
            if (name != null && UserFonts().TryGetValue(name, out path)) file = path;
            else if (name != null && Installed().Contains(name)) return new FontFamily(name);
            FontFamily f = !string.IsNullOrEmpty(file) && File.Exists(file) ? DrawingFamily(file) : null;
            if (f != null) return f;
            foreach (string n in new[] { "IPAGothic", "IPAexGothic", "Noto Sans CJK JP" }) {
                if (Installed().Contains(n)) return new FontFamily(n);
            }
            return FontFamily.GenericSansSerif;
        }
    }
}
