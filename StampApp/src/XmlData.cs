/*
 * Reads a pdfstamp XML file into a StampData for the editor. The constructor loads the file with
 * XmlResolver switched off, counts the stamp children and notes whether a config child exists; a
 * load or parse failure leaves doc null. StampData(s) then reads the first config element for page
 * size, shared colour and hakubun, walks the attributes and children of the first stamp element,
 * and checks the result, showing message boxes for doubtful values. Lists of values are split on
 * blanks, commas and semicolons, and the number of parts decides how a value is read.
 */
using System;
using System.Windows.Forms;
using System.Xml;                       // XmlDocument

namespace StampApp
{
    class XmlData
    {
        /// <summary>
        /// Values are parted by any run of these, so "10, 20" gives two parts. The part count
        /// decides how values are read.
        /// </summary>
        char[] delim = { ' ', ',', ';' };   // 区切り文字

        /// <summary>
        /// The loaded document, or null when Load or parsing threw.
        /// </summary>
        XmlDocument doc;
        /// <summary>
        /// Stays null when the load fails or the root element is not pdfstamp; StampData then reads
        /// nothing.
        /// </summary>
        XmlNode root;
        int stampCount;

        /// <summary>
        /// The root's child nodes, set only for a pdfstamp root; get_StampData returns at once
        /// while it is null.
        /// </summary>
        XmlNodeList stamps;
        bool hasConfig;

        /// <summary>
        /// The parts of a value; an empty value gives one empty part.
        /// </summary>
        string[] split(string value)
        {
            // RemoveEmptyEntries joins runs of delimiters, e.g. "10, 20" gives ["10", "20"]; an
            // empty or all-delimiter value gives [""], so callers can always index part 0.
            string[] parts = value.Split(delim, StringSplitOptions.RemoveEmptyEntries);
            return parts.Length > 0 ? parts : new[] { "" };
        }

        // コンストラクタ
        public XmlData(string fileName)
        {
            doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while the file loads.
            doc.XmlResolver = null;
            stampCount = 0;

            try {
                doc.Load(fileName);
                root = doc.DocumentElement; //ドキュメントのルートを取得
                // The root name is compared case-sensitively, while the child names below are
                // lower-cased first.
                if (string.Compare(root.Name, "pdfstamp") == 0) {
                    // root のタグ名が "pdfstamp" であることチェック
                    stamps = root.ChildNodes;   // 子供のタグ "config"/"stamp"/"user" のリストを取得
                    foreach (XmlNode tag in stamps) {
                        if (string.Compare(tag.Name.ToLower(), "stamp") == 0) {
                            // "stamp"タグに出会ったらカウント
                            ++stampCount;
                        } else if (string.Compare(tag.Name.ToLower(), "config") == 0) {
                            // config タグの有無を記録
                            hasConfig = true;
                        }
                    }
                } else {
                    // 目的のタグが見つからなかった
                    root = null;
                }
            } catch {
                // A failed load or parse leaves Exist false and StampCount 0.
                doc = null;
                stampCount = 0;
            }
        }

        void config_attribute(StampData s, XmlElement tag)
        {
            // Attributes are handled in document order and a later one overwrites an earlier one,
            // e.g. size="100 200" followed by width="50" gives 50 × 200.
            foreach (XmlAttribute attr in tag.Attributes) {
                string att_name = attr.Name.ToLower();

                if (string.Compare(att_name, "size") == 0 ||
                    string.Compare(att_name, "stamp-size") == 0 ||
                    string.Compare(att_name, "stamp_size") == 0) {
                    //
                    // サイズ属性
                    //
                    string[] val = split(attr.Value);

                    // One part sets both sides and two or more parts set width then height;
                    // Math.Abs makes "-300 200" into 300 × 200.
                    switch (val.Length) {
                    case 0:
                        break;
                    case 1:
                        s.pageSize[0] = s.pageSize[1] = Math.Abs(StampForm.ToInt(val[0]));
                        break;
                    default:
                        s.pageSize[0] = Math.Abs(StampForm.ToInt(val[0]));
                        s.pageSize[1] = Math.Abs(StampForm.ToInt(val[1]));
                        break;
                    }
                } else if (string.Compare(att_name, "width") == 0) {
                    s.pageSize[0] = Math.Abs(StampForm.ToInt(attr.Value));
                } else if (string.Compare(att_name, "height") == 0) {
                    s.pageSize[1] = Math.Abs(StampForm.ToInt(attr.Value));
                } else if (string.Compare(att_name, "color") == 0 ||
                            string.Compare(att_name, "default-color") == 0 ||
                            string.Compare(att_name, "default_color") == 0) {
                    //
                    // デフォルト値属性
                    //
                    string[] val = split(attr.Value);
                    // The part count picks the space: one or two parts give gray from the first,
                    // three give RGB, and four or more give CMYK from the first four. Values are
                    // made positive but not clamped.
                    switch (val.Length) {
                    case 0:
                        break;
                    case 1:
                    case 2:
                        // グレースケール
                        s.misc.color.kind = Color.ColorKind.GRAY;
                        s.misc.color.gray = Math.Abs(StampForm.ToFloat(val[0]));
                        break;
                    case 3:
                        // RGB
                        s.misc.color.kind = Color.ColorKind.RGB;
                        // Each channel is wrapped into a byte, e.g. 300 becomes 44 and -10 becomes
                        // 10.
                        s.misc.color.rgb[0] = (byte)(Math.Abs(StampForm.ToInt(val[0])) % 256);
                        s.misc.color.rgb[1] = (byte)(Math.Abs(StampForm.ToInt(val[1])) % 256);
                        s.misc.color.rgb[2] = (byte)(Math.Abs(StampForm.ToInt(val[2])) % 256);
                        break;
                    default:
                        // CMYK
                        s.misc.color.kind = Color.ColorKind.CMYK;
                        s.misc.color.cmyk[0] = Math.Abs(StampForm.ToFloat(val[0]));
                        s.misc.color.cmyk[1] = Math.Abs(StampForm.ToFloat(val[1]));
                        s.misc.color.cmyk[2] = Math.Abs(StampForm.ToFloat(val[2]));
                        s.misc.color.cmyk[3] = Math.Abs(StampForm.ToFloat(val[3]));
                        break;
                    }
                } else if (string.Compare(att_name, "hakubun") == 0) {
                    //
                    // hakubun flag
                    //
                    s.config.hakubun = (attr.Value.ToLower() == "true");
                }
            }
        }

        void get_StampData(StampData s, int index)
        {
            // An index past the number of nodes returns without touching s.
            if (stamps == null || stamps.Count <= index) {
                return;
            }

            // 初期化
            s.pageSize[0] = s.pageSize[1] = 296;
            // The shared colour is reset before config is read, so a file without a colour
            // attribute gets these defaults rather than values left in s.
            s.misc.color.kind = Color.ColorKind.CMYK;
            s.misc.color.cmyk = new float[] { 0.188f, 0.886f, 0.824f, 0.051f };
            s.misc.color.rgb = new byte[] { 217, 66, 54 };
            s.misc.color.gray = 0.0f;

            int stamp_count = 0;
            bool config_flg = false;
            // Only the first config element is applied; config_flg skips any later ones.
            if (hasConfig) {
                // config タグがあった
                foreach (XmlNode tag in stamps) {
                    if (!config_flg &&
                        tag.Name.ToLower().CompareTo("config") == 0) {
                        config_attribute(s, (XmlElement)tag);
                        config_flg = true;
                    }
                }
            }

            // Counts stamp elements to reach the index-th one; only that one is read.
            foreach (XmlNode tag in stamps) {
                if (tag.Name.ToLower().CompareTo("stamp") == 0) {
                    // stamp tag
                    if (stamp_count == index) {
                        stamp_tag(s, tag);
                    }
                    ++stamp_count;
                }
            }
        }

        void stamp_tag(StampData s, XmlNode tag)
        {
            //
            // display stamp data
            //

            // 属性を処理する
            if (tag.Attributes.Count > 0) {
                // The stamp's own attributes (pos, alpha, scale, page) are read before its
                // children.
                stamp_attribute(s, tag.Attributes);
            }

            // The file's text elements replace the default texts; text_tag grows the array from
            // null, and when no text element appears it stays null, which StampData() checks for.
            s.text = null;
            foreach (XmlNode tagElm in tag.ChildNodes) {
                string tagName = tagElm.Name.ToLower();
                if (tagName.CompareTo("text") == 0) {
                    //
                    // text tag
                    //
                    text_tag(s, tagElm);
                } else if (tagName.CompareTo("border") == 0) {
                    //
                    // border tag
                    //
                    border_tag(s, tagElm);
                } else if (tagName.CompareTo("rect") == 0 ||
                            tagName.CompareTo("rectangle") == 0) {
                    //
                    // rectangle tag
                    //
                    rectangle_tag(s, tagElm);
                } else if (tagName.CompareTo("circle") == 0) {
                    //
                    // circle tag
                    //
                    circle_tag(s, tagElm);
                } else if (tagName.CompareTo("image") == 0) {
                    //
                    // image tag
                    //
                    image_tag(s, tagElm);
                } else if (tagName.CompareTo("image_invisible") == 0 ||
                            tagName.CompareTo("image-invisible") == 0) {
                    //
                    // image for XMP tag
                    //
                    image_tag(s, tagElm, false);
                }
            }
        }

        void stamp_attribute(StampData s, XmlAttributeCollection attrs)
        {
            foreach (XmlAttribute attr in attrs) {
                string attrName = attr.Name.ToLower();
                // One value sets both coordinates, e.g. pos="50" gives (50, 50); otherwise the
                // first two parts are x and y.
                if (attrName.CompareTo("pos") == 0) {
                    //
                    // stamp の位置指定
                    //
                    string[] val = split(attr.Value);
                    if (val.Length == 1) {
                        s.stampPos[0] = s.stampPos[1] = StampForm.ToFloat(val[0]);
                    } else {
                        s.stampPos[0] = StampForm.ToFloat(val[0]);
                        s.stampPos[1] = StampForm.ToFloat(val[1]);
                    }
                } else if (attrName.CompareTo("alpha") == 0) {
                    //
                    // stamp の透明度指定
                    //
                    s.alpha = StampForm.ToFloat(attr.Value);

                } else if (attrName.CompareTo("scale") == 0) {
                    //
                    // 行列拡大縮小指定
                    //
                    string[] val = split(attr.Value);
                    if (val.Length == 1) {
                        // One value scales both axes; two values set the horizontal then the
                        // vertical scale in mtrx[0] and mtrx[3].
                        s.mtrx[0] = s.mtrx[3] = StampForm.ToFloat(val[0]);
                    } else {
                        s.mtrx[0] = StampForm.ToFloat(val[0]);
                        s.mtrx[3] = StampForm.ToFloat(val[1]);
                    }
                } else if (attrName.CompareTo("page") == 0) {
                    // スタンプを貼り付けるページを指定
                    s.page = attr.Value;
                }
            }
        }

        void text_tag(StampData s, XmlNode tag)
        {
            //
            // text data
            //
            int tc = 0;
            // Each text element appends one new StampText, and tc is the index of that new entry.
            if (s.text == null) {
                // text のデータ領域を確保
                s.text = new StampText[1];
                s.text[0] = new StampText();
            } else {
                tc = s.text.Length;
                // Array.Resize copies the existing texts into a longer array, so earlier texts
                // keep their positions.
                Array.Resize(ref s.text, s.text.Length + 1);
                s.text[tc] = new StampText();
            }

            bool flag_visible = false;  // visibility 属性の有無
            bool flag_default_color = false;
            // default-color is looked for before the other attributes, so it wins over a color
            // attribute whichever comes first; its presence alone counts, whatever its value.
            foreach (XmlAttribute attr in tag.Attributes) {
                // デフォルトカラー属性があるか
                if (string.Compare(attr.Name.ToLower(), "default-color") == 0) {
                    flag_default_color = true;
                    // The shared values are copied in as well, so a COMMON text still holds the
                    // current shared colour's numbers.
                    s.misc.color.ColorCopy(s.text[tc].color);   // Misc に記録されているデフォルトカラーのコピー
                    s.text[tc].color.kind = Color.ColorKind.COMMON;     // 特別な色
                    break;
                }
            }

            foreach (XmlAttribute attr in tag.Attributes) {
                string att_name = attr.Name.ToLower();
                if (att_name.CompareTo("value") == 0) {
                    // text 文字列
                    s.text[tc].text = attr.Value;
                } else if (att_name.CompareTo("visible") == 0) {
                    flag_visible = true;
                    s.text[tc].visible_flg = (attr.Value.ToLower() == "true");
                } else if (att_name.CompareTo("wmode") == 0) {
                    //
                    // 縦書き横書き指定
                    //
                    s.text[tc].wmode = (attr.Value.ToLower() == "vertical" ?
                        WriteMode.VERTICAL : WriteMode.HORIZONTAL);
                } else if (att_name.CompareTo("font-file") == 0 && attr.Value != "") {
                    // font-nameがあっても無視!
                    s.text[tc].font_file = attr.Value;
                    // Marks the file as fixed so SetFontPath keeps it.
                    s.text[tc].font_file_fixed = true;

                } else if (att_name.CompareTo("font-name") == 0) {
                    //
                    // フォント名指定
                    //
                    s.text[tc].font_name = attr.Value;

                } else if (att_name.CompareTo("font-size") == 0) {
                    //
                    // フォントサイズ指定
                    //
                    s.text[tc].font_size = StampForm.ToFloat(attr.Value);
                } else if (att_name.CompareTo("cspace") == 0) {
                    //
                    // スペース拡張指定
                    //
                    s.text[tc].cspace = StampForm.ToFloat(attr.Value);
                } else if (att_name.CompareTo("scale") == 0) {
                    string[] val = split(attr.Value);
                    s.text[tc].scale = new float[2];
                    // One part sets both axes, e.g. "1.5" gives 1.5 × 1.5; two or more parts set
                    // horizontal then vertical.
                    switch (val.Length) {
                    case 0:
                        s.text[tc].scale[0] = s.text[tc].scale[1] = 1.0f;
                        break;
                    case 1:
                        s.text[tc].scale[0] = s.text[tc].scale[1] = StampForm.ToFloat(val[0]);
                        break;
                    default:
                        s.text[tc].scale[0] = StampForm.ToFloat(val[0]);
                        s.text[tc].scale[1] = StampForm.ToFloat(val[1]);
                        break;
                    }
                } else if (att_name.CompareTo("expand") == 0) {
                    string[] val = split(attr.Value);
                    s.text[tc].expand = new float[4];
                    // The new array starts at zero, so fewer than four parts leave all four
                    // margins at zero; four or more give left, right, top and bottom.
                    switch (val.Length) {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                        s.text[tc].expand[0] = s.text[tc].expand[1] = 0.0f;
                        s.text[tc].expand[1] = s.text[tc].expand[2] = 0.0f;
                        break;
                    default:
                        s.text[tc].expand[0] = StampForm.ToFloat(val[0]);
                        s.text[tc].expand[1] = StampForm.ToFloat(val[1]);
                        s.text[tc].expand[2] = StampForm.ToFloat(val[2]);
                        s.text[tc].expand[3] = StampForm.ToFloat(val[3]);
                        break;
                    }
                } else if (att_name.CompareTo("color") == 0 && !flag_default_color) {
                    //
                    // デフォルトカラー属性がなかったら
                    //
                    s.text[tc].color = get_color(attr.Value) ?? s.text[tc].color;
                } else if (att_name.CompareTo("bolden") == 0) {
                    //
                    // bolden value
                    //
                    int value = StampForm.ToInt(split(attr.Value)[0]);
                    if (value < -1) value = -1;
                    if (value > 4) value = 4;
                    s.text[tc].bolden = value;
                }
            }

            // A text without a visible attribute is shown.
            if (!flag_visible) {
                s.text[tc].visible_flg = true;
            }
        }

        Color get_color(string val)
        {
            // Starts as COMMON; each accepted form sets its own kind, and a rejected one returns
            // null.
            Color c = new Color(Color.ColorKind.COMMON);
            val = val.Trim();

            if (val.StartsWith("#")) {
                // RGB color
                byte b;
                c.kind = Color.ColorKind.RGB;
                c.rgb[0] = c.rgb[1] = c.rgb[2] = 0;
                val = val.Substring(1);
                int slen = val.Length;
                // Fewer than three hex digits give black.
                if (slen < 3) {
                    return c;   // 黒
                }
                // Three to five digits use the first three, each doubled, e.g. "#f80" gives ff,
                // 88, 00 = 255, 136, 0; six or more use the first six in pairs, e.g. "#1a2b3c"
                // gives 26, 43, 60.
                if (slen >= 3 && slen < 6) {
                    // "#rgb"
                    for (int i = 0; i < 3; i++) {
                        String str = val.Substring(i, 1);
                        str += str;
                        try {
                            b = Convert.ToByte(str, 16);
                        } catch {
                            // A pair that is not hex leaves that channel at 0.
                            b = 0;
                        }
                        c.rgb[i] = b;
                    }
                } else {
                    // "#rrggbb"
                    for (int i = 0; i < 3; i++) {
                        string str = val.Substring(i * 2, 2);
                        try {
                            b = Convert.ToByte(str, 16);
                        } catch {
                            b = 0;
                        }
                        c.rgb[i] = b;
                    }
                }
                return c;
            }

            // comma 数を数えて判断する
            string[] vars = split(val);
            // Without "#", the part count picks the space: one part gray, three RGB, four CMYK;
            // two or five and more parts give null.
            switch (vars.Length) {
            case 1:
                // gray scale
                c.kind = Color.ColorKind.GRAY;
                c.gray = StampForm.ToFloat(vars[0]);
                // Gray and CMYK are clamped to 0.0f - 1.0f, and RGB to 0 - 255, e.g. 300 gives
                // 255; this differs from config colours, which wrap.
                if (c.gray < 0.0f) {
                    c.gray = 0.0f;
                } else if (c.gray > 1.0f) {
                    c.gray = 1.0f;
                }
                break;
            case 3:
                // rgb
                c.kind = Color.ColorKind.RGB;
                for (int i = 0; i < 3; i++) {
                    int a = StampForm.ToInt(vars[i]);
                    if (a < 0) {
                        c.rgb[i] = 0;
                    } else if (a > 255) {
                        c.rgb[i] = 0xff;
                    } else {
                        c.rgb[i] = (byte)a;
                    }
                }
                break;
            case 4:
                // cmyk
                c.kind = Color.ColorKind.CMYK;
                for (int i = 0; i < 4; i++) {
                    float x = StampForm.ToFloat(vars[i]);
                    if (x < 0.0f) {
                        c.cmyk[i] = 0.0f;
                    } else if (x > 1.0f) {
                        c.cmyk[i] = 1.0f;
                    } else {
                        c.cmyk[i] = x;
                    }
                }
                break;
            default:
                /* illegal attribute in this position */
                return null;
            }
            return c;
        }

        void border_tag(StampData s, XmlNode tag)
        {
            //
            // border のタグ
            //
            s.border.use = true;
            // A border element always selects the ellipse, even after an earlier rect or circle;
            // the last shape element in the stamp wins.
            s.border.kind = BorderKind.ELLIPSE;

            // デフォルトカラー属性があるか
            bool default_color = false;
            // As with texts, only the presence of default-color counts, and it is looked for first
            // so it wins over color in any order.
            foreach (XmlAttribute attr in tag.Attributes) {
                if (string.Compare(attr.Name.ToLower(), "default-color") == 0) {
                    default_color = true;
                    s.misc.color.ColorCopy(s.border.color);     // Misc に記録されているデフォルトカラーのコピー
                    s.border.color.kind = Color.ColorKind.COMMON;   // 特別な色
                    break;
                }
            }

            foreach (XmlAttribute attr in tag.Attributes) {
                string att_name = attr.Name.ToLower();
                if (att_name.CompareTo("clip") == 0) {
                    //
                    // border の境界でクリップパスを作るかの指定
                    //
                    s.border.clip = (attr.Value.ToLower() == "true");
                } else if (att_name.CompareTo("width") == 0) {
                    //
                    // border の線幅（楕円）
                    //
                    s.border.ellLineW = StampForm.ToFloat(attr.Value);
                } else if (att_name.CompareTo("corner") == 0) {
                    //
                    // border の楕円の丸角
                    //
                    string[] val = split(attr.Value);
                    // One value sets both corners, e.g. corner="20" gives 20, 20; two or more set
                    // X then Y.
                    switch (val.Length) {
                    case 0:
                        s.border.ellCornerX = s.border.ellCornerY = 0.0f;
                        break;
                    case 1:
                        s.border.ellCornerX = s.border.ellCornerY = StampForm.ToFloat(val[0]);
                        break;
                    default:
                        s.border.ellCornerX = StampForm.ToFloat(val[0]);
                        s.border.ellCornerY = StampForm.ToFloat(val[1]);
                        break;
                    }
                } else if (att_name.CompareTo("color") == 0 && !default_color) {
                    //
                    // 線の色
                    // デフォルトで指定されていなかったら
                    //
                    s.border.color = get_color(attr.Value) ?? s.border.color;
                }
            }
        }

        void rectangle_tag(StampData s, XmlNode tag)
        {
            s.border.use = true;
            s.border.kind = BorderKind.RECTANGLE;
            // The size is reset to 10 × 10 before reading, so a rect without a size gets 10 × 10
            // rather than the 135 × 260 default.
            s.border.recWidth = s.border.recHeight = 10.0f;

            // デフォルトカラー属性があるか
            bool default_color = false;
            // default-color and color are handled in one pass, in document order.
            foreach (XmlAttribute attr in tag.Attributes) {
                string att_name = attr.Name.ToLower();

                if (att_name.CompareTo("size") == 0) {
                    //
                    // border の四角のサイズ
                    //
                    string[] val = split(attr.Value);
                    switch (val.Length) {
                    case 0:
                        break;
                    case 1:
                        s.border.recWidth = s.border.recHeight = StampForm.ToFloat(val[0]);
                        break;
                    default:
                        s.border.recWidth = StampForm.ToFloat(val[0]);
                        s.border.recHeight = StampForm.ToFloat(val[1]);
                        break;
                    }
                } else if (att_name.CompareTo("line-width") == 0) {
                    //
                    // border の線幅（四角）
                    //
                    s.border.recLineW = StampForm.ToFloat(attr.Value);
                } else if (att_name.CompareTo("default-color") == 0) {
                    //
                    // border の線の色・デフォルト属性
                    //
                    if (default_color = (attr.Value.ToLower() == "true")) {
                        s.border.color.kind = Color.ColorKind.COMMON;
                    }
                } else if (att_name.CompareTo("color") == 0) {
                    //
                    // border の線の色・RGB属性
                    //
                    s.border.color = get_color(attr.Value) ?? s.border.color;
                    // Whichever of default-color="true" and color comes first, the colour ends
                    // COMMON, and any values read from color stay in the object.
                    if (default_color) {
                        s.border.color.kind = Color.ColorKind.COMMON;
                    }
                }
            }
        }

        void circle_tag(StampData s, XmlNode tag)
        {
            s.border.use = true;
            s.border.kind = BorderKind.CIRCLE;
            // The line width is reset to 10 and the date box to none, but cirWidth is not reset,
            // so a circle without width keeps its previous radius (150 by default).
            s.border.cirLineW = 10.0f;
            s.border.cirSub = 0.0f;

            // デフォルトカラー属性があるか
            bool default_color = false;
            foreach (XmlAttribute attr in tag.Attributes) {
                string att_name = attr.Name.ToLower();
                // w and width are read the same, as are sub, date and h below.
                if (att_name.CompareTo("w") == 0 ||
                    att_name.CompareTo("width") == 0) {
                    //
                    // 丸印の半径
                    //
                    s.border.cirWidth = StampForm.ToFloat(attr.Value);
                } else if (att_name.CompareTo("line-width") == 0) {
                    //
                    // border の線幅（円）
                    //
                    s.border.cirLineW = StampForm.ToFloat(attr.Value);
                } else if (att_name.CompareTo("sub") == 0 ||
                            att_name.CompareTo("date") == 0 ||
                            att_name.CompareTo("h") == 0) {
                    //
                    // 日付枠の高さ
                    //
                    s.border.cirSub = StampForm.ToFloat(attr.Value);
                } else if (att_name.CompareTo("default-color") == 0) {
                    //
                    // border の線の色・デフォルト属性
                    //
                    if (default_color = (attr.Value.ToLower() == "true")) {
                        s.border.color.kind = Color.ColorKind.COMMON;
                    }
                } else if (att_name.CompareTo("color") == 0) {
                    //
                    // border の線の色・RGB属性
                    //
                    s.border.color = get_color(attr.Value) ?? s.border.color;
                    if (default_color) {
                        s.border.color.kind = Color.ColorKind.COMMON;
                    }
                }
            }
        }

        void image_tag(StampData s, XmlNode tag, bool visible_flag = true)
        {
            foreach (XmlAttribute attr in tag.Attributes) {
                if (string.Compare(attr.Name.ToLower(), "file-name") == 0) {
                    // A file-name whose file does not exist shows a message and leaves img.file as
                    // it was.
                    if (System.IO.File.Exists(attr.Value)) {
                        s.img.file = attr.Value;
                    } else {
                        MessageBox.Show("指定された画像ファイルがありません。\n" +
                                            "「画像指定」を無視します。");
                    }
                }
            }

            // Without a file, the image's other attributes are not read.
            if (s.img.file == "") {
                return;
            }
            // Visibility comes from the tag name, image or image-invisible, not from an attribute.
            s.img.visible = visible_flag;

            foreach (XmlAttribute attr in tag.Attributes) {
                string att_name = attr.Name.ToLower();
                if (string.Compare(att_name, "monochrome") == 0) {
                    //
                    // 単色表示の色
                    //
                    s.img.mono_color = get_color(attr.Value) ?? s.img.mono_color;
                } else if (string.Compare(att_name, "mono-flag") == 0) {
                    // 単色表示の指定
                    s.img.mono_flag = (string.Compare(attr.Value.ToLower(), "true") == 0);
                } else if (string.Compare(att_name, "scale") == 0) {
                    string[] val = split(attr.Value);
                    // scale sets scale_flag 2 and size sets 1, so whichever comes later decides
                    // how the image is sized.
                    s.img.scale_flag = 2;
                    if (val.Length == 1) {
                        s.img.scale[0] = s.img.scale[1] = StampForm.ToFloat(val[0]);
                    } else {
                        s.img.scale[0] = StampForm.ToFloat(val[0]);
                        s.img.scale[1] = StampForm.ToFloat(val[1]);
                    }
                } else if (string.Compare(att_name, "size") == 0) {
                    string[] val = split(attr.Value);
                    s.img.scale_flag = 1;
                    if (val.Length == 1) {
                        s.img.size[0] = s.img.size[1] = StampForm.ToFloat(val[0]);
                    } else {
                        s.img.size[0] = StampForm.ToFloat(val[0]);
                        s.img.size[1] = StampForm.ToFloat(val[1]);
                    }
                } else if (string.Compare(att_name, "offset") == 0) {
                    string[] val = split(attr.Value);
                    // One value sets both offsets, e.g. "5" gives (5, 5).
                    if (val.Length == 1) {
                        s.img.offset[0] = s.img.offset[1] = StampForm.ToFloat(val[0]);
                    } else {
                        s.img.offset[0] = StampForm.ToFloat(val[0]);
                        s.img.offset[1] = StampForm.ToFloat(val[1]);
                    }
                } else if (string.Compare(att_name, "expand") == 0) {
                    string[] val = split(attr.Value);
                    s.img.expand = new float[4];
                    // As for text, fewer than four parts leave all margins at zero.
                    switch (val.Length) {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                        s.img.expand[0] = s.img.expand[1] = 0.0f;
                        s.img.expand[1] = s.img.expand[2] = 0.0f;
                        break;
                    default:
                        s.img.expand[0] = StampForm.ToFloat(val[0]);
                        s.img.expand[1] = StampForm.ToFloat(val[1]);
                        s.img.expand[2] = StampForm.ToFloat(val[2]);
                        s.img.expand[3] = StampForm.ToFloat(val[3]);
                        break;
                    }
                } else if (string.Compare(att_name, "border-flag") == 0) {
                    s.img.border_flag = (string.Compare(attr.Value.ToLower(), "true") == 0);
                } else if (string.Compare(att_name, "border-color") == 0) {
                    s.img.border_color = get_color(attr.Value) ?? s.img.border_color;
                } else if (string.Compare(att_name, "border-width") == 0) {
                    // Only the first part is used, e.g. "2, 3" gives 2.
                    string[] val = split(attr.Value);
                    s.img.border_width = StampForm.ToFloat(val[0]);
                } else if (string.Compare(att_name, "background-flag") == 0) {
                    s.img.background_flag = (string.Compare(attr.Value.ToLower(), "true") == 0);
                } else if (string.Compare(att_name, "background-color") == 0) {
                    s.img.background_color = get_color(attr.Value) ?? s.img.background_color;
                }
            }
        }

        public void StampData(StampData s)
        {
            // Nothing is read when the file failed to load or its root is not pdfstamp.
            if (root == null) {
                return;
            }

            // Only the first stamp element is read into s.
            get_StampData(s, 0);

            // Sizes were made positive while reading, so this catches a size of zero, e.g.
            // width="0" gives 296.
            if (s.pageSize[0] <= 0) s.pageSize[0] = 296;
            if (s.pageSize[1] <= 0) s.pageSize[1] = 296;


            // Only a warning: a stamp at x = 300 on a page 296 wide is kept as it is.
            if (s.pageSize[0] < s.stampPos[0] || s.pageSize[1] < s.stampPos[1]) {
                MessageBox.Show("スタンプが表示範囲に無い可能性があります。");
            }

            // Counts the visible texts plus a visible image, to warn when nothing would be drawn.
            int count = 0;
            if (s.text != null) {
                foreach (StampText txt in s.text) {
                    if (txt.visible_flg) {
                        ++count;
                    }
                }
            }

            if (s.img.visible && s.img.file != "") {
                ++count;
            }

            if (count == 0) {
                MessageBox.Show("表示する文字列または画像がありません。");
            }

            // A hakubun stamp warns that its image is not shown and is forced to an ellipse
            // border.
            if (s.config.hakubun) {
                if (s.img.visible) {
                    MessageBox.Show("白文印には画像が表示されません。");
                }
                if (s.border.kind != BorderKind.ELLIPSE) {
                    MessageBox.Show("境界線が\"楕円\"に変更されました。");
                    s.border.kind = BorderKind.ELLIPSE;
                }
            }
        }

        /// <summary>
        /// The number of stamp children of a pdfstamp root, and 0 when loading failed.
        /// </summary>
        public int StampCount { get { return stampCount; } }

        /// <summary>
        /// True when the file was loaded and parsed, whatever its root element is.
        /// </summary>
        public bool Exist { get { return doc != null; } }

        /// <summary>
        /// The document's root element, whatever its name; null when the file did not load.
        /// </summary>
        public XmlNode documentElement { get { return doc == null ? null : doc.DocumentElement; } }

        /// <summary>
        /// The text of parent's first child element called name; "" when there is none.
        /// </summary>
        public string ElementValue(XmlElement parent, string name)
        {
            // The element indexer finds the first child element with that name, e.g. name "title"
            // on <a><title>x</title></a> gives "x"; a null parent also gives "".
            XmlNode node = parent == null ? null : parent[name];
            return node == null ? "" : node.InnerText;
        }
    }
}
