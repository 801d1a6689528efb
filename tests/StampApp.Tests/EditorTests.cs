using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace StampApp.Tests
{
    public class EditorTests
    {
        [Fact]
        public void EditorOpensWithDefaultStampFontsAndPreview()
        {
            using (StampForm form = Gui.Editor()) {
                StampData data = Gui.Data(form);
                Assert.Equal("印鑑", data.text[0].text);
                Assert.True(Gui.Get<ComboBox>(form, "fontListCmb").Items.Count > 0);
                Bitmap preview = Gui.Preview(form);
                Assert.Equal(296, preview.Width);
                Assert.True(data.width > 0 && data.height > 0);
                new Bitmap(preview).Save("/tmp/preview.png");
            }
        }
    }
}
