/*
 * Exercises the stamp editor and its PDF window end to end through the Gui helpers, which call
 * private event handlers by name and set controls found by name. File, dialog and message answers
 * are queued before the click that will ask for them. Results are checked by rendering pages and
 * counting pixels, or by reading annotations and image resources with PdfSharp. Command-line
 * stamping is checked by the codes that Command.Stamping and Gui.Main return.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NumericBoxLib;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Annotations;
using PdfSharp.Pdf.IO;
using PDFTools.PDFStructure;
using Xunit;

namespace StampApp.Tests
{
    public class StampingTests : GuiTest
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own Gui.TempDir
        /// result.
        /// </summary>
        readonly string dir = Gui.TempDir();

        // the mouse over the page at x, y, then a click there
        static void Place(PdfForm f, int x, int y)
        {
            // The move comes before the press, the order a real mouse produces, so a position
            // tracked on move is already set when the press is handled.
            Gui.Call(f, "foregroundPict_MMove", f, new MouseEventArgs(MouseButtons.None, 0, x, y, 0));
            Gui.Call(f, "foregroundPict_MDown", f, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        static bool Pink(System.Drawing.Color c)
        {
            // A red stamp drawn at 50 alpha over white comes out near (255, 128, 128), which
            // passes, while full-strength red fails because its green and blue fall below 101.
            return c.R > 200 && c.G > 100 && c.G < 180 && c.B > 100 && c.B < 180;
        }

        [Fact]
        public void StampsTheChosenPageWhereTheMousePlacedItAndAgainOntoTheStampedOne()
        {
            string pdf = Gui.Pdf(dir, 2), once = Path.Combine(dir, "once.pdf"), twice = Path.Combine(dir, "twice.pdf");
            using (StampForm form = Gui.Editor()) {
                Gui.AnswerFile(pdf);
                // The queued page dialog answers with page 2, so the window opens on the second
                // page of the two-page PDF.
                Gui.Press<PageSelectDlg>(DialogResult.OK, d => Gui.Get<NumericBox>(d, "pageNum").Text = "2");
                Gui.Answer<PdfForm>(f => {
                    Gui.Get<ComboBox>(f, "layerCmb").SelectedIndex = 3;
                    Gui.Get<TextBox>(f, "creatorTxt").Text = "山田";
                    Gui.Get<TextBox>(f, "titleTxt").Text = "承認印";
                    Gui.Get<CheckBox>(f, "lockChk").Checked = false;
                    // An alpha of 50 makes the stamp pink rather than full red, which is why the
                    // rendered checks below use Pink.
                    Gui.Get<NumericBox>(f, "alphaNum").Text = "50";
                    // Index 1 makes the saved /CreationDate follow this picker, as the annotation
                    // checks expect; modCmb does the same for /M.
                    Gui.Get<ComboBox>(f, "creationCmb").SelectedIndex = 1;
                    Gui.Get<DateTimePicker>(f, "creationDate").Value = new DateTime(2024, 5, 6, 7, 8, 9);
                    Gui.Get<ComboBox>(f, "modCmb").SelectedIndex = 1;
                    Gui.Get<DateTimePicker>(f, "modDate").Value = new DateTime(2025, 1, 2, 3, 4, 5);
                    Place(f, 100, 400);
                    Gui.AnswerFile(once);
                    Gui.Click(f, "mm_File_Save_Clicked");
                    // The second placement comes after the first save, so twice.pdf is stamped on
                    // top of the already stamped document and carries two annotations.
                    Place(f, 250, 200);
                    Gui.AnswerFile(twice);
                    Gui.Click(f, "mm_File_Save_Clicked");
                    f.Close();
                });
                // The queued PdfForm answer runs inside this click, and the window is closed
                // before the click returns.
                Gui.Render(form, () => Gui.Click(form, "mm_Edit_Stamp_Clicked"));
                Gui.Answered();
                // Placing the stamp in the PDF window leaves the editor's own stampPos at (0, 0).
                Assert.Equal(new[] { 0f, 0 }, Gui.Data(form).stampPos);
                Assert.Equal(pdf, Gui.Get<StampAppSetting>(form, "PF").lastPdf);
            }
            // the stamp's lower-left corner where the mouse was: texts 18 right and 30 above it
            using (Bitmap page = Gui.RenderPdf(once, 2)) {
                // At 50 alpha no full-strength red pixels may remain on the page.
                Assert.Equal(0, Gui.Count(page, Gui.StampRed));
                Rectangle ink = Gui.Ink(page, Pink);
                // For the click at (100, 400) the ink must start between 118 and 130 across and
                // end between 355 and 370 down.
                Assert.InRange(ink.Left, 100 + 18, 100 + 30);
                Assert.InRange(ink.Bottom, 400 - 45, 400 - 30);
            }
            using (Bitmap page = Gui.RenderPdf(once, 1)) Assert.Equal(0, Gui.Count(page, Pink));
            // Pages is zero-based, so Pages[1] is the second page, the one that was stamped.
            using (PdfDocument doc = PdfReader.Open(twice, PdfDocumentOpenMode.Import)) {
                Assert.Equal(0, doc.Pages[0].Annotations.Count);
                Assert.Equal(2, doc.Pages[1].Annotations.Count);
                PdfAnnotation a = doc.Pages[1].Annotations[0];
                Assert.Equal("/Stamp", a.Elements.GetName("/Subtype"));
                Assert.Equal("山田", a.Title);
                Assert.Equal("承認印", a.Subject);
                // The lock box was cleared, so the Locked flag must be absent.
                Assert.False(a.Flags.HasFlag(PdfAnnotationFlags.Locked));
                Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), a.Elements.GetDateTime("/CreationDate", DateTime.MinValue));
                Assert.Equal(new DateTime(2025, 1, 2, 3, 4, 5), a.Elements.GetDateTime("/M", DateTime.MinValue));
            }
            using (Bitmap page = Gui.RenderPdf(twice, 2)) {
                // The first rectangle covers the stamp from the click at x 100, the second the one
                // from x 250, so both stamps must show.
                Assert.True(Gui.Count(page, Pink, new Rectangle(100, 100, 150, 300)) > 500);
                Assert.True(Gui.Count(page, Pink, new Rectangle(250, 0, 150, 300)) > 500);
            }
        }

        [Fact]
        public void PagesXmlAnotherPdfAndZoom()
        {
            string pdf = Gui.Pdf(dir, 3), other = Gui.Pdf(dir, 1, "other.pdf"), xml = Path.Combine(dir, "stamp.xml");
            string bad = Path.Combine(dir, "bad.pdf"), lost = Path.Combine(dir, "lost.pdf");
            File.WriteAllText(bad, "no PDF");
            List<string> seen = new List<string>();
            using (StampForm form = Gui.Editor()) {
                Gui.AnswerFile(pdf);
                // Cancelling the page dialog leaves the window on page 1, as the first recorded
                // line shows.
                Gui.Press<PageSelectDlg>(DialogResult.Cancel);
                Gui.Answer<PdfForm>(f => {
                    Func<string, bool> on = name => Gui.Get<ToolStripMenuItem>(f, name).Enabled;
                    // Each record is the title followed by whether Prev and Next are enabled; on
                    // page 1 only Next is.
                    seen.Add(f.Text + " " + on("mm_V_Prev") + on("mm_V_Next"));
                    Gui.Click(f, "mm_View_Next_Clicked");
                    seen.Add(f.Text + " " + on("mm_V_Prev") + on("mm_V_Next"));
                    // Asking for page 9 of a three-page PDF lands on page 3, where Next becomes
                    // disabled.
                    Gui.Press<PageSelectDlg>(DialogResult.OK, d => Gui.Get<NumericBox>(d, "pageNum").Text = "9");
                    Gui.Click(f, "mm_View_Sel_Clicked");
                    seen.Add(f.Text + " " + on("mm_V_Prev") + on("mm_V_Next"));

                    // Index 1 is saved in the XML as page "all".
                    Gui.Get<ComboBox>(f, "pageSecCmb").SelectedIndex = 1;
                    // The click at (40, 450) comes back from the XML as (40, 50).
                    Place(f, 40, 450);
                    Gui.AnswerFile(xml);
                    Gui.Click(f, "mm_File_xMl_Clicked");

                    // Index 1 sets the picture box to Zoom and stores 1 in the PF setting.
                    Gui.Get<ComboBox>(f, "sizeModeCmb").SelectedIndex = 1;
                    seen.Add(Gui.Get<PictureBox>(f, "pdfPict").SizeMode + " " + Gui.Get<StampAppSetting>(f, "PF").pdfSizeMode);

                    // a file that does not open leaves the PDF that is open
                    Gui.AnswerFile(bad);
                    Gui.AnswerMessage();
                    Gui.Click(f, "mm_File_Open_Clicked");
                    // Both the remembered PDF and originalPdf must still name in.pdf after the
                    // failed open.
                    seen.Add(Path.GetFileName(Gui.Get<StampAppSetting>(f, "PF").lastPdf) + " " + Path.GetFileName(Gui.Get<string>(f, "originalPdf")));

                    Gui.AnswerFile(other);
                    Gui.Click(f, "mm_File_Open_Clicked");
                    // The one-page PDF shows no page number in the title, and Prev, Next and Save
                    // are all disabled until a stamp is placed.
                    seen.Add(f.Text + " " + on("mm_V_Prev") + on("mm_V_Next") + on("mm_F_Save"));

                    // the PDF is gone when saving: nothing is written and the stamp stays placed
                    Place(f, 40, 450);
                    File.Delete(other);
                    Gui.AnswerFile(lost);
                    Gui.AnswerMessage();
                    // Record.Exception yields null here, so the recorded line starts with an empty
                    // string before " 0 0".
                    Exception error = Record.Exception(() => Gui.Click(f, "mm_File_Save_Clicked"));
                    StampData data = Gui.Get<StampData>(f, "stmData");
                    seen.Add(error + " " + data.stampPos[0] + " " + data.stampPos[1] + " " + File.Exists(lost) + on("mm_F_Save"));
                    f.Close();
                });
                Gui.Render(form, () => Gui.Click(form, "mm_Edit_Stamp_Clicked"));
                Gui.Answered();
            }
            Assert.Equal(new[] {
                "電子押印 - in.pdf [ 1 ] FalseTrue",
                "電子押印 - in.pdf [ 2 ] TrueTrue",
                "電子押印 - in.pdf [ 3 ] TrueFalse",
                "Zoom 1",
                "in.pdf in.pdf",
                "電子押印 - other.pdf FalseFalseFalse",
                " 0 0 FalseTrue" }, seen);
            // Each failure shows exactly one message, in the order the failures happened.
            Assert.Equal(new[] { "オープン失敗", "保存失敗" }, Gui.Messages);
            StampData back = new StampData();
            // The saved XML is read back into a fresh StampData to check what was written.
            new XmlData(xml).StampData(back);
            Assert.Equal("all", back.page);
            Assert.Equal(new[] { 40f, 50 }, back.stampPos);
        }

        [Fact]
        public void StampXmlOfPageTwoDrawsInTheEditorAndStampsPageTwoOnly()
        {
            string pdf = Gui.Pdf(dir, 2), xml = Gui.Settings(dir, 50, 60, "2"), png = Path.Combine(dir, "seal.png");
            using (StampForm form = Gui.Editor(xml)) {
                // The editor preview is drawn in full red, with no alpha set.
                Assert.True(Gui.Count(Gui.Preview(form), Gui.StampRed) > 500);
                Assert.True(Gui.Data(form).width > 0);
                Gui.AnswerFile(png);
                // Exports the stamp as an image; the PNG must hold the same red pixels.
                Gui.Click(form, "mm_File_staMp_Img");
                using (Bitmap b = new Bitmap(png)) Assert.True(Gui.Count(b, Gui.StampRed) > 500);
            }
            // Command.Stamping is called directly, not through Main, so no licence check runs; the
            // output gets the input's name with _Stamped added.
            Assert.Equal(Command.OK, Command.Stamping(new Stamper(), new Argument(new[] { "-stamp", xml, pdf })));
            string stamped = Path.Combine(dir, "in_Stamped.pdf");
            // The XML names page 2, so page 1 must stay free of red.
            using (Bitmap page = Gui.RenderPdf(stamped, 1)) Assert.Equal(0, Gui.Count(page, Gui.StampRed));
            using (Bitmap page = Gui.RenderPdf(stamped, 2)) Assert.True(Gui.Count(page, Gui.StampRed) > 500);
        }

        [Fact]
        public void APdfThatDoesNotOpenSaysSoOnceAndClosesTheWindow()
        {
            string bad = Path.Combine(dir, "bad.pdf");
            File.WriteAllText(bad, "no PDF");
            using (StampForm form = Gui.Editor()) {
                Gui.AnswerFile(bad);
                Gui.AnswerMessage();
                Gui.Render(form, () => Gui.Click(form, "mm_Edit_Stamp_Clicked"));
                Gui.Answered();
            }
            // A PDF that fails to open shows exactly one message.
            Assert.Equal(new[] { "オープン失敗" }, Gui.Messages);
        }

        // height in pixels of the picture that stamped the page
        static int StampHeight(string pdf)
        {
            // Returns the /Height of the first XObject on the first page, or 0 when that
            // dictionary has no entries.
            using (PdfDocument doc = PdfReader.Open(pdf, PdfDocumentOpenMode.Import)) {
                PdfDictionary images = doc.Pages[0].Resources.Elements.GetDictionary("/XObject");
                foreach (PdfItem item in images.Elements.Values) {
                    return ((PdfDictionary)((PdfSharp.Pdf.Advanced.PdfReference)item).Value).Elements.GetInteger("/Height");
                }
            }
            return 0;
        }

        [Fact]
        public void CommandLineStampingStopsAtTheLicenceAndStampsBehindIt()
        {
            string pdf = Gui.Pdf(dir, 1), xml = Gui.Settings(dir, 50, 60);
            string stamped = Path.Combine(dir, "in_Stamped.pdf");
            // Through Main the licence check stops the run and no stamped file is written.
            Assert.Equal(Command.ERR_LICENSE, Gui.Main("-stamp", "-name", "山田", xml, pdf));
            Assert.False(File.Exists(stamped));

            Assert.Equal(Command.OK, Command.Stamping(new Stamper(), new Argument(new[] { "-stamp", xml, pdf })));
            // Height with the default name, kept for comparison with the longer name.
            int two = StampHeight(stamped);
            Assert.Equal(Command.OK, Command.Stamping(new Stamper(), new Argument(new[] { "-s", "-n", "山田太郎", xml, pdf })));
            // For four characters the stamp is 4 × 60 + 3 + 20 = 263 points, which is 789 pixels
            // at 3 per point; 789 / 3 gives back 263.
            Assert.Equal(4 * 60 + 3 + 20, StampHeight(stamped) / 3);   // four characters, 3 px a point
            Assert.True(StampHeight(stamped) > two * 1.5);
            using (Bitmap page = Gui.RenderPdf(stamped, 1)) {
                Rectangle ink = Gui.Ink(page, Gui.StampRed);
                // The settings place the stamp at (50, 60), so the ink must start between 60 and
                // 70 across and end between 425 and 430 down.
                Assert.InRange(ink.Left, 60, 70);
                Assert.InRange(ink.Bottom, 500 - 75, 500 - 70);
            }

            Argument missing = new Argument(new[] { "-stamp", xml, pdf });
            // pdfName is swapped after parsing, so the run meets a PDF that does not exist and
            // returns ERR_PDF.
            missing.pdfName = Path.Combine(dir, "none.pdf");
            Assert.Equal(Command.ERR_PDF, Command.Stamping(new Stamper(), missing));
            // Only the XML is given and no PDF, so Main returns ERR_ARGUMENT.
            Assert.Equal(Command.ERR_ARGUMENT, Gui.Main("-stamp", xml));
        }
    }
}
