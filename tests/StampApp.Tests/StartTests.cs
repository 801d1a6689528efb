/*
 * Checks how the program starts up: a refused licence key brings the key dialog back with the same
 * text, and cancelling it ends the run with code 0. It also checks that the last stamp file and
 * PDF are saved when the editor closes and can be read back. Dispose rewrites the settings files
 * after every test, so one test's start does not carry into the next.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace StampApp.Tests
{
    public class StartTests : GuiTest, System.IDisposable
    {
        readonly string dir = Gui.TempDir();

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RefusedKeyAsksAgainAndCancelEndsTheStart(bool withPdf)
        {
            string[] args = withPdf ? new[] { Gui.Pdf(dir, 1), Gui.Settings(dir) } : new string[0];
            string second = null;
            // The first dialog submits a key that is refused; the second records the text it
            // shows, then cancels.
            Gui.Press<LicenseForm>(DialogResult.OK, f => f.licenseTxt.Text = "ABCD-1234");
            Gui.Press<LicenseForm>(DialogResult.Cancel, f => second = f.licenseTxt.Text);
            Gui.AnswerMessage();
            // The same result is expected with and without a PDF and settings on the command line.
            Assert.Equal(0, Gui.Main(args));
            Assert.Equal("ABCD-1234", second);
            Assert.Equal(new[] { "ライセンスキーが不正です。\n起動できません。" }, Gui.Messages);
        }

        [Fact]
        public void LastStampFileAndPdfAreWrittenOnCloseAndReadBack()
        {
            string stm = Path.Combine(dir, "last.stm"), pdf = Path.Combine(dir, "last.pdf");
            using (StampForm form = Gui.Editor()) {
                // These values are set directly on the editor's settings and must reach disk when
                // the form closes.
                Gui.Get<StampAppSetting>(form, "SF").lastStampSetting = stm;
                Gui.Get<StampAppSetting>(form, "PF").lastPdf = pdf;
                form.Close();
            }
            Assert.Equal(stm, new StampAppSetting("sf").lastStampSetting);
            Assert.Equal(pdf, new StampAppSetting("pf").lastPdf);
        }

        // a start leaves its files behind for the next one
        public void Dispose()
        {
            // xUnit disposes each test instance, so these three files are reset after every test.
            new StampAppSetting().Save();
            new StampAppSetting("sf") { lastStampSetting = "" }.Save();
            new StampAppSetting("pf") { lastPdf = "" }.Save();
        }

        [Fact]
        public void PdfAndSettingsOnTheCommandLineOpenTheStampingWindowAtOnce()
        {
            string pdf = Gui.Pdf(dir, 1), xml = Gui.Settings(dir);
            string title = null;
            Gui.Answer<PdfForm>(f => {
                title = f.Text;
                f.Close();
            });
            // With both a PDF and settings on the command line, the editor opens the PDF window at
            // once, which the queued answer closes.
            using (StampForm form = Gui.Editor(null, new Argument(new[] { pdf, xml }))) {
                Gui.Answered();
                Assert.Equal("電子押印 - in.pdf", title);
                Assert.Equal("承認", Gui.Data(form).text[0].text);
            }
        }
    }
}
