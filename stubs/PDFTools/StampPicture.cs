// Stand-in for the outside PDF engine: draws the stamp that a pdfstamp document describes into a
// Bitmap, with a simple layout of its own (see README.md). Stamper places the Bitmap on the page.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace PDFTools.PDFStructure
{
    /// <summary>
    /// Reads the first config and stamp elements and draws the stamp. Local coordinates are points
    /// with y up; (0, 0) is the stamp's position, the lower-left corner of the block of texts.
    /// Vertical texts stand side by side from right to left, horizontal ones one under another
    /// (the first visible text decides); each character has a cell of font size x scale, cspace
    /// points apart, and expand adds the margins (left, right, top, bottom) around a text. The
    /// ellipse border is the block itself, the circle and rectangle are centred on it.
    /// </summary>
    internal sealed class StampPicture : IDisposable
    {
        const float K = 3f;                 // bitmap pixels per point
        static readonly char[] delim = { ' ', ',', ';' };

        public float PosX, PosY;
        public RectangleF Box;              // what is painted, relative to pos, scaled
        public Bitmap Bitmap;
        public string Layer = "", Author = "", Title = "", Creation = "/", Mod = "/";
        public bool Lock = true;
        string page = "";
        Color common = Cmyk(0.188f, 0.886f, 0.824f, 0.051f);
        RectangleF bounds;                  // what is drawn, unscaled

        class Text
        {
            public string[] chars;
            public bool vertical;
            public FontFamily family;
            public float size, sx, sy, cspace;
            public float[] expand;
            public Color color;
            public int bolden;
            public RectangleF box;
        }

        /// <summary>
        /// Null when the document shows nothing.
        /// </summary>
        public static StampPicture Create(string xml, Func<string, string, FontFamily> family)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            XmlElement stamp = Children(doc.DocumentElement, "stamp").FirstOrDefault();
            if (stamp == null) return null;
            StampPicture p = new StampPicture();
            if (p.Draw(Children(doc.DocumentElement, "config").FirstOrDefault(), stamp, family)) return p;
            p.Dispose();
            return null;
        }

        bool Draw(XmlElement config, XmlElement stamp, Func<string, string, FontFamily> family)
        {
            if (config != null) common = ParseColor(Attr(config, "color") ?? Attr(config, "default-color")) ?? common;
            bool hakubun = config != null && Bool(config, "hakubun", false);

            float[] pos = Floats(stamp, "pos", 0, 0);
            PosX = pos[0];
            PosY = pos[1];
            float alpha = Floats(stamp, "alpha", 1)[0] * Floats(stamp, "layer-alpha", 100)[0] / 100f;
            float[] scale = Floats(stamp, "scale", 1, 1);
            page = Attr(stamp, "page") ?? "";
            Layer = (Attr(stamp, "layer") ?? "").ToLower();
            Author = Attr(stamp, "author") ?? "";
            Title = Attr(stamp, "title") ?? "";
            Lock = Bool(stamp, "lock", true);
            Creation = Attr(stamp, "creation") ?? "/";
            Mod = Attr(stamp, "mod") ?? "/";

            // texts
            List<Text> texts = new List<Text>();
            foreach (XmlElement e in Children(stamp, "text")) {
                if (!Bool(e, "visible", true)) continue;
                float[] s = Floats(e, "scale", 1, 1);
                Text t = new Text {
                    chars = Chars(Attr(e, "value") ?? ""),
                    vertical = (Attr(e, "wmode") ?? "").ToLower() == "vertical",
                    family = family(Attr(e, "font-name"), Attr(e, "font-file")),
                    size = Floats(e, "font-size", 50)[0], sx = s[0], sy = s[1],
                    cspace = Floats(e, "cspace", 0)[0],
                    expand = Floats(e, "expand", 0, 0, 0, 0),
                    color = ElementColor(e),
                    bolden = (int)Floats(e, "bolden", 0)[0]
                };
                int n = t.chars.Length;
                float along = n * (t.vertical ? t.size * t.sy : t.size * t.sx) + Math.Max(n - 1, 0) * t.cspace;
                t.box.Width = t.expand[0] + t.expand[1] + (t.vertical ? t.size * t.sx : along);
                t.box.Height = t.expand[2] + t.expand[3] + (t.vertical ? along : t.size * t.sy);
                texts.Add(t);
            }
            bool columns = texts.Count > 0 && texts[0].vertical;
            float blockW = texts.Count == 0 ? 0 : columns ? texts.Sum(t => t.box.Width) : texts.Max(t => t.box.Width);
            float blockH = texts.Count == 0 ? 0 : columns ? texts.Max(t => t.box.Height) : texts.Sum(t => t.box.Height);
            float done = 0;
            foreach (Text t in texts) {
                if (columns) {
                    done += t.box.Width;
                    t.box.X = blockW - done;
                    t.box.Y = (blockH - t.box.Height) / 2;
                } else {
                    done += t.box.Height;
                    t.box.X = (blockW - t.box.Width) / 2;
                    t.box.Y = blockH - done;
                }
            }
            RectangleF block = new RectangleF(0, 0, blockW, blockH);
            List<RectangleF> parts = new List<RectangleF>();
            if (texts.Count > 0) parts.Add(block);

            // border: the last of border, rect and circle
            XmlElement border = stamp.ChildNodes.OfType<XmlElement>().LastOrDefault(e =>
                new[] { "border", "rect", "rectangle", "circle" }.Contains(e.Name.ToLower()));
            string kind = border == null ? "" : border.Name.ToLower() == "rectangle" ? "rect" : border.Name.ToLower();
            RectangleF borderBox = block;
            float lineWidth = 0, sub = 0;
            float[] corner = { 32767, 32767 };
            if (kind == "circle") {
                float d = Floats(border, Attr(border, "width") != null ? "width" : "w", 150)[0];
                lineWidth = Floats(border, "line-width", 10)[0];
                sub = Floats(border, Attr(border, "sub") != null ? "sub" : Attr(border, "date") != null ? "date" : "h", 0)[0];
                borderBox = new RectangleF(blockW / 2 - d / 2, blockH / 2 - d / 2, d, d);
            } else if (kind == "rect") {
                float[] size = Floats(border, "size", 10, 10);
                lineWidth = Floats(border, "line-width", 2)[0];
                borderBox = new RectangleF(blockW / 2 - size[0] / 2, blockH / 2 - size[1] / 2, size[0], size[1]);
            } else if (kind == "border") {
                lineWidth = Floats(border, "width", 2)[0];
                corner = Floats(border, "corner", 32767, 32767);
            }
            if (border != null) parts.Add(borderBox);
            Color borderColor = border == null ? common : ElementColor(border);

            // image, never on a 白文印
            XmlElement ie = hakubun ? null : Children(stamp, "image").FirstOrDefault();
            string file = ie == null ? null : Attr(ie, "file-name");
            Image img = null;
            RectangleF imgBox = RectangleF.Empty, imgInner = RectangleF.Empty;
            if (file != null && File.Exists(file)) {
                img = Image.FromStream(new MemoryStream(File.ReadAllBytes(file)));
                float w = img.Width * 72f / (img.HorizontalResolution > 0 ? img.HorizontalResolution : 96f);
                float h = img.Height * 72f / (img.VerticalResolution > 0 ? img.VerticalResolution : 96f);
                if (Attr(ie, "size") != null) {
                    float[] size = Floats(ie, "size", w, h);
                    w = size[0];
                    h = size[1];
                } else if (Attr(ie, "scale") != null) {
                    float[] s = Floats(ie, "scale", 1, 1);
                    w *= s[0];
                    h *= s[1];
                }
                float[] offset = Floats(ie, "offset", 0, 0);
                float[] ex = Floats(ie, "expand", 0, 0, 0, 0);
                imgBox = new RectangleF(offset[0], offset[1], w + ex[0] + ex[1], h + ex[2] + ex[3]);
                imgInner = new RectangleF(offset[0] + ex[0], offset[1] + ex[3], w, h);
                parts.Add(imgBox);
            }

            if (parts.Count == 0) return false;
            bounds = parts.Aggregate(RectangleF.Union);
            if (bounds.Width <= 0 || bounds.Height <= 0) return false;

            Bitmap = new Bitmap(Math.Max(1, (int)Math.Ceiling(bounds.Width * K)),
                                Math.Max(1, (int)Math.Ceiling(bounds.Height * K)), PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(Bitmap)) {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                bool front = ie != null && Bool(ie, "foreground", false);
                if (img != null && !front) DrawImage(g, img, imgBox, imgInner, ie);

                RectangleF r = ToBitmap(borderBox);
                float lw = lineWidth * K;
                r.Inflate(-lw / 2, -lw / 2);
                // the corners (large unless the ellipse border sets them) round all but the rectangle
                using (GraphicsPath shape = RoundRect(r, corner[0] * K, corner[1] * K, kind != "rect"))
                using (Brush shapeBrush = new SolidBrush(borderColor)) {
                    if (hakubun) {
                        // 白文印: the ellipse is filled and the texts are cut out of it
                        using (Region region = new Region(shape)) {
                            foreach (Text t in texts) {
                                using (GraphicsPath path = TextPath(t)) {
                                    region.Exclude(path);
                                    if (t.bolden > 0) {
                                        using (Pen pen = BoldPen(t)) path.Widen(pen);
                                        region.Exclude(path);
                                    }
                                }
                            }
                            g.FillRegion(shapeBrush, region);
                        }
                    } else {
                        if (border != null && lw > 0) {
                            using (Pen pen = new Pen(borderColor, lw)) {
                                g.DrawPath(pen, shape);
                                float half = sub * K / 2, radius = r.Width / 2;
                                if (kind == "circle" && half > 0 && half < radius) {
                                    float dx = (float)Math.Sqrt(radius * radius - half * half);
                                    float cx = r.X + radius, cy = r.Y + r.Height / 2;
                                    g.DrawLine(pen, cx - dx, cy - half, cx + dx, cy - half);
                                    g.DrawLine(pen, cx - dx, cy + half, cx + dx, cy + half);
                                }
                            }
                        }
                        if (kind == "border" && Bool(border, "clip", false)) g.SetClip(shape);
                        foreach (Text t in texts) {
                            using (GraphicsPath path = TextPath(t))
                            using (Brush brush = new SolidBrush(t.color)) {
                                g.FillPath(brush, path);
                                if (t.bolden > 0) {
                                    using (Pen pen = BoldPen(t)) g.DrawPath(pen, path);
                                }
                            }
                        }
                        g.ResetClip();
                    }
                }
                if (img != null && front) DrawImage(g, img, imgBox, imgInner, ie);
            }
            img?.Dispose();

            if (alpha < 1f) {
                Bitmap faded = new Bitmap(Bitmap.Width, Bitmap.Height, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(faded))
                using (ImageAttributes ia = new ImageAttributes()) {
                    ia.SetColorMatrix(new ColorMatrix { Matrix33 = Math.Max(alpha, 0f) });
                    g.DrawImage(Bitmap, new Rectangle(0, 0, faded.Width, faded.Height), 0, 0, faded.Width, faded.Height, GraphicsUnit.Pixel, ia);
                }
                Bitmap.Dispose();
                Bitmap = faded;
            }
            // scale scales the stamp about its position
            Box = new RectangleF(bounds.X * scale[0], bounds.Y * scale[1], bounds.Width * scale[0], bounds.Height * scale[1]);
            return Box.Width > 0 && Box.Height > 0;
        }

        /// <summary>
        /// The pages to stamp: the page attribute's number, every page for "all", page 1 without
        /// it.
        /// </summary>
        public List<int> Pages(int count)
        {
            List<int> pages = new List<int>();
            int n;
            if (page.ToLower() == "all") {
                for (n = 1; n <= count; n++) pages.Add(n);
            } else {
                if (!int.TryParse(page, out n)) n = 1;
                if (n >= 1 && n <= count) pages.Add(n);
            }
            return pages;
        }

        public void Dispose()
        {
            Bitmap?.Dispose();
        }

        // local rectangle (y up) to bitmap pixels (y down)
        RectangleF ToBitmap(RectangleF r)
        {
            return new RectangleF((r.X - bounds.X) * K, (bounds.Bottom - r.Bottom) * K, r.Width * K, r.Height * K);
        }

        GraphicsPath TextPath(Text t)
        {
            GraphicsPath path = new GraphicsPath();
            float em = t.size * K, cw = t.size * t.sx, ch = t.size * t.sy;
            // centred in its cell; the layout box is larger than the cell, since a line that
            // does not fit its box may be dropped
            using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip)) {
                sf.Alignment = sf.LineAlignment = StringAlignment.Center;
                for (int i = 0; i < t.chars.Length; i++) {
                    RectangleF cell = t.vertical
                        ? new RectangleF(t.box.X + t.expand[0], t.box.Bottom - t.expand[2] - (i + 1) * ch - i * t.cspace, cw, ch)
                        : new RectangleF(t.box.X + t.expand[0] + i * (cw + t.cspace), t.box.Y + t.expand[3], cw, ch);
                    RectangleF b = ToBitmap(cell);
                    using (GraphicsPath glyph = new GraphicsPath())
                    using (Matrix m = new Matrix(t.sx, 0, 0, t.sy, b.X, b.Y)) {
                        glyph.AddString(t.chars[i], t.family, (int)FontStyle.Regular, em, new RectangleF(-em, -em, 3 * em, 3 * em), sf);
                        glyph.Transform(m);
                        if (glyph.PointCount > 0) path.AddPath(glyph, false);
                    }
                }
            }
            return path;
        }

        static Pen BoldPen(Text t)
        {
            return new Pen(t.color, t.bolden * t.size * K / 50f) { LineJoin = LineJoin.Round };
        }

        // An ellipse where the radii reach half the sides, a rectangle without rounding
        static GraphicsPath RoundRect(RectangleF r, float rx, float ry, bool round)
        {
            GraphicsPath p = new GraphicsPath();
            rx = Math.Min(rx, r.Width / 2);
            ry = Math.Min(ry, r.Height / 2);
            if (!round || rx <= 0 || ry <= 0) {
                p.AddRectangle(r);
            } else if (rx * 2 >= r.Width && ry * 2 >= r.Height) {
                p.AddEllipse(r);
            } else {
                p.AddArc(r.X, r.Y, rx * 2, ry * 2, 180, 90);
                p.AddArc(r.Right - rx * 2, r.Y, rx * 2, ry * 2, 270, 90);
                p.AddArc(r.Right - rx * 2, r.Bottom - ry * 2, rx * 2, ry * 2, 0, 90);
                p.AddArc(r.X, r.Bottom - ry * 2, rx * 2, ry * 2, 90, 90);
                p.CloseFigure();
            }
            return p;
        }

        void DrawImage(Graphics g, Image img, RectangleF box, RectangleF inner, XmlElement ie)
        {
            RectangleF b = ToBitmap(box);
            if (Bool(ie, "background-flag", false)) {
                using (Brush brush = new SolidBrush(ParseColor(Attr(ie, "background-color")) ?? common)) g.FillRectangle(brush, b);
            }
            using (ImageAttributes ia = new ImageAttributes()) {
                if (Bool(ie, "mono-flag", false)) {
                    // every opaque pixel in the monochrome colour
                    Color m = ParseColor(Attr(ie, "monochrome")) ?? common;
                    ia.SetColorMatrix(new ColorMatrix(new[] {
                        new float[] { 0, 0, 0, 0, 0 }, new float[] { 0, 0, 0, 0, 0 }, new float[] { 0, 0, 0, 0, 0 },
                        new float[] { 0, 0, 0, 1, 0 }, new float[] { m.R / 255f, m.G / 255f, m.B / 255f, 0, 1 } }));
                }
                g.DrawImage(img, Rectangle.Round(ToBitmap(inner)), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, ia);
            }
            float w = Floats(ie, "border-width", 1)[0] * K;
            if (Bool(ie, "border-flag", false) && w > 0) {
                using (Pen pen = new Pen(ParseColor(Attr(ie, "border-color")) ?? common, w)) {
                    g.DrawRectangle(pen, b.X + w / 2, b.Y + w / 2, b.Width - w, b.Height - w);
                }
            }
        }

        // XML helpers: names are compared in lower case, as the application's reader does
        static IEnumerable<XmlElement> Children(XmlElement parent, string name)
        {
            return parent.ChildNodes.OfType<XmlElement>().Where(e => e.Name.ToLower() == name);
        }

        static string Attr(XmlElement e, string name)
        {
            foreach (XmlAttribute a in e.Attributes) {
                if (a.Name.ToLower() == name) return a.Value;
            }
            return null;
        }

        static bool Bool(XmlElement e, string name, bool missing)
        {
            string v = Attr(e, name);
            return v == null ? missing : v.ToLower() == "true";
        }

        static float F(string s)
        {
            float f;
            float.TryParse(s, out f);
            return f;
        }

        // One value stands for all; missing values keep their defaults
        static float[] Floats(XmlElement e, string name, params float[] defaults)
        {
            string v = Attr(e, name);
            if (v == null) return defaults;
            string[] parts = v.Split(delim, StringSplitOptions.RemoveEmptyEntries);
            float[] result = (float[])defaults.Clone();
            for (int i = 0; i < result.Length; i++) {
                if (parts.Length == 1) result[i] = F(parts[0]);
                else if (i < parts.Length) result[i] = F(parts[i]);
            }
            return result;
        }

        static string[] Chars(string s)
        {
            List<string> list = new List<string>();
            TextElementEnumerator en = StringInfo.GetTextElementEnumerator(s);
            while (en.MoveNext()) list.Add(en.GetTextElement());
            return list.ToArray();
        }

        // default-color takes the config colour
        Color ElementColor(XmlElement e)
        {
            string d = Attr(e, "default-color");
            if (d != null && d.ToLower() != "false") return common;
            return ParseColor(Attr(e, "color")) ?? common;
        }

        static int Byte(float v)
        {
            return (int)Math.Round(Math.Min(Math.Max(v, 0f), 1f) * 255);
        }

        static Color Cmyk(float c, float m, float y, float k)
        {
            return Color.FromArgb(Byte((1 - c) * (1 - k)), Byte((1 - m) * (1 - k)), Byte((1 - y) * (1 - k)));
        }

        /// <summary>
        /// "#rgb", "#rrggbb", or numbers: one gray (0 black, 1 white), three RGB 0-255, four CMYK 0-1.
        /// </summary>
        static Color? ParseColor(string v)
        {
            if (string.IsNullOrWhiteSpace(v)) return null;
            v = v.Trim();
            if (v[0] == '#') {
                string h = v.Substring(1);
                if (h.Length >= 3 && h.Length < 6) h = new string(new[] { h[0], h[0], h[1], h[1], h[2], h[2] });
                int rgb;
                if (h.Length < 6 || !int.TryParse(h.Substring(0, 6), NumberStyles.HexNumber, null, out rgb)) return Color.Black;
                return Color.FromArgb((rgb >> 16) & 255, (rgb >> 8) & 255, rgb & 255);
            }
            float[] n = v.Split(delim, StringSplitOptions.RemoveEmptyEntries).Select(F).ToArray();
            switch (n.Length) {
            case 0:
                return null;
            case 1:
            case 2:
                return Color.FromArgb(Byte(n[0]), Byte(n[0]), Byte(n[0]));
            case 3:
                return Color.FromArgb(Byte(n[0] / 255f), Byte(n[1] / 255f), Byte(n[2] / 255f));
            default:
                return Cmyk(n[0], n[1], n[2], n[3]);
            }
        }
    }
}
