/*
 * Holds the stamp model that the editor edits and the engine draws. StampData gathers the texts,
 * one border, one image, the shared colour and font, display settings and PDF layer settings. Most
 * parts fill their defaults in a constructor-called defaultValue, and their Clone copies the
 * arrays and Color objects they own, so editing a copy leaves the original alone. CreateXml turns
 * a StampData into the pdfstamp document that XmlData parses back. Colours marked COMMON are
 * written as default-color, and the layer attributes are added only when stmFile is false.
 */
namespace StampApp
{
    /// <summary>
    /// The kind picks which group of StampBorder fields matters and which element CreateXml writes:
    /// circle, rect, or border for the ellipse.
    /// </summary>
    public enum BorderKind { ELLIPSE, CIRCLE, RECTANGLE }

    /// <summary>
    /// One record keeps the settings of all three shapes at once, so switching kind in the editor
    /// keeps each shape's last values; only the group matching kind is written.
    /// </summary>
    public class StampBorder
    {
        /// <summary>
        /// When false, CreateXml writes no border element at all; the border, rect and circle tags
        /// in XmlData each set it to true.
        /// </summary>
        public bool use;
        /// <summary>
        /// Written only for the ellipse, as its clip attribute.
        /// </summary>
        public bool clip;
        public Color color;
        public BorderKind kind;

        // 楕円
        public float ellLineW;      // 線の太さ
        public float ellCornerX;    // 楕円長径方向の丸角
        public float ellCornerY;    // 楕円短径方向の丸角
        // 円
        public float cirLineW;      // 線の太さ
        public float cirWidth;      // 円の半径
        public float cirSub;        // 日付枠の高さ。0の場合、無し
        // 四角
        public float recLineW;      // 線の太さ
        public float recWidth;      // 枠の横幅
        public float recHeight;     // 枠の縦幅

        public StampBorder()
        {
            defaultValue();
        }

        void defaultValue()
        {
            color = new Color(); // new Color(Color.ColorKind.COMMON); でも同じ
            use = clip = false;
            kind = BorderKind.ELLIPSE;

            // 楕円
            ellLineW = 2.0f;                // 線の太さ
            // Both corners start at the same value; the corner attribute of a border tag replaces
            // them.
            ellCornerX = ellCornerY = 32767;// 楕円長径方向の丸角
            // 円
            cirLineW = 2.0f;                // 線の太さ
            cirWidth = 150.0f;              // 円の半径
            cirSub = 0.0f;                  // 日付枠の高さ。0の場合、無し
            // 四角
            recLineW = 2.0f;                // 線の太さ
            recWidth = 135.0f;              // 枠の横幅
            recHeight = 260.0f;             // 枠の縦幅
        }

        /// <summary>
        /// MemberwiseClone already copies the floats, flags and enum; color is a reference, so it
        /// is cloned separately, otherwise both borders would share one Color and a change to one
        /// would show in the other.
        /// </summary>
        public StampBorder Clone()
        {
            StampBorder b = (StampBorder)MemberwiseClone();
            b.color = color.Clone();
            return b;
        }
    }

    /// <summary>
    /// Keeps CMYK, RGB and gray values side by side, and kind says which of them is used. COMMON
    /// marks a colour that follows the stamp's shared colour in StampMisc.color: CreateXml writes
    /// it as default-color, and XmlData copies the shared values into it.
    /// </summary>
    public class Color
    {
        public enum ColorKind { COMMON=0, RGB, CMYK, GRAY };
        public ColorKind kind;
        public float[] cmyk;    // 4
        public byte[] rgb;      // 3
        public float gray;      // 0.0f - 1.0f

        public Color(ColorKind k = ColorKind.COMMON)
        {
            defaultValue(k);
        }

        /// <summary>
        /// All three spaces get values whatever k is, so changing kind later always finds filled
        /// arrays.
        /// </summary>
        void defaultValue(ColorKind k = ColorKind.COMMON)
        {
            kind = k;
            cmyk = new float[] { 0.188f, 0.886f, 0.824f, 0.051f };
            rgb = new byte[] { 217, 66, 54 };
            gray = 0.0f;
        }

        /// <summary>
        /// New arrays are made for cmyk and rgb, so the copy's values change independently of this
        /// one.
        /// </summary>
        public Color Clone()
        {
            Color c = new Color(ColorKind.COMMON);   // new Color(Color.ColorKind.CMYK) でも同じ
            c.kind = this.kind;
            c.cmyk = (float[])cmyk.Clone();
            c.rgb = (byte[])rgb.Clone();
            c.gray = gray;
            return c;
        }

        // this の値を c にコピーする
        public void ColorCopy(Color c)
        {
            // Only the values are copied and c keeps its own kind; XmlData sets that kind to
            // COMMON right after copying the shared colour.
            c.cmyk = (float[])cmyk.Clone();
            c.rgb = (byte[])rgb.Clone();
            c.gray = gray;
        }

        // this を 属性[attr]の値を含む文書に変換
        // color red="0.0" green="1.0" blue="0.0" みたいな
        public string XmlColor(string attr)
        {
            // The kind picks the form and the result keeps its leading and trailing blanks, which
            // AttrValue later strips. Example with attr "color": CMYK {0.1, 0.2, 0.3, 0.4} gives `
            // color="0.1 0.2 0.3 0.4" `; RGB {255, 0, 16} gives ` color="#FF0010" ` with two
            // upper-case hex digits per channel; GRAY and COMMON both write the gray value alone.
            switch(this.kind) {
        case ColorKind.CMYK:
            return string.Format(" {0}=\"{1} {2} {3} {4}\" ",
                attr, cmyk[0], cmyk[1], cmyk[2], cmyk[3]);
        case ColorKind.RGB:
            return " " + attr + "=\"#" + rgb[0].ToString("X2") +
                    rgb[1].ToString("X2") + rgb[2].ToString("X2") + "\" ";
        case ColorKind.GRAY:
        default:
            return string.Format(" {0}=\"{1}\" ", attr, gray);
            }
        }

        // 色の値の文字列表現を返す
        // c == null の場合は this を表示する
        public string ColorString(Color c = null)
        {
            // With no argument, this colour is shown as it is. With an argument, c's values are
            // shown after a shared-colour label instead.
            string s="";
            if(c == null) {
                c = this;
            } else {
                s = "[共通色] ";
            }

            // COMMON matches no case, so a COMMON colour shown without an argument gives an empty
            // string.
            switch(c.kind) {
            case ColorKind.CMYK:
                s += string.Format("C={0}, M={1}, Y={2}, K={3}",
                    c.cmyk[0], c.cmyk[1], c.cmyk[2], c.cmyk[3]);
                break;
            case ColorKind.RGB:
                s += string.Format("R={0}, G={1}, B={2}", c.rgb[0], c.rgb[1], c.rgb[2]);
                break;
            case ColorKind.GRAY:
                s += string.Format("g={0}", c.gray);
                break;
            }

            return s;
        }
    }

    public enum WriteMode { HORIZONTAL, VERTICAL };

    /// <summary>
    /// Texts shared by the forms: input hints for positive numbers and the window title prefix.
    /// </summary>
    public static class StampConst
    {
        public const string POSITIVE_FLOAT_ONLY = "正数値を指定します";
        public const string POSITIVE_INT_ONLY = "正整数値を指定します";

        public const string FORM_TEXT = "電子印鑑 - ";
    }
}


namespace StampApp
{
    /// <summary>
    /// The shared colour and font, plus the paths of the open .stm file and of its PDF conversion.
    /// </summary>
    public class StampMisc
    {
        public Color color;
        public string font_name;

        public string curr_stm_file;    // cwd から stm ファイルへの相対到達可能パス
        public string curr_stm_dir;     // curr_stm_file から見たディレクトリ(相対)
        public string converted_file;   // stm ファイルが PDF に変換した後のファイル名
        public string converted_dir;    // 変換されたオブジェクトを解凍するディレクトリのパス

        public StampMisc()
        {
            defaultValue();
        }

        void defaultValue()
        {
            // The shared colour starts as CMYK; get_StampData resets it to these same values
            // before it reads each config element.
            color = new Color(Color.ColorKind.CMYK);
            font_name = "MS Gothic";
            curr_stm_file = "新規.stm";
            curr_stm_dir = ".";
            converted_file = converted_dir = "";
        }

        /// <summary>
        /// The strings are immutable and can be shared, so only the Color needs its own copy.
        /// </summary>
        public StampMisc Clone()
        {
            StampMisc m = (StampMisc)MemberwiseClone();
            m.color = color.Clone();
            return m;
        }
    }
}

namespace StampApp
{
    using System;
    using System.IO;
    using System.Xml;
    using PDFTools.PDFStructure;

    /// <summary>
    /// The whole stamp: page, position, texts, border, image and the settings the editor and the
    /// engine share. CreateXml writes it as the pdfstamp document that XmlData reads.
    /// </summary>
    public class StampData
    {
        public int[] pageSize;          // 画像サイズ(幅, 高さ)
        public float[] stampPos;        // 印鑑位置
        public float x_pos, y_pos;      // 描画された印鑑の枠(位置からの相対)
        public float width, height;     // 描画された印鑑の大きさ。描画前は 0
        public float alpha;             // 不透明度 0.0f - 1.0f
        /// <summary>
        /// Only mtrx[0] and mtrx[3] are written and read back, as the stamp's scale attribute; the
        /// other four keep the identity values.
        /// </summary>
        public float[] mtrx;            // 行列 a b c d e f。mtrx[0], mtrx[3] が横・縦の倍率
        public string page;             // 押印するページ
        public bool pageIsCanvas;
        public int visible_text_num;    // 編集中の文字列
        /// <summary>
        /// Four empty texts by default; XmlData rebuilds the array with one entry per text element,
        /// in document order.
        /// </summary>
        public StampText[] text;
        public StampBorder border;
        public StampImage img;
        public StampMisc misc;
        public StampConfig config;
        public StampLayer layer;

        public StampData()
        {
            defaultValue();
        }

        void defaultValue()
        {
            // 296 × 296 is also the size XmlData falls back to when a file gives a size of zero.
            pageSize = new int[] { 296, 296 };
            stampPos = new float[] { 0f, 0f };
            x_pos = y_pos = width = height = 0f;
            alpha = 1.0f;
            mtrx = new float[] { 1f, 0f, 0f, 1f, 0f, 0f };
            page = "";
            pageIsCanvas = false;
            visible_text_num = 0;
            text = new StampText[4];
            for (int i = 0; i < text.Length; i++) text[i] = new StampText();
            border = new StampBorder();
            img = new StampImage();
            misc = new StampMisc();
            config = new StampConfig();
            layer = new StampLayer();
        }

        /// <summary>
        /// Every array and nested part gets its own copy. The text array is rebuilt element by
        /// element, so the two StampData objects never share a StampText.
        /// </summary>
        public StampData Clone()
        {
            StampData s = (StampData)MemberwiseClone();
            s.pageSize = (int[])pageSize.Clone();
            s.stampPos = (float[])stampPos.Clone();
            s.mtrx = (float[])mtrx.Clone();
            s.text = new StampText[text.Length];
            for (int i = 0; i < text.Length; i++) s.text[i] = text[i].Clone();
            s.border = border.Clone();
            s.img = img.Clone();
            s.misc = misc.Clone();
            s.config = config.Clone();
            s.layer = layer.Clone();
            return s;
        }

        /// <summary>
        /// Asks the engine for the font file of each text's font name, so the XML carries the path.
        /// A font file fixed by the loaded XML stays.
        /// </summary>
        public void SetFontPath(Stamper stm)
        {
            foreach (StampText t in text) {
                // A font file that came from the XML's font-file attribute is kept rather than
                // looked up again.
                if (t.font_file_fixed) continue;
                string file = stm.GetFontFile(t.font_name);
                // An empty answer from the engine leaves the text's current font_file in place.
                if (file.Length > 0) t.font_file = file;
            }
        }

        /// <summary>
        /// Leaves the bare font name: no font file, no blanks or quotes around the name.
        /// </summary>
        public void CleanFontName()
        {
            // Blanks are trimmed first, then quotes, then blanks again, so ` "MS Gothic" ` and ` '
            // Arial ' ` become MS Gothic and Arial; null becomes "". font_file_fixed is cleared so
            // the next SetFontPath looks every font up again.
            foreach (StampText t in text) {
                t.font_name = (t.font_name ?? "").Trim().Trim('"', '\'').Trim();
                t.font_file = "";
                t.font_file_fixed = false;
            }
        }

        public string CreateXml()
        {
            // The .stm form, with the page attribute taken from the page field.
            return CreateXml(true);
        }

        public string CreateXml(bool stmFile, int page)
        {
            // The number becomes the page attribute, e.g. 3 gives page="3".
            return CreateXml(stmFile, page.ToString());
        }

        public string CreateXml(bool stmFile, StampPage page)
        {
            // StampPage.ToString gives "all" or the page number.
            return CreateXml(stmFile, page.ToString());
        }

        /// <summary>
        /// stmFile true: the editor's .stm file, holding only what XmlData reads. stmFile false: the stamp
        /// for the engine (painting, XML export, command line), which adds the layer settings as
        /// attributes that XmlData skips. pageAttr, when given, replaces the page attribute; the editor's
        /// one-page drawings pass 1.
        /// </summary>
        public string CreateXml(bool stmFile, string pageAttr = null)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("pdfstamp");
            doc.AppendChild(root);

            // The config element holds the page size as "width height", the shared colour as bare
            // numbers whose count tells XmlData the colour space, and the hakubun flag.
            XmlElement config_tag = Add(root, "config");
            config_tag.SetAttribute("size", pageSize[0] + " " + pageSize[1]);
            config_tag.SetAttribute("color", NumberColor(misc.color));
            config_tag.SetAttribute("hakubun", Bool(config.hakubun));

            XmlElement stamp = Add(root, "stamp");
            stamp.SetAttribute("pos", stampPos[0] + " " + stampPos[1]);
            stamp.SetAttribute("alpha", alpha.ToString());
            // Horizontal and vertical scale come from mtrx[0] and mtrx[3]; XmlData writes them
            // back to the same two slots.
            stamp.SetAttribute("scale", mtrx[0] + " " + mtrx[3]);
            // A null pageAttr falls back to the page field, and an empty result leaves the
            // attribute out.
            if (pageAttr == null) pageAttr = page;
            if (!string.IsNullOrEmpty(pageAttr)) stamp.SetAttribute("page", pageAttr);
            if (!stmFile) {
                stamp.SetAttribute("layer", layer.layer.ToString());
                // BlendModeString is listed in the same order as the BlendMode enum, so the enum's
                // number indexes its name; reordering either one changes what is written.
                stamp.SetAttribute("blend-mode", layer.BlendModeString[(int)layer.blendmode]);
                stamp.SetAttribute("layer-alpha", layer.alpha.ToString());
                stamp.SetAttribute("author", layer.creator);
                stamp.SetAttribute("title", layer.subject);
                // The file stores lock while the object stores unlock, so the value is inverted.
                stamp.SetAttribute("lock", Bool(!layer.unlock));
                stamp.SetAttribute("creation", layer.creation);
                stamp.SetAttribute("mod", layer.mod);
            }

            // Every text is written, hidden ones included, with its visible flag, so the slots and
            // their order survive a save and reload.
            foreach (StampText t in text) {
                XmlElement e = Add(stamp, "text");
                e.SetAttribute("value", t.text ?? "");
                e.SetAttribute("visible", Bool(t.visible_flg));
                e.SetAttribute("wmode", t.wmode == WriteMode.VERTICAL ? "vertical" : "horizontal");
                e.SetAttribute("font-name", t.font_name ?? "");
                // font-file is left out when empty; XmlData then keeps the font found by name.
                if (!string.IsNullOrEmpty(t.font_file)) e.SetAttribute("font-file", t.font_file);
                e.SetAttribute("font-size", t.font_size.ToString());
                e.SetAttribute("cspace", t.cspace.ToString());
                e.SetAttribute("scale", t.scale[0] + " " + t.scale[1]);
                // The four margins are written as "left right top bottom".
                e.SetAttribute("expand", string.Join(" ", t.expand));
                SetColor(e, t.color);
                e.SetAttribute("bolden", t.bolden.ToString());
            }

            if (border.use) {
                XmlElement e;
                // Any kind other than circle or rectangle is written as the ellipse's border
                // element, whose width attribute holds the line width that border_tag reads back
                // into ellLineW.
                switch (border.kind) {
                case BorderKind.CIRCLE:
                    e = Add(stamp, "circle");
                    e.SetAttribute("width", border.cirWidth.ToString());
                    e.SetAttribute("line-width", border.cirLineW.ToString());
                    // For a circle, width holds cirWidth and sub the date-box height; 0 means no
                    // date box.
                    e.SetAttribute("sub", border.cirSub.ToString());
                    break;
                case BorderKind.RECTANGLE:
                    e = Add(stamp, "rect");
                    e.SetAttribute("size", border.recWidth + " " + border.recHeight);
                    e.SetAttribute("line-width", border.recLineW.ToString());
                    break;
                default:
                    e = Add(stamp, "border");
                    e.SetAttribute("width", border.ellLineW.ToString());
                    e.SetAttribute("corner", border.ellCornerX + " " + border.ellCornerY);
                    // clip is written only for the ellipse.
                    e.SetAttribute("clip", Bool(border.clip));
                    break;
                }
                SetColor(e, border.color);
            }

            // An image is written only when a file is set. The element name carries its
            // visibility, and XmlData reads image-invisible back with visible set to false.
            if (!string.IsNullOrEmpty(img.file)) {
                XmlElement e = Add(stamp, img.visible ? "image" : "image-invisible");
                e.SetAttribute("file-name", img.file);
                e.SetAttribute("foreground", Bool(img.foreground));
                // scale_flag 1 writes size and 2 writes scale; 0 writes neither, so the image is
                // read back at its own size.
                if (img.scale_flag == 1) e.SetAttribute("size", img.size[0] + " " + img.size[1]);
                if (img.scale_flag == 2) e.SetAttribute("scale", img.scale[0] + " " + img.scale[1]);
                e.SetAttribute("offset", img.offset[0] + " " + img.offset[1]);
                e.SetAttribute("expand", string.Join(" ", img.expand));
                e.SetAttribute("mono-flag", Bool(img.mono_flag));
                // Colours left as COMMON are not written; a missing attribute keeps the reader's
                // own colour.
                ImageColor(e, "monochrome", img.mono_color);
                e.SetAttribute("border-flag", Bool(img.border_flag));
                ImageColor(e, "border-color", img.border_color);
                e.SetAttribute("border-width", img.border_width.ToString());
                e.SetAttribute("background-flag", Bool(img.background_flag));
                ImageColor(e, "background-color", img.background_color);
            }

            StringWriter sw = new StringWriter();
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true };
            // The using block disposes the writer, which flushes it before the StringWriter's text
            // is read.
            using (XmlWriter w = XmlWriter.Create(sw, settings)) {
                doc.Save(w);
            }
            return sw.ToString();
        }

        /// <summary>
        /// Creates the element in the parent's own document, appends it and returns it so
        /// attributes can be set on it.
        /// </summary>
        static XmlElement Add(XmlElement parent, string name)
        {
            return (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(name));
        }

        /// <summary>
        /// Lower-case words, matching XmlData, which lower-cases a value and compares it with
        /// "true".
        /// </summary>
        static string Bool(bool b)
        {
            return b ? "true" : "false";
        }

        // XmlData の config_attribute は要素数で色空間を判定する(1:GRAY, 3:RGB, 4:CMYK)
        static string NumberColor(Color c)
        {
            // GRAY 0.5 gives "0.5" (one part), RGB {10, 20, 30} gives "10 20 30" (three parts),
            // and CMYK or COMMON give the four cmyk values (four parts), each read back in the
            // matching space.
            switch (c.kind) {
            case Color.ColorKind.GRAY:
                return c.gray.ToString();
            case Color.ColorKind.RGB:
                return c.rgb[0] + " " + c.rgb[1] + " " + c.rgb[2];
            default:
                return string.Join(" ", c.cmyk);
            }
        }

        // COMMON は default-color="true"、それ以外は Color.XmlColor の値
        static void SetColor(XmlElement e, Color c)
        {
            // COMMON is written as default-color="true"; any other kind becomes a color attribute,
            // e.g. RGB {255, 0, 16} gives color="#FF0010".
            if (c.kind == Color.ColorKind.COMMON) {
                e.SetAttribute("default-color", "true");
            } else {
                e.SetAttribute("color", AttrValue(c.XmlColor("color")));
            }
        }

        // 画像の色が共通色なら属性を書かない (XmlData も engine も属性がなければ共通色)
        static void ImageColor(XmlElement e, string name, Color c)
        {
            // An image colour left as COMMON is not written at all.
            if (c.kind != Color.ColorKind.COMMON) e.SetAttribute(name, AttrValue(c.XmlColor(name)));
        }

        // XmlColor が返す ` attr="value" ` から value を取り出す
        static string AttrValue(string xmlColor)
        {
            // Takes the text between the first and last quote, e.g. ` color="#FF0010" ` gives
            // #FF0010; XmlColor never puts a quote inside the value, so the two quotes always
            // enclose it.
            int first = xmlColor.IndexOf('"');
            return xmlColor.Substring(first + 1, xmlColor.LastIndexOf('"') - first - 1);
        }
    }

    public class StampText
    {
        public bool visible_flg;
        public WriteMode wmode;
        public string text;
        public string font_name;
        public string font_file;
        /// <summary>
        /// When set, SetFontPath keeps font_file instead of looking the font up by name.
        /// </summary>
        public bool font_file_fixed;    // XML の font-file で指定された
        public float font_size;
        public float[] scale;           // 横, 縦
        public float cspace;            // 字間
        public float[] expand;          // 余白 左, 右, 上, 下
        public Color color;
        /// <summary>
        /// XmlData clamps read values into this range, e.g. 7 becomes 4.
        /// </summary>
        public int bolden;              // -1 ～ 4

        public StampText()
        {
            defaultValue();
        }

        void defaultValue()
        {
            visible_flg = true;
            wmode = WriteMode.HORIZONTAL;
            text = "";
            font_name = "";
            font_file = "";
            font_file_fixed = false;
            font_size = 50f;
            scale = new float[] { 1f, 1f };
            cspace = 0f;
            expand = new float[4];
            color = new Color();
            bolden = 0;
        }

        // color が null の場合は共通色
        public void setValue(bool visible, WriteMode wmode, string text, Color color, string fontName,
                             float fontSize, float[] scale, float cspace, float[] expand)
        {
            visible_flg = visible;
            this.wmode = wmode;
            this.text = text;
            // A null colour gives a fresh COMMON colour; otherwise a clone is stored, so later
            // changes to the caller's Color do not reach this text.
            this.color = color == null ? new Color(Color.ColorKind.COMMON) : color.Clone();
            font_name = fontName;
            font_size = fontSize;
            // scale and expand are cloned and must not be null; calling Clone on null throws.
            this.scale = (float[])scale.Clone();
            this.cspace = cspace;
            this.expand = (float[])expand.Clone();
        }

        public StampText Clone()
        {
            // Beside the copied fields, both arrays and the colour are copied, so the copy shares
            // no mutable object with this text.
            StampText t = (StampText)MemberwiseClone();
            t.scale = (float[])scale.Clone();
            t.expand = (float[])expand.Clone();
            t.color = color.Clone();
            return t;
        }
    }

    /// <summary>
    /// The stamp's picture. Nothing about it is written unless file is set, and the flags switch
    /// its monochrome, border and background colouring on.
    /// </summary>
    public class StampImage
    {
        public string file;
        public bool visible;
        public bool foreground;         // 文字列の前面
        public int scale_flag;          // 0:原寸, 1:サイズ, 2:倍率
        public float[] scale;
        public float[] size;
        public float[] offset;
        public float[] expand;          // 余白 左, 右, 上, 下
        public bool mono_flag;
        public Color mono_color;
        public bool border_flag;
        public Color border_color;
        public float border_width;
        public bool background_flag;
        public Color background_color;

        public StampImage()
        {
            defaultValue();
        }

        void defaultValue()
        {
            file = "";
            // A fresh image is hidden; image_tag sets visible once a file has been found.
            visible = false;
            foreground = false;
            scale_flag = 0;
            scale = new float[] { 1f, 1f };
            size = new float[2];
            offset = new float[2];
            expand = new float[4];
            mono_flag = border_flag = background_flag = false;
            mono_color = new Color();
            border_color = new Color();
            background_color = new Color();
            border_width = 1f;
        }

        public StampImage Clone()
        {
            // Beside the copied fields, each array and each of the three colours gets its own
            // copy.
            StampImage i = (StampImage)MemberwiseClone();
            i.scale = (float[])scale.Clone();
            i.size = (float[])size.Clone();
            i.offset = (float[])offset.Clone();
            i.expand = (float[])expand.Clone();
            i.mono_color = mono_color.Clone();
            i.border_color = border_color.Clone();
            i.background_color = background_color.Clone();
            return i;
        }
    }

    /// <summary>
    /// Display and save options. There is no defaultValue, so the fields start at the language
    /// defaults: null, 0 and false.
    /// </summary>
    public class StampConfig
    {
        public string usr_font_folder;
        public int sizeMode;            // 0:100%表示, 1:拡大・縮小表示
        public bool hakubun;            // 白文印
        public bool transparent;        // 画像保存時に背景を透明にする

        public StampConfig Clone()
        {
            // Only a string and value fields, so a member-wise copy is independent.
            return (StampConfig)MemberwiseClone();
        }
    }

    /// <summary>
    /// Settings for stamping onto a PDF: the layer, how it blends, and the annotation's values.
    /// </summary>
    public class StampLayer
    {
        /// <summary>
        /// Only written into the engine's XML (stmFile false), as the layer attribute.
        /// </summary>
        public enum Layer { defaultLayer, Foreground, Background, Annotation }
        public enum BlendMode { Normal, Multiply, Screen, Overlay, Darken, Lighten, ColorDodge, ColorBurn,
                                HardLight, SoftLight, Difference, Exclusion, Hue, Saturation, Color, Luminosity }
        /// <summary>
        /// An instance field that MemberwiseClone does not copy, so a clone shares this array with
        /// the original.
        /// </summary>
        public string[] BlendModeString = { "Normal", "Multiply", "Screen", "Overlay", "Darken", "Lighten",
                                            "ColorDodge", "ColorBurn", "HardLight", "SoftLight", "Difference",
                                            "Exclusion", "Hue", "Saturation", "Color", "Luminosity" };
        public Layer layer = Layer.defaultLayer;
        public BlendMode blendmode = BlendMode.Normal;
        /// <summary>
        /// Written as layer-alpha, separate from StampData.alpha, which is a fraction from 0.0f to
        /// 1.0f.
        /// </summary>
        public int alpha = 100;         // 不透明度 %
        public string creator = "";
        public string subject = "";
        public bool unlock = false;
        public string creation = "/";   // "/" は押印時の日時
        public string mod = "/";

        public StampLayer Clone()
        {
            // Only strings and value fields beside the shared name array, so a member-wise copy is
            // enough.
            return (StampLayer)MemberwiseClone();
        }
    }

    /// <summary>
    /// The page or pages to stamp, as PdfForm's "に配置する。" combo chooses them.
    /// </summary>
    public class StampPage
    {
        /// <summary>
        /// Listed in the order of kind: 0 is the page on screen, 1 all pages.
        /// </summary>
        public static string[] pageKindString = { "表示中のページ", "全てのページ" };
        int pageNumber;
        int kind;

        public StampPage(int pageNumber, int kind)
        {
            this.pageNumber = pageNumber;
            this.kind = kind;
        }

        // page 属性の値
        public override string ToString()
        {
            // Kind 1 gives "all"; any other kind gives the number, e.g. kind 0 with page 3 gives
            // "3".
            return kind == 1 ? "all" : pageNumber.ToString();
        }
    }
}
