namespace StampApp
{
    public enum BorderKind { ELLIPSE, CIRCLE, RECTANGLE }

    /// <summary>
    /// Holds the settings of all three border shapes side by side. kind selects which group is in
    /// effect, and the other groups keep their values when kind changes.
    /// </summary>
    public class StampBorder
    {
        public bool use;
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
    }

    /// <summary>
    /// Keeps CMYK, RGB and gray values together. kind says which one is in effect, and COMMON marks
    /// a colour taken from the shared default colour.
    /// </summary>
    public class Color
    {
        public enum ColorKind { COMMON=0, RGB, CMYK, GRAY };
        public ColorKind kind;
        /// <summary>
        /// cmyk must keep four entries and rgb three, because every reader indexes them without a
        /// length check.
        /// </summary>
        public float[] cmyk;    // 4
        public byte[] rgb;      // 3
        public float gray;      // 0.0f - 1.0f

        public Color(ColorKind k = ColorKind.COMMON)
        {
            defaultValue(k);
        }

        void defaultValue(ColorKind k = ColorKind.COMMON)
        {
            kind = k;
            // These defaults are repeated in XmlData.get_StampData; keep both in step.
            cmyk = new float[] { 0.188f, 0.886f, 0.824f, 0.051f };
            rgb = new byte[] { 217, 66, 54 };
            gray = 0.0f;
        }

        public Color Clone()
        {
            Color c = new Color(ColorKind.COMMON);   // new Color(Color.ColorKind.CMYK) でも同じ
            c.kind = this.kind;
            // The arrays are cloned so later edits to the copy do not reach this instance.
            c.cmyk = (float[])cmyk.Clone();
            c.rgb = (byte[])rgb.Clone();
            c.gray = gray;
            return c;
        }

        // this の値を c にコピーする
        public void ColorCopy(Color c)
        {
            // kind is not copied; callers set it themselves afterwards.
            c.cmyk = (float[])cmyk.Clone();
            c.rgb = (byte[])rgb.Clone();
            c.gray = gray;
        }

        // this を 属性[attr]の値を含む文書に変換
        // color red="0.0" green="1.0" blue="0.0" みたいな
        public string XmlColor(string attr)
        {
            // COMMON falls into the default branch and writes the gray value. RGB {217, 66, 54}
            // becomes ` attr="#D94236" `.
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
            string s="";
            // A non-null argument is labelled as the common colour. A COMMON kind adds nothing, so
            // with c null the result is an empty string.
            if(c == null) {
                c = this;
            } else {
                s = "[共通色] ";
            }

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

    public static class StampConst
    {
        public const string POSITIVE_FLOAT_ONLY = "正数値を指定します";
        public const string POSITIVE_INT_ONLY = "正整数値を指定します";

        public const string FORM_TEXT = "電子印鑑 - ";
    }
}


namespace StampApp
{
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
            color = new Color(Color.ColorKind.CMYK);
            font_name = "MS Gothic";
            curr_stm_file = "新規.stm";
            curr_stm_dir = ".";
            converted_file = converted_dir = "";
        }
    }
}
