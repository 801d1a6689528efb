/*
 * Drives the stamp editor window through its controls, menu handlers and dialogs. After each
 * change it checks the stamp data the change wrote and the preview bitmap it rendered. Each test
 * opens a fresh editor with Gui.Editor and disposes it at the end. Dialogs and message boxes are
 * answered with Gui.Press, Gui.Answer, Gui.AnswerFile and Gui.AnswerMessage before the handler
 * that opens them is clicked. Actions whose render must finish before the next check are wrapped
 * in Gui.Render. Most checks count pixels of the stamp's red or take the area they cover.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NumericBoxLib;
using Xunit;

namespace StampApp.Tests
{
    public class EditorTests : GuiTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own temporary folder.
        /// </summary>
        readonly string dir = Gui.TempDir();

        /// <summary>
        /// Fetches the editor member of the given name as T through Gui.Get. It is used for
        /// controls and for the settings objects SF and SAS alike.
        /// </summary>
        static T C<T>(StampForm form, string name)
        {
            return Gui.Get<T>(form, name);
        }

        /// <summary>
        /// Gives the area of the current preview covered by the stamp's red, the measure most tests
        /// compare before and after a change.
        /// </summary>
        static Rectangle Ink(StampForm form)
        {
            return Gui.Ink(Gui.Preview(form), Gui.StampRed);
        }

        // ColorSelect answered with an RGB colour
        static void ChooseRgb(string r, string g, string b)
        {
            // Registers the answer before the colour button is clicked. Entry 1 of kindCmb selects
            // RGB, and the three value boxes then take R, G and B in that order.
            Gui.Press<ColorSelect>(DialogResult.OK, f => {
                Gui.Get<ComboBox>(f, "kindCmb").SelectedIndex = 1;
                NumericBox[] v = Gui.Get<NumericBox[]>(f, "valNum");
                v[0].Text = r;
                v[1].Text = g;
                v[2].Text = b;
            });
        }

        [Fact]
        public void EditorOpensWithDefaultStampFontsAndPreview()
        {
            using (StampForm form = Gui.Editor()) {
                StampData data = Gui.Data(form);
                Assert.Equal("印鑑", C<TextBox>(form, "textTxt").Text);
                Assert.True(C<ComboBox>(form, "fontListCmb").Items.Count > 0);
                Bitmap preview = Gui.Preview(form);
                // Halving the viewing resolution to 36 halves this to 148 pixels, as the options
                // test shows.
                Assert.Equal(new Size(296, 296), preview.Size);
                // the stamp's colour where the texts stand (18 from the left, 30 from the bottom), white elsewhere
                Rectangle ink = Ink(form);
                Assert.InRange(ink.Left, 18, 30);
                Assert.InRange(ink.Bottom, 296 - 45, 296 - 30);
                // Near-white pixels must cover the whole page except the red ones and at most 2000
                // others, which leaves room for blended edges.
                Assert.InRange(Gui.Count(preview, c => c.R > 240 && c.G > 240 && c.B > 240), 296 * 296 - Gui.Count(preview, Gui.StampRed) - 2000, 296 * 296);
                // With no border in use, the stamp's box sits at the origin and its size comes
                // from the default text alone.
                Assert.Equal(new[] { 0f, 0, 138, 251 }, new[] { data.x_pos, data.y_pos, data.width, data.height });
            }
        }

        [Fact]
        public void TextControlsChangeTheItemAndThePreview()
        {
            using (StampForm form = Gui.Editor()) {
                // t is the object the controls write to, so its fields are read after each change
                // without fetching it again.
                StampText t = Gui.Data(form).text[0];
                Rectangle start = Ink(form);
                Bitmap first = Gui.Preview(form);
                Gui.Type(form, "fontSizeNum", "50");
                Assert.Equal(50, t.font_size);
                // Reading the size of a disposed Bitmap throws ArgumentException, which shows each
                // render releases the picture it replaces.
                Assert.ThrowsAny<ArgumentException>(() => first.Width);    // the earlier picture is released
                // changes in a row: one render at a time, the later ones wait for it
                Gui.Render(form, () => {
                    Gui.Call(form, "Renew_stamp");
                    Gui.Call(form, "Renew_stamp");
                    // The second request finds a render already running, so it is only marked as
                    // waiting.
                    Assert.True(Gui.Get<bool>(Gui.Get(form, "taskFlag"), "waiting"));
                });
                Rectangle small = Ink(form);
                Assert.True(small.Height < start.Height * 0.7);
                Gui.Type(form, "textTxt", "山田太郎");
                // The item list names each item by its number and its text.
                Assert.Equal("文字列1 (山田太郎)", C<ComboBox>(form, "textNumCmb").Items[0]);
                Assert.True(Ink(form).Height > small.Height * 1.7);
                Gui.Pick(form, "wmodeCmb", 0);
                Rectangle h = Ink(form);
                Assert.Equal(WriteMode.HORIZONTAL, t.wmode);
                // Horizontal writing puts the four characters in one row, so the ink is more than
                // three times wider than it is high.
                Assert.True(h.Width > h.Height * 3);
                Gui.Type(form, "tscaleYNum", "2");
                Assert.True(Ink(form).Height > h.Height * 1.7);
                Gui.Type(form, "cspaceNum", "20");
                // A character spacing of 20 across four characters adds three gaps, 3 × 20 = 60
                // pixels, with a margin of 5 either way.
                Assert.InRange(Ink(form).Width - h.Width, 55, 65);
                Gui.Type(form, "spaceLNum", "60");
                Assert.InRange(Ink(form).Left - h.Left, 40, 44);
                int thin = Gui.Count(Gui.Preview(form), Gui.StampRed);
                // Entry 5 of boldCmb gives a bolden value of 4, so the list index and the stored
                // value differ.
                Gui.Pick(form, "boldCmb", 5);
                Assert.Equal(4, t.bolden);
                Assert.True(Gui.Count(Gui.Preview(form), Gui.StampRed) > thin * 1.2);

                Gui.Type(form, "textTxt", "Ag");
                ComboBox fonts = C<ComboBox>(form, "fontListCmb");
                Gui.Pick(form, "fontListCmb", fonts.FindStringExact("DejaVu Sans"));
                Rectangle sans = Ink(form);
                Gui.Pick(form, "fontListCmb", fonts.FindStringExact("DejaVu Serif"));
                Assert.Equal("DejaVu Serif", t.font_name);
                // The two fonts differ only in their outlines, so a changed ink area shows the
                // font really switched.
                Assert.NotEqual(sans, Ink(form));

                ChooseRgb("0", "0", "255");
                // ChooseRgb has already queued the dialog answer; the click opens the dialog and
                // starts the render waited for here.
                Gui.Render(form, () => Gui.Click(form, "textColorBtn_Clicked"));
                Assert.Equal(Color.ColorKind.RGB, t.color.kind);
                Assert.Equal(new byte[] { 0, 0, 255 }, t.color.rgb);
                Assert.True(Gui.Count(Gui.Preview(form), c => c.B > 200 && c.R < 60 && c.G < 60) > 500);

                // back to the common colour: drawn in it, following it, saved as it
                bool locked = false;
                // Kind 0 is the common colour, which must lock all of the value boxes.
                Gui.Press<ColorSelect>(DialogResult.OK, f => {
                    Gui.Get<ComboBox>(f, "kindCmb").SelectedIndex = 0;
                    locked = Gui.Get<NumericBox[]>(f, "valNum").All(n => !n.Enabled);
                });
                Gui.Render(form, () => Gui.Click(form, "textColorBtn_Clicked"));
                Assert.True(locked);
                Assert.Equal(Color.ColorKind.COMMON, t.color.kind);
                Assert.StartsWith("[共通色] ", C<TextBox>(form, "textColorTxt").Text);
                Assert.True(Gui.Count(Gui.Preview(form), Gui.StampRed) > 500);
                // Common colour entry 2 is gray, and a text following the common colour turns dark
                // with it.
                Gui.Pick(form, "commonColorCmb", 2);
                Assert.True(Gui.Count(Gui.Preview(form), c => c.R < 30 && c.G < 30 && c.B < 30) > 500);
                // The text element of the saved XML is flagged as using the common colour.
                Assert.Contains("default-color=\"true\"", Gui.Data(form).CreateXml().Split('\n').First(l => l.Contains("<text ")));

                Gui.Render(form, () => C<CheckBox>(form, "textVisibleChk").Checked = false);
                // The text is dark gray by now, so hiding it must leave no pixel with a red
                // channel under 200.
                Assert.Equal(0, Gui.Count(Gui.Preview(form), c => c.R < 200));
            }
        }

        [Fact]
        public void PictureControlsChangePageSizePositionOpacityScaleAndHakubun()
        {
            using (StampForm form = Gui.Editor()) {
                StampData data = Gui.Data(form);
                Rectangle start = Ink(form);
                Gui.Type(form, "pageWidthNum", "400");
                Gui.Type(form, "pageHeightNum", "350");
                Assert.Equal(new Size(400, 350), Gui.Preview(form).Size);
                Gui.Type(form, "pageHeightNum", "350-1");               // a minus after a digit ends the number
                C<TextBox>(form, "pageWidthNum").Text = "99999999999";  // too large for a size: not taken
                // Neither entry changed the size: "350-1" still reads as 350, and the oversized
                // width was not taken.
                Assert.Equal(new[] { 400, 350 }, data.pageSize);
                // 400 by 350 matches 72 units per inch: 400 / 72 × 2.54 = 14.11 and 350 / 72 ×
                // 2.54 = 12.35, shown to one decimal.
                Assert.Equal("(14.1 x 12.3 [cm])", C<Label>(form, "stampSize_Lbl").Text);
                Gui.Type(form, "posXNum", "100");
                Gui.Type(form, "posYNum", "20");
                Rectangle moved = Ink(form);
                Assert.InRange(moved.Left - start.Left, 99, 101);
                // The page also grew by 350 − 296 = 54 pixels since the first measure. Counting y
                // upward, a y of 20 gives a downward shift of 54 − 20 = 34 on the bitmap, and x =
                // 100 gives about 100 to the right.
                Assert.InRange(moved.Bottom - start.Bottom, 33, 35);
                Gui.Type(form, "sscaleXNum", "0.5");
                // mtrx[0] holds the horizontal scale, so the ink's width halves to within two
                // pixels.
                Assert.Equal(0.5f, data.mtrx[0]);
                Assert.InRange(Ink(form).Width, moved.Width / 2 - 2, moved.Width / 2 + 2);
                Gui.Type(form, "alphaNum", "50");
                Assert.Equal(0.5f, data.alpha);
                Assert.Equal(0, Gui.Count(Gui.Preview(form), Gui.StampRed));
                // At 50% opacity over white, full red is gone and a light red with green near half
                // remains.
                Assert.True(Gui.Count(Gui.Preview(form), c => c.R > 200 && c.G > 120 && c.G < 170) > 500);

                // Setting SelectedIndex directly still runs the handler, which switches the
                // picture box to Zoom and stores the choice in SF.
                C<ComboBox>(form, "sizeModeCmb").SelectedIndex = 1;
                Assert.Equal(PictureBoxSizeMode.Zoom, C<PictureBox>(form, "stampPict").SizeMode);
                Assert.Equal(1, C<StampAppSetting>(form, "SF").stampSizeMode);

                // Opacity goes back to 100 so that pure red can be counted again.
                Gui.Type(form, "alphaNum", "100");
                int letters = Gui.Count(Gui.Preview(form), Gui.StampRed);
                Gui.Render(form, () => C<CheckBox>(form, "hakubunChk").Checked = true);
                Assert.True(data.config.hakubun);
                // With hakubun on, red covers more than twice the pixels the letters alone did.
                Assert.True(Gui.Count(Gui.Preview(form), Gui.StampRed) > letters * 2);
            }
        }

        [Fact]
        public void BorderControlsDrawEachKindWithItsSizesAndColour()
        {
            using (StampForm form = Gui.Editor()) {
                StampData data = Gui.Data(form);
                int letters = Gui.Count(Gui.Preview(form), Gui.StampRed);
                // Entry 1 of borderCmb turns the border on and draws an ellipse, the kind first
                // selected on the tab.
                Gui.Pick(form, "borderCmb", 1);
                Assert.True(data.border.use);
                int ellipse = Gui.Count(Gui.Preview(form), Gui.StampRed);
                Assert.True(ellipse > letters + 500);
                // A thicker line of 6 must add more than 500 red pixels.
                Gui.Type(form, "ellLineWNum", "6");
                Assert.True(Gui.Count(Gui.Preview(form), Gui.StampRed) > ellipse + 500);
                // Only the stored clip flag is checked here, not its effect on the preview.
                Gui.Render(form, () => C<CheckBox>(form, "clipChk").Checked = true);
                Assert.True(data.border.clip);

                Gui.Pick(form, "borderKindTab", 1);
                Assert.Equal(BorderKind.CIRCLE, data.border.kind);
                Gui.Type(form, "diameterNum", "280");
                Gui.Type(form, "cirLineWNum", "4");
                Gui.Type(form, "cirSubNum", "40");
                // the circle is centred on the texts, so it reaches left of and below the position
                Assert.Equal(new[] { 69 - 140f, 125.5f - 140, 280, 280 }, new[] { data.x_pos, data.y_pos, data.width, data.height });

                Gui.Pick(form, "borderKindTab", 2);
                Assert.Equal(BorderKind.RECTANGLE, data.border.kind);
                Gui.Type(form, "recWidthNum", "200");
                // The rectangle's width goes straight into the stamp's width.
                Assert.Equal(200, data.width);

                ChooseRgb("0", "0", "0");
                Gui.Render(form, () => Gui.Click(form, "borderColorBtn_Clicked"));
                Assert.Equal(new byte[] { 0, 0, 0 }, data.border.color.rgb);
                // A black border gives dark pixels where it is drawn.
                Assert.True(Gui.Count(Gui.Preview(form), c => c.R < 40 && c.G < 40 && c.B < 40) > 300);
            }
        }

        [Fact]
        public void CommonColourAsRgbCmykAndGray()
        {
            using (StampForm form = Gui.Editor()) {
                // common is the shared colour object itself, so later edits show in its fields.
                Color common = Gui.Data(form).misc.color;
                Gui.Pick(form, "commonColorCmb", 0);
                // Entry 0 is RGB, and the first box shows the red channel of the default common
                // colour.
                Assert.Equal("217", C<NumericBox>(form, "ccValNum1").Text);
                Gui.Type(form, "ccValNum1", "0");
                Gui.Type(form, "ccValNum2", "128");
                Gui.Type(form, "ccValNum3", "0");
                Assert.Equal(new byte[] { 0, 128, 0 }, common.rgb);
                Assert.True(Gui.Count(Gui.Preview(form), c => c.G > 110 && c.R < 40 && c.B < 40) > 1000);
                // The text colour box shows the common colour's values, so it follows edits to
                // them.
                Assert.StartsWith("[共通色] R=0, G=128, B=0", C<TextBox>(form, "textColorTxt").Text);

                Gui.Pick(form, "commonColorCmb", 1);
                Gui.Type(form, "ccValNum1", "0");
                Gui.Type(form, "ccValNum2", "0");
                Gui.Type(form, "ccValNum3", "0");
                // C 0, M 0, Y 0 and K 1 give full black.
                Gui.Type(form, "ccValNum4", "1");
                Assert.Equal(Color.ColorKind.CMYK, common.kind);
                Assert.True(Gui.Count(Gui.Preview(form), c => c.R < 30 && c.G < 30 && c.B < 30) > 1000);

                Gui.Pick(form, "commonColorCmb", 2);
                Gui.Type(form, "ccValNum1", "0.5");
                Assert.Equal(0.5f, common.gray);
                // Gray 0.5 renders near 128 on each channel, since 0.5 × 255 = 127.5, with the
                // three channels equal.
                Assert.True(Gui.Count(Gui.Preview(form), c => Math.Abs(c.R - 128) < 10 && c.R == c.G && c.G == c.B) > 1000);
            }
        }

        [Fact]
        public void NewOpenSaveAsAndSave()
        {
            using (StampForm form = Gui.Editor()) {
                // Text, size, border, kind and colour all get values other than the defaults, so
                // reopening the file shows each of them was saved.
                Gui.Type(form, "textTxt", "保存");
                Gui.Type(form, "fontSizeNum", "80");
                Gui.Pick(form, "borderCmb", 1);
                Gui.Pick(form, "borderKindTab", 1);
                Gui.Pick(form, "commonColorCmb", 0);
                string stm = Path.Combine(dir, "seal.stm");
                Gui.AnswerFile(stm);
                Gui.Click(form, "mm_File_AltNamed_Clicked");
                // The title takes the file name without its extension.
                Assert.Equal("電子印鑑 - seal", form.Text);
                Assert.Equal(stm, C<StampAppSetting>(form, "SF").lastStampSetting);
                Gui.Type(form, "textTxt", "上書き");
                Gui.Click(form, "mm_File_Save_Clicked");    // the file exists: no dialog

                // New brings the window back to the default stamp before the file is opened again.
                Gui.Render(form, () => Gui.Click(form, "mm_File_New_Clicked"));
                Assert.Equal("印鑑", C<TextBox>(form, "textTxt").Text);
                Assert.False(Gui.Data(form).border.use);

                Gui.AnswerFile(stm);
                Gui.Render(form, () => Gui.Click(form, "mm_File_Open_Clicked"));
                // The reopened text is the one written by Save, not the one first saved by Save
                // As.
                Assert.Equal("上書き", C<TextBox>(form, "textTxt").Text);
                Assert.Equal("80", C<NumericBox>(form, "fontSizeNum").Text);
                Assert.Equal(1, C<ComboBox>(form, "borderCmb").SelectedIndex);
                Assert.Equal(1, C<TabControl>(form, "borderKindTab").SelectedIndex);
                Assert.Equal(0, C<ComboBox>(form, "commonColorCmb").SelectedIndex);

                // a file without a stamp is reported and gives a new stamp
                string empty = Path.Combine(dir, "empty.stm");
                // The file holds only a config element and no stamp element.
                File.WriteAllText(empty, "<pdfstamp><config size=\"100\"/></pdfstamp>");
                Gui.AnswerFile(empty);
                Gui.AnswerMessage();
                Gui.Render(form, () => Gui.Click(form, "mm_File_Open_Clicked"));
                Assert.Equal(new[] { "スタンプ設定データにスタンプ指定がありません。" }, Gui.Messages);
                Assert.Equal("印鑑", C<TextBox>(form, "textTxt").Text);
                // The path is remembered even though the file held no stamp.
                Assert.Equal(empty, C<StampAppSetting>(form, "SF").lastStampSetting);
            }
        }

        [Fact]
        public void LicenceKeyMenuAsksAgainUntilCancelled()
        {
            using (StampForm form = Gui.Editor()) {
                string last = null;
                // Three dialogs are queued in order: an empty key, an invalid key, then Cancel.
                // Each OK with a bad key brings a message and opens the dialog again.
                Gui.Press<LicenseForm>(DialogResult.OK, f => f.licenseTxt.Text = "");
                Gui.AnswerMessage();
                Gui.Press<LicenseForm>(DialogResult.OK, f => f.licenseTxt.Text = "XYZ");
                Gui.AnswerMessage();
                Gui.Press<LicenseForm>(DialogResult.Cancel, f => last = f.licenseTxt.Text);
                Gui.Render(form, () => Gui.Click(form, "mm_Set_License_Clicked"));
                Assert.Equal(new[] { "ライセンスキーが入力されていません", "ライセンスキーが不正です。" }, Gui.Messages);
                Assert.Equal("", last);     // the key in use, none
                // After Cancel, no key is stored in SAS.
                Assert.Null(C<StampAppSetting>(form, "SAS").licenseKey);
            }
        }

        // DejaVu Serif under another family name, in a folder of its own
        string FontFolder()
        {
            string folder = Path.Combine(dir, "fonts");
            Directory.CreateDirectory(folder);
            byte[] font = File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/DejaVuSerif.ttf");
            // The name appears in ASCII and in big-endian UTF-16 records. Both names have 12
            // characters, so overwriting in place keeps the file's layout.
            foreach (System.Text.Encoding e in new[] { System.Text.Encoding.ASCII, System.Text.Encoding.BigEndianUnicode }) {
                byte[] from = e.GetBytes("DejaVu Serif"), to = e.GetBytes("StampTest AB");
                for (int i = 0; i + from.Length <= font.Length; i++) {
                    // At each offset every byte is compared, and each full match is overwritten in
                    // place.
                    if (from.Where((b, j) => font[i + j] == b).Count() == from.Length) Array.Copy(to, 0, font, i, to.Length);
                }
            }
            File.WriteAllBytes(Path.Combine(folder, "stamptest.ttf"), font);
            return folder;
        }

        [Fact]
        public void FontFolderFontsJoinTheList()
        {
            using (StampForm form = Gui.Editor()) {
                string folder = FontFolder();
                Gui.Data(form).config.usr_font_folder = folder;     // the folder dialog opens on it
                // The folder dialog is accepted as it opens on the folder set above.
                Gui.AnswerFolder();
                Gui.Click(form, "mm_Set_Font_Clicked");
                Gui.Settle(form);
                Assert.Equal(folder, C<StampAppSetting>(form, "SAS").userFontFolder);
                ComboBox fonts = C<ComboBox>(form, "fontListCmb");
                // The list is read only after Gui.Settle, once the folder's fonts have been added.
                Assert.Contains("StampTest AB", fonts.Items.Cast<string>());
                // drawn with the folder font's glyphs, as with the installed font it copies
                Gui.Type(form, "textTxt", "Abc");
                Gui.Pick(form, "fontListCmb", fonts.FindStringExact("DejaVu Serif"));
                Rectangle installed = Ink(form);
                Gui.Pick(form, "fontListCmb", fonts.FindStringExact("StampTest AB"));
                Assert.Equal("StampTest AB", Gui.Data(form).text[0].font_name);
                // Equal ink areas show the text is drawn from the copied font file.
                Assert.Equal(installed, Ink(form));
            }
        }

        [Fact]
        public void TextItemCountGrowsAndShrinks()
        {
            using (StampForm form = Gui.Editor()) {
                StampData data = Gui.Data(form);
                // The count dialog answers 6, growing the stamp from one item to six.
                Gui.Press<IncreaseTextItem>(DialogResult.OK, f => Gui.Get<NumericBox>(f, "itemNum").Text = "6");
                Gui.Render(form, () => Gui.Click(form, "mm_Set_IncreaseTextItems_Clicked"));
                Assert.Equal(6, data.text.Length);
                Assert.Equal(6, C<ComboBox>(form, "textNumCmb").Items.Count);
                // New items start hidden at size 50.
                Assert.False(data.text[5].visible_flg);
                Assert.Equal(50, data.text[5].font_size);

                // Item 5 is selected before shrinking, so the selection must fall back to item 0.
                Gui.Pick(form, "textNumCmb", 5);
                Gui.Press<IncreaseTextItem>(DialogResult.OK, f => Gui.Get<NumericBox>(f, "itemNum").Text = "0");
                Gui.Render(form, () => Gui.Click(form, "mm_Set_IncreaseTextItems_Clicked"));
                // A count of 0 still leaves one item, the first, with its text kept.
                Assert.Single(data.text);
                Assert.Equal(0, C<ComboBox>(form, "textNumCmb").SelectedIndex);
                Assert.Equal("印鑑", data.text[0].text);
            }
        }

        [Fact]
        public void OptionsChangePreviewResolutionAndImageBackground()
        {
            using (StampForm form = Gui.Editor()) {
                StampData data = Gui.Data(form);
                Gui.Press<StampOption>(DialogResult.OK, f => {
                    f.viewDpiTxt.Value = 36;
                    Gui.Get<NumericBox>(f, "printDpiNum").Text = "100";
                    Gui.Get<CheckBox>(f, "transparentChk").Checked = true;
                    Gui.Get<CheckBox>(f, "fontNameChk").Checked = true;
                });
                Gui.Render(form, () => Gui.Click(form, "mm_Set_option_Clicked"));
                // Halving the viewing resolution to 36 halves the preview from 296 to 148 pixels.
                Assert.Equal(new Size(148, 148), Gui.Preview(form).Size);
                StampAppSetting sas = C<StampAppSetting>(form, "SAS");
                Assert.Equal(new[] { 36, 100 }, new[] { sas.viewingDpi, sas.printingDpi });
                // The transparent background is set in the data, and the page no longer counts as
                // the canvas.
                Assert.True(sas.useFontNameOnly && data.config.transparent && !data.pageIsCanvas);

                string png = Path.Combine(dir, "seal.png");
                Gui.AnswerFile(png);
                // Exports the stamp as a PNG to the path answered just above.
                Gui.Click(form, "mm_File_staMp_Img");
                using (Bitmap b = new Bitmap(png)) {
                    // With a transparent background, the top-right corner pixel has alpha 0.
                    Assert.Equal(0, b.GetPixel(b.Width - 1, 0).A);
                    Assert.True(Gui.Count(b, Gui.StampRed) > 1000);
                }
            }
        }

        [Fact]
        public void ImageDialogAddsAnImageInFrontOrMonochrome()
        {
            // A 40 by 40 pure blue PNG is written to be loaded into the stamp.
            string png = Path.Combine(dir, "blue.png");
            using (Bitmap blue = new Bitmap(40, 40)) {
                using (Graphics g = Graphics.FromImage(blue)) g.Clear(System.Drawing.Color.Blue);
                blue.Save(png);
            }
            Func<System.Drawing.Color, bool> isBlue = c => c.B > 200 && c.R < 60 && c.G < 60;
            using (StampForm form = Gui.Editor()) {
                int stampInk = Gui.Count(Gui.Preview(form), Gui.StampRed);
                StampImage img = Gui.Data(form).img;
                // Gui.Answer fills the image dialog once its loading flag clears. The file answer
                // is queued inside because the select button opens its own file dialog.
                Gui.Answer<ImageDlg>(d => {
                    Gui.Toggle(Gui.Get<CheckBox>(d, "visibleChk"));
                    Gui.AnswerFile(png);
                    Gui.Get<Button>(d, "ImgSelBtn").PerformClick();
                    Gui.Get<ComboBox>(d, "scaleCmb").SelectedIndex = 1;
                    Gui.Get<NumericBox>(d, "scaleXNum").Text = "80";
                    Gui.Get<NumericBox>(d, "scaleYNum").Text = "60";
                    Gui.Get<NumericBox>(d, "offsetXNum").Text = "150";
                    Gui.Get<NumericBox>(d, "offsetYNum").Text = "100";
                    // Layer entry 0 puts the image in front of the texts.
                    Gui.Get<ComboBox>(d, "layerCmb").SelectedIndex = 0;
                    Gui.Get<Button>(d, "closeBtn").PerformClick();
                }, d => !Gui.Get<bool>(d, "loading"));
                Gui.Render(form, () => Gui.Click(form, "mm_Edit_Img"));
                Assert.True(img.visible && img.foreground);
                Assert.Equal(png, img.file);
                Assert.Equal(new[] { 80f, 60 }, img.size);
                // With offsets 150 and 100 and a size of 80 by 60, the left edge is at 150.
                // Counting y upward, the top is at 296 − 100 − 60 = 136 from the top of the
                // bitmap.
                Gui.Near(new Rectangle(150, 296 - 160, 80, 60), Gui.Ink(Gui.Preview(form), isBlue));

                string shown = null, size = null;
                Gui.Answer<ImageDlg>(d => {
                    // Reopening the dialog must show the size set the first time.
                    size = Gui.Get<NumericBox>(d, "scaleXNum").Text + " " + Gui.Get<NumericBox>(d, "scaleYNum").Text;
                    Gui.Get<CheckBox>(d, "monochromeChk").Checked = true;
                    // Picks RGB blue first, then goes back to the common colour, which the colour
                    // box must show at the end.
                    ChooseRgb("0", "0", "255");
                    Gui.Get<Button>(d, "colorBtn").PerformClick();
                    Gui.Press<ColorSelect>(DialogResult.OK, f => Gui.Get<ComboBox>(f, "kindCmb").SelectedIndex = 0);
                    Gui.Get<Button>(d, "colorBtn").PerformClick();
                    shown = Gui.Get<TextBox>(d, "colorTxt").Text;
                    Gui.Get<Button>(d, "closeBtn").PerformClick();
                }, d => !Gui.Get<bool>(d, "loading"));
                Gui.Render(form, () => Gui.Click(form, "mm_Edit_Img"));
                Assert.True(img.mono_flag);
                Assert.Equal("80 60", size);
                Assert.StartsWith("[共通色] ", shown);
                Assert.Equal(Color.ColorKind.COMMON, img.mono_color.kind);
                // A common-colour mono setting writes no monochrome attribute to the XML.
                Assert.DoesNotContain("monochrome=", Gui.Data(form).CreateXml());
                // Monochrome redraws the blue image in the common red, so no blue is left and its
                // 80 by 60 area is nearly all red.
                Assert.Equal(0, Gui.Count(Gui.Preview(form), isBlue));
                Assert.InRange(Gui.Count(Gui.Preview(form), Gui.StampRed, new Rectangle(150, 296 - 160, 80, 60)), 80 * 60 - 400, 80 * 60);

                // New renders the default stamp, though no control of the window changes
                Gui.Render(form, () => Gui.Click(form, "mm_File_New_Clicked"));
                Assert.Equal("", Gui.Data(form).img.file);
                // The red count matches the one taken before the image was added.
                Assert.Equal(stampInk, Gui.Count(Gui.Preview(form), Gui.StampRed));
            }
        }
    }
}
