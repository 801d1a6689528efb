/*
 * Checks that StampData written by CreateXml and read back through XmlData keeps its values. The
 * sample stamp is built once for each border kind and mixes RGB, CMYK and gray colours, visible
 * and hidden texts, and empty strings. A hand-written file then tests values parted by ", " and
 * colours that cannot be read. A last test checks that changing a Clone's arrays, texts and
 * colours leaves the original's XML unchanged.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using Xunit;

namespace StampApp.Tests
{
    public class StampDataTests : GuiTest
    {
        readonly string dir = Gui.TempDir();

        /// <summary>
        /// Each helper sets only the component that matches its kind.
        /// </summary>
        static Color Rgb(byte r, byte g, byte b)
        {
            return new Color(Color.ColorKind.RGB) { rgb = new[] { r, g, b } };
        }

        static Color Cmyk(float c, float m, float y, float k)
        {
            return new Color(Color.ColorKind.CMYK) { cmyk = new[] { c, m, y, k } };
        }

        static Color Gray(float g)
        {
            return new Color(Color.ColorKind.GRAY) { gray = g };
        }

        /// <summary>
        /// Only the component of a's kind is compared, so two colours of another kind, such as
        /// COMMON, match on their kind alone.
        /// </summary>
        static void SameColor(Color a, Color b)
        {
            Assert.Equal(a.kind, b.kind);
            if (a.kind == Color.ColorKind.RGB) Assert.Equal(a.rgb, b.rgb);
            if (a.kind == Color.ColorKind.CMYK) Assert.Equal(a.cmyk, b.cmyk);
            if (a.kind == Color.ColorKind.GRAY) Assert.Equal(a.gray, b.gray);
        }

        // A stamp with a value of every kind, the border of the given kind.
        StampData Sample(BorderKind kind, string png)
        {
            StampData s = new StampData();
            s.pageSize = new[] { 300, 200 };
            s.stampPos = new[] { 10.5f, 20f };
            s.alpha = 0.8f;
            s.mtrx[0] = 1.5f;
            s.mtrx[3] = 0.5f;
            s.page = "2";
            // Each border kind brings a different colour kind: the ellipse uses gray, the circle
            // CMYK and the rest RGB.
            s.misc.color = kind == BorderKind.ELLIPSE ? Gray(0.3f) : kind == BorderKind.CIRCLE ? Cmyk(0.1f, 0.2f, 0.3f, 0.4f) : Rgb(1, 2, 3);
            s.text[0].setValue(true, WriteMode.VERTICAL, "印鑑", null, "IPAGothic", 40, new[] { 1.2f, 0.8f }, -2, new[] { 1f, 2, 3, 4 });
            // A hidden text with its own RGB colour must also survive the round trip.
            s.text[1].setValue(false, WriteMode.HORIZONTAL, "隠す", Rgb(10, 20, 30), "DejaVu Sans", 20, new[] { 1f, 1 }, 0, new[] { 5f, 6, 7, 8 });
            // The empty font name and, in the next line, the empty text test blank attributes.
            s.text[2].setValue(true, WriteMode.HORIZONTAL, "株式会社", Cmyk(0.5f, 0.25f, 0, 1), "", 12.5f, new[] { 2f, 1 }, 1.5f, new[] { 0f, 0, 0, 0 });
            s.text[3].setValue(true, WriteMode.VERTICAL, "", Gray(0.75f), "X", 30, new[] { 1f, 1 }, 1, new[] { 1f, 1, 1, 1 });
            s.text[0].bolden = 3;
            s.text[3].bolden = -1;
            s.border.use = true;
            s.border.kind = kind;
            s.border.clip = kind == BorderKind.ELLIPSE;
            // The circle's border and image mono colour use a default-built Color, so that kind is
            // round-tripped too.
            s.border.color = kind == BorderKind.CIRCLE ? new Color() : Gray(0.5f);
            s.border.ellLineW = 3;
            s.border.ellCornerX = 10;
            s.border.ellCornerY = 20;
            s.border.cirLineW = 4;
            s.border.cirWidth = 120;
            s.border.cirSub = 15;
            s.border.recLineW = 5;
            s.border.recWidth = 100;
            s.border.recHeight = 150;
            s.config.hakubun = kind == BorderKind.ELLIPSE;     // 白文印 shows no image
            s.img.file = png;
            // The image is visible only when the stamp is not 白文印.
            s.img.visible = !s.config.hakubun;
            // The circle uses scale_flag 2, so its image is sized by scale rather than size; see
            // the check further down.
            s.img.scale_flag = kind == BorderKind.CIRCLE ? 2 : 1;
            s.img.size = new[] { 30f, 40 };
            s.img.scale = new[] { 0.5f, 2 };
            s.img.offset = new[] { -5f, 6 };
            s.img.expand = new[] { 1f, 2, 3, 4 };
            s.img.mono_flag = true;
            s.img.mono_color = kind == BorderKind.CIRCLE ? new Color() : Rgb(200, 100, 0);
            s.img.border_flag = true;
            s.img.border_color = Cmyk(0, 1, 1, 0);
            s.img.border_width = 2.5f;
            s.img.background_flag = true;
            s.img.background_color = Gray(0.9f);
            return s;
        }

        [Fact]
        public void StmFileOpensAgainWithTheSameValues()
        {
            string png = Path.Combine(dir, "logo.png");
            // A real 4 x 4 PNG, so img.file names an existing file.
            new Bitmap(4, 4).Save(png);
            foreach (BorderKind kind in Enum.GetValues(typeof(BorderKind))) {
                StampData s = Sample(kind, png);
                string file = Path.Combine(dir, kind + ".stm");
                // Written as UTF-16, as the app's settings files are.
                File.WriteAllText(file, s.CreateXml(), new UnicodeEncoding());
                StampData b = new StampData();
                XmlData xml = new XmlData(file);
                // Each file holds exactly one stamp.
                Assert.Equal(1, xml.StampCount);
                xml.StampData(b);

                Assert.Equal(s.pageSize, b.pageSize);
                Assert.Equal(s.stampPos, b.stampPos);
                Assert.Equal(s.alpha, b.alpha);
                Assert.Equal(s.mtrx, b.mtrx);
                Assert.Equal("2", b.page);
                SameColor(s.misc.color, b.misc.color);
                Assert.Equal(s.config.hakubun, b.config.hakubun);
                Assert.Equal(s.text.Length, b.text.Length);
                for (int i = 0; i < s.text.Length; i++) {
                    StampText t = s.text[i], u = b.text[i];
                    Assert.Equal(t.visible_flg, u.visible_flg);
                    Assert.Equal(t.wmode, u.wmode);
                    Assert.Equal(t.text, u.text);
                    Assert.Equal(t.font_name, u.font_name);
                    Assert.Equal(t.font_size, u.font_size);
                    Assert.Equal(t.scale, u.scale);
                    Assert.Equal(t.cspace, u.cspace);
                    Assert.Equal(t.expand, u.expand);
                    Assert.Equal(t.bolden, u.bolden);
                    SameColor(t.color, u.color);
                }
                Assert.True(b.border.use);
                Assert.Equal(kind, b.border.kind);
                SameColor(s.border.color, b.border.color);
                // Only the dimensions of the border's own kind are compared; the other kinds'
                // values are not checked.
                if (kind == BorderKind.ELLIPSE) {
                    Assert.Equal(new[] { 3f, 10, 20 }, new[] { b.border.ellLineW, b.border.ellCornerX, b.border.ellCornerY });
                    Assert.True(b.border.clip);
                } else if (kind == BorderKind.CIRCLE) {
                    Assert.Equal(new[] { 4f, 120, 15 }, new[] { b.border.cirLineW, b.border.cirWidth, b.border.cirSub });
                } else {
                    Assert.Equal(new[] { 5f, 100, 150 }, new[] { b.border.recLineW, b.border.recWidth, b.border.recHeight });
                }
                Assert.Equal(png, b.img.file);
                Assert.Equal(s.img.visible, b.img.visible);
                Assert.Equal(s.img.scale_flag, b.img.scale_flag);
                // Only the sizing in use is compared: size when scale_flag is 1, scale otherwise.
                Assert.Equal(s.img.scale_flag == 1 ? s.img.size : s.img.scale, b.img.scale_flag == 1 ? b.img.size : b.img.scale);
                Assert.Equal(s.img.offset, b.img.offset);
                Assert.Equal(s.img.expand, b.img.expand);
                Assert.True(b.img.mono_flag && b.img.border_flag && b.img.background_flag);
                Assert.Equal(2.5f, b.img.border_width);
                SameColor(s.img.mono_color, b.img.mono_color);
                SameColor(s.img.border_color, b.img.border_color);
                SameColor(s.img.background_color, b.img.background_color);
            }

            // written by hand: values parted by a comma and a blank, colours get_color refuses
            string hand = Path.Combine(dir, "hand.stm");
            // default-color is tested on both a rect tag and a circle tag.
            foreach (string border in new[] { "rect", "circle" }) {
                File.WriteAllText(hand, "<pdfstamp><config size=\"300, 200\"/><stamp pos=\"10, 20\">" +
                                        "<text value=\"a\" color=\"0, 128, 255\"/><text value=\"b\" color=\"0.1, 0.2, 0.3, 0.4\"/>" +
                                        "<text value=\"c\" color=\" \"/>" +
                                        "<" + border + " default-color=\"true\" color=\"1 2\"/></stamp></pdfstamp>");
                StampData h = new StampData();
                new XmlData(hand).StampData(h);
                Assert.Equal(new[] { 300, 200 }, h.pageSize);
                Assert.Equal(new[] { 10f, 20 }, h.stampPos);
                SameColor(Rgb(0, 128, 255), h.text[0].color);
                SameColor(Cmyk(0.1f, 0.2f, 0.3f, 0.4f), h.text[1].color);
                // A blank colour is read as gray 0.
                SameColor(Gray(0), h.text[2].color);
                // default-color wins over the colour value "1 2", which has too few parts.
                Assert.Equal(Color.ColorKind.COMMON, h.border.color.kind);
            }
            // Nothing was reported through a dialog while the files were read.
            Assert.Empty(Gui.Messages);
        }

        [Fact]
        public void CloneLeavesTheOriginalUntouched()
        {
            StampData s = Sample(BorderKind.CIRCLE, "");
            // Right after cloning, both stamps write identical XML.
            StampData c = s.Clone();
            Assert.Equal(s.CreateXml(false), c.CreateXml(false));

            c.pageSize[0] = 1;
            // The chained assignment writes 9 into six different arrays in one line.
            c.text[0].expand[0] = c.stampPos[0] = c.mtrx[0] = c.text[0].scale[0] = c.img.size[0] = c.img.offset[0] = 9;
            c.text[0].text = "別";
            c.text[1].color.rgb[0] = 99;
            // border.color here is the default-built Color from Sample, and its gray is changed
            // too.
            c.border.cirWidth = c.border.color.gray = 0.9f;
            c.img.border_color.cmyk[1] = 0;
            c.misc.color.cmyk[0] = 0;
            c.config.hakubun = true;
            c.layer.creator = "別人";
            // The original is compared with a freshly built sample rather than with the clone, so
            // any array or colour the two share would show up here as a difference.
            Assert.Equal(Sample(BorderKind.CIRCLE, "").CreateXml(false), s.CreateXml(false));
        }
    }
}
