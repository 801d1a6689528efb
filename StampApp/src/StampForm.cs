/*
 * Edits one stamp description (stmData) through a window of controls and previews it with a native
 * rendering engine (stm). Load runs first: it initialises the engine, asking for a licence key
 * until one is accepted, reads the remembered stamp file and fills the controls while loading is
 * set. Shown then clears loading and requests the first render. After that, most change handlers
 * write one field into stmData and call Renew_stamp. Renew_stamp merges requests through TaskFlag
 * and renders on a background task into stampImg, a Bitmap laid over an engine-owned buffer, and a
 * copy of it is shown on the UI thread. The menu handlers load and save stamp files as UTF-16 XML
 * and export PDF, SVG, image or XML, each running reset, open, paint, write and close on the same
 * engine. They can also hand the engine and data to the PDF stamping dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PDFTools.PDFStructure;
using NumericBoxLib;

namespace StampApp {
    /// <summary>
    /// Main editor window. Controls edit stmData, and stm renders stmData into stampImg for the
    /// preview.
    /// </summary>
    public class StampForm : Form {
        /// <summary>
        /// Null until the first render allocates it; later renders refill the same object through
        /// UpdateImage. Its img wraps a buffer owned by stm, so it is released through stm in
        /// StampForm_Closed and not through a plain Dispose.
        /// </summary>
        private PdfImage stampImg = null;
        /// <summary>
        /// Created in Load and set to null in StampForm_Closed. The background render task, the
        /// export handlers and the stamping dialog all drive their document cycle on this one
        /// instance, one after another.
        /// </summary>
        private Stamper stm;
        /// <summary>
        /// The single model that the controls write into. File &gt; New and File &gt; Open replace
        /// the whole object, so a reference taken before either call still points at the old data.
        /// </summary>
        private StampData stmData;

        /// <summary>
        /// running is true while a background render works. waiting is set when a change arrives
        /// during that render. Both are read and written only under lock(taskFlag).
        /// </summary>
        private TaskFlag taskFlag = new TaskFlag();
        /// <summary>
        /// Stops preview renders while controls are being filled from data. Load sets it and Shown
        /// clears it. Change handlers still write into stmData while it is set.
        /// </summary>
        private bool loading = false;

        //本体の公開変数
        private Size stampPictSize;
        /// <summary>
        /// SAS has no file path of its own. SF and PF read the last stamp file and the last PDF
        /// from the separate "sf" and "pf" files.
        /// </summary>
        private StampAppSetting SAS = new StampAppSetting();
        /// <summary>
        /// Besides the last stamp file, SF also holds stampSizeMode. sizeMode_Changed writes it,
        /// and Load reads it back into stmData.config.sizeMode.
        /// </summary>
        private StampAppSetting SF = new StampAppSetting("sf");
        private StampAppSetting PF = new StampAppSetting("pf");
        /// <summary>
        /// The key the engine was last initialised with in this session. It can differ from
        /// SAS.licenseKey when the store box was left unchecked. A cancelled licence dialog
        /// re-initialises with this value.
        /// </summary>
        private string currLicenseKey;
        /// <summary>
        /// Set only from the command line in the constructor and read once in StampForm_Shown.
        /// </summary>
        private bool doStamp = false;
        /// <summary>
        /// MIN_DPI is the floor the constructor applies to both resolutions before it divides by
        /// them, so neither ratio can divide by zero.
        /// </summary>
        public const int MIN_DPI = 10;
        public const int MAX_DPI = 110;
        /// <summary>
        /// Units per inch in PDF user space. Used as the numerator of both ratios.
        /// </summary>
        private const int PDF_DPI = 72;
        /// <summary>
        /// Resolution of the preview picture. It is passed to the engine after every successful
        /// Initialize and again after each SVG or image export. PRNT_DPI is set on the engine only
        /// while those exports write their output.
        /// </summary>
        public int VIEW_DPI;
        public int PRNT_DPI;
        /// <summary>
        /// Static, so every form sees the same ratio. For example, 72 / 150 dpi = 0.48.
        /// </summary>
        public static float VIEW_RATIO;
        /// <summary>
        /// Computed with PRNT_DPI in the constructor. mm_Set_option_Clicked changes only the view
        /// pair, so PRNT_RATIO keeps its startup value for the life of the process.
        /// </summary>
        public static float PRNT_RATIO;

        // Event Proc //
        public StampForm(Argument arg = null) {
            // Command line values override the remembered files. Only the last XML in the list is
            // used.
            InitializeComponent();

            // With no argument object, the remembered files and the normal Shown path are used.
            if (arg != null) {
                if (arg.xmlList.Count() > 0) {
                    // The index Count() - 1 selects the last entry. For a list of three files,
                    // index 2 is taken and the other two are ignored.
                    SF.lastStampSetting = arg.xmlList[arg.xmlList.Count() - 1];
                }
                if (arg.pdfName != null) {
                    // A null pdfName leaves the remembered PDF unchanged.
                    PF.lastPdf = arg.pdfName;
                }
                // StampWDialog makes Shown open the PDF stamping dialog straight away.
                doStamp = (arg.stampFlag == Argument.StampFlag.StampWDialog);
            }

            // A value below MIN_DPI is raised to 10, so a ratio is at most 72 / 10 = 7.2. The
            // defaults give a VIEW_RATIO of 1.0 and a PRNT_RATIO of 0.48.
            VIEW_DPI = SAS.viewingDpi;
            // Both values come from the application settings before any clamping.
            PRNT_DPI = SAS.printingDpi;

            if (VIEW_DPI < MIN_DPI) VIEW_DPI = MIN_DPI;
            // The cast to float comes before the division. Integer division would give 72 / 150 =
            // 0; in float it is 0.48.
            VIEW_RATIO = (float)PDF_DPI / VIEW_DPI;

            if (PRNT_DPI < MIN_DPI) PRNT_DPI = MIN_DPI;
            PRNT_RATIO = (float)PDF_DPI / PRNT_DPI;
        }

        //マウスホイールの対応
        private void statUDShow(object sender, EventArgs e) {
            // Wired to the Enter event of the numeric boxes, so the hint appears whenever one of
            // them takes focus.
            appStatLbl.Text = "↑↓キーで数値を変更";
        }
        private void statUDUnshow(object sender, EventArgs e) {
            // Wired to Leave. Clearing the label also removes any conversion message that was
            // written while the box had focus.
            appStatLbl.Text = "";
        }

        /// <summary>
        /// Shown runs once, after Load has filled the controls with renders held back.
        /// </summary>
        private void StampForm_Shown(object sender, EventArgs e) {
            // Load closed the window (licence refused): Mono still raises Shown.
            if (stm == null) return;
            // The first point at which renders are allowed. Everything before this only filled
            // controls.
            loading = false;
            // Renders synchronously so the preview image exists before the modal PdfForm opens on
            // the same Stamper.
            if (doStamp) {
                // The synchronous path is used so stampPict and stampImg hold a current picture
                // before the dialog takes over the engine.
                Renew_stamp_seq();
                // PF.lastPdf may be the PDF named on the command line, because the constructor
                // writes it there.
                using (PdfForm pdf = new PdfForm(this.stm, this.stmData, PF.lastPdf)) {
                    // The dialog is modal, so no background render runs on the shared Stamper
                    // while it is open.
                    pdf.ShowDialog();
                }
            } else {
                // The normal start. This first background render also fills stmData.x_pos, y_pos,
                // width and height, which the exports and the stamping menu check.
                Renew_stamp();
            }
        }


        // Base Proc //
        public void Renew_stamp() {
            // Requests are coalesced. While a render runs, a new request only sets waiting, and
            // the running task starts one more render when it ends. A burst of keystrokes
            // therefore costs at most one extra render.
            if (loading) return;

            // The same lock object is taken at the end of CreateNewImage, so checking and setting
            // running here cannot interleave with the task clearing it.
            lock (taskFlag) {
                // A render is already in flight. Its end will start one more render that reads the
                // latest stmData, so this request needs no task of its own.
                if (taskFlag.running) {
                    taskFlag.waiting = true;
                    // Returning here skips creating a task, so a burst of changes never queues
                    // more than one pending rerun.
                    return;
                }
                // Set here, before the task starts, so a change right after this one waits.
                taskFlag.running = true;
            }

            // The callback runs on the UI thread through BeginInvoke, because PictureBox must not
            // be touched from the task thread. It is not waited for under the lock, which the UI
            // thread may be waiting on in this method.
            // The box shows a copy, so the next render may release the engine's picture and its
            // buffer; the copy it replaces is released here.
            var t = CreateNewImage(this, () => {
                // The picture being shown is captured before it is replaced, so it can be released
                // after the swap.
                var shown = stampPict.Image;
                // The copy is taken under lock(stampImg). The next task's UpdateImage also holds
                // that lock, and it disposes img and frees its buffer, so the copy never reads a
                // freed buffer.
                lock (stampImg) stampPict.Image = new Bitmap(stampImg.img);
                // Disposed only after the box holds the new copy, so the box never paints a
                // disposed image.
                shown?.Dispose();
            });

            // The task body runs on a thread-pool thread and does not block the UI thread.
            t.Start();
        }

        /// <summary>
        /// Synchronous render. Unlike CreateNewImage it neither clears nor reads the stamp
        /// boundary, so stmData.x_pos, y_pos, width and height keep their earlier values.
        /// </summary>
        private void Renew_stamp_seq() {
            // Shown clears loading before calling this, so the guard matters only for other
            // callers during a fill.
            if (loading) return;

            // The engine state from the previous paint is cleared before a new document is opened.
            stm.ResetStamp();
            // The preview page uses the stamp's page size as given, with no extension for negative
            // offsets as the exports add.
            stm.OpenNewDoc(stmData.pageSize[0], stmData.pageSize[1], 0);
            // The same XML arguments as the background render, so both paths draw the same stamp.
            stm.PaintStampData(stmData.CreateXml(false, 1));
            // The allocate-or-reuse rule is the same as in CreateNewImage. This path runs on the
            // UI thread and takes no lock.
            if (stampImg == null) {
                stampImg = CreateImage(stm);
            }
            else {
                UpdateImage(stm, stampImg);
            }
            // The document is closed after the picture buffer has been taken from it. The buffer
            // belongs to the engine until it is freed with FreePictBufEx.
            stm.CloseDoc();
            // Assigned directly, so this method must run on the UI thread, as it does from
            // StampForm_Shown.
            stampPict.Image = new Bitmap(stampImg.img);
        }

        /// <summary>
        /// Returns a cold task; the caller must Start it. The body uses stm, stmData and stampImg
        /// off the UI thread, and only the two flags are guarded by the lock. stampImg is locked
        /// while it is updated, since the callback copies it.
        /// </summary>
        private System.Threading.Tasks.Task CreateNewImage(Control control, Action callback) {
            // The task is created cold so Renew_stamp can set running under the lock before any of
            // its work begins.
            return new System.Threading.Tasks.Task(() => {
                // Renew_stamp has set running before it started this task.
                stm.ResetStamp();
                // pageSize is read at render time, so a page size changed during a render is
                // picked up by the rerun.
                stm.OpenNewDoc(stmData.pageSize[0], stmData.pageSize[1], 0);
                // The boundary is cleared before painting, so the values read below come from this
                // paint alone.
                stm.ClearStampBoundary();
                stm.PaintStampData(stmData.CreateXml(false, 1));
                // The boundary of the painted stamp is written back into stmData. The export
                // handlers and the stamping menu refuse to run while width or height is 0 or less.
                stm.GetStampBoundary(ref stmData.x_pos, ref stmData.y_pos, ref stmData.width, ref stmData.height);

                // The first render allocates the image. Later renders reuse it through
                // UpdateImage, which releases the previous picture and native buffer first.
                if (stampImg == null) stampImg = CreateImage(stm);
                else lock (stampImg) UpdateImage(stm, stampImg);
                // The picture has already been copied out of the document into its own buffer, so
                // the document can be closed before the image is shown.
                stm.CloseDoc();

                // Decides under the lock whether this result is shown and whether a rerun starts.
                // A request that arrives after this block finds running false and starts its own
                // task.
                lock (taskFlag) {
                    // When another request came in meanwhile, this image is already stale and is
                    // not shown. The rerun below will show the newer one.
                    if (! taskFlag.waiting) control.BeginInvoke(callback);

                    // Cleared before the waiting check, so the nested Renew_stamp sees the engine
                    // as free.
                    taskFlag.running = false;
                    if (taskFlag.waiting) {
                        // waiting is cleared before the rerun starts, so the rerun does not start
                        // another one at its own end unless a new request arrives.
                        taskFlag.waiting = false;
                        // running is cleared first, so this call starts a new task instead of only
                        // setting waiting again. The lock is re-entrant for this thread.
                        Renew_stamp();
                    }
                }
            });
        }

        /// <summary>
        /// The combo box is replaced only when the engine reports at least one font. Otherwise the
        /// previous items stay.
        /// </summary>
        private void Recreate_font_list() {
            // CreateFontsList returns how many fonts the engine found. A count of 0 or less skips
            // the whole rebuild.
            int fontCount = stm.CreateFontsList();

            if (fontCount > 0) {
                string[] fonts;

                // The count is taken again from GetFontsList, so the loop bound matches the array
                // that was actually returned.
                fontCount = stm.GetFontsList(out fonts);

                if (fontCount > 0) {
                    // Items are cleared only after the second count is positive, so a failed fetch
                    // leaves the old list in place.
                    fontListCmb.Items.Clear();
                    for (int i = 0; i < fontCount; i++) {
                        // Fonts are added in the order the engine returns them. The font combo
                        // matches entries by exact text later.
                        fontListCmb.Items.Add(fonts[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for empty input or input with nothing numeric left. On success the format
        /// string gets the final value, for example "幅={0}" gives "幅=5". A value salvaged from bad
        /// text still returns true, but the status line keeps the failure text.
        /// </summary>
        private bool Convert_to_int(string text, out int val, string format, string failure, bool canMinus = false) {
            // val is 0 on every false return, because only the success paths assign it again.
            val = 0;
            // Empty text is refused before parsing and leaves the status line unchanged.
            if (text.Length < 1) return false;  // empty input

            // TryParse accepts surrounding white space and one leading sign. It fails on decimals,
            // text and values beyond the int range, and those go to the salvage path.
            if (Int32.TryParse(text, out int i)) {  // parse success
                // Without canMinus the sign is dropped, so -5 becomes 5.
                if (canMinus) val = i;
                else val = Math.Abs(i);

                // A null format leaves the status line as it is on success.
                if (format != null) appStatLbl.Text = string.Format(format, val);
            }
            else {  // parse failed
                // The failure text is written before salvaging, so it stays even when salvaging
                // succeeds.
                appStatLbl.Text = failure;

                // Salvage path. The text is cut at the first '.', only digits and signs are kept,
                // a leading '+' is dropped and the text is cut at any later '+'. For example
                // "12.7px" gives 12, and "a5b" gives 5.
                string buff = "";
                // Only the integer part before the first '.' is kept. The fraction is cut, not
                // rounded, so "12.9" gives 12.
                int n = text.IndexOf('.');
                string str;
                if (n >= 0) str = text.Remove(n);
                else str = text;

                str = str.Trim();
                // Text that is empty once cut and trimmed fails. For example " .5" becomes " ",
                // then "", and returns false.
                if (str.Length < 1) return false;

                // Char.IsNumber also accepts full-width digits. int.TryParse rejects those later,
                // so text built only from them returns false.
                for (int j = 0; j < str.Length; j++) {
                    if (Char.IsNumber(str, j) || str[j] == '-' || str[j] == '+') {
                        // Characters are filtered out, not used as separators, so "1a2" becomes
                        // "12".
                        buff += str[j].ToString();
                    }
                }
                if (buff.Length < 1) return false;

                // A leading '+' is dropped. "+5" becomes "5", and a lone "+" returns false.
                if (buff[0] == '+') {
                    buff = buff.Substring(1);
                    if (buff.Length < 1) return false;
                }
                // A later '+' ends the number, so "5+3" becomes "5".
                n = buff.IndexOf('+');
                if (n >= 0) {
                    buff = buff.Remove(n);
                    if (buff.Length < 1) return false;
                }

                // m records a leading minus. Whether the sign is applied is decided only at the
                // end.
                bool m = false;
                if (buff[0] == '-') {
                    m = true;
                    buff = buff.Substring(1);
                    // A lone "-" fails here.
                    if (buff.Length < 1) return false;
                }
                // Any '-' after the first digit ends the number, so "3-4" gives 3. A number too
                // large for an int is not salvaged.
                n = buff.IndexOf('-');
                // For "--5", the first '-' is stripped, the next '-' is at index 0, the remainder
                // becomes empty, and TryParse returns false.
                if (n >= 0) buff = buff.Remove(n);
                // An empty or overflowing remainder fails, and TryParse leaves val at 0.
                if (!int.TryParse(buff, out val)) return false;

                // Without canMinus, "-7x" gives 7. With canMinus it gives -7.
                if (canMinus && m) val = -val;
            }
            return true;
        }

        /// <summary>
        /// Same contract as Convert_to_int, for floats.
        /// </summary>
        public bool Convert_to_float(string text, out float val, string format, string failure, bool canMinus = false) {
            // val is 0 on every false return, as in Convert_to_int.
            val = 0;
            // Empty text is refused without touching the status line.
            if (text.Length < 1) return false;  // empty input

            // float.TryParse uses the current culture's number format. The salvage path below
            // treats '.' as the decimal point.
            if (float.TryParse(text, out float f)) {  // parse success
                if (canMinus) val = f;
                else val = Math.Abs(f);

                // The status line shows the value after the sign rule, so "-2" without canMinus
                // shows 2.
                if (format != null) appStatLbl.Text = string.Format(format, val);
            }
            else {  // parse failed
                appStatLbl.Text = failure;

                string sbuff = "";
                // Salvage path. Only the first two dot-separated parts are kept, so "1.2.3"
                // becomes "1.2". Then only digits, '.', '-' and '+' remain.
                string buff = text.Trim();
                // Splitting keeps the fraction, unlike the int version, which cuts at the first
                // '.'.
                string[] sarry = buff.Split('.');
                if (sarry.Length > 1) {
                    buff = sarry[0] + "." + sarry[1];
                }

                // Filtering happens after the parts are joined, so "12.5cm" gives "12.5", and
                // "1a.2b" gives "1.2".
                for (int i = 0; i < buff.Length; i++) {
                    if (Char.IsNumber(buff, i) || buff[i] == '.' || buff[i] == '-' || buff[i] == '+') {
                        sbuff += buff[i].ToString();
                    }
                }
                if (sbuff.Length < 1) return false;

                // A leading '+' is dropped. "+" alone returns false.
                if (sbuff[0] == '+') {
                    sbuff = sbuff.Substring(1);
                    if (sbuff.Length < 1) return false;
                }
                // A later '+' ends the number, so "2.5+1" gives "2.5".
                int index = sbuff.IndexOf('+');
                if (index >= 0) {
                    sbuff = sbuff.Remove(index);
                    if (sbuff.Length < 1) return false;
                }

                bool minus = false;

                // Leading minus signs are stripped and recorded. A text made only of '-' signs
                // returns false, because the loop stops once one character is left.
                while (sbuff[0] == '-') {
                    // This check runs before each removal, so "--3" loses both signs and gives 3,
                    // while "-" or "--" ends with a single '-' and returns false.
                    if (sbuff.Length <= 1) return false;

                    minus = true;
                    sbuff = sbuff.Substring(1);
                }
                // When negatives are not allowed, the recorded sign is discarded, so "-1.5cm"
                // gives 1.5. With canMinus it gives -1.5.
                if (!canMinus) minus = false;
                // 途中の入力は対応しない
                index = sbuff.IndexOf('-');
                // Any '-' after the first digit ends the number, so "3-4" gives 3.
                if (index >= 0) {
                    // Removing at the first '-' cannot empty the text here, because the leading
                    // signs are already gone. The check below covers text made only of a '.'.
                    sbuff = sbuff.Remove(index);
                }
                if (sbuff.Length < 1) return false;

                // The result of TryParse is not checked. Text such as "." does not parse, TryParse
                // sets f to 0, and the method returns true with 0.
                float.TryParse(sbuff, out f);

                // The sign is applied only when canMinus is set, because minus was cleared above
                // otherwise.
                if (canMinus) val = minus ? -f : f;
                else val = f;
            }
            return true;
        }

        /// <summary>
        /// Returns 0 for null, empty, non-numeric or out-of-range text, because int.Parse throws
        /// and the exception is swallowed.
        /// </summary>
        public static int ToInt(string s) {
            int val = 0;

            try {
                // int.Parse throws for null, empty, non-numeric and out-of-range text. The empty
                // catch leaves val at 0 in each case.
                val = int.Parse(s);
            }
            catch {
            }
            return val;
        }
        /// <summary>
        /// Returns 0 for unparsable text, because TryParse sets the out value to 0 when it fails.
        /// </summary>
        public static float ToFloat(string s){
            // Unlike ToInt, no exception is involved. TryParse itself writes 0 on failure.
            float.TryParse(s, out float f);

            return f;
        }

        /// <summary>
        /// Returns a new Bitmap that the caller must dispose. It keeps the source DPI metadata, so
        /// the physical size changes with the pixel size. Mono's libgdiplus gives bitmaps no DPI
        /// (0), which SetResolution refuses; such a source leaves the default.
        /// </summary>
        public static Image ResizeImage(Image image, int width, int height) {
            // The destination rectangle covers the whole new bitmap, so the source is stretched to
            // it without keeping its aspect ratio. A 200 x 100 source drawn at 50 x 50 is
            // squashed.
            var rect = new Rectangle(0, 0, width, height);

            // Bitmap(width, height) creates a 32-bit ARGB bitmap, so an alpha channel is always
            // available for SourceCopy.
            Bitmap dstImage = new Bitmap(width, height);
            if (image.HorizontalResolution > 0 && image.VerticalResolution > 0)
                dstImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (var g = Graphics.FromImage(dstImage)) {
                // SourceCopy replaces destination pixels, including alpha, instead of blending
                // them over the empty bitmap.
                g.CompositingMode = CompositingMode.SourceCopy;
                // These quality settings apply only to this Graphics, which is disposed at the end
                // of the using block.
                g.CompositingQuality = CompositingQuality.HighQuality;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;

                using (var attr = new ImageAttributes()) {
                    // TileFlipXY mirrors the source at its edges during bicubic sampling. Without
                    // it, the outer pixels blend with transparent black and form a dark fringe.
                    attr.SetWrapMode(WrapMode.TileFlipXY);
                    // The source rectangle is the whole image in pixels, so its own DPI does not
                    // affect the scaling.
                    g.DrawImage(image, rect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attr);
                }
            }
            return dstImage;
        }

        //画面表示用
        private void show_text_color(int text_index) {
            // Formats the effective colour of one text item. COMMON items show the shared
            // misc.color, marked with the prefix.
            Color c;

            // A COMMON item stores no colour of its own. Its effective colour is the shared
            // misc.color.
            if (stmData.text[text_index].color.kind == Color.ColorKind.COMMON) {
                textColorTxt.Text = "[共通色] ";
                // The colour is cloned, so formatting reads a copy and the stored colour is not
                // touched.
                c = stmData.misc.color.Clone();
            }
            else {
                textColorTxt.Text = "";
                c = stmData.text[text_index].color.Clone();
            }

            switch (c.kind) {
                case Color.ColorKind.CMYK:
                    // CMYK components are printed as stored, such as "C=0, M=1, Y=1, K=0", with no
                    // conversion to percent.
                    textColorTxt.Text += string.Format("C={0}, M={1}, Y={2}, K={3}", c.cmyk[0], c.cmyk[1], c.cmyk[2], c.cmyk[3]);
                    break;
                case Color.ColorKind.RGB:
                    textColorTxt.Text += string.Format("R={0}, G={1}, B={2}", c.rgb[0], c.rgb[1], c.rgb[2]);
                    break;
                case Color.ColorKind.GRAY:
                    textColorTxt.Text += string.Format("g={0}", c.gray);
                    break;
                // Any other kind appends nothing, so the box shows only the prefix or stays empty.
                default:
                    break;
            }
        }

        /// <summary>
        /// Same as show_text_color, for the border.
        /// </summary>
        private void show_border_color() {
            Color c;

            // The same COMMON rule as for text items: the border then takes the shared misc.color.
            if (stmData.border.color.kind == Color.ColorKind.COMMON) {
                borderColorTxt.Text = "[共通色] ";
                c = stmData.misc.color.Clone();
            }
            else {
                borderColorTxt.Text = "";
                c = stmData.border.color.Clone();
            }

            // The border box uses the same formats as the text colour box.
            switch (c.kind) {
                case Color.ColorKind.CMYK:
                    borderColorTxt.Text += string.Format("C={0}, M={1}, Y={2}, K={3}", c.cmyk[0], c.cmyk[1], c.cmyk[2], c.cmyk[3]);
                    break;
                case Color.ColorKind.RGB:
                    borderColorTxt.Text += string.Format("R={0}, G={1}, B={2}", c.rgb[0], c.rgb[1], c.rgb[2]);
                    break;
                case Color.ColorKind.GRAY:
                    borderColorTxt.Text += string.Format("g={0}", c.gray);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fills the text controls from one item. Each assignment fires that control's change
        /// handler, which writes the value back to the item selected in textNumCmb.
        /// </summary>
        private void show_text_value(StampText t) {
            // Each assignment here fires that control's change handler. The handlers return early
            // from rendering while loading is set, but they still write the value into the
            // selected item.
            textVisibleChk.Checked = t.visible_flg;
            // The enum value is used directly as the index into {横書, 縦書}.
            wmodeCmb.SelectedIndex = (int)t.wmode;
            // This also fires text_Changed, which relabels the combo entry of the selected item.
            textTxt.Text = t.text;

            // A font that is not in the list gives -1. The combo then keeps its previous entry and
            // fontName_Changed does not fire.
            int n = fontListCmb.FindStringExact(t.font_name);
            if (n >= 0) fontListCmb.SelectedIndex = n;

            // Numbers are written with the current culture, which is the culture Convert_to_float
            // reads them back with.
            fontSizeNum.Text = t.font_size.ToString();
            tscaleXNum.Text = t.scale[0].ToString();
            tscaleYNum.Text = t.scale[1].ToString();
            cspaceNum.Text = t.cspace.ToString();
            // The four expand values go to the boxes tagged "0" to "3", which expnd_Changed maps
            // back to the same indices.
            spaceLNum.Text = t.expand[0].ToString();
            spaceRNum.Text = t.expand[1].ToString();
            spaceTNum.Text = t.expand[2].ToString();
            spaceBNum.Text = t.expand[3].ToString();
            // Uses the combo selection rather than t, so the caller must have selected t's index
            // first.
            show_text_color(textNumCmb.SelectedIndex);
            // bolden runs from -1 to 4. The first combo item is "-1", so index = bolden + 1.
            boldCmb.SelectedIndex = t.bolden + 1;
        }

        //-All or non
        private void show_all_value(bool flag = true) {
            // Refreshes every control from stmData. With flag false the text fields keep their
            // current item, as after resizing the text array.
            pageWidthNum.Text = stmData.pageSize[0].ToString();
            // The cm label is not refreshed here. pageSize_Changed, fired by these assignments,
            // does that.
            pageHeightNum.Text = stmData.pageSize[1].ToString();

            posXNum.Text = stmData.stampPos[0].ToString();
            // Negative positions cannot be typed, because pos_Changed drops the sign. They are
            // shown here as stored.
            posYNum.Text = stmData.stampPos[1].ToString();

            // alpha is stored as 0–1 and shown in percent, so 0.8 shows as 80.
            alphaNum.Text = (stmData.alpha * 100).ToString();

            // Assigning the index fires sizeMode_Changed, which also writes the mode to SF.
            sizeModeCmb.SelectedIndex = stmData.config.sizeMode;

            // mtrx[0] and mtrx[3] feed the 横 and 縦 倍率 boxes.
            sscaleXNum.Text = stmData.mtrx[0].ToString();
            // mtrx[1] and mtrx[2] have no box here and are kept as stored.
            sscaleYNum.Text = stmData.mtrx[3].ToString();

            hakubunChk.Checked = stmData.config.hakubun;

            // Clearing sets the selection to -1. textNum_Changed ignores the empty list, so no
            // item is written during the rebuild.
            textNumCmb.Items.Clear();
            for (int i = 0; i < stmData.text.Length; i++) {
                if (stmData.text[i].text != null && stmData.text[i].text.Length > 0) {
                    // Items are inserted in array order, so combo index i always corresponds to
                    // stmData.text[i].
                    textNumCmb.Items.Insert(i, ("文字列" + (i + 1).ToString() + " (" + stmData.text[i].text + ")"));
                }
                else {
                    textNumCmb.Items.Insert(i, ("文字列" + (i + 1).ToString()));
                }
            }
            // visible_text_num must be below text.Length. Assigning it fires textNum_Changed.
            textNumCmb.SelectedIndex = stmData.visible_text_num;
            if (flag) show_text_value(stmData.text[0]);

            //border
            borderCmb.SelectedIndex = stmData.border.use ? 1 : 0;
            //楕円
            ellLineWNum.Text = stmData.border.ellLineW.ToString();
            ellCornerXNum.Text = stmData.border.ellCornerX.ToString();
            ellCornerYNum.Text = stmData.border.ellCornerY.ToString();
            //クリッピング
            clipChk.Checked = stmData.border.clip;
            // Clipping applies only to the ellipse border, so the box is hidden for the other
            // kinds.
            if (stmData.border.kind == BorderKind.ELLIPSE) {
                // Visibility is set directly from the stored kind, so it is right even when
                // assigning the tab below fires no change event.
                clipChk.Visible = true;
            }
            else {
                clipChk.Visible = false;
            }
            //円
            borderKindTab.SelectedIndex = (int)stmData.border.kind;
            // The shapes keep separate line widths and sizes, so all three tabs are filled
            // whatever the current kind is.
            cirLineWNum.Text = stmData.border.cirLineW.ToString();
            diameterNum.Text = stmData.border.cirWidth.ToString();
            cirSubNum.Text = stmData.border.cirSub.ToString();
            //四角
            recLineWNum.Text = stmData.border.recLineW.ToString();
            recWidthNum.Text = stmData.border.recWidth.ToString();
            recHeightNum.Text = stmData.border.recHeight.ToString();

            // Combo order is RGB, CMYK, GRAY. Any other kind leaves the selection unchanged.
            switch (stmData.misc.color.kind) {
                case Color.ColorKind.CMYK:
                    // Setting the index fires commonColor_Changed, which rewrites the component
                    // boxes from misc.color.
                    commonColorCmb.SelectedIndex = 1;
                    break;
                case Color.ColorKind.RGB:
                    commonColorCmb.SelectedIndex = 0;
                    break;
                case Color.ColorKind.GRAY:
                    commonColorCmb.SelectedIndex = 2;
                    break;
                default:
                    break;
            }
        }

        // Menu Function //
        //-File Data-//
        private void DefaultStampData(StampData s) {
            // Fills the first four text items, so it relies on StampData holding at least four.
            // Only the first is visible. The last array gives the margins in the order left,
            // right, top, bottom, matching expand.
            s.text[0].setValue(true
                               , WriteMode.VERTICAL
                               , "印鑑"
                               , null
                               , "ＭＳ ゴシック"
                               , 100
                               , new float[] { 1.0f, 1.0f }
                               , 1.0f
                               , new float[] { 18.0f, 20f, 20f, 30f });

            // The second to fourth items start hidden, so only 印鑑 is drawn until one of them is
            // made visible.
            s.text[1].setValue(false
                               , WriteMode.VERTICAL
                               , "次行"
                               , null
                               , "ＭＳ ゴシック"
                               , 100
                               , new float[] { 1.0f, 1.0f }
                               , 1.0f
                               , new float[] { 120f, 20f, 20f, 30f });

            s.text[2].setValue(false
                               , WriteMode.VERTICAL
                               , "次々"
                               , null
                               , "ＭＳ ゴシック"
                               , 100
                               , new float[] { 1.0f, 1.0f }
                               , 1.0f
                               , new float[] { 120f, 20f, 20f, 30f });

            s.text[3].setValue(false
                               , WriteMode.VERTICAL
                               , "最終"
                               , null
                               , "ＭＳ ゴシック"
                               , 100
                               , new float[] { 1.0f, 1.0f }
                               , 1.0f
                               , new float[] { 120f, 20f, 20f, 30f });
        }

        /// <summary>
        /// A fresh StampData with the four default items.
        /// </summary>
        private StampData DefaultStampData() {
            // DefaultStampData(s) writes text[0] to text[3], so a new StampData must hold at least
            // four items.
            StampData s = new StampData();
            DefaultStampData(s);

            return s;
        }

        /// <summary>
        /// Order matters: the engine and licence come first, then resolution, fonts and stamp data,
        /// then the font list, and the controls last.
        /// </summary>
        private void StampForm_Load(object sender, EventArgs e) {
            // Recorded before anything can resize the box. Zoom mode restores this size.
            stampPictSize = stampPict.Size;

            // Control events fired while filling must not render before Shown.
            loading = true;

            // The engine object exists before the licence check, so StampForm_Closed can
            // uninitialise it even when the key is refused.
            stm = new Stamper();
            currLicenseKey = SAS.licenseKey;

            int iResult;
            // License Check & Init //
            iResult = stm.Initialize(currLicenseKey);
            // Keeps asking until a key is accepted. Cancelling closes the window. The key is
            // stored in SAS only when the dialog's store box is checked; otherwise it lasts for
            // this session.
            while (iResult != (int)Erresult.ERR_OK) {
                // The engine's licence status is passed to the dialog each time it is shown.
                int stat = stm.GetLicenseError();

                using (LicenseForm license = new LicenseForm(currLicenseKey, stat)) {
                    if (license.ShowDialog(this) != DialogResult.OK) {
                        MessageBox.Show("ライセンスキーが不正です。\n起動できません。");
                        // Close runs StampForm_Closing, which still saves the three setting files.
                        Close();
                        return;
                    }

                    // The assignment inside the call updates currLicenseKey even when the key is
                    // rejected, so the next dialog is pre-filled with the last attempt.
                    if (stm.Initialize(currLicenseKey = license.licenseTxt.Text) == (int)Erresult.ERR_OK) {
                        if (license.storeChk.Checked) SAS.licenseKey = currLicenseKey;
                        break;
                    }
                }
            }
            // Set only once Initialize has succeeded, and set again after every re-initialisation.
            stm.SetPictureResolution(VIEW_DPI);

            // The model is created only after the engine is licensed.
            stmData = new StampData();

            stmData.config.usr_font_folder = SAS.userFontFolder;
            // The folder is registered before the stamp file is read. The call below registers it
            // again with whatever usr_font_folder holds once the file has been read.
            stm.UserFontFolder(stmData.config.usr_font_folder);

            // show_all_value later selects this mode in the combo, which fires sizeMode_Changed
            // and applies it to the picture box.
            stmData.config.sizeMode = SF.stampSizeMode;

            // Load Stamp Setting //
            string stampSettingFile = SF.lastStampSetting;
            // The first text item is selected, unless the stamp file sets another.
            stmData.visible_text_num = 0;

            if (File.Exists(stampSettingFile)) {   // Load Default Stamp Setting
                // XmlData reads the stamp file. StampCount tells whether any stamp was found in
                // it.
                XmlData xml = new XmlData(stampSettingFile);

                // A file with no stamp falls back to the defaults. The window title still shows
                // that file's name, and curr_stm_file is left unset.
                if (xml.StampCount < 1) {//スタンプデータがないかったら
                    DefaultStampData(stmData);
                }
                else {
                    // The stamp read from the file replaces the values in the new StampData.
                    xml.StampData(stmData);
                    // This first fill runs before the font list exists, so fonts cannot be
                    // selected yet. The fill at the end of Load repeats it with the list in place.
                    show_all_value();

                    stmData.misc.curr_stm_file = Path.GetFileName(stampSettingFile);
                    // Relative paths in the stamp settings are then resolved against the stamp
                    // file's folder.
                    stmData.misc.curr_stm_dir = Path.GetDirectoryName(stampSettingFile);
                    // Changes the current directory for the whole process.
                    Directory.SetCurrentDirectory(stmData.misc.curr_stm_dir);
                }
                // The title uses the file name without its extension.
                this.Text = "電子印鑑 - " + Path.GetFileNameWithoutExtension(stampSettingFile);
            }
            else {  // or Load Blank Data
                // No remembered file: default data under the name 新規.stm in the current directory.
                DefaultStampData(stmData);

                stmData.misc.curr_stm_file = "新規.stm";
                // The current directory becomes the default folder for saving the new stamp.
                stmData.misc.curr_stm_dir = Directory.GetCurrentDirectory();
                this.Text = "電子印鑑 - " + "新規";
            }

            // An empty or null folder is not passed to the engine.
            if (stmData.config.usr_font_folder != null && stmData.config.usr_font_folder.Length > 0) {
                stm.UserFontFolder(stmData.config.usr_font_folder);
            }

            // Built after the user font folder is registered, so its fonts appear in the list.
            Recreate_font_list(); // Default Font List

            // The final fill, with fonts available. loading is still set, so none of the change
            // events it fires renders.
            show_all_value();

            // Focus goes to a hidden, disabled box, so no editing box starts focused or shows its
            // hint.
            this.ActiveControl = InvisibleTextBox;

            // Shown then performs the first render.
            appStatLbl.Text = "準備完了";
        }

        /// <summary>
        /// The native picture buffer is freed through stm before Uninitialize, because freeing
        /// needs the engine.
        /// </summary>
        private void StampForm_Closed(object sender, FormClosedEventArgs e) {
            // stm is null when Closed has already run or Load never created it.
            if (stm != null) {
                // stampImg is null if no render has finished. In that case only Uninitialize runs.
                stampImg?.Dispose(stm);
                stm.Uninitialize();
            }
            // A cleared engine makes a later Shown return at once.
            stm = null;
        }
        /// <summary>
        /// The three setting files are written on every close, including the close done when the
        /// licence is refused.
        /// </summary>
        private void StampForm_Closing(object sender, FormClosingEventArgs e) {  // Last Setting
            // Each setting object writes its own file. They are saved in the order PF, SF, SAS.
            PF.Save();
            SF.Save();
            SAS.Save();
        }

        //menu bar proc
        //-File-//
        private void mm_F_Exit_Clk(object sender, EventArgs e) {
            // Closing through Close runs StampForm_Closing, so the settings are saved as with any
            // other close.
            Close();
        }

        //-File-File-//
        private void mm_File_New_Clicked(object sender, EventArgs e) {
            // Replaces stmData outright. Refilling the controls may change none of them, such as
            // after only an image was added, so one Renew_stamp follows, as in File > Open.
            stmData = DefaultStampData();

            // The same placeholder name that Load uses for a blank stamp. File > Save finds no
            // such file and goes to Save As.
            stmData.misc.curr_stm_file = "新規.stm";
            // The new data has no directory of its own, so the current directory becomes the save
            // folder.
            if (stmData.misc.curr_stm_dir == "") stmData.misc.curr_stm_dir = Directory.GetCurrentDirectory();

            // Without this flag, each field set by show_all_value would request a render of its
            // own.
            loading = true;
            show_all_value();
            loading = false;

            Renew_stamp();
        }

        /// <summary>
        /// Opening a file makes it the remembered stamp file, even when it turns out to hold no
        /// stamp.
        /// </summary>
        private void mm_File_Open_Clicked(object sender, EventArgs e) {
            // The dialog starts at the current stamp's name and folder.
            OpenFileDialog ofd = new OpenFileDialog();

            ofd.FileName = stmData.misc.curr_stm_file;
            ofd.InitialDirectory = stmData.misc.curr_stm_dir;
            ofd.Filter = "スタンプ設定ファイル(*.stm)|*.stm|すべて(*.*)|*.*";
            ofd.Title = "スタンプ設定データを開く";
            // RestoreDirectory puts back the process's current directory after the dialog closes.
            ofd.RestoreDirectory = true;

            if (ofd.ShowDialog() == DialogResult.OK) {
                // Remembered before the file is read, so the next start tries this file even if it
                // holds no stamp.
                SF.lastStampSetting = ofd.FileName;

                // A fresh object, so no values from the previous stamp survive the read.
                stmData = new StampData();

                // The new object gets the file's name and folder at once. File > Save then writes
                // back to the same file.
                stmData.misc.curr_stm_file = Path.GetFileName(ofd.FileName);
                stmData.misc.curr_stm_dir = Path.GetDirectoryName(ofd.FileName);

                // The file is read only after the dialog is accepted.
                XmlData xml = new XmlData(ofd.FileName);

                if (xml.StampCount > 0) {
                    // The wait cursor covers reading the file and refilling the controls.
                    // Rendering continues in the background after the cursor is restored.
                    this.UseWaitCursor = true;
                    this.Cursor = Cursors.WaitCursor;
                    appStatLbl.Text = "スタンプ設定データ読み込み...";
                    // Requests a repaint so the status text can appear before the file is read.
                    this.Invalidate();

                    xml.StampData(stmData);
                    // The selection is reset to the first item, overriding any value read from the
                    // file.
                    stmData.visible_text_num = 0;

                    // Suppresses one render per field while refilling. One Renew_stamp follows.
                    loading = true;
                    show_all_value();
                    loading = false;

                    // A single render for the whole file, requested after the refill.
                    Renew_stamp();

                    appStatLbl.Text = "スタンプ設定データ";
                    this.Cursor = Cursors.Default;
                    this.UseWaitCursor = false;

                    // The title changes only after a successful read. A file with no stamp leaves
                    // it as File > New sets it.
                    this.Text = "電子印鑑 - " + Path.GetFileNameWithoutExtension(ofd.FileName);
                }
                else {
                    // The name and folder already taken from the file are replaced by File > New's
                    // defaults, apart from an empty folder, which becomes the current directory.
                    MessageBox.Show("スタンプ設定データにスタンプ指定がありません。", "設定データ", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    // A file with no stamp is treated like File > New.
                    mm_File_New_Clicked(sender, e);
                }
                // Focus moves to the hidden box, as at the end of Load.
                this.ActiveControl = InvisibleTextBox;
            }
            // The dialog is disposed on both the OK and the cancel paths.
            ofd.Dispose();
        }

        // Fix 20200414 内部メソッド呼び出し部分は mm_File_AltNamed_Clicked(sender, e) にダイレクト
        private void mm_File_Save_Clicked(object sender, EventArgs e) {//-File
            // A path that does not exist yet, such as the new-stamp name, and any write error both
            // fall back to Save As.
            string path = stmData.misc.curr_stm_dir + '/' + stmData.misc.curr_stm_file;

            // Only an existing file is overwritten here. A new name goes through the Save As
            // dialog with its overwrite prompt.
            if (!File.Exists(path)) {
                mm_File_AltNamed_Clicked(sender, e);
                return;
            }

            StreamWriter sw = null;
            try {
                // UnicodeEncoding writes UTF-16 with a byte order mark, the same as Save As.
                sw = new StreamWriter(File.Open(path, FileMode.Create), new UnicodeEncoding());
                sw.Write(stmData.CreateXml());

                // Closing the writer flushes it and closes the FileStream it wraps.
                sw.Close();
                sw.Dispose();
            }
            catch {
                // The file is released first, as Save As may write to it.
                try { sw?.Dispose(); } catch { }
                // Save As lets the user choose another file after a failed write.
                mm_File_AltNamed_Clicked(sender, e);
            }
        }

        /// <summary>
        /// Save As. It also makes the chosen file the current and remembered stamp file.
        /// </summary>
        private void mm_File_AltNamed_Clicked(object sender, EventArgs e) {  // File-Save
            SaveFileDialog sfd = new SaveFileDialog();

            // Only the file name part is suggested. The folder is given through InitialDirectory.
            sfd.FileName = Path.GetFileName(stmData.misc.curr_stm_file);
            sfd.InitialDirectory = stmData.misc.curr_stm_dir;
            sfd.Filter = "スタンプ設定ファイル(*.stm)|*.stm|すべて(*.*)|*.*";
            sfd.Title = "スタンプ設定データを保存";
            sfd.RestoreDirectory = true;
            // OverwritePrompt makes the dialog ask before an existing file is replaced.
            sfd.OverwritePrompt = true;

            if (sfd.ShowDialog() == DialogResult.OK) {
                // Save As also makes the chosen file the one opened at the next start.
                SF.lastStampSetting = sfd.FileName;

                stmData.misc.curr_stm_file = Path.GetFileName(sfd.FileName);
                stmData.misc.curr_stm_dir = Path.GetDirectoryName(sfd.FileName);

                Stream s;

                // SaveFileDialog.OpenFile opens the chosen file for writing, creating or
                // truncating it.
                if ((s = sfd.OpenFile()) != null) {
                    string xmlstr = stmData.CreateXml();

                    var sw = new StreamWriter(s, new UnicodeEncoding());
                    sw.Write(xmlstr);
                    sw.Close();
                    s.Close();

                    // The title follows the saved name, as after File > Open.
                    this.Text = "電子印鑑 - " + Path.GetFileNameWithoutExtension(sfd.FileName);
                }
            }
            sfd.Dispose();
        }

        // Fix 20200414 内部メソッド呼び出し部分は直接ファンクション名にする
        private void mm_File_staMp_Pdf(object sender, EventArgs e) {//-File-staMp-pdf
            // width and height come from the last background render. They stay 0 until a render
            // has finished.
            if (stmData.width <= 0 || stmData.height <= 0) {
                // A stamp that never rendered, or that drew nothing, has no size to export.
                MessageBox.Show("スタンプがありません。");
                return;
            }

            SaveFileDialog sfd = new SaveFileDialog();

            // The suggested name is the last export name if there is one, otherwise the stamp file
            // name. PDF, SVG, image and XML exports share converted_file.
            if (stmData.misc.converted_file == "") {
                // The first export suggests the stamp file's name with its extension removed. The
                // filter adds .pdf.
                sfd.FileName = Path.GetFileNameWithoutExtension(stmData.misc.curr_stm_file);
            }
            else {
                sfd.FileName = Path.GetFileNameWithoutExtension(stmData.misc.converted_file);
            }

            // The folder follows the same rule as the name: the last export's folder once there
            // has been one.
            sfd.InitialDirectory = stmData.misc.converted_file == "" ? stmData.misc.curr_stm_dir : stmData.misc.converted_dir;
            sfd.Filter = "PDFファイル(*.pdf)|*.pdf|すべて(*.*)|*.*";
            sfd.Title = "印鑑をPDF形式で保存";
            sfd.RestoreDirectory = true;
            sfd.OverwritePrompt = true;

            if (sfd.ShowDialog() == DialogResult.OK) {  // pdf(not null)
                // The choice is stored before writing. The other exports also read this name and
                // folder for their suggestions.
                stmData.misc.converted_file = Path.GetFileName(sfd.FileName);
                stmData.misc.converted_dir = Path.GetDirectoryName(sfd.FileName);

                // The user's position is saved because the branches below may replace it for this
                // export.
                float tempX = stmData.stampPos[0];
                float tempY = stmData.stampPos[1];

                // The document covers the stamp's extent plus its offset, rounded. For width 100.4
                // and x_pos -20, (int)(100.4 + 20 + 0.5) = 120, then raised to pageSize[0] if that
                // is larger.
                int wth = (int)(stmData.width + Math.Abs(stmData.x_pos) + 0.5f);
                int hgt = (int)(stmData.height + Math.Abs(stmData.y_pos) + 0.5f);
                // The four branches cover the signs of the boundary offsets. A non-negative offset
                // keeps the user's position on that axis.
                if (stmData.x_pos >= 0f && stmData.y_pos >= 0f) {
                    if (wth < stmData.pageSize[0]) wth = stmData.pageSize[0];
                    if (hgt < stmData.pageSize[1]) hgt = stmData.pageSize[1];
                }
                else if (stmData.x_pos < 0f && stmData.y_pos >= 0f) {
                    if (wth < stmData.pageSize[0]) wth = stmData.pageSize[0];
                    if (hgt < stmData.pageSize[1]) hgt = stmData.pageSize[1];
                    // A negative boundary offset is turned into a positive stamp position, so the
                    // stamp lands inside the page. For x_pos -12.5, stampPos[0] becomes 12.5. The
                    // position is replaced, not added, and is restored after saving.
                    stmData.stampPos[0] = -stmData.x_pos;
                }
                else if (stmData.x_pos >= 0f && stmData.y_pos < 0f) {
                    if (wth < stmData.pageSize[0]) wth = stmData.pageSize[0];
                    // In this branch the height is height - y_pos and is not raised to the page
                    // height. For height 80 and y_pos -10 it is 90.
                    hgt = (int)(stmData.height - stmData.y_pos + 0.5f);
                    stmData.stampPos[1] = -stmData.y_pos;
                }
                else // if (stmData.x_pos < 0f && stmData.y_pos < 0f)
                {
                    if (wth < stmData.pageSize[0]) wth = stmData.pageSize[0];
                    if (hgt < stmData.pageSize[1]) hgt = stmData.pageSize[1];
                    stmData.stampPos[0] = -stmData.x_pos;
                    stmData.stampPos[1] = -stmData.y_pos;
                }

                // Canvas size and origin are set on the engine before the document is opened, so
                // they apply to this export.
                if (stmData.pageIsCanvas) { //キャンヴァスは1ページ、常に原穴左上有り
                    stm.SetCanvasSize(stmData.pageSize[0], stmData.pageSize[1]);
                    stm.SetCanvasOrigin(CanvasOrigin.CO_LEFT_TOP);
                }

                // The same XML arguments as the preview render, so the export draws what the
                // preview shows, moved by any position change above.
                string spXml = stmData.CreateXml(false, 1);

                // Each export runs the full cycle on the shared engine: reset, open, paint, write,
                // close.
                stm.ResetStamp();
                // The page has the extended size worked out above, not pageSize.
                stm.OpenNewDoc(wth, hgt, 0);
                stm.PaintStampData(spXml);
                // SavePDF runs after painting and before CloseDoc, while the document is still
                // open.
                stm.SavePDF(sfd.FileName);
                stm.CloseDoc();

                // Restores the user's position, so the export offset reaches neither the preview
                // nor the saved settings.
                stmData.stampPos[0] = tempX;
                stmData.stampPos[1] = tempY;
            }

            sfd.Dispose();
        }

        /// <summary>
        /// Same sizing as the PDF export. The page is written as SVG at print resolution.
        /// </summary>
        private void mm_File_staMp_sVg(object sender, EventArgs e) {//-File-staMp-svg
            // The same boundary check as the PDF export.
            if (stmData.width <= 0 || stmData.height <= 0) {
                MessageBox.Show("スタンプがありません。");
                return;
            }

            SaveFileDialog sfd = new SaveFileDialog();
            // Name and folder suggestions follow the same rule as the PDF export.
            if (stmData.misc.converted_file == "") {
                sfd.FileName = Path.GetFileNameWithoutExtension(stmData.misc.curr_stm_file);
            }
            else {
                sfd.FileName = Path.GetFileNameWithoutExtension(stmData.misc.converted_file);
            }

            sfd.InitialDirectory = stmData.misc.converted_file == "" ? stmData.misc.curr_stm_dir : stmData.misc.converted_dir;
            sfd.Filter = "SVG画像ファイル(*.svg)|*.svg|すべて(*.*)|*.*";
            sfd.Title = "印鑑をSVG画像形式で保存";
            sfd.RestoreDirectory = true;
            sfd.OverwritePrompt = true;

            if (sfd.ShowDialog() == DialogResult.OK) {  // pdf(not null)
                stmData.misc.converted_file = Path.GetFileName(sfd.FileName);
                stmData.misc.converted_dir = Path.GetDirectoryName(sfd.FileName);

                float tempX = stmData.stampPos[0];
                float tempY = stmData.stampPos[1];

                // The same extent calculation as the PDF export. For width 60 and x_pos 5,
                // (int)(60 + 5 + 0.5) = 65, which is then raised to pageSize[0] if that is larger.
                int wth = (int)(stmData.width + Math.Abs(stmData.x_pos) + 0.5f);
                int hgt = (int)(stmData.height + Math.Abs(stmData.y_pos) + 0.5f);
                if (stmData.x_pos >= 0f && stmData.y_pos >= 0f) {
                    if (wth < stmData.pageSize[0]) wth = stmData.pageSize[0];
                    if (hgt < stmData.pageSize[1]) hgt = stmData.pageSize[1];
                }
                else if (stmData.x_pos < 0f && stmData.y_pos >= 0f) {
                    if (wth < stmData.pageSize[0]) wth = stmData.pageSize[0];
                    if (hgt < stmData.pageSize[1]) hgt = stmData.pageSize[1];
                    stmData.stampPos[0] = -stmData.x_pos;
                }
                else if (stmData.x_pos >= 0f && stmData.y_pos < 0f) {
                    if (wth < stmData.pageSize[0]) wth = stmData.pageSize[0];
                    hgt = (int)(stmData.height - stmData.y_pos + 0.5f);
                    stmData.stampPos[1] = -stmData.y_pos;
                }
                else // if (stmData.x_pos < 0f && stmData.y_pos < 0f)
                {
                    if (wth < stmData.pageSize[0]) wth = stmData.pageSize[0];
                    if (hgt < stmData.pageSize[1]) hgt = stmData.pageSize[1];
                    stmData.stampPos[0] = -stmData.x_pos;
                    stmData.stampPos[1] = -stmData.y_pos;
                }

                // Canvas settings apply as in the PDF export.
                if (stmData.pageIsCanvas) {//キャンヴァスは1ページ、常に原穴左上有り
                    stm.SetCanvasSize(stmData.pageSize[0], stmData.pageSize[1]);
                    stm.SetCanvasOrigin(CanvasOrigin.CO_LEFT_TOP);
                }

                // SVG is always painted on the foreground layer. The previous layer is restored
                // afterwards.
                var last = stmData.layer.layer;
                stmData.layer.layer = StampLayer.Layer.Foreground;

                // The XML is built after the layer is switched, so the switch reaches the engine.
                string spXml = stmData.CreateXml(false, 1);

                stm.ResetStamp();
                stm.OpenNewDoc(wth, hgt, 0);
                // The resolution is changed only after painting and only around PageToSvg.
                stm.PaintStampData(spXml);

                // Output uses PRNT_DPI. VIEW_DPI is restored at once, so later previews keep their
                // resolution.
                stm.SetPictureResolution(PRNT_DPI);
                // Page 1 is the only page the export document holds.
                stm.PageToSvg(1, sfd.FileName);
                stm.SetPictureResolution(VIEW_DPI);

                stm.CloseDoc();

                // The position and the layer are both restored, so neither change reaches the
                // preview or the saved settings.
                stmData.stampPos[0] = tempX;
                stmData.stampPos[1] = tempY;

                stmData.layer.layer = last;
            }

            sfd.Dispose();
        }

        /// <summary>
        /// Writes the stamp XML without rendering, so no boundary check is needed.
        /// </summary>
        private void mm_File_staMp_Xml(object sender, EventArgs e) {//-File-staMp-xml
            // No boundary check, because this export writes only the XML description.
            SaveFileDialog sfd = new SaveFileDialog();
            if (stmData.misc.converted_file == "") {
                sfd.FileName = Path.GetFileNameWithoutExtension(stmData.misc.curr_stm_file);
            }
            else {
                sfd.FileName = Path.GetFileNameWithoutExtension(stmData.misc.converted_file);
            }

            // The folder follows the same rule as the other exports.
            sfd.InitialDirectory = stmData.misc.converted_file == "" ? stmData.misc.curr_stm_dir : stmData.misc.converted_dir;
            sfd.Filter = "XMLスタンプファイル(*.xml)|*.xml|すべて(*.*)|*.*";
            sfd.Title = "印鑑をXMLスタンプデータとして保存";
            sfd.RestoreDirectory = true;
            sfd.OverwritePrompt = true;

            if (sfd.ShowDialog() == DialogResult.OK) {
                stmData.misc.converted_file = Path.GetFileName(sfd.FileName);
                stmData.misc.converted_dir = Path.GetDirectoryName(sfd.FileName);

                Stream s;

                // The file is opened before the XML is built. Both are written inside this block.
                if ((s = sfd.OpenFile()) != null) {
                    // The XML carries either resolved font paths or bare font names, depending on
                    // useFontNameOnly.
                    if(! SAS.useFontNameOnly) stmData.SetFontPath(stm);
                    else                      stmData.CleanFontName();

                    // CreateXml(false) is used without the second argument that the render and
                    // export paths pass.
                    string xmlstr = stmData.CreateXml(false);

                    // UTF-16 with a byte order mark, the same encoding the stamp files use.
                    var sw = new StreamWriter(s, new UnicodeEncoding());
                    sw.Write(xmlstr);
                    sw.Close();
                    // Closing the writer already closes s. Closing s again has no further effect.
                    s.Close();
                }
            }
            sfd.Dispose();
        }

        /// <summary>
        /// Same sizing as the PDF export. The page is written as a raster image at print
        /// resolution.
        /// </summary>
        private void mm_File_staMp_Img(object sender, EventArgs e) {//-File-staMp-Img
            // The same boundary check as the other rendered exports.
            if (stmData.width <= 0 || stmData.height <= 0) {
                MessageBox.Show("スタンプがありません。");
                return;
            }

            SaveFileDialog sfd = new SaveFileDialog();

            if (stmData.misc.converted_file == "") {
                sfd.FileName = Path.GetFileNameWithoutExtension(stmData.misc.curr_stm_file);
            }
            else {
                sfd.FileName = Path.GetFileNameWithoutExtension(stmData.misc.converted_file);
            }

            sfd.InitialDirectory = stmData.misc.converted_file == "" ? stmData.misc.curr_stm_dir : stmData.misc.converted_dir;
            // Filters include PNG, JPEG, TIFF and a combined list with BMP.
            sfd.Filter = "PNG形式|*.png|JPEG形式|*.jpg|TIFF形式|*.tif|すべての画像形式(*.png,*.bmp,*.jpg,*,tif)|*.png;*.bmp;*.jpg;*.jpeg;*.tif;*.tiff|すべて(*.*)|*.*";
            sfd.Title = "印鑑を画像形式で保存";
            sfd.RestoreDirectory = true;
            sfd.OverwritePrompt = true;

            if (sfd.ShowDialog() == DialogResult.OK) {  // pdf(not null)
                stmData.misc.converted_file = Path.GetFileName(sfd.FileName);
                stmData.misc.converted_dir = Path.GetDirectoryName(sfd.FileName);

                float tempX = stmData.stampPos[0];
                float tempY = stmData.stampPos[1];

                // The same extent rule as the PDF export, so the picture covers the stamp plus any
                // offset.
                int wth = (int)(stmData.width + Math.Abs(stmData.x_pos) + 0.5f);
                int hgt = (int)(stmData.height + Math.Abs(stmData.y_pos) + 0.5f);
                if (stmData.x_pos >= 0f && stmData.y_pos >= 0f) {
                    if (wth < stmData.pageSize[0]) wth = stmData.pageSize[0];
                    if (hgt < stmData.pageSize[1]) hgt = stmData.pageSize[1];
                }
                else if (stmData.x_pos < 0f && stmData.y_pos >= 0f) {
                    if (wth < stmData.pageSize[0]) wth = stmData.pageSize[0];
                    if (hgt < stmData.pageSize[1]) hgt = stmData.pageSize[1];
                    stmData.stampPos[0] = -stmData.x_pos;
                }
                else if (stmData.x_pos >= 0f && stmData.y_pos < 0f) {
                    if (wth < stmData.pageSize[0]) wth = stmData.pageSize[0];
                    hgt = (int)(stmData.height - stmData.y_pos + 0.5f);
                    stmData.stampPos[1] = -stmData.y_pos;
                }
                else // if (stmData.x_pos < 0f && stmData.y_pos < 0f)
                {
                    if (wth < stmData.pageSize[0]) wth = stmData.pageSize[0];
                    if (hgt < stmData.pageSize[1]) hgt = stmData.pageSize[1];
                    stmData.stampPos[0] = -stmData.x_pos;
                    stmData.stampPos[1] = -stmData.y_pos;
                }

                // Unlike the PDF and SVG exports, the non-canvas case sets an explicit canvas
                // size.
                if (stmData.pageIsCanvas) {//キャンヴァスは1ページ、常に原穴左上有り
                    stm.SetCanvasSize(stmData.pageSize[0], stmData.pageSize[1]);
                    stm.SetCanvasOrigin(CanvasOrigin.CO_LEFT_TOP);
                }
                else {
                    // A 0 x 0 canvas when the page is not a canvas.
                    stm.SetCanvasSize(0, 0);
                }

                string spXml = stmData.CreateXml(false, 1);

                stm.ResetStamp();
                stm.OpenNewDoc(wth, hgt, 0);
                // The background option is set after painting and before the picture is created.
                stm.PaintStampData(spXml);

                // The background alpha option is 1 for a transparent background and 0 otherwise.
                stm.SetPicture(PictureOpt.PO_BGCOLOR | PictureOpt.PO_ALPHA, stmData.config.transparent ? 1 : 0);

                stm.SetPictureResolution(PRNT_DPI);
                // Page 1 is written at PRNT_DPI. VIEW_DPI is restored at once, as in the SVG
                // export.
                stm.CreatePict(1, sfd.FileName);
                stm.SetPictureResolution(VIEW_DPI);

                stm.CloseDoc();

                // The user's position is restored after the file is written.
                stmData.stampPos[0] = tempX;
                stmData.stampPos[1] = tempY;
            }

            sfd.Dispose();
        }

        //-Setting-//
        private void mm_Set_License_Clicked(object sender, EventArgs e) {
            // The engine is shut down while the dialog is open. Cancelling re-initialises it with
            // the previous key. An empty key or a rejected key asks again.
            stm.Uninitialize();

            // The loop ends only on a cancel or on an accepted key. Both paths leave the engine
            // initialised.
            while (true) {
                using (LicenseForm license = new LicenseForm(currLicenseKey)) {
                    // A cancel re-initialises with currLicenseKey. Its result is not checked here.
                    if (license.ShowDialog() != DialogResult.OK) {
                        stm.Initialize(currLicenseKey);
                        break;
                    }

                    // An empty key asks again without calling Initialize.
                    if (license.licenseTxt.Text.Length < 1) {
                        MessageBox.Show("ライセンスキーが入力されていません");
                        continue;
                    }

                    string newKey;
                    // newKey is adopted only after Initialize accepts it.
                    if (stm.Initialize(newKey = license.licenseTxt.Text) == (int)Erresult.ERR_OK) {
                        currLicenseKey = newKey;
                        // The key is written to SAS only when the store box is checked. Otherwise
                        // it lasts for this session.
                        if (license.storeChk.Checked) SAS.licenseKey = currLicenseKey;
                        break;
                    }

                    // A rejected key shows a message and the loop shows the dialog again.
                    MessageBox.Show("ライセンスキーが不正です。");
                }
            }

            // The resolution is set again after re-initialisation, as in Load.
            stm.SetPictureResolution(VIEW_DPI);
            // A render with the new engine state.
            Renew_stamp();
        }

        private void mm_Set_Font_Clicked(object sender, EventArgs e) {
            var dialog = new FolderBrowserDialog();
            dialog.Description = "追加のフォントフォルダー";
            // The folder browser is rooted at My Computer.
            dialog.RootFolder = System.Environment.SpecialFolder.MyComputer;
            // Only existing folders can be chosen.
            dialog.ShowNewFolderButton = false;
            // The dialog starts at the current folder when one is set.
            if (stmData.config.usr_font_folder != null && stmData.config.usr_font_folder.Length > 0) {
                dialog.SelectedPath = stmData.config.usr_font_folder;
            }

            if (dialog.ShowDialog(this) == DialogResult.OK) {
                // The folder is kept both in the stamp data and in SAS, so it is also used at the
                // next start.
                this.stmData.config.usr_font_folder = dialog.SelectedPath;
                SAS.userFontFolder = stmData.config.usr_font_folder;

                UseWaitCursor = true;
                Cursor = Cursors.WaitCursor;

                // The engine learns the new folder before the list is rebuilt, so its fonts appear
                // in the list.
                stm.UserFontFolder(stmData.config.usr_font_folder);
                Recreate_font_list();

                // Reselects the current item's font in the rebuilt list. A font no longer found
                // gives -1, which clears the selection.
                int n = textNumCmb.SelectedIndex;
                n = fontListCmb.FindStringExact(stmData.text[n].font_name);
                fontListCmb.SelectedIndex = n;

                Cursor = Cursors.Default;
                UseWaitCursor = false;
            }

            dialog.Dispose();
        }

        private void mm_Set_IncreaseTextItems_Clicked(object sender, EventArgs e) {
            // The dialog is given the current item count.
            using (IncreaseTextItem dialog = new IncreaseTextItem(stmData.text.Length)) {
                if (dialog.ShowDialog() == DialogResult.OK) {
                    var old = stmData.text.Length;
                    // ItemNums is the count the user chose.
                    var new_num = dialog.ItemNums;

                    // Array.Resize keeps existing items. New slots get hidden empty items at 50 pt
                    // with 10 margins on every side. Shrinking drops items from the end and moves
                    // the selection to the last remaining item.
                    Array.Resize(ref stmData.text, new_num);
                    if (old < new_num) {
                        for (int j = old; j < new_num; j++) {
                            // Each new slot gets a fresh StampText before setValue is called on
                            // it.
                            stmData.text[j] = new StampText();
                            stmData.text[j].setValue(false   // preview
                                                    , WriteMode.VERTICAL
                                                    , ""
                                                    , null
                                                    , "ＭＳ ゴシック"
                                                    , 50
                                                    , new float[] { 1f, 1f }
                                                    , 1.0f
                                                    , new float[] { 10f, 10f, 10f, 10f }
                                                    );
                        }
                    }
                    else if (textNumCmb.SelectedIndex >= new_num) {
                        // Setting the selection fires textNum_Changed, which loads that item into
                        // the fields before show_all_value rebuilds the list.
                        textNumCmb.SelectedIndex = new_num - 1;
                    }
                    // flag false keeps the fields of the item currently being edited.
                    show_all_value(false);

                    // The render runs after the controls are refilled.
                    Renew_stamp();
                }

                dialog.Dispose();
            }
        }

        private void mm_Set_option_Clicked(object sender, EventArgs e) {
            // The options dialog receives the stamp data and SAS.
            using (StampOption dialog = new StampOption(stmData, SAS)) {
                // A cancel changes nothing and skips the render.
                if (dialog.ShowDialog() != DialogResult.OK) return;

                // Updates VIEW_DPI and VIEW_RATIO together. The print settings are not changed
                // here.
                VIEW_RATIO = (float)PDF_DPI / (VIEW_DPI = (int)dialog.viewDpiTxt.Value);
                // The engine renders previews at the new resolution from the next render on.
                stm.SetPictureResolution(VIEW_DPI);

                // Size in cm = px / dpi × 2.54. For example, 300 px at 72 dpi is about 10.6 cm.
                stampSize_Lbl.Text = "("
                                       + ((float)stmData.pageSize[0] / VIEW_DPI * 2.54).ToString("f1")
                                       + " x "
                                       + ((float)stmData.pageSize[1] / VIEW_DPI * 2.54).ToString("f1")
                                       + " [cm])";

               // The preview is rendered again at the new resolution.
               Renew_stamp();
            }
        }

        /// <summary>
        /// Stamping needs at least one visible text item or a visible image file, and a rendered
        /// boundary with positive width and height.
        /// </summary>
        private void mm_Edit_Stamp_Clicked(object sender, EventArgs e) { //-Edit
            // An empty text array passes this check only with a visible image that has a file
            // name.
            if (stmData.text.Length < 1) {
                if (!stmData.img.visible || stmData.img.file == "") {
                    MessageBox.Show("印鑑に文字または画像がありません。");
                    return;
                }
            }

            int n = 0;

            // Every item with visible_flg set counts, even when its text is empty.
            for (int i = 0; i < stmData.text.Length; i++) {
                if (stmData.text[i].visible_flg) n++;
            }
            // A visible image with a file name counts as one more item.
            if (stmData.img.visible && stmData.img.file != "") n++;

            if (n < 1) {
                MessageBox.Show("印鑑に表示する文字がありません。");
                return;
            }

            // The stamp needs a finished render, since width and height come from the last
            // background render.
            if (stmData.width <= 0 || stmData.height <= 0) {
                MessageBox.Show("スタンプがありません。");
                return;
            }

            using (OpenFileDialog ofd = new OpenFileDialog()) {
                // The last PDF, which may have come from the command line.
                string lastPdf = PF.lastPdf;

                // The dialog starts at the last PDF's folder. With no remembered PDF it starts at
                // the stamp file's folder.
                if (lastPdf.Length > 0) {
                    string sTmp = Path.GetFileName(lastPdf);

                    // GetFileName is empty when the path ends with a separator. The dialog then
                    // starts in the current directory.
                    if (sTmp.Length > 0) {
                        ofd.FileName = sTmp;
                        ofd.InitialDirectory = Path.GetDirectoryName(lastPdf);
                    }
                    else {
                        ofd.FileName = "";
                        ofd.InitialDirectory = ".";
                    }
                }
                else {
                    ofd.FileName = "";
                    ofd.InitialDirectory = stmData.misc.curr_stm_dir;
                }

                ofd.Filter = "PDFファイル(*.pdf)|*.pdf|すべて(*.*)|*.*";
                ofd.Title = "PDFファイルを開く";
                ofd.RestoreDirectory = true;
                if (ofd.ShowDialog() != DialogResult.OK) return;

                // Remembered once chosen, before the stamping dialog opens.
                PF.lastPdf = ofd.FileName;

                // PdfForm works on the same Stamper and StampData. The preview is rendered again
                // once the dialog closes.
                using (PdfForm dialog = new PdfForm(stm, stmData, ofd.FileName))
                {
                    // Modal and owned by this window. The dialog uses the same Stamper and
                    // StampData objects.
                    dialog.ShowDialog(this);
                }

                // The preview is rendered again once the dialog has closed.
                Renew_stamp();
            }
        }

        private void mm_Edit_Img(object sender, EventArgs e) {
            // A 白文印 stamp cannot show an image.
            if (hakubunChk.Checked) {    //白文印チェックボックス
                MessageBox.Show("白文印では画像を表示できません。");
                return;
            }

            // The image dialog gets this form and the current StampData.
            var dialog = new ImageDlg(this, stmData);
            dialog.ShowDialog();
            dialog.Dispose();
        }

        // Sub Proc //
        public class PdfImage {
            /// <summary>
            /// img is built over the native buffer at data without copying it, so data must stay
            /// allocated for as long as img is in use.
            /// </summary>
            public Image img;
            /// <summary>
            /// IntPtr.Zero until the first buffer is created.
            /// </summary>
            public IntPtr data = IntPtr.Zero;

            /// <summary>
            /// Must be given the Stamper that allocated data.
            /// </summary>
            public void Dispose(Stamper _stm) {
                // The buffer and the Bitmap over it are released together. Neither field is reset
                // afterwards.
                _stm.FreePictBufEx(data);
                img?.Dispose();
            }
        }

        /// <summary>
        /// The out values are used as width, height and stride, in that order, when the Bitmap is
        /// built.
        /// </summary>
        private static PdfImage CreatePageImage(int pageNumber, Stamper _stm, bool transparent) {
            // A new holder is created for every call.
            PdfImage image = new PdfImage();
            if (transparent) {
                // The two variants differ only in the first code passed and in the pixel format
                // the buffer is read as: 32-bit ARGB or 24-bit RGB.
                _stm.CreatePictBufPageEx(pageNumber, 5u, 4u, out image.data, out int width, out int height, out int stride, out int w);
                // The Bitmap reads the engine's buffer directly. It does not copy it.
                image.img = new Bitmap(width, height, stride, PixelFormat.Format32bppArgb, image.data);
            }
            else {
                _stm.CreatePictBufPageEx(pageNumber, 1u, 4u, out image.data, out int width, out int height, out int stride, out int w);
                // Opaque images are read as three bytes per pixel.
                image.img = new Bitmap(width, height, stride, PixelFormat.Format24bppRgb, image.data);
            }
            return image;
        }

        /// <summary>
        /// Renders page 1, opaque unless asked otherwise.
        /// </summary>
        public static PdfImage CreateImage(Stamper _stm, bool transparent = false) {
            // Page 1 holds the stamp in both the preview and the export documents.
            return CreatePageImage(1, _stm, transparent);
        }

        /// <summary>
        /// The page-number overload is always opaque.
        /// </summary>
        public static PdfImage CreateImage(int pageNumber, Stamper _stm) {
            return CreatePageImage(pageNumber, _stm, false);
        }

        /// <summary>
        /// Releases the old picture and its native buffer, renders page 1 into a new one and wraps
        /// it. Returns false for a null image or a failed opaque render.
        /// </summary>
        public static bool UpdateImage(Stamper _stm, PdfImage image, bool transparent = false) {
            // A null holder returns false before anything is released.
            if (image == null) return false;
            // The Bitmap is disposed before the buffer it wraps is freed.
            image.img?.Dispose();
            // The buffer from the previous render is freed before a new one is created for this
            // render.
            _stm.FreePictBufEx(image.data);
            int width, height, stride, w;
            if (transparent) {
                _stm.CreatePictBufPageEx(1, 5u, 4u, out image.data, out width, out height, out stride, out w);
                // The transparent path creates its Bitmap without checking the engine's result.
                image.img = new Bitmap(width, height, stride, PixelFormat.Format32bppArgb, image.data);
            }
            else {
                if (_stm.CreatePictBufPageEx(1, 1u, 4u, out image.data, out width, out height, out stride, out w) != (int)Erresult.ERR_OK) return false;
                image.img = new Bitmap(width, height, stride, PixelFormat.Format24bppRgb, image.data);
            }
            return true;
        }

        /// <summary>
        /// Touched only inside lock(taskFlag).
        /// </summary>
        private class TaskFlag {
            /// <summary>
            /// Set by Renew_stamp and cleared at the end of the task body.
            /// </summary>
            public bool running { get; set; }
            /// <summary>
            /// Set by a request that finds a render running, and cleared when the rerun starts.
            /// </summary>
            public bool waiting { get; set; }

            public TaskFlag() {
                // Both flags start false, so the first request starts a task.
                running = waiting = false;
            }
        }

        //-子ダイアログボックス-//
        //-Text-//
        private void textNum_Changed(object sender, EventArgs e) {
            // Clearing the items in show_all_value fires this event as well, so an empty list is
            // ignored.
            if (textNumCmb.Items.Count <= 0) return;

            // The combo index equals the index in stmData.text, because show_all_value inserts one
            // entry per item in order.
            int tnIndex = textNumCmb.SelectedIndex;

            // Ignores an index past the text array.
            if (tnIndex >= stmData.text.Length) return;

            // Records the selection, so show_all_value can restore it.
            show_text_value(stmData.text[stmData.visible_text_num = tnIndex]);
        }

        private void textVisible_Changed(object sender, EventArgs e) {  // マスターのみ
            // Every text handler edits the item selected in textNumCmb.
            int tnIndex = textNumCmb.SelectedIndex;

            // Hiding or showing an item is stored on that item only.
            stmData.text[tnIndex].visible_flg = textVisibleChk.Checked;

            // Renders whether the item was shown or hidden, since both change the picture.
            Renew_stamp();
        }

        private void textColorBtn_Clicked(object sender, EventArgs e) {
            Color color;
            // The colour edited is the selected item's colour.
            int tnIndex = textNumCmb.SelectedIndex;

            if (stmData.text[tnIndex].color.kind == Color.ColorKind.COMMON) {
                color = stmData.misc.color;
            }
            else {
                color = stmData.text[tnIndex].color;
            }

            // The dialog starts from the effective colour. Its result is stored on the item, so
            // choosing a colour replaces COMMON with whatever kind the dialog returns.
            ColorSelect dialog = new ColorSelect(color);
            if (dialog.ShowDialog() == DialogResult.OK) {
                // The item keeps its own colour from now on, so changes to the shared colour no
                // longer reach it.
                stmData.text[tnIndex].color = dialog.color;
                // The box is refreshed from the stored colour.
                show_text_color(tnIndex);

                Renew_stamp();
            }
            dialog.Dispose();
        }

        private void text_Changed(object sender, EventArgs e) {  // マスターのみ
            int tnIndex = textNumCmb.SelectedIndex;

            // The combo label is updated right after the text, so the list shows the new text.
            stmData.text[tnIndex].text = textTxt.Text;
            if (stmData.text[tnIndex].text != null && stmData.text[tnIndex].text.Length > 0) {
                textNumCmb.Items[tnIndex] = ("文字列" + (tnIndex + 1).ToString() + " (" + stmData.text[tnIndex].text + ")");
            }
            else {
                textNumCmb.Items[tnIndex] = ("文字列" + (tnIndex + 1).ToString());
            }

            // Edits to a hidden item only relabel the combo box. They do not render.
            if (stmData.text[tnIndex].visible_flg)
                Renew_stamp();
        }

        private void fontName_Changed(object sender, EventArgs e) {  // マスターのみ
            int tnIndex = textNumCmb.SelectedIndex;

            // fontListCmb.Text is the text of the selected entry, which comes from the engine's
            // font list.
            stmData.text[tnIndex].font_name = fontListCmb.Text;

            Renew_stamp();
        }

        /// <summary>
        /// The font size is a float, so fractional sizes are kept.
        /// </summary>
        private void fontSize_Changed(object sender, EventArgs e) {  // マスターのみ
            int tnIndex = textNumCmb.SelectedIndex;

            // canMinus is false, so a negative entry becomes its absolute value.
            if (!Convert_to_float(fontSizeNum.Text, out float f, "フォントサイズ={0}", "正数値を指定します"))
                return;

            // Stored only after a successful conversion.
            stmData.text[tnIndex].font_size = f;

            Renew_stamp();
        }

        private void tscaleXNum_Changed(object sender, EventArgs e) {
            int tnIndex = textNumCmb.SelectedIndex;

            // Invalid input keeps the old scale but still renders.
            if (Convert_to_float(tscaleXNum.Text, out float f, "縦拡大={0}", "正数値を指定します"))
                stmData.text[tnIndex].scale[0] = f;

            Renew_stamp();
        }

        private void tscaleYNum_Changed(object sender, EventArgs e) {
            int tnIndex = textNumCmb.SelectedIndex;

            // The same handling as the X scale box, for scale[1].
            if (Convert_to_float(tscaleYNum.Text, out float f, "縦拡大={0}", "正数値を指定します"))
                stmData.text[tnIndex].scale[1] = f;

            Renew_stamp();
        }

        private void cspace_Changed(object sender, EventArgs e) {
            int tnIndex = textNumCmb.SelectedIndex;

            // Character spacing is the one text value that may be negative.
            if (!Convert_to_float(cspaceNum.Text, out float f, "字間={0}", "数値を指定します", true))
                return;

            stmData.text[tnIndex].cspace = f;

            Renew_stamp();
        }

        private void expnd_Changed(object sender, EventArgs e) {
            int side;

            // The Tags "0" to "3" are the spaceL, R, T and B boxes, matching expand's order and
            // sSide.
            switch ((sender as TextBox).Tag) {
                case "0":
                    side = 0;   break;
                case "1":
                    side = 1;   break;
                case "2":
                    side = 2;   break;
                case "3":
                    side = 3;   break;
                default:
                    return;
            }

            int tnIndex = textNumCmb.SelectedIndex;

            // The side names are in the same order as the Tags and the expand indices.
            string[] sSide = { "左", "右", "上", "下" };
            if (!Convert_to_float((sender as TextBox).Text, out float f, sSide[side] + "余白={0}", "正数値を指定します"))
                return;

            // The margin of the selected item is updated.
            stmData.text[tnIndex].expand[side] = f;

            Renew_stamp();
        }

        private void wmodeSel_Changed(object sender, EventArgs e) {  // マスターのみ
            int tnIndex = textNumCmb.SelectedIndex;

            // The combo index is cast to WriteMode, so the item order 横書, 縦書 must match the enum.
            stmData.text[tnIndex].wmode = (WriteMode)wmodeCmb.SelectedIndex;

            Renew_stamp();
        }

        private void boldCmb_Changed(object sender, EventArgs e) {  // マスターのみ
            int index = textNumCmb.SelectedIndex;

            // Combo index 0 ("-1") stores bolden -1.
            stmData.text[index].bolden = boldCmb.SelectedIndex - 1;

            Renew_stamp();
        }

        //-Picture-//
        private void pageSize_Changed(object sender, EventArgs e) {
            // Page size is a positive integer in pixels. A negative entry becomes its absolute
            // value.
            int size;

            // The Tags "W" and "H" come from the designer settings of the width and height boxes.
            switch ((sender as TextBox).Tag) {
                case "W":
                    if (!Convert_to_int(pageWidthNum.Text, out size, "幅={0}", "正整数値を指定します")) return;
                    // Stored as an integer. Convert_to_int cuts "300.7" to 300.
                    stmData.pageSize[0] = size;
                    break;
                case "H":
                    if (!Convert_to_int(pageHeightNum.Text, out size, "高さ={0}", "正整数値を指定します")) return;
                    stmData.pageSize[1] = size;
                    break;
                default:
                    break;
            }

            // Shows the page size in cm at the viewing DPI. For example, 213 px at 72 dpi is 7.5
            // cm.
            stampSize_Lbl.Text = "("
                                   + ((float)stmData.pageSize[0] / VIEW_DPI * 2.54).ToString("f1")
                                   + " x "
                                   + ((float)stmData.pageSize[1] / VIEW_DPI * 2.54).ToString("f1")
                                   + " [cm])";

            // Renders whether or not a value was stored. A Tag other than "W" or "H" only
            // refreshes the label.
            Renew_stamp();
        }

        private void pos_Changed(object sender, EventArgs e) {
            float pos;

            // The Tags "X" and "Y" come from the designer.
            switch ((sender as TextBox).Tag) {
                case "X":
                    // Typed positions are always zero or positive. Only the exports set negative
                    // offsets, and they restore the value afterwards.
                    if (!Convert_to_float(posXNum.Text, out pos, "横位置={0}", "正数値を指定します")) return;
                    stmData.stampPos[0] = pos;
                    break;
                case "Y":
                    if (!Convert_to_float(posYNum.Text, out pos, "縦位置={0}", "正数値を指定します")) return;
                    stmData.stampPos[1] = pos;
                    break;
                default:
                    break;
            }

            Renew_stamp();
        }

        /// <summary>
        /// Mode 0 shows the image at 100% in a scrolling panel. Mode 1 zooms it into the box size
        /// recorded at Load.
        /// </summary>
        private void sizeMode_Changed(object sender, EventArgs e) {
            // The mode is stored before the display is switched.
            stmData.config.sizeMode = sizeModeCmb.SelectedIndex;

            if (stmData.config.sizeMode == 0) {
                stampPict.SizeMode = PictureBoxSizeMode.AutoSize;
                // AutoSize lets the box take the image size, and the panel scrolls.
                stampPictPnl.AutoScroll = true;
                SF.stampSizeMode = stmData.config.sizeMode = 0;
            }
            else {
                stampPictPnl.AutoScroll = false;
                // Zoom keeps the aspect ratio inside the fixed box.
                stampPict.SizeMode = PictureBoxSizeMode.Zoom;
                // AutoSize may have resized the box, so the size recorded at Load is restored.
                stampPict.Size = stampPictSize;
                SF.stampSizeMode = stmData.config.sizeMode = 1;
            }
        }

        /// <summary>
        /// Percent is clamped to 0–100 and stored as 0–1, so 75 becomes 0.75. Empty text gives 0,
        /// and the stamp becomes fully transparent until a number is entered.
        /// </summary>
        private void alphaNum_Changed(object sender, EventArgs e) {
            // The return value is not checked. A failed conversion leaves f at 0, so the stamp
            // becomes fully transparent.
            Convert_to_float(alphaNum.Text, out float f, "不透明度={0}", "数値を指定します");

            if (f < 0f) f = 0f;
            else if (f > 100f) f = 100f;

            // The percent is stored as a fraction.
            stmData.alpha = f / 100f;

            Renew_stamp();
        }

        private void sscaleXNum_Changed(object sender, EventArgs e) {
            // Unparsable text gives a scale of 0.
            stmData.mtrx[0] = ToFloat(sscaleXNum.Text);

            Renew_stamp();
        }

        private void sscaleYNum_Changed(object sender, EventArgs e) {
            // Unparsable text gives a scale of 0, as for the X box.
            stmData.mtrx[3] = ToFloat(sscaleYNum.Text);

            Renew_stamp();
        }

        private void hakubunChk_Changed(object sender, EventArgs e) {
            // Without this guard, filling the controls from a file would bring up the
            // confirmation.
            if (loading) return;

            // 白文印 only works with an ellipse border. Cancelling unchecks the box, which runs this
            // handler again with Checked false.
            if (hakubunChk.Checked && borderKindTab.SelectedIndex != 0) {
                // The message names the border change, and the image warning is added in front of
                // it when an image is shown.
                string msg = "枠線が「楕円」に変更されます。";
                if (stmData.img.visible) msg = "画像は表示されません。\n" + msg;

                if (MessageBox.Show(msg, "白文印", MessageBoxButtons.OKCancel) != DialogResult.OK) {
                    // The uncheck runs this handler again, which stores false and renders.
                    hakubunChk.Checked = false;
                    return;
                }
                // Selecting tab 0 fires borderKind_Changed, which sets the ellipse kind and
                // requests a render. The request below is merged with it.
                borderKindTab.SelectedIndex = 0;
            }

            // The flag is stored whether the box was checked or unchecked.
            stmData.config.hakubun = hakubunChk.Checked;

            Renew_stamp();
        }

        //-Border-//
        private void border_Changed(object sender, EventArgs e) {
            // Index 0 means no border. The top and right margins and the clipping box are enabled
            // only for an ellipse border.
            bool use = stmData.border.use = borderCmb.SelectedIndex > 0;
            // With no border, the kind tabs are hidden.
            borderKindTab.Visible = use;

            // Ellipse means tab 0 with the border in use.
            bool ellipse = use && borderKindTab.SelectedIndex == 0;
            tspaceLbl.Enabled = rspaceLbl.Enabled = ellipse;
            spaceTNum.Enabled = spaceRNum.Enabled = ellipse;
            // With no border or a non-ellipse kind, the clip box is disabled but border.clip keeps
            // its value.
            clipChk.Enabled = ellipse;

            Renew_stamp();
        }

        private void clip_Changed(object sender, EventArgs e) {
            stmData.border.clip = clipChk.Checked;

            Renew_stamp();
        }

        private void borderKind_Changed(object sender, EventArgs e) {
            // The cast relies on the tab order matching BorderKind.
            stmData.border.kind = (BorderKind)borderKindTab.SelectedIndex;

            switch (stmData.border.kind) {
                case BorderKind.ELLIPSE:
                    clipChk.Visible = true;
                    tspaceLbl.Enabled = rspaceLbl.Enabled = true;
                    spaceTNum.Enabled = spaceRNum.Enabled = true;
                    clipChk.Enabled = true;
                    break;
                case BorderKind.CIRCLE:
                case BorderKind.RECTANGLE:
                    // The clip box is only hidden. border.clip keeps its stored value.
                    clipChk.Visible = false;
                    tspaceLbl.Enabled = rspaceLbl.Enabled = false;
                    spaceTNum.Enabled = spaceRNum.Enabled = false;
                    break;
                default:
                    break;
            }

            Renew_stamp();
        }

        /// <summary>
        /// Tag "D" is the diameter and "H" the sub height.
        /// </summary>
        private void cirSize_Changed(object sender, EventArgs e) {
            // The sender is one of the circle boxes.
            TextBox box = sender as TextBox;
            float f;

            switch (box.Tag) {
                case "D":
                    if (!Convert_to_float(box.Text, out f, "直径={0}", "正数値を指定します")) return;
                    // The diameter is stored as a float, with the sign dropped.
                    stmData.border.cirWidth = f;
                    break;
                case "H":
                    if (!Convert_to_float(box.Text, out f, "サブ={0}", "正数値を指定します")) return;
                    stmData.border.cirSub = f;
                    break;
                // Any other Tag stores nothing but still renders.
                default:
                    break;
            }

            Renew_stamp();
        }

        private void lineW_Changed(object sender, EventArgs e) {
            float f;

            // The Tags "E", "C" and "R" are the ellipse, circle and rectangle line-width boxes.
            switch ((sender as TextBox).Tag) {
                case "E":
                    if (!Convert_to_float(ellLineWNum.Text, out f, "楕円枠線幅={0}", "正数値を指定します")) return;
                    stmData.border.ellLineW = f;
                    break;
                case "C":
                    if (!Convert_to_float(cirLineWNum.Text, out f, "円線幅={0}", "正数値を指定します")) return;
                    stmData.border.cirLineW = f;
                    break;
                case "R":
                    if (!Convert_to_float(recLineWNum.Text, out f, "四角枠線幅={0}", "正数値を指定します")) return;
                    stmData.border.recLineW = f;
                    break;
                default:
                    break;
            }

            Renew_stamp();
        }

        private void ellCorner_Changed(object sender, EventArgs e) {
            float f;

            // The Tags "X" and "Y" are the two ellipse corner boxes.
            switch ((sender as TextBox).Tag) {
                case "X":
                    if (!Convert_to_float(ellCornerXNum.Text, out f, "楕円コーナー横={0}", "正数値を指定します")) return;
                    stmData.border.ellCornerX = f;
                    break;
                case "Y":
                    if (!Convert_to_float(ellCornerYNum.Text, out f, "楕円コーナー縦={0}", "正数値を指定します")) return;
                    stmData.border.ellCornerY = f;
                    break;
                default:
                    break;
            }

            Renew_stamp();
        }

        private void recSize_Changed(object sender, EventArgs e) {
            float f;

            // The Tags "W" and "H" are the rectangle width and height boxes.
            switch ((sender as TextBox).Tag) {
                case "W":
                    if (!Convert_to_float(recWidthNum.Text, out f, "四角幅={0}", "正数値を指定します")) return;
                    stmData.border.recWidth = f;
                    break;
                case "H":
                    if (!Convert_to_float(recHeightNum.Text, out f, "四角高={0}", "正数値を指定します")) return;
                    stmData.border.recHeight = f;
                    break;
                default:
                    // Unlike the other border handlers, an unknown Tag returns without rendering.
                    return;
            }

            Renew_stamp();
        }

        private void borderColorBtn_Clicked(object sender, EventArgs e) {
            Color color;

            // The dialog starts from the effective colour, as for text items.
            if (stmData.border.color.kind == Color.ColorKind.COMMON) {
                color = stmData.misc.color;
            }
            else {
                color = stmData.border.color;
            }

            ColorSelect dialog = new ColorSelect(color);
            if (dialog.ShowDialog() == DialogResult.OK) {
                // The border keeps its own colour from now on.
                stmData.border.color = dialog.color;
                show_border_color();

                Renew_stamp();
            }
            dialog.Dispose();
        }

        //-Common Color-//
        private void commonColor_Changed(object sender, EventArgs e) {
            // Switching the kind does not convert values. Each kind keeps its own components. RGB
            // uses integers 0–255 in steps of 5; CMYK and gray use floats 0–1 in steps of 0.05.
            switch (commonColorCmb.SelectedIndex) {
                // Index 0 is RGB, following the combo's item order.
                case 0:
                    stmData.misc.color.kind = Color.ColorKind.RGB;
                    ccValLbl1.Text = "Red";
                    ccValLbl2.Text = "Green";
                    ccValLbl3.Text = "Blue";
                    ccValLbl4.Text = "";

                    // The box limits are set before Text is assigned, so the boxes hold the values
                    // within the new range.
                    ccValNum1.MaximumValue = ccValNum2.MaximumValue = ccValNum3.MaximumValue = 255;
                    ccValNum1.ParticleInt = ccValNum2.ParticleInt = ccValNum3.ParticleInt = 5;
                    // Whole numbers for RGB components.
                    ccValNum1.NumKind = ccValNum2.NumKind = ccValNum3.NumKind = NumberKind.整数;

                    // Setting Text fires ccVal_Changed for each box, which writes the value
                    // straight back.
                    ccValNum1.Text = stmData.misc.color.rgb[0].ToString();
                    ccValNum2.Text = stmData.misc.color.rgb[1].ToString();
                    ccValNum3.Text = stmData.misc.color.rgb[2].ToString();
                    // Clearing the fourth box fires ccVal_Changed with Tag "3", which the RGB
                    // branch ignores.
                    ccValNum4.Text = "";

                    ccValLbl2.Visible = ccValLbl3.Visible = true;
                    ccValLbl4.Visible = false;
                    ccValNum2.Visible = ccValNum3.Visible = true;
                    ccValNum4.Visible = false;
                    break;
                case 1:
                    stmData.misc.color.kind = Color.ColorKind.CMYK;
                    ccValLbl1.Text = "Cyan";
                    ccValLbl2.Text = "Magenta";
                    ccValLbl3.Text = "Yellow";
                    ccValLbl4.Text = "Black";

                    // Real numbers for CMYK components.
                    ccValNum1.NumKind = ccValNum2.NumKind = ccValNum3.NumKind = ccValNum4.NumKind = NumberKind.実数;
                    ccValNum1.MaximumValue = ccValNum2.MaximumValue = ccValNum3.MaximumValue = ccValNum4.MaximumValue = 1;
                    ccValNum1.ParticleFloat = ccValNum2.ParticleFloat = ccValNum3.ParticleFloat = ccValNum4.ParticleFloat = 0.05f;

                    ccValNum1.Text = stmData.misc.color.cmyk[0].ToString();
                    ccValNum2.Text = stmData.misc.color.cmyk[1].ToString();
                    ccValNum3.Text = stmData.misc.color.cmyk[2].ToString();
                    ccValNum4.Text = stmData.misc.color.cmyk[3].ToString();

                    ccValLbl2.Visible = ccValLbl3.Visible = ccValLbl4.Visible = true;
                    ccValNum2.Visible = ccValNum3.Visible = ccValNum4.Visible = true;
                    break;
                case 2:
                default:
                    stmData.misc.color.kind = Color.ColorKind.GRAY;
                    ccValLbl1.Text = "Gray";
                    // The unused labels are cleared and hidden below.
                    ccValLbl2.Text = ccValLbl3.Text = ccValLbl4.Text = "";

                    ccValNum1.NumKind = NumberKind.実数;
                    ccValNum1.MaximumValue = 1;
                    ccValNum1.ParticleFloat = 0.05f;

                    ccValNum1.Text = stmData.misc.color.gray.ToString();
                    // Clearing boxes 2 to 4 fires ccVal_Changed, which the gray branch ignores
                    // because their Tags are not "0".
                    ccValNum2.Text = ccValNum3.Text = ccValNum4.Text = "";

                    ccValLbl2.Visible = ccValLbl3.Visible = ccValLbl4.Visible = false;
                    ccValNum2.Visible = ccValNum3.Visible = ccValNum4.Visible = false;
                    break;
            }

            // Items set to COMMON show the shared colour, so both labels are refreshed.
            show_text_color(textNumCmb.SelectedIndex);
            show_border_color();

            Renew_stamp();
        }

        private void ccVal_Changed(object sender, EventArgs e) {
            TextBox box = sender as TextBox;
            // The array order matches the Tags "0" to "3".
            NumericBox[] nums = { ccValNum1, ccValNum2, ccValNum3, ccValNum4 };
            int index = 0;
            int ival = 0;
            float fval = 0f;

            // The branch follows the combo, which commonColor_Changed keeps in step with
            // misc.color.kind.
            switch (commonColorCmb.SelectedIndex) {
                case 0: {
                    string[] rgbName = { "赤", "緑", "青" };
                    switch (box.Tag) {
                        case "0": index = 0; break;
                        case "1": index = 1; break;
                        case "2": index = 2; break;
                        default:
                            return;
                    }

                    // Values above 255 are clamped with a status message. Negatives cannot occur,
                    // because canMinus is false.
                    if (!Convert_to_int(nums[index].Text, out ival, rgbName[index] + "={0}", "正数値(0-255)を指定します")) return;
                    // 255 is the upper limit. The status line shows the clamped value.
                    if (ival > 255) {
                        appStatLbl.Text = rgbName[index] + "=255";
                        ival = 255;
                    }

                    // The second clamp also covers values that arrive below 0.
                    if (ival < 0) ival = 0;
                    else if (ival > 255) ival = 255;

                    // The value is clamped before the cast to byte, so it cannot wrap around.
                    stmData.misc.color.rgb[index] = (byte)ival;
                    break;
                }
                case 1: {
                    string[] cmykName = { "シアン", "マゼンタ", "イエロー", "墨" };
                    int channel = -1;
                    switch (box.Tag) {
                        case "0": channel = 0; break;
                        case "1": channel = 1; break;
                        case "2": channel = 2; break;
                        case "3": channel = 3; break;
                        default:
                            break;
                    }

                    if (channel >= 0) {
                        // The CMYK component is converted as a float.
                        if (!Convert_to_float(nums[channel].Text, out fval, cmykName[channel] + "={0}", "正数値(0~1)を指定します")) return;
                        // 1 is the upper limit of a CMYK component.
                        if (fval > 1f) {
                            appStatLbl.Text = cmykName[channel] + "=1";
                            fval = 1f;
                        }
                        index = channel;
                    }

                    // The value is clamped to 0–1 before it is stored.
                    if (fval < 0f) fval = 0f;
                    else if (fval > 1f) fval = 1f;

                    stmData.misc.color.cmyk[index] = fval;
                    break;
                }
                case 2:
                    // Gray has one component, so only the first box counts.
                    if (!"0".Equals(box.Tag)) return;

                    // The single gray component is read from the first box.
                    if (!Convert_to_float(ccValNum1.Text, out fval, "グレー={0}", "正数値(0~1)を指定します")) return;
                    if (fval > 1f) {
                        appStatLbl.Text = "グレー=1";
                        fval = 1f;
                    }

                    if (fval < 0f) fval = 0f;
                    else if (fval > 1f) fval = 1f;

                    // The clamped value is stored.
                    stmData.misc.color.gray = fval;
                    break;
                default:
                    return;
            }

            // Labels that show the shared colour are refreshed.
            show_text_color(textNumCmb.SelectedIndex);
            show_border_color();

            // One render per component change.
            Renew_stamp();
        }

        /// <summary>
        /// Releases the designer components; the native engine is released in StampForm_Closed.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // components holds the designer components, if any were created.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control, sets its layout and connects the event handlers. The constructor
        /// calls it first, so the handlers are connected before Load fills the controls.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(StampForm));
            mainMenu = new MenuStrip();
            mm_File = new ToolStripMenuItem();
            mm_F_New = new ToolStripMenuItem();
            toolStripSeparator4 = new ToolStripSeparator();
            mm_F_Open = new ToolStripMenuItem();
            mm_F_Save = new ToolStripMenuItem();
            mm_F_AltNamed = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            mm_F_staMp = new ToolStripMenuItem();
            mm_F_M_Pdf = new ToolStripMenuItem();
            mm_F_M_sVg = new ToolStripMenuItem();
            mm_F_M_Img = new ToolStripMenuItem();
            mm_F_M_Xml = new ToolStripMenuItem();
            toolStripSeparator2 = new ToolStripSeparator();
            mm_F_Exit = new ToolStripMenuItem();
            mm_Set = new ToolStripMenuItem();
            mm_S_License = new ToolStripMenuItem();
            toolStripSeparator3 = new ToolStripSeparator();
            mm_S_Font = new ToolStripMenuItem();
            mm_S_IncreaseTextItems = new ToolStripMenuItem();
            toolStripSeparator5 = new ToolStripSeparator();
            mm_S_Option = new ToolStripMenuItem();
            mm_Edit = new ToolStripMenuItem();
            mm_E_Img = new ToolStripMenuItem();
            mm_E_Path = new ToolStripMenuItem();
            toolStripSeparator6 = new ToolStripSeparator();
            mm_E_Stamp = new ToolStripMenuItem();
            stampPict = new PictureBox();
            appStat = new StatusStrip();
            appStatLbl = new ToolStripStatusLabel();
            label3 = new Label();
            label2 = new Label();
            stampSizeLbl = new Label();
            stampPosLbl = new Label();
            label5 = new Label();
            label6 = new Label();
            textTxt = new TextBox();
            label7 = new Label();
            label8 = new Label();
            fontListCmb = new ComboBox();
            label9 = new Label();
            label10 = new Label();
            label11 = new Label();
            label12 = new Label();
            label13 = new Label();
            rspaceLbl = new Label();
            tspaceLbl = new Label();
            label16 = new Label();
            wmodeCmb = new ComboBox();
            clipChk = new CheckBox();
            borderKindTab = new TabControl();
            tabPage1 = new TabPage();
            ellCornerYNum = new NumericBox();
            ellCornerXNum = new NumericBox();
            ellLineWNum = new NumericBox();
            label21 = new Label();
            label20 = new Label();
            label19 = new Label();
            label17 = new Label();
            tabPage2 = new TabPage();
            cirSubNum = new NumericBox();
            diameterNum = new NumericBox();
            cirLineWNum = new NumericBox();
            label23 = new Label();
            label22 = new Label();
            label18 = new Label();
            tabPage3 = new TabPage();
            recHeightNum = new NumericBox();
            recWidthNum = new NumericBox();
            recLineWNum = new NumericBox();
            label27 = new Label();
            label26 = new Label();
            label25 = new Label();
            label24 = new Label();
            borderCmb = new ComboBox();
            label14 = new Label();
            tscaleXLbl = new Label();
            tscaleYLbl = new Label();
            sizeModeCmb = new ComboBox();
            InvisibleTextBox = new TextBox();
            pictGrp = new GroupBox();
            sscaleYNum = new NumericBox();
            sscaleXNum = new NumericBox();
            sscaleYLbl = new Label();
            sscaleXLbl = new Label();
            label1 = new Label();
            stampSize_Lbl = new Label();
            stampHLbl = new Label();
            stampWLbl = new Label();
            alphaNum = new NumericBox();
            posYNum = new NumericBox();
            posXNum = new NumericBox();
            pageWidthNum = new NumericBox();
            pageHeightNum = new NumericBox();
            label31 = new Label();
            label30 = new Label();
            textGrp = new GroupBox();
            hakubunChk = new CheckBox();
            boldLbl = new Label();
            boldCmb = new ComboBox();
            spaceBNum = new NumericBox();
            spaceTNum = new NumericBox();
            spaceRNum = new NumericBox();
            spaceLNum = new NumericBox();
            tscaleYNum = new NumericBox();
            tscaleXNum = new NumericBox();
            cspaceNum = new NumericBox();
            fontSizeNum = new NumericBox();
            textColorBtn = new Button();
            textColorTxt = new TextBox();
            label32 = new Label();
            textVisibleChk = new CheckBox();
            textNumCmb = new ComboBox();
            borderGrp = new GroupBox();
            borderColorBtn = new Button();
            borderColorTxt = new TextBox();
            label33 = new Label();
            commonGrp = new GroupBox();
            ccValNum4 = new NumericBox();
            ccValNum3 = new NumericBox();
            ccValNum2 = new NumericBox();
            ccValNum1 = new NumericBox();
            ccValLbl4 = new Label();
            ccValLbl3 = new Label();
            ccValLbl2 = new Label();
            ccValLbl1 = new Label();
            commonColorCmb = new ComboBox();
            label29 = new Label();
            stampPictPnl = new Panel();
            mainMenu.SuspendLayout();
            ((ISupportInitialize)stampPict).BeginInit();
            appStat.SuspendLayout();
            borderKindTab.SuspendLayout();
            tabPage1.SuspendLayout();
            tabPage2.SuspendLayout();
            tabPage3.SuspendLayout();
            pictGrp.SuspendLayout();
            textGrp.SuspendLayout();
            borderGrp.SuspendLayout();
            commonGrp.SuspendLayout();
            stampPictPnl.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            mainMenu.Items.AddRange(new ToolStripItem[] { mm_File, mm_Set, mm_Edit });
            mainMenu.Location = new Point(0, 0);
            mainMenu.Name = "mainMenu";
            mainMenu.Size = new Size(731, 24);
            mainMenu.TabIndex = 1;
            mainMenu.Text = "menuStrip1";
            // 
            // mm_File
            // 
            mm_File.DropDownItems.AddRange(new ToolStripItem[] { mm_F_New, toolStripSeparator4, mm_F_Open, mm_F_Save, mm_F_AltNamed, toolStripSeparator1, mm_F_staMp, toolStripSeparator2, mm_F_Exit });
            mm_File.Name = "mm_File";
            mm_File.Size = new Size(67, 20);
            mm_File.Text = "ファイル(&F)";
            mm_F_New.Name = "mm_F_New";
            mm_F_New.Size = new Size(186, 22);
            mm_F_New.Text = "新規(&N)";
            mm_F_New.Click += new EventHandler(mm_File_New_Clicked);
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new Size(183, 6);
            mm_F_Open.Name = "mm_F_Open";
            mm_F_Open.Size = new Size(186, 22);
            mm_F_Open.Text = "開く(&O)";
            mm_F_Open.Click += new EventHandler(mm_File_Open_Clicked);
            mm_F_Save.Name = "mm_F_Save";
            mm_F_Save.Size = new Size(186, 22);
            mm_F_Save.Text = "上書き保存(&S)";
            mm_F_Save.Click += new EventHandler(mm_File_Save_Clicked);
            mm_F_AltNamed.Name = "mm_F_AltNamed";
            mm_F_AltNamed.Size = new Size(186, 22);
            mm_F_AltNamed.Text = "名前を付けて保存(&A)...";
            mm_F_AltNamed.Click += new EventHandler(mm_File_AltNamed_Clicked);
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(183, 6);
            mm_F_staMp.DropDownItems.AddRange(new ToolStripItem[] { mm_F_M_Pdf, mm_F_M_sVg, mm_F_M_Img, mm_F_M_Xml });
            mm_F_staMp.Name = "mm_F_staMp";
            mm_F_staMp.Size = new Size(186, 22);
            mm_F_staMp.Text = "印鑑を保存(&M)";
            mm_F_M_Pdf.Name = "mm_F_M_Pdf";
            mm_F_M_Pdf.Size = new Size(180, 22);
            mm_F_M_Pdf.Text = "PDF形式...(&P)";
            mm_F_M_Pdf.Click += new EventHandler(mm_File_staMp_Pdf);
            mm_F_M_sVg.Name = "mm_F_M_sVg";
            mm_F_M_sVg.Size = new Size(180, 22);
            mm_F_M_sVg.Text = "SVG形式...(&V)";
            mm_F_M_sVg.Click += new EventHandler(mm_File_staMp_sVg);
            mm_F_M_Img.Name = "mm_F_M_Img";
            mm_F_M_Img.Size = new Size(180, 22);
            mm_F_M_Img.Text = "画像形式...(&I)";
            mm_F_M_Img.Click += new EventHandler(mm_File_staMp_Img);
            mm_F_M_Xml.Name = "mm_F_M_Xml";
            mm_F_M_Xml.Size = new Size(180, 22);
            mm_F_M_Xml.Text = "XML設定ファイル...(&X)";
            mm_F_M_Xml.Click += new EventHandler(mm_File_staMp_Xml);
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new Size(183, 6);
            mm_F_Exit.Name = "mm_F_Exit";
            mm_F_Exit.Size = new Size(186, 22);
            mm_F_Exit.Text = "終了(&E)";
            mm_F_Exit.Click += new EventHandler(mm_F_Exit_Clk);
            // 
            // mm_Set
            // 
            mm_Set.DropDownItems.AddRange(new ToolStripItem[] { mm_S_License, toolStripSeparator3, mm_S_Font, mm_S_IncreaseTextItems, toolStripSeparator5, mm_S_Option });
            mm_Set.Name = "mm_Set";
            mm_Set.Size = new Size(57, 20);
            mm_Set.Text = "設定(&S)";
            mm_S_License.Name = "mm_S_License";
            mm_S_License.Size = new Size(192, 22);
            mm_S_License.Text = "ライセンスキー...(I)";
            mm_S_License.Click += new EventHandler(mm_Set_License_Clicked);
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new Size(189, 6);
            mm_S_Font.Name = "mm_S_Font";
            mm_S_Font.Size = new Size(192, 22);
            mm_S_Font.Text = "追加フォント フォルダ...(&F)";
            mm_S_Font.Click += new EventHandler(mm_Set_Font_Clicked);
            mm_S_IncreaseTextItems.Name = "mm_S_IncreaseTextItems";
            mm_S_IncreaseTextItems.Size = new Size(192, 22);
            mm_S_IncreaseTextItems.Text = "テキスト アイテム数...(&T)";
            mm_S_IncreaseTextItems.Click += new EventHandler(mm_Set_IncreaseTextItems_Clicked);
            toolStripSeparator5.Name = "toolStripSeparator5";
            toolStripSeparator5.Size = new Size(189, 6);
            mm_S_Option.Name = "mm_S_Option";
            mm_S_Option.Size = new Size(192, 22);
            mm_S_Option.Text = "オプション...(&O)";
            mm_S_Option.Click += new EventHandler(mm_Set_option_Clicked);
            // 
            // mm_Edit
            // 
            mm_Edit.DropDownItems.AddRange(new ToolStripItem[] { mm_E_Img, mm_E_Path, toolStripSeparator6, mm_E_Stamp });
            mm_Edit.Name = "mm_Edit";
            mm_Edit.Size = new Size(57, 20);
            mm_Edit.Text = "編集(&E)";
            mm_E_Img.Name = "mm_E_Img";
            mm_E_Img.Size = new Size(166, 22);
            mm_E_Img.Text = "画像(&I)...";
            mm_E_Img.Click += new EventHandler(mm_Edit_Img);
            mm_E_Path.Enabled = false;
            mm_E_Path.Name = "mm_E_Path";
            mm_E_Path.Size = new Size(166, 22);
            mm_E_Path.Text = "パス(&P)...";
            toolStripSeparator6.Name = "toolStripSeparator6";
            toolStripSeparator6.Size = new Size(163, 6);
            mm_E_Stamp.Name = "mm_E_Stamp";
            mm_E_Stamp.Size = new Size(166, 22);
            mm_E_Stamp.Text = "既存PDFに押印(&S)";
            mm_E_Stamp.Click += new EventHandler(mm_Edit_Stamp_Clicked);
            // 
            // stampPict
            // 
            stampPict.Location = new Point(0, 0);
            stampPict.Name = "stampPict";
            stampPict.Size = new Size(296, 296);
            stampPict.TabIndex = 0;
            stampPict.TabStop = false;
            // 
            // appStat
            // 
            appStat.Items.AddRange(new ToolStripItem[] { appStatLbl });
            appStat.Location = new Point(0, 461);
            appStat.Name = "appStat";
            appStat.Size = new Size(731, 22);
            appStat.SizingGrip = false;
            appStat.TabIndex = 2;
            appStatLbl.Name = "appStatLbl";
            appStatLbl.Size = new Size(51, 17);
            appStatLbl.Text = "ステータス";
            // 
            // labels
            // 
            label3.AutoSize = true;
            label3.Location = new Point(185, 20);
            label3.Name = "label3";
            label3.Size = new Size(17, 12);
            label3.TabIndex = 5;
            label3.Tag = "H";
            label3.Text = "高";
            label2.AutoSize = true;
            label2.Location = new Point(84, 20);
            label2.Name = "label2";
            label2.Size = new Size(17, 12);
            label2.TabIndex = 4;
            label2.Text = "幅";
            stampSizeLbl.AutoSize = true;
            stampSizeLbl.Location = new Point(15, 20);
            stampSizeLbl.Name = "stampSizeLbl";
            stampSizeLbl.Size = new Size(60, 12);
            stampSizeLbl.TabIndex = 1;
            stampSizeLbl.Text = "画像サイズ:";
            stampPosLbl.AutoSize = true;
            stampPosLbl.Location = new Point(15, 42);
            stampPosLbl.Name = "stampPosLbl";
            stampPosLbl.Size = new Size(55, 12);
            stampPosLbl.TabIndex = 8;
            stampPosLbl.Text = "印鑑位置:";
            label5.AutoSize = true;
            label5.Location = new Point(84, 42);
            label5.Name = "label5";
            label5.Size = new Size(36, 12);
            label5.TabIndex = 9;
            label5.Text = "X座標";
            label6.AutoSize = true;
            label6.Location = new Point(190, 42);
            label6.Name = "label6";
            label6.Size = new Size(36, 12);
            label6.TabIndex = 10;
            label6.Text = "Y座標";
            textTxt.Location = new Point(61, 75);
            textTxt.Name = "textTxt";
            textTxt.Size = new Size(100, 19);
            textTxt.TabIndex = 13;
            textTxt.TextChanged += new EventHandler(text_Changed);
            label7.AutoSize = true;
            label7.Location = new Point(15, 79);
            label7.Name = "label7";
            label7.Size = new Size(43, 12);
            label7.TabIndex = 14;
            label7.Text = "文字列:";
            label8.AutoSize = true;
            label8.Location = new Point(195, 80);
            label8.Name = "label8";
            label8.Size = new Size(38, 12);
            label8.TabIndex = 15;
            label8.Text = "フォント";
            fontListCmb.DropDownStyle = ComboBoxStyle.DropDownList;
            fontListCmb.FormattingEnabled = true;
            fontListCmb.Location = new Point(236, 76);
            fontListCmb.Name = "fontListCmb";
            fontListCmb.Size = new Size(134, 20);
            fontListCmb.TabIndex = 16;
            fontListCmb.SelectedIndexChanged += new EventHandler(fontName_Changed);
            label9.AutoSize = true;
            label9.Location = new Point(195, 104);
            label9.Name = "label9";
            label9.Size = new Size(34, 12);
            label9.TabIndex = 18;
            label9.Text = "サイズ";
            label10.AutoSize = true;
            label10.Location = new Point(274, 107);
            label10.Name = "label10";
            label10.Size = new Size(24, 12);
            label10.TabIndex = 19;
            label10.Text = "[Pt]";
            label11.AutoSize = true;
            label11.Location = new Point(195, 127);
            label11.Name = "label11";
            label11.Size = new Size(29, 12);
            label11.TabIndex = 20;
            label11.Text = "字間";
            label12.AutoSize = true;
            label12.Location = new Point(15, 165);
            label12.Name = "label12";
            label12.Size = new Size(31, 12);
            label12.TabIndex = 22;
            label12.Text = "余白:";
            label13.AutoSize = true;
            label13.Location = new Point(54, 165);
            label13.Name = "label13";
            label13.Size = new Size(17, 12);
            label13.TabIndex = 27;
            label13.Text = "左";
            rspaceLbl.AutoSize = true;
            rspaceLbl.Location = new Point(122, 165);
            rspaceLbl.Name = "rspaceLbl";
            rspaceLbl.Size = new Size(17, 12);
            rspaceLbl.TabIndex = 28;
            rspaceLbl.Text = "右";
            tspaceLbl.AutoSize = true;
            tspaceLbl.Location = new Point(193, 165);
            tspaceLbl.Name = "tspaceLbl";
            tspaceLbl.Size = new Size(17, 12);
            tspaceLbl.TabIndex = 29;
            tspaceLbl.Text = "上";
            label16.AutoSize = true;
            label16.Location = new Point(263, 165);
            label16.Name = "label16";
            label16.Size = new Size(17, 12);
            label16.TabIndex = 30;
            label16.Text = "下";
            wmodeCmb.DropDownStyle = ComboBoxStyle.DropDownList;
            wmodeCmb.FormattingEnabled = true;
            wmodeCmb.Items.AddRange(new object[] { "横書", "縦書" });
            wmodeCmb.Location = new Point(315, 101);
            wmodeCmb.Name = "wmodeCmb";
            wmodeCmb.Size = new Size(55, 20);
            wmodeCmb.TabIndex = 31;
            wmodeCmb.SelectedIndexChanged += new EventHandler(wmodeSel_Changed);
            clipChk.AutoSize = true;
            clipChk.Location = new Point(95, 21);
            clipChk.Name = "clipChk";
            clipChk.Size = new Size(73, 16);
            clipChk.TabIndex = 33;
            clipChk.Text = "クリッピング";
            clipChk.UseVisualStyleBackColor = true;
            clipChk.CheckedChanged += new EventHandler(clip_Changed);
            // 
            // borderKindTab
            // 
            borderKindTab.Controls.Add(tabPage1);
            borderKindTab.Controls.Add(tabPage2);
            borderKindTab.Controls.Add(tabPage3);
            borderKindTab.Location = new Point(205, 17);
            borderKindTab.Name = "borderKindTab";
            borderKindTab.SelectedIndex = 0;
            borderKindTab.Size = new Size(169, 122);
            borderKindTab.TabIndex = 35;
            borderKindTab.SelectedIndexChanged += new EventHandler(borderKind_Changed);
            // 
            // tabPage1
            // 
            tabPage1.Controls.Add(ellCornerYNum);
            tabPage1.Controls.Add(ellCornerXNum);
            tabPage1.Controls.Add(ellLineWNum);
            tabPage1.Controls.Add(label21);
            tabPage1.Controls.Add(label20);
            tabPage1.Controls.Add(label19);
            tabPage1.Controls.Add(label17);
            tabPage1.Location = new Point(4, 22);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new Padding(3);
            tabPage1.Size = new Size(161, 96);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "楕円";
            tabPage1.UseVisualStyleBackColor = true;
            ellCornerYNum.CanMinusValue = false;
            ellCornerYNum.Location = new Point(87, 62);
            ellCornerYNum.MaximumValue = 0;
            ellCornerYNum.Name = "ellCornerYNum";
            ellCornerYNum.ParticleFloat = 0f;
            ellCornerYNum.Size = new Size(38, 19);
            ellCornerYNum.TabIndex = 10;
            ellCornerYNum.Tag = "Y";
            ellCornerYNum.TextChanged += new EventHandler(ellCorner_Changed);
            ellCornerYNum.Enter += new EventHandler(statUDShow);
            ellCornerYNum.Leave += new EventHandler(statUDUnshow);
            ellCornerXNum.CanMinusValue = false;
            ellCornerXNum.Location = new Point(87, 39);
            ellCornerXNum.MaximumValue = 0;
            ellCornerXNum.Name = "ellCornerXNum";
            ellCornerXNum.ParticleFloat = 0f;
            ellCornerXNum.Size = new Size(38, 19);
            ellCornerXNum.TabIndex = 9;
            ellCornerXNum.Tag = "X";
            ellCornerXNum.TextChanged += new EventHandler(ellCorner_Changed);
            ellCornerXNum.Enter += new EventHandler(statUDShow);
            ellCornerXNum.Leave += new EventHandler(statUDUnshow);
            ellLineWNum.CanMinusValue = false;
            ellLineWNum.Location = new Point(59, 10);
            ellLineWNum.MaximumValue = 0;
            ellLineWNum.Name = "ellLineWNum";
            ellLineWNum.ParticleFloat = 0f;
            ellLineWNum.Size = new Size(38, 19);
            ellLineWNum.TabIndex = 8;
            ellLineWNum.Tag = "E";
            ellLineWNum.TextChanged += new EventHandler(lineW_Changed);
            ellLineWNum.Enter += new EventHandler(statUDShow);
            ellLineWNum.Leave += new EventHandler(statUDUnshow);
            label21.AutoSize = true;
            label21.Location = new Point(69, 65);
            label21.Name = "label21";
            label21.Size = new Size(17, 12);
            label21.TabIndex = 7;
            label21.Text = "縦";
            label20.AutoSize = true;
            label20.Location = new Point(69, 42);
            label20.Name = "label20";
            label20.Size = new Size(17, 12);
            label20.TabIndex = 5;
            label20.Text = "横";
            label19.AutoSize = true;
            label19.Location = new Point(12, 42);
            label19.Name = "label19";
            label19.Size = new Size(43, 12);
            label19.TabIndex = 3;
            label19.Text = "コーナー";
            label17.AutoSize = true;
            label17.Location = new Point(12, 13);
            label17.Name = "label17";
            label17.Size = new Size(41, 12);
            label17.TabIndex = 2;
            label17.Text = "枠線幅";
            // 
            // tabPage2
            // 
            tabPage2.Controls.Add(cirSubNum);
            tabPage2.Controls.Add(diameterNum);
            tabPage2.Controls.Add(cirLineWNum);
            tabPage2.Controls.Add(label23);
            tabPage2.Controls.Add(label22);
            tabPage2.Controls.Add(label18);
            tabPage2.Location = new Point(4, 22);
            tabPage2.Name = "tabPage2";
            tabPage2.Padding = new Padding(3);
            tabPage2.Size = new Size(161, 96);
            tabPage2.TabIndex = 1;
            tabPage2.Text = "円";
            tabPage2.UseVisualStyleBackColor = true;
            cirSubNum.CanMinusValue = false;
            cirSubNum.Location = new Point(62, 66);
            cirSubNum.MaximumValue = 0;
            cirSubNum.Name = "cirSubNum";
            cirSubNum.ParticleFloat = 0f;
            cirSubNum.Size = new Size(58, 19);
            cirSubNum.TabIndex = 8;
            cirSubNum.Tag = "H";
            cirSubNum.TextChanged += new EventHandler(cirSize_Changed);
            cirSubNum.Enter += new EventHandler(statUDShow);
            cirSubNum.Leave += new EventHandler(statUDUnshow);
            diameterNum.CanMinusValue = false;
            diameterNum.Location = new Point(44, 38);
            diameterNum.MaximumValue = 0;
            diameterNum.Name = "diameterNum";
            diameterNum.ParticleFloat = 0f;
            diameterNum.Size = new Size(58, 19);
            diameterNum.TabIndex = 7;
            diameterNum.Tag = "D";
            diameterNum.TextChanged += new EventHandler(cirSize_Changed);
            diameterNum.Enter += new EventHandler(statUDShow);
            diameterNum.Leave += new EventHandler(statUDUnshow);
            cirLineWNum.CanMinusValue = false;
            cirLineWNum.Location = new Point(44, 10);
            cirLineWNum.MaximumValue = 0;
            cirLineWNum.Name = "cirLineWNum";
            cirLineWNum.ParticleFloat = 0f;
            cirLineWNum.Size = new Size(58, 19);
            cirLineWNum.TabIndex = 6;
            cirLineWNum.Tag = "C";
            cirLineWNum.TextChanged += new EventHandler(lineW_Changed);
            cirLineWNum.Enter += new EventHandler(statUDShow);
            cirLineWNum.Leave += new EventHandler(statUDUnshow);
            label23.AutoSize = true;
            label23.Location = new Point(12, 69);
            label23.Name = "label23";
            label23.Size = new Size(44, 12);
            label23.TabIndex = 4;
            label23.Text = "サブ高さ";
            label22.AutoSize = true;
            label22.Location = new Point(12, 13);
            label22.Name = "label22";
            label22.Size = new Size(29, 12);
            label22.TabIndex = 2;
            label22.Text = "線幅";
            label18.AutoSize = true;
            label18.Location = new Point(12, 41);
            label18.Name = "label18";
            label18.Size = new Size(29, 12);
            label18.TabIndex = 0;
            label18.Text = "直径";
            // 
            // tabPage3
            // 
            tabPage3.Controls.Add(recHeightNum);
            tabPage3.Controls.Add(recWidthNum);
            tabPage3.Controls.Add(recLineWNum);
            tabPage3.Controls.Add(label27);
            tabPage3.Controls.Add(label26);
            tabPage3.Controls.Add(label25);
            tabPage3.Controls.Add(label24);
            tabPage3.Location = new Point(4, 22);
            tabPage3.Name = "tabPage3";
            tabPage3.Size = new Size(161, 96);
            tabPage3.TabIndex = 2;
            tabPage3.Text = "四角";
            tabPage3.UseVisualStyleBackColor = true;
            recHeightNum.CanMinusValue = false;
            recHeightNum.Location = new Point(78, 64);
            recHeightNum.MaximumValue = 0;
            recHeightNum.Name = "recHeightNum";
            recHeightNum.ParticleFloat = 0f;
            recHeightNum.Size = new Size(58, 19);
            recHeightNum.TabIndex = 9;
            recHeightNum.Tag = "H";
            recHeightNum.TextChanged += new EventHandler(recSize_Changed);
            recHeightNum.Enter += new EventHandler(statUDShow);
            recHeightNum.Leave += new EventHandler(statUDUnshow);
            recWidthNum.CanMinusValue = false;
            recWidthNum.Location = new Point(78, 38);
            recWidthNum.MaximumValue = 0;
            recWidthNum.Name = "recWidthNum";
            recWidthNum.ParticleFloat = 0f;
            recWidthNum.Size = new Size(58, 19);
            recWidthNum.TabIndex = 8;
            recWidthNum.Tag = "W";
            recWidthNum.TextChanged += new EventHandler(recSize_Changed);
            recWidthNum.Enter += new EventHandler(statUDShow);
            recWidthNum.Leave += new EventHandler(statUDUnshow);
            recLineWNum.CanMinusValue = false;
            recLineWNum.Location = new Point(44, 10);
            recLineWNum.MaximumValue = 0;
            recLineWNum.Name = "recLineWNum";
            recLineWNum.ParticleFloat = 0f;
            recLineWNum.Size = new Size(58, 19);
            recLineWNum.TabIndex = 7;
            recLineWNum.Tag = "R";
            recLineWNum.TextChanged += new EventHandler(lineW_Changed);
            recLineWNum.Enter += new EventHandler(statUDShow);
            recLineWNum.Leave += new EventHandler(statUDUnshow);
            label27.AutoSize = true;
            label27.Location = new Point(59, 67);
            label27.Name = "label27";
            label27.Size = new Size(17, 12);
            label27.TabIndex = 6;
            label27.Text = "高";
            label26.AutoSize = true;
            label26.Location = new Point(59, 41);
            label26.Name = "label26";
            label26.Size = new Size(17, 12);
            label26.TabIndex = 5;
            label26.Text = "幅";
            label25.AutoSize = true;
            label25.Location = new Point(13, 41);
            label25.Name = "label25";
            label25.Size = new Size(34, 12);
            label25.TabIndex = 2;
            label25.Text = "サイズ";
            label24.AutoSize = true;
            label24.Location = new Point(12, 13);
            label24.Name = "label24";
            label24.Size = new Size(29, 12);
            label24.TabIndex = 0;
            label24.Text = "線幅";
            // 
            // borderCmb
            // 
            borderCmb.DropDownStyle = ComboBoxStyle.DropDownList;
            borderCmb.FormattingEnabled = true;
            borderCmb.Items.AddRange(new object[] { "枠線なし", "枠線あり" });
            borderCmb.Location = new Point(15, 19);
            borderCmb.Name = "borderCmb";
            borderCmb.Size = new Size(72, 20);
            borderCmb.TabIndex = 36;
            borderCmb.SelectedIndexChanged += new EventHandler(border_Changed);
            label14.AutoSize = true;
            label14.Location = new Point(15, 137);
            label14.Name = "label14";
            label14.Size = new Size(31, 12);
            label14.TabIndex = 38;
            label14.Text = "倍率:";
            tscaleXLbl.AutoSize = true;
            tscaleXLbl.Location = new Point(56, 137);
            tscaleXLbl.Name = "tscaleXLbl";
            tscaleXLbl.Size = new Size(17, 12);
            tscaleXLbl.TabIndex = 39;
            tscaleXLbl.Text = "横";
            tscaleYLbl.AutoSize = true;
            tscaleYLbl.Location = new Point(122, 137);
            tscaleYLbl.Name = "tscaleYLbl";
            tscaleYLbl.Size = new Size(17, 12);
            tscaleYLbl.TabIndex = 40;
            tscaleYLbl.Text = "縦";
            // 
            // sizeModeCmb
            // 
            sizeModeCmb.DropDownStyle = ComboBoxStyle.DropDownList;
            sizeModeCmb.FormattingEnabled = true;
            sizeModeCmb.Items.AddRange(new object[] { "100%表示", "拡大・縮小表示（低品質）" });
            sizeModeCmb.Location = new Point(144, 334);
            sizeModeCmb.Name = "sizeModeCmb";
            sizeModeCmb.Size = new Size(165, 20);
            sizeModeCmb.TabIndex = 43;
            sizeModeCmb.SelectedIndexChanged += new EventHandler(sizeMode_Changed);
            // 
            // InvisibleTextBox
            // 
            InvisibleTextBox.Enabled = false;
            InvisibleTextBox.Location = new Point(11, 335);
            InvisibleTextBox.Name = "InvisibleTextBox";
            InvisibleTextBox.Size = new Size(50, 19);
            InvisibleTextBox.TabIndex = 37;
            InvisibleTextBox.Text = "Invisible";
            InvisibleTextBox.TextAlign = HorizontalAlignment.Center;
            InvisibleTextBox.Visible = false;
            // 
            // pictGrp
            // 
            pictGrp.Controls.Add(sscaleYNum);
            pictGrp.Controls.Add(sscaleXNum);
            pictGrp.Controls.Add(sscaleYLbl);
            pictGrp.Controls.Add(sscaleXLbl);
            pictGrp.Controls.Add(label1);
            pictGrp.Controls.Add(stampSize_Lbl);
            pictGrp.Controls.Add(stampHLbl);
            pictGrp.Controls.Add(stampWLbl);
            pictGrp.Controls.Add(alphaNum);
            pictGrp.Controls.Add(posYNum);
            pictGrp.Controls.Add(posXNum);
            pictGrp.Controls.Add(pageWidthNum);
            pictGrp.Controls.Add(pageHeightNum);
            pictGrp.Controls.Add(stampSizeLbl);
            pictGrp.Controls.Add(label3);
            pictGrp.Controls.Add(label2);
            pictGrp.Controls.Add(label31);
            pictGrp.Controls.Add(label30);
            pictGrp.Controls.Add(stampPosLbl);
            pictGrp.Controls.Add(label5);
            pictGrp.Controls.Add(label6);
            pictGrp.Location = new Point(328, 22);
            pictGrp.Name = "pictGrp";
            pictGrp.Size = new Size(388, 88);
            pictGrp.TabIndex = 44;
            pictGrp.TabStop = false;
            sscaleYNum.CanMinusValue = false;
            sscaleYNum.Location = new Point(332, 62);
            sscaleYNum.MaximumValue = 0;
            sscaleYNum.Name = "sscaleYNum";
            sscaleYNum.ParticleFloat = 0f;
            sscaleYNum.Size = new Size(38, 19);
            sscaleYNum.TabIndex = 63;
            sscaleYNum.Tag = "y";
            sscaleYNum.TextAlign = HorizontalAlignment.Center;
            sscaleYNum.TextChanged += new EventHandler(sscaleYNum_Changed);
            sscaleXNum.CanMinusValue = false;
            sscaleXNum.Location = new Point(267, 62);
            sscaleXNum.MaximumValue = 0;
            sscaleXNum.Name = "sscaleXNum";
            sscaleXNum.ParticleFloat = 0f;
            sscaleXNum.Size = new Size(38, 19);
            sscaleXNum.TabIndex = 62;
            sscaleXNum.Tag = "x";
            sscaleXNum.Text = resources.GetString("sscaleXNum.Text");
            sscaleXNum.TextAlign = HorizontalAlignment.Center;
            sscaleXNum.TextChanged += new EventHandler(sscaleXNum_Changed);
            sscaleYLbl.AutoSize = true;
            sscaleYLbl.Location = new Point(315, 66);
            sscaleYLbl.Name = "sscaleYLbl";
            sscaleYLbl.Size = new Size(17, 12);
            sscaleYLbl.TabIndex = 61;
            sscaleYLbl.Text = "縦";
            sscaleXLbl.AutoSize = true;
            sscaleXLbl.Location = new Point(250, 66);
            sscaleXLbl.Name = "sscaleXLbl";
            sscaleXLbl.Size = new Size(17, 12);
            sscaleXLbl.TabIndex = 60;
            sscaleXLbl.Text = "横";
            label1.AutoSize = true;
            label1.Location = new Point(205, 66);
            label1.Name = "label1";
            label1.Size = new Size(31, 12);
            label1.TabIndex = 57;
            label1.Text = "倍率:";
            stampSize_Lbl.AutoSize = true;
            stampSize_Lbl.Location = new Point(289, 19);
            stampSize_Lbl.Name = "stampSize_Lbl";
            stampSize_Lbl.Size = new Size(58, 12);
            stampSize_Lbl.TabIndex = 56;
            stampSize_Lbl.Text = "StampSize";
            stampHLbl.AutoSize = true;
            stampHLbl.Location = new Point(261, 21);
            stampHLbl.Name = "stampHLbl";
            stampHLbl.Size = new Size(17, 12);
            stampHLbl.TabIndex = 55;
            stampHLbl.Text = "px";
            stampWLbl.AutoSize = true;
            stampWLbl.Location = new Point(160, 21);
            stampWLbl.Name = "stampWLbl";
            stampWLbl.Size = new Size(17, 12);
            stampWLbl.TabIndex = 54;
            stampWLbl.Text = "px";
            alphaNum.CanMinusValue = false;
            alphaNum.Location = new Point(86, 62);
            alphaNum.MaximumValue = 100;
            alphaNum.Name = "alphaNum";
            alphaNum.ParticleFloat = 0f;
            alphaNum.Size = new Size(49, 19);
            alphaNum.TabIndex = 53;
            alphaNum.TextChanged += new EventHandler(alphaNum_Changed);
            posYNum.CanMinusValue = false;
            posYNum.Location = new Point(227, 39);
            posYNum.MaximumValue = 0;
            posYNum.Name = "posYNum";
            posYNum.ParticleFloat = 0f;
            posYNum.Size = new Size(58, 19);
            posYNum.TabIndex = 52;
            posYNum.Tag = "Y";
            posYNum.TextChanged += new EventHandler(pos_Changed);
            posYNum.Enter += new EventHandler(statUDShow);
            posYNum.Leave += new EventHandler(statUDUnshow);
            posXNum.CanMinusValue = false;
            posXNum.Location = new Point(121, 39);
            posXNum.MaximumValue = 0;
            posXNum.Name = "posXNum";
            posXNum.ParticleFloat = 0f;
            posXNum.Size = new Size(58, 19);
            posXNum.TabIndex = 51;
            posXNum.Tag = "X";
            posXNum.TextChanged += new EventHandler(pos_Changed);
            posXNum.Enter += new EventHandler(statUDShow);
            posXNum.Leave += new EventHandler(statUDUnshow);
            pageWidthNum.CanMinusValue = false;
            pageWidthNum.Location = new Point(101, 16);
            pageWidthNum.MaximumValue = 0;
            pageWidthNum.MinimumValue = 1;
            pageWidthNum.Name = "pageWidthNum";
            pageWidthNum.NumKind = NumberKind.整数;
            pageWidthNum.ParticleFloat = 0.25f;
            pageWidthNum.Size = new Size(58, 19);
            pageWidthNum.TabIndex = 50;
            pageWidthNum.Tag = "W";
            pageWidthNum.TextChanged += new EventHandler(pageSize_Changed);
            pageWidthNum.Enter += new EventHandler(statUDShow);
            pageWidthNum.Leave += new EventHandler(statUDUnshow);
            pageHeightNum.CanMinusValue = false;
            pageHeightNum.Location = new Point(202, 16);
            pageHeightNum.MaximumValue = 0;
            pageHeightNum.MinimumValue = 1;
            pageHeightNum.Name = "pageHeightNum";
            pageHeightNum.NumKind = NumberKind.整数;
            pageHeightNum.ParticleFloat = 0.25f;
            pageHeightNum.Size = new Size(58, 19);
            pageHeightNum.TabIndex = 49;
            pageHeightNum.Tag = "H";
            pageHeightNum.TextChanged += new EventHandler(pageSize_Changed);
            pageHeightNum.Enter += new EventHandler(statUDShow);
            pageHeightNum.Leave += new EventHandler(statUDUnshow);
            label31.AutoSize = true;
            label31.Location = new Point(138, 69);
            label31.Name = "label31";
            label31.Size = new Size(11, 12);
            label31.TabIndex = 47;
            label31.Text = "%";
            label30.AutoSize = true;
            label30.Location = new Point(15, 65);
            label30.Name = "label30";
            label30.Size = new Size(55, 12);
            label30.TabIndex = 45;
            label30.Text = "不透明度:";
            // 
            // textGrp
            // 
            textGrp.Controls.Add(hakubunChk);
            textGrp.Controls.Add(boldLbl);
            textGrp.Controls.Add(boldCmb);
            textGrp.Controls.Add(spaceBNum);
            textGrp.Controls.Add(spaceTNum);
            textGrp.Controls.Add(spaceRNum);
            textGrp.Controls.Add(spaceLNum);
            textGrp.Controls.Add(tscaleYNum);
            textGrp.Controls.Add(tscaleXNum);
            textGrp.Controls.Add(cspaceNum);
            textGrp.Controls.Add(fontSizeNum);
            textGrp.Controls.Add(textColorBtn);
            textGrp.Controls.Add(textColorTxt);
            textGrp.Controls.Add(label32);
            textGrp.Controls.Add(textVisibleChk);
            textGrp.Controls.Add(textNumCmb);
            textGrp.Controls.Add(label7);
            textGrp.Controls.Add(textTxt);
            textGrp.Controls.Add(label8);
            textGrp.Controls.Add(fontListCmb);
            textGrp.Controls.Add(label9);
            textGrp.Controls.Add(tscaleYLbl);
            textGrp.Controls.Add(label10);
            textGrp.Controls.Add(tscaleXLbl);
            textGrp.Controls.Add(label11);
            textGrp.Controls.Add(label14);
            textGrp.Controls.Add(wmodeCmb);
            textGrp.Controls.Add(label12);
            textGrp.Controls.Add(label16);
            textGrp.Controls.Add(tspaceLbl);
            textGrp.Controls.Add(rspaceLbl);
            textGrp.Controls.Add(label13);
            textGrp.Location = new Point(328, 111);
            textGrp.Name = "textGrp";
            textGrp.Size = new Size(388, 195);
            textGrp.TabIndex = 45;
            textGrp.TabStop = false;
            hakubunChk.AutoSize = true;
            hakubunChk.Location = new Point(246, 21);
            hakubunChk.Name = "hakubunChk";
            hakubunChk.Size = new Size(60, 16);
            hakubunChk.TabIndex = 62;
            hakubunChk.Text = "白文印";
            hakubunChk.UseVisualStyleBackColor = true;
            hakubunChk.CheckedChanged += new EventHandler(hakubunChk_Changed);
            boldLbl.AutoSize = true;
            boldLbl.Location = new Point(286, 129);
            boldLbl.Name = "boldLbl";
            boldLbl.Size = new Size(29, 12);
            boldLbl.TabIndex = 61;
            boldLbl.Text = "太字";
            boldCmb.FormattingEnabled = true;
            boldCmb.Items.AddRange(new object[] { "-1", "0(なし)", "1", "2", "3", "4" });
            boldCmb.Location = new Point(315, 124);
            boldCmb.Name = "boldCmb";
            boldCmb.Size = new Size(55, 20);
            boldCmb.TabIndex = 60;
            boldCmb.SelectedIndexChanged += new EventHandler(boldCmb_Changed);
            spaceBNum.CanMinusValue = false;
            spaceBNum.Location = new Point(280, 162);
            spaceBNum.MaximumValue = 0;
            spaceBNum.Name = "spaceBNum";
            spaceBNum.ParticleFloat = 0f;
            spaceBNum.Size = new Size(38, 19);
            spaceBNum.TabIndex = 59;
            spaceBNum.Tag = "3";
            spaceBNum.TextAlign = HorizontalAlignment.Center;
            spaceBNum.TextChanged += new EventHandler(expnd_Changed);
            spaceBNum.Enter += new EventHandler(statUDShow);
            spaceBNum.Leave += new EventHandler(statUDUnshow);
            spaceTNum.CanMinusValue = false;
            spaceTNum.Location = new Point(210, 162);
            spaceTNum.MaximumValue = 0;
            spaceTNum.Name = "spaceTNum";
            spaceTNum.ParticleFloat = 0f;
            spaceTNum.Size = new Size(38, 19);
            spaceTNum.TabIndex = 58;
            spaceTNum.Tag = "2";
            spaceTNum.TextAlign = HorizontalAlignment.Center;
            spaceTNum.TextChanged += new EventHandler(expnd_Changed);
            spaceTNum.Enter += new EventHandler(statUDShow);
            spaceTNum.Leave += new EventHandler(statUDUnshow);
            spaceRNum.CanMinusValue = false;
            spaceRNum.Location = new Point(139, 162);
            spaceRNum.MaximumValue = 0;
            spaceRNum.Name = "spaceRNum";
            spaceRNum.ParticleFloat = 0f;
            spaceRNum.Size = new Size(38, 19);
            spaceRNum.TabIndex = 57;
            spaceRNum.Tag = "1";
            spaceRNum.TextAlign = HorizontalAlignment.Center;
            spaceRNum.TextChanged += new EventHandler(expnd_Changed);
            spaceRNum.Enter += new EventHandler(statUDShow);
            spaceRNum.Leave += new EventHandler(statUDUnshow);
            spaceLNum.CanMinusValue = false;
            spaceLNum.Location = new Point(71, 162);
            spaceLNum.MaximumValue = 0;
            spaceLNum.Name = "spaceLNum";
            spaceLNum.ParticleFloat = 0f;
            spaceLNum.Size = new Size(38, 19);
            spaceLNum.TabIndex = 56;
            spaceLNum.Tag = "0";
            spaceLNum.TextAlign = HorizontalAlignment.Center;
            spaceLNum.TextChanged += new EventHandler(expnd_Changed);
            spaceLNum.Enter += new EventHandler(statUDShow);
            spaceLNum.Leave += new EventHandler(statUDUnshow);
            tscaleYNum.CanMinusValue = false;
            tscaleYNum.Location = new Point(139, 134);
            tscaleYNum.MaximumValue = 0;
            tscaleYNum.Name = "tscaleYNum";
            tscaleYNum.ParticleFloat = 0.2f;
            tscaleYNum.Size = new Size(38, 19);
            tscaleYNum.TabIndex = 55;
            tscaleYNum.Tag = "Y";
            tscaleYNum.TextAlign = HorizontalAlignment.Center;
            tscaleYNum.TextChanged += new EventHandler(tscaleYNum_Changed);
            tscaleXNum.CanMinusValue = false;
            tscaleXNum.Location = new Point(71, 134);
            tscaleXNum.MaximumValue = 0;
            tscaleXNum.Name = "tscaleXNum";
            tscaleXNum.ParticleFloat = 0.2f;
            tscaleXNum.Size = new Size(38, 19);
            tscaleXNum.TabIndex = 54;
            tscaleXNum.Tag = "X";
            tscaleXNum.TextAlign = HorizontalAlignment.Center;
            tscaleXNum.TextChanged += new EventHandler(tscaleXNum_Changed);
            cspaceNum.Location = new Point(236, 124);
            cspaceNum.MaximumValue = 0;
            cspaceNum.Name = "cspaceNum";
            cspaceNum.ParticleFloat = 0f;
            cspaceNum.Size = new Size(38, 19);
            cspaceNum.TabIndex = 53;
            cspaceNum.UseMinimumValue = false;
            cspaceNum.TextChanged += new EventHandler(cspace_Changed);
            cspaceNum.Enter += new EventHandler(statUDShow);
            cspaceNum.Leave += new EventHandler(statUDUnshow);
            fontSizeNum.CanMinusValue = false;
            fontSizeNum.Location = new Point(236, 101);
            fontSizeNum.MaximumValue = 0;
            fontSizeNum.Name = "fontSizeNum";
            fontSizeNum.ParticleFloat = 0f;
            fontSizeNum.Size = new Size(38, 19);
            fontSizeNum.TabIndex = 52;
            fontSizeNum.TextChanged += new EventHandler(fontSize_Changed);
            fontSizeNum.Enter += new EventHandler(statUDShow);
            fontSizeNum.Leave += new EventHandler(statUDUnshow);
            textColorBtn.Location = new Point(340, 46);
            textColorBtn.Name = "textColorBtn";
            textColorBtn.Size = new Size(30, 23);
            textColorBtn.TabIndex = 51;
            textColorBtn.Text = "...";
            textColorBtn.UseVisualStyleBackColor = true;
            textColorBtn.Click += new EventHandler(textColorBtn_Clicked);
            textColorTxt.CausesValidation = false;
            textColorTxt.Location = new Point(61, 48);
            textColorTxt.Name = "textColorTxt";
            textColorTxt.ReadOnly = true;
            textColorTxt.Size = new Size(270, 19);
            textColorTxt.TabIndex = 50;
            textColorTxt.TabStop = false;
            label32.AutoSize = true;
            label32.Location = new Point(15, 51);
            label32.Name = "label32";
            label32.Size = new Size(43, 12);
            label32.TabIndex = 49;
            label32.Text = "表示色:";
            textVisibleChk.AutoSize = true;
            textVisibleChk.Checked = true;
            textVisibleChk.CheckState = CheckState.Checked;
            textVisibleChk.Location = new Point(171, 21);
            textVisibleChk.Name = "textVisibleChk";
            textVisibleChk.Size = new Size(48, 16);
            textVisibleChk.TabIndex = 44;
            textVisibleChk.Text = "表示";
            textVisibleChk.UseVisualStyleBackColor = true;
            textVisibleChk.CheckedChanged += new EventHandler(textVisible_Changed);
            textNumCmb.DropDownStyle = ComboBoxStyle.DropDownList;
            textNumCmb.FormattingEnabled = true;
            textNumCmb.Location = new Point(15, 19);
            textNumCmb.Name = "textNumCmb";
            textNumCmb.Size = new Size(146, 20);
            textNumCmb.TabIndex = 43;
            textNumCmb.SelectedIndexChanged += new EventHandler(textNum_Changed);
            // 
            // borderGrp
            // 
            borderGrp.Controls.Add(borderColorBtn);
            borderGrp.Controls.Add(borderColorTxt);
            borderGrp.Controls.Add(label33);
            borderGrp.Controls.Add(borderCmb);
            borderGrp.Controls.Add(clipChk);
            borderGrp.Controls.Add(borderKindTab);
            borderGrp.Location = new Point(328, 307);
            borderGrp.Name = "borderGrp";
            borderGrp.Size = new Size(388, 145);
            borderGrp.TabIndex = 46;
            borderGrp.TabStop = false;
            borderColorBtn.Location = new Point(169, 90);
            borderColorBtn.Name = "borderColorBtn";
            borderColorBtn.Size = new Size(30, 23);
            borderColorBtn.TabIndex = 39;
            borderColorBtn.Text = "...";
            borderColorBtn.UseVisualStyleBackColor = true;
            borderColorBtn.Click += new EventHandler(borderColorBtn_Clicked);
            borderColorTxt.Location = new Point(19, 69);
            borderColorTxt.Name = "borderColorTxt";
            borderColorTxt.ReadOnly = true;
            borderColorTxt.Size = new Size(180, 19);
            borderColorTxt.TabIndex = 38;
            label33.AutoSize = true;
            label33.Location = new Point(15, 54);
            label33.Name = "label33";
            label33.Size = new Size(43, 12);
            label33.TabIndex = 37;
            label33.Text = "表示色:";
            // 
            // commonGrp
            // 
            commonGrp.Controls.Add(ccValNum4);
            commonGrp.Controls.Add(ccValNum3);
            commonGrp.Controls.Add(ccValNum2);
            commonGrp.Controls.Add(ccValNum1);
            commonGrp.Controls.Add(ccValLbl4);
            commonGrp.Controls.Add(ccValLbl3);
            commonGrp.Controls.Add(ccValLbl2);
            commonGrp.Controls.Add(ccValLbl1);
            commonGrp.Controls.Add(commonColorCmb);
            commonGrp.Controls.Add(label29);
            commonGrp.Location = new Point(10, 361);
            commonGrp.Name = "commonGrp";
            commonGrp.Size = new Size(300, 91);
            commonGrp.TabIndex = 47;
            commonGrp.TabStop = false;
            ccValNum4.Location = new Point(221, 58);
            ccValNum4.MaximumValue = 0;
            ccValNum4.Name = "ccValNum4";
            ccValNum4.ParticleFloat = 0.25f;
            ccValNum4.Size = new Size(39, 19);
            ccValNum4.TabIndex = 13;
            ccValNum4.Tag = "3";
            ccValNum4.TextAlign = HorizontalAlignment.Center;
            ccValNum4.TextChanged += new EventHandler(ccVal_Changed);
            ccValNum4.Enter += new EventHandler(statUDShow);
            ccValNum4.Leave += new EventHandler(statUDUnshow);
            ccValNum3.Location = new Point(168, 58);
            ccValNum3.MaximumValue = 0;
            ccValNum3.Name = "ccValNum3";
            ccValNum3.ParticleFloat = 0.25f;
            ccValNum3.Size = new Size(39, 19);
            ccValNum3.TabIndex = 12;
            ccValNum3.Tag = "2";
            ccValNum3.TextAlign = HorizontalAlignment.Center;
            ccValNum3.TextChanged += new EventHandler(ccVal_Changed);
            ccValNum3.Enter += new EventHandler(statUDShow);
            ccValNum3.Leave += new EventHandler(statUDUnshow);
            ccValNum2.CanMinusValue = false;
            ccValNum2.Location = new Point(115, 58);
            ccValNum2.MaximumValue = 0;
            ccValNum2.Name = "ccValNum2";
            ccValNum2.ParticleFloat = 0.25f;
            ccValNum2.Size = new Size(39, 19);
            ccValNum2.TabIndex = 11;
            ccValNum2.Tag = "1";
            ccValNum2.TextAlign = HorizontalAlignment.Center;
            ccValNum2.TextChanged += new EventHandler(ccVal_Changed);
            ccValNum2.Enter += new EventHandler(statUDShow);
            ccValNum2.Leave += new EventHandler(statUDUnshow);
            ccValNum1.CanMinusValue = false;
            ccValNum1.Location = new Point(62, 58);
            ccValNum1.MaximumValue = 0;
            ccValNum1.Name = "ccValNum1";
            ccValNum1.ParticleFloat = 0.25f;
            ccValNum1.Size = new Size(39, 19);
            ccValNum1.TabIndex = 10;
            ccValNum1.Tag = "0";
            ccValNum1.TextAlign = HorizontalAlignment.Center;
            ccValNum1.TextChanged += new EventHandler(ccVal_Changed);
            ccValNum1.Enter += new EventHandler(statUDShow);
            ccValNum1.Leave += new EventHandler(statUDUnshow);
            ccValLbl4.AutoSize = true;
            ccValLbl4.Location = new Point(219, 46);
            ccValLbl4.Name = "ccValLbl4";
            ccValLbl4.Size = new Size(34, 12);
            ccValLbl4.TabIndex = 5;
            ccValLbl4.Text = "Black";
            ccValLbl3.AutoSize = true;
            ccValLbl3.Location = new Point(167, 46);
            ccValLbl3.Name = "ccValLbl3";
            ccValLbl3.Size = new Size(38, 12);
            ccValLbl3.TabIndex = 4;
            ccValLbl3.Text = "Yellow";
            ccValLbl2.AutoSize = true;
            ccValLbl2.Location = new Point(114, 46);
            ccValLbl2.Name = "ccValLbl2";
            ccValLbl2.Size = new Size(48, 12);
            ccValLbl2.TabIndex = 3;
            ccValLbl2.Text = "Magenta";
            ccValLbl1.AutoSize = true;
            ccValLbl1.Location = new Point(61, 46);
            ccValLbl1.Name = "ccValLbl1";
            ccValLbl1.Size = new Size(31, 12);
            ccValLbl1.TabIndex = 2;
            ccValLbl1.Text = "Cyan";
            commonColorCmb.DropDownStyle = ComboBoxStyle.DropDownList;
            commonColorCmb.FormattingEnabled = true;
            commonColorCmb.Items.AddRange(new object[] { "RGB", "CMYK", "GRAY" });
            commonColorCmb.Location = new Point(62, 20);
            commonColorCmb.Name = "commonColorCmb";
            commonColorCmb.Size = new Size(70, 20);
            commonColorCmb.TabIndex = 1;
            commonColorCmb.SelectedIndexChanged += new EventHandler(commonColor_Changed);
            label29.AutoSize = true;
            label29.Location = new Point(15, 22);
            label29.Name = "label29";
            label29.Size = new Size(43, 12);
            label29.TabIndex = 0;
            label29.Text = "表示色:";
            // 
            // stampPictPnl
            // 
            stampPictPnl.BorderStyle = BorderStyle.Fixed3D;
            stampPictPnl.Controls.Add(stampPict);
            stampPictPnl.Location = new Point(10, 27);
            stampPictPnl.Name = "stampPictPnl";
            stampPictPnl.Size = new Size(300, 300);
            stampPictPnl.TabIndex = 48;
            // 
            // StampForm
            // 
            this.AutoScaleDimensions = new SizeF(6f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(731, 483);
            this.Controls.Add(stampPictPnl);
            this.Controls.Add(commonGrp);
            this.Controls.Add(borderGrp);
            this.Controls.Add(textGrp);
            this.Controls.Add(pictGrp);
            this.Controls.Add(InvisibleTextBox);
            this.Controls.Add(sizeModeCmb);
            this.Controls.Add(appStat);
            this.Controls.Add(mainMenu);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MainMenuStrip = mainMenu;
            this.Name = "StampForm";
            this.Text = "電子印鑑";
            this.FormClosing += new FormClosingEventHandler(StampForm_Closing);
            this.FormClosed += new FormClosedEventHandler(StampForm_Closed);
            this.Load += new EventHandler(StampForm_Load);
            this.Shown += new EventHandler(StampForm_Shown);
            mainMenu.ResumeLayout(false);
            mainMenu.PerformLayout();
            ((ISupportInitialize)stampPict).EndInit();
            appStat.ResumeLayout(false);
            appStat.PerformLayout();
            borderKindTab.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            tabPage1.PerformLayout();
            tabPage2.ResumeLayout(false);
            tabPage2.PerformLayout();
            tabPage3.ResumeLayout(false);
            tabPage3.PerformLayout();
            pictGrp.ResumeLayout(false);
            pictGrp.PerformLayout();
            textGrp.ResumeLayout(false);
            textGrp.PerformLayout();
            borderGrp.ResumeLayout(false);
            borderGrp.PerformLayout();
            commonGrp.ResumeLayout(false);
            commonGrp.PerformLayout();
            stampPictPnl.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        // Controls //
        private IContainer components = null;
        /// <summary>
        /// Shows a Bitmap copy of the rendered picture. The render callback disposes the copy it
        /// replaces.
        /// </summary>
        private PictureBox stampPict;
        private MenuStrip mainMenu;
        private StatusStrip appStat;
        /// <summary>
        /// The status line written by the conversion helpers and the handlers.
        /// </summary>
        private ToolStripStatusLabel appStatLbl;
        private ToolStripMenuItem mm_File;
        private ToolStripMenuItem mm_F_Exit;
        private ToolStripMenuItem mm_Set;
        private ToolStripMenuItem mm_S_Font;
        private Label label3;
        private Label label2;
        private Label stampSizeLbl;
        private Label stampPosLbl;
        private Label label5;
        private Label label6;
        private TextBox textTxt;
        private Label label7;
        private Label label8;
        private ComboBox fontListCmb;
        private Label label9;
        private Label label10;
        private Label label11;
        private Label label12;
        private Label label13;
        private Label rspaceLbl;
        private Label tspaceLbl;
        private Label label16;
        private ComboBox wmodeCmb;
        private CheckBox clipChk;
        /// <summary>
        /// The tab index is cast to BorderKind. Index 0 is the ellipse tab.
        /// </summary>
        private TabControl borderKindTab;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private TabPage tabPage3;
        private Label label18;
        private ComboBox borderCmb;
        private ToolStripMenuItem mm_F_staMp;
        private ToolStripMenuItem mm_F_M_Pdf;
        private ToolStripMenuItem mm_F_M_sVg;
        private ToolStripMenuItem mm_F_M_Img;
        private Label label21;
        private Label label20;
        private Label label19;
        private Label label17;
        private Label label23;
        private Label label22;
        private Label label24;
        private Label label27;
        private Label label26;
        private Label label25;
        private Label label14;
        private Label tscaleXLbl;
        private Label tscaleYLbl;
        private ToolStripMenuItem mm_F_M_Xml;
        /// <summary>
        /// Index 0 shows the picture at 100%, and index 1 zooms it.
        /// </summary>
        private ComboBox sizeModeCmb;
        /// <summary>
        /// Disabled and hidden. It takes focus at the end of Load and File &gt; Open.
        /// </summary>
        private TextBox InvisibleTextBox;
        private GroupBox pictGrp;
        private GroupBox textGrp;
        private GroupBox borderGrp;
        /// <summary>
        /// Its SelectedIndex selects the stmData.text item that every text handler edits.
        /// </summary>
        private ComboBox textNumCmb;
        private CheckBox textVisibleChk;
        private GroupBox commonGrp;
        /// <summary>
        /// Index 0 is RGB, 1 CMYK and 2 GRAY, as in show_all_value and commonColor_Changed.
        /// </summary>
        private ComboBox commonColorCmb;
        private Label label29;
        private Label ccValLbl4;
        private Label ccValLbl3;
        private Label ccValLbl2;
        private Label ccValLbl1;
        private ToolStripMenuItem mm_S_License;
        private ToolStripMenuItem mm_S_IncreaseTextItems;
        private ToolStripMenuItem mm_F_Open;
        private ToolStripMenuItem mm_F_Save;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem mm_F_AltNamed;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator3;
        private Label label31;
        private Label label30;
        private Button textColorBtn;
        private TextBox textColorTxt;
        private Label label32;
        private Button borderColorBtn;
        private TextBox borderColorTxt;
        private Label label33;
        private Panel stampPictPnl;
        private NumericBox pageHeightNum;
        private NumericBox pageWidthNum;
        private NumericBox posXNum;
        private NumericBox posYNum;
        private NumericBox alphaNum;
        private NumericBox fontSizeNum;
        private NumericBox cspaceNum;
        private NumericBox tscaleYNum;
        private NumericBox tscaleXNum;
        private NumericBox spaceBNum;
        private NumericBox spaceTNum;
        private NumericBox spaceRNum;
        private NumericBox spaceLNum;
        private NumericBox ellLineWNum;
        private NumericBox ellCornerYNum;
        private NumericBox ellCornerXNum;
        private NumericBox cirLineWNum;
        private NumericBox diameterNum;
        private NumericBox cirSubNum;
        private NumericBox recLineWNum;
        private NumericBox recWidthNum;
        private NumericBox recHeightNum;
        /// <summary>
        /// The Tags "0" to "3" map the four component boxes to colour component indices.
        /// </summary>
        private NumericBox ccValNum1;
        private NumericBox ccValNum2;
        private NumericBox ccValNum3;
        private NumericBox ccValNum4;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem mm_Edit;
        private ToolStripMenuItem mm_E_Stamp;
        private Label stampHLbl;
        private Label stampWLbl;
        private Label stampSize_Lbl;
        private Label sscaleYLbl;
        private Label sscaleXLbl;
        private Label label1;
        private NumericBox sscaleYNum;
        private NumericBox sscaleXNum;
        private ToolStripMenuItem mm_F_New;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem mm_E_Img;
        private ToolStripSeparator toolStripSeparator6;
        /// <summary>
        /// Disabled in the designer, and no Click handler is connected to it.
        /// </summary>
        private ToolStripMenuItem mm_E_Path;
        private ToolStripMenuItem mm_S_Option;
        private Label boldLbl;
        /// <summary>
        /// The items run from "-1" to "4", so combo index = bolden + 1.
        /// </summary>
        private ComboBox boldCmb;
        /// <summary>
        /// Only an ellipse border allows this option, as hakubunChk_Changed enforces.
        /// </summary>
        private CheckBox hakubunChk;
    }
}
