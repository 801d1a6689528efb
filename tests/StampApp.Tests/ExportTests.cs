/*
 * Checks the editor's export handlers for PDF, SVG, raster images and stamp XML. Each test opens
 * the editor, runs a handler by name through Export and then reads the written file back, either
 * by rendering it or by parsing it. PDF pages are rendered at one pixel a point, and their red ink
 * box is compared with the preview's, allowing 2 pixels on each side.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace StampApp.Tests
{
    public class ExportTests : GuiTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test writes into its own fresh
        /// folder.
        /// </summary>
        readonly string dir = Gui.TempDir();

        /// <summary>
        /// The answer must be queued before the click, because the handler's save dialog blocks
        /// until the timer fills in the path and presses save; the file name doubles as the failure
        /// message.
        /// </summary>
        string Export(StampForm form, string handler, string name)
        {
            string path = Path.Combine(dir, name);
            Gui.AnswerFile(path);
            Gui.Click(form, handler);
            Assert.True(File.Exists(path), name);
            return path;
        }

        [Fact]
        public void PdfShowsTheStampAtItsPositionAndMovesAStampThatReachesOut()
        {
            using (StampForm form = Gui.Editor()) {
                StampData data = Gui.Data(form);
                using (Bitmap page = Gui.RenderPdf(Export(form, "mm_File_staMp_Pdf", "seal.pdf"), 1)) {
                    // The default stamp exports onto a 296 x 296 point page.
                    Assert.Equal(new Size(296, 296), page.Size);
                    Gui.Near(Gui.Ink(Gui.Preview(form), Gui.StampRed), Gui.Ink(page, Gui.StampRed));
                }
                // Only the file name, without its folder, is kept as the last converted file.
                Assert.Equal("seal.pdf", data.misc.converted_file);

                // a circle reaching 71 left of and 14.5 below the position: the page holds the
                // stamp's width and offset, and the stamp moves in by that much
                Gui.Pick(form, "borderCmb", 1);
                Gui.Pick(form, "borderKindTab", 1);
                Gui.Type(form, "diameterNum", "280");
                using (Bitmap page = Gui.RenderPdf(Export(form, "mm_File_staMp_Pdf", "circle.pdf"), 1)) {
                    // The page widens by the 71 points the circle reaches left, 280 + 71 = 351,
                    // while 280 still fits in the 296 height.
                    Assert.Equal(new Size(280 + 71, 296), page.Size);
                    // Moved right by 71, the circle starts at x 0 and sits on the page bottom, so
                    // its top is 296 - 280 = 16.
                    Gui.Near(new Rectangle(0, 296 - 280, 280, 280), Gui.Ink(page, Gui.StampRed));
                }
                // The shift applies to the exported page only, and the stamp data keeps its
                // position.
                Assert.Equal(new[] { 0f, 0 }, data.stampPos);
            }
        }

        [Fact]
        public void CanvasExportPutsTheStampTopLeftAndLeavesThePreviewWhereItStood()
        {
            using (StampForm form = Gui.Editor()) {
                // Rectangle is a struct, so moving top leaves before as it was.
                Rectangle before = Gui.Ink(Gui.Preview(form), Gui.StampRed), top = before;
                // the stamp's top on the canvas's top: 296 - 251 higher up
                top.Offset(0, -(296 - (int)Gui.Data(form).height));
                // Set straight on the data, so the preview is not redrawn until Renew_stamp runs
                // below.
                Gui.Data(form).pageIsCanvas = true;
                using (Bitmap page = Gui.RenderPdf(Export(form, "mm_File_staMp_Pdf", "canvas.pdf"), 1)) {
                    Gui.Near(top, Gui.Ink(page, Gui.StampRed));
                }
                Gui.Data(form).pageIsCanvas = false;
                Gui.Render(form, form.Renew_stamp);
                // With the flag cleared, the redrawn preview shows the stamp where it was before
                // the canvas export.
                Gui.Near(before, Gui.Ink(Gui.Preview(form), Gui.StampRed));
            }
        }

        [Fact]
        public void SvgShowsTheStampAtPrintResolution()
        {
            using (StampForm form = Gui.Editor()) {
                XmlDocument svg = new XmlDocument();
                svg.Load(Export(form, "mm_File_staMp_sVg", "seal.svg"));
                Assert.Equal("svg", svg.DocumentElement.Name);
                Assert.Equal("296pt", svg.DocumentElement.GetAttribute("width"));
                // The first child embeds the picture as a data URI, and the base64 text starts
                // after its first comma.
                string href = svg.DocumentElement.FirstChild.Attributes["xlink:href"].Value;
                using (Bitmap b = new Bitmap(new MemoryStream(Convert.FromBase64String(href.Substring(href.IndexOf(',') + 1))))) {
                    // 296 / 72 * 150 = 616.7, which is truncated to 616.
                    Assert.Equal(616, b.Width);     // 296 pt at 150 dpi
                    Assert.True(Gui.Count(b, Gui.StampRed) > 5000);
                }
                // Exporting does not change the stamp's layer.
                Assert.Equal(StampLayer.Layer.defaultLayer, Gui.Data(form).layer.layer);
            }
        }

        [Fact]
        public void ImagesAsPngJpegAndTiff()
        {
            using (StampForm form = Gui.Editor()) {
                foreach (string name in new[] { "seal.png", "seal.jpg", "seal.tif" }) {
                    // One handler writes all three formats, so the file name is the only thing
                    // that differs between them.
                    using (Bitmap b = new Bitmap(Export(form, "mm_File_staMp_Img", name))) {
                        Assert.Equal(new Size(616, 616), b.Size);
                        Assert.Equal(255, b.GetPixel(615, 0).A);      // white unless the option is set
                        Assert.True(Gui.Count(b, Gui.StampRed) > 5000, name);
                    }
                }
            }
        }

        [Fact]
        public void XmlCarriesFontPathsOrFontNamesOnly()
        {
            using (StampForm form = Gui.Editor()) {
                ComboBox fonts = Gui.Get<ComboBox>(form, "fontListCmb");
                Gui.Type(form, "textTxt", "Abc");
                // FindStringExact gives -1 when the font is not installed, and the path asserted
                // below is a fixed system location.
                Gui.Pick(form, "fontListCmb", fonts.FindStringExact("DejaVu Sans"));
                // The ink box of this font is kept to compare the later drawings with it.
                Rectangle drawn = Gui.Ink(Gui.Preview(form), Gui.StampRed);
                XmlDocument xml = new XmlDocument();
                string file = Export(form, "mm_File_staMp_Xml", "paths.xml");
                xml.Load(file);
                XmlElement text = (XmlElement)xml.SelectSingleNode("/pdfstamp/stamp/text");
                Assert.Equal("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf", text.GetAttribute("font-file"));
                Assert.Equal("defaultLayer", xml.SelectSingleNode("/pdfstamp/stamp/@layer").Value);
                Assert.Equal(1, new XmlData(file).StampCount);
                // the font file stays on the text: the preview and stamping with the file still
                // draw the text, and another font picked afterwards is the one drawn
                Gui.Render(form, form.Renew_stamp);
                Assert.Equal(drawn, Gui.Ink(Gui.Preview(form), Gui.StampRed));
                // A blank one-page 400 x 500 PDF; stamping writes in_Stamped.pdf beside it.
                string pdf = Gui.Pdf(dir, 1);
                Assert.Equal(Command.OK, Command.Stamping(new PDFTools.PDFStructure.Stamper(), new Argument(new[] { "-stamp", file, pdf })));
                using (Bitmap page = Gui.RenderPdf(Path.Combine(dir, "in_Stamped.pdf"), 1)) {
                    // Only the width is compared, since the stamp's place on this page differs
                    // from its place in the preview.
                    Assert.Equal(drawn.Width, Gui.Ink(page, Gui.StampRed).Width);
                }
                Gui.Pick(form, "fontListCmb", fonts.FindStringExact("DejaVu Serif"));
                Assert.NotEqual(drawn, Gui.Ink(Gui.Preview(form), Gui.StampRed));

                Gui.Get<StampAppSetting>(form, "SAS").useFontNameOnly = true;
                xml.Load(Export(form, "mm_File_staMp_Xml", "names.xml"));
                text = (XmlElement)xml.SelectSingleNode("/pdfstamp/stamp/text");
                Assert.Equal("DejaVu Serif", text.GetAttribute("font-name"));
                // With the option set, no element anywhere in the file carries a font path.
                Assert.Null(xml.SelectSingleNode("//@font-file"));
            }
        }
    }
}
