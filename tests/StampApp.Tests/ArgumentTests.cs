/*
 * Checks how Argument turns a command line into a stamping mode, a PDF path, a list of settings
 * files and a list of names. It also checks how Argument reports a missing file or a flag without
 * its value, through message boxes that Gui.AnswerMessage answers in advance.
 */
using System.IO;
using Xunit;

namespace StampApp.Tests
{
    public class ArgumentTests : GuiTest
    {
        readonly string dir = Gui.TempDir();

        /// <summary>
        /// Creates an empty file in the temporary folder and returns its path, because Argument
        /// keeps only paths of files that exist. Inside this class the method name File hides
        /// System.IO.File, so the write below needs the full type name.
        /// </summary>
        string File(string name)
        {
            string path = Path.Combine(dir, name);
            System.IO.File.WriteAllText(path, "");
            return path;
        }

        [Fact]
        public void PdfAndSettingsOpenTheStampingWindowAndStampFlagStampsWithNames()
        {
            string pdf = File("in.pdf"), xml = File("a.xml"), xml2 = File("b.xml");
            Argument window = new Argument(new[] { pdf, xml, xml2 });
            // A PDF and settings files with no flag give the dialog mode. The first path is the
            // PDF, and the rest keep their order.
            Assert.Equal(Argument.StampFlag.StampWDialog, window.stampFlag);
            Assert.Equal(pdf, window.pdfName);
            Assert.Equal(new[] { xml, xml2 }, window.xmlList);

            // the flag wins wherever it stands; names split at ',', ';' and blanks
            Argument stamp = new Argument(new[] { pdf, "-n", "山田,田中;鈴木 佐藤", xml, "-s" });
            Assert.Equal(Argument.StampFlag.StampToPDF, stamp.stampFlag);
            Assert.Equal(new[] { "山田", "田中", "鈴木", "佐藤" }, stamp.nameList);
            // With no arguments at all, nothing is stamped.
            Assert.Equal(Argument.StampFlag.NoStamping, new Argument(new string[0]).stampFlag);
        }

        [Fact]
        public void MissingFileAndNameWithoutValueAreReported()
        {
            string pdf = File("in.pdf");
            // Each expected message box is answered in advance, one answer for each report.
            Gui.AnswerMessage();
            // The missing settings file is dropped and reported, and the PDF after it is still
            // taken.
            Argument missing = new Argument(new[] { Path.Combine(dir, "none.xml"), pdf });
            Assert.Empty(missing.xmlList);
            Assert.Equal(pdf, missing.pdfName);

            Gui.AnswerMessage();
            // Here -name comes last and has no value. Besides the report, neither the PDF nor the
            // stamp flag is kept.
            Argument noName = new Argument(new[] { "-stamp", pdf, "-name" });
            Assert.Null(noName.pdfName);
            Assert.Equal(Argument.StampFlag.NoStamping, noName.stampFlag);
            // The messages keep the order of the reports across both constructions.
            Assert.Equal(new[] { "ファイル\"" + Path.Combine(dir, "none.xml") + "\"がありません。", "引数\"-name\"に指定がありません。" }, Gui.Messages);
        }
    }
}
