/*
 * Lets the user edit the image part of a stamp. Each control's change handler writes its value
 * into the StampImage taken from StampData and then asks the owning StampForm to redraw with
 * Renew_stamp. Image_Load copies the image settings into the controls while the loading flag is
 * still true. The flag is cleared only in the Shown event, so handlers that check it neither write
 * back nor redraw during that fill. Number boxes share handlers and tell themselves apart by their
 * Tag, and their text is parsed through StampForm.Convert_to_float. A StampAppSetting supplies the
 * last image path for the file dialog and is saved when the form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace StampApp {
    /// <summary>
    /// Enter and Esc both close the dialog, because closeBtn is both AcceptButton and CancelButton
    /// and carries a Cancel result.
    /// </summary>
    public class ImageDlg : Form {
        /// <summary>
        /// Owning form, called for every redraw and for parsing number text.
        /// </summary>
        private StampForm stmFrm;
        private StampData stmData;
        /// <summary>
        /// Taken from stmData.img once at construction; all edits are made on this object in place,
        /// so there is no separate apply step.
        /// </summary>
        private StampImage img;
        /// <summary>
        /// True from construction until the form is first shown; Image_Load relies on it so that
        /// setting SelectedIndex or Text on guarded controls does not write back or redraw.
        /// </summary>
        private bool loading;   // 読み込み中
        // 画像ファイル情報
        private StampAppSetting SF;       // 直近
        /// <summary>
        /// Path picked in this session, empty until a file is chosen; when set, it takes priority
        /// over SF.lastImgData as the dialog's start place.
        /// </summary>
        private string lastImg;             // 今回
        //
        private IContainer components = null;
        private Button closeBtn;
        private CheckBox visibleChk;
        private GroupBox visibleGrp;
        private Label fileLbl;
        private TextBox imgPathTxt;
        private Button ImgSelBtn;
        private Label scaleyLbl;
        private Label scalexLbl;
        private NumericBoxLib.NumericBox scaleYNum;
        private NumericBoxLib.NumericBox scaleXNum;
        private ComboBox layerCmb;
        private Label layerLbl2;
        private Label layerLbl1;
        private TextBox colorTxt;
        private CheckBox monochromeChk;
        private Button colorBtn;
        private ComboBox scaleCmb;
        private NumericBoxLib.NumericBox offsetYNum;
        private NumericBoxLib.NumericBox offsetXNum;
        private Label offsetYLbl;
        private Label offsetXLbl;
        private Label offsetLbl;
        private NumericBoxLib.NumericBox padRNum;
        private NumericBoxLib.NumericBox padLNum;
        private NumericBoxLib.NumericBox padBNum;
        private NumericBoxLib.NumericBox padTNum;
        private Label padBLbl;
        private Label padRLbl;
        private Label padLLbl;
        private Label padTLbl;
        private Label padLbl;
        private Button bBackColorBtn;
        private TextBox bBackColorTxt;
        private CheckBox bBackColorChk;
        private CheckBox borderChk;
        private Button bColorBtn;
        private TextBox bColorTxt;
        private GroupBox borderGrp;
        private NumericBoxLib.NumericBox bWidthNum;
        private Label bWidthLbl;
        private GroupBox bBackColorGrp;
        //
        //  コンストラクタ
        public ImageDlg(StampForm stmFrm, StampData stmData)
        {
            InitializeComponent();
            this.stmFrm = stmFrm;
            img = (this.stmData = stmData).img;
            SF = new StampAppSetting("sf");
            lastImg = "";
            loading = true;
        }
        //  閉じる
        private void ImageDlg_Closed(object sender, FormClosedEventArgs e)
        {
            // FormClosed fires however the form closes (button, Esc or title bar), so the settings
            // are saved each time.
            SF.Save();
        }
        //
        //  ウインドウ閉じる
        private void closeBtn_Clicked(object sender, EventArgs e)
        {
            this.Close();
        }
        //  表示／非表示　処理
        private void visibleChk_Changed(object sender, EventArgs e)
        {
            // Not guarded by loading, so when Image_Load sets Checked to true this runs once and
            // redraws. If the value stays false, no event fires and the group keeps its designer
            // default of disabled.
            visibleGrp.Enabled = img.visible = visibleChk.Checked;
            stmFrm.Renew_stamp();
        }
        //  画像選択  処理
        private void ImgSelBtn_Clicked(object sender, EventArgs e)
        {
            // A pick is accepted only when the dialog returns OK and the file exists; the path
            // then goes into the text box, img.file and lastImg together, and the stamp is
            // redrawn.
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            //
            // 初期の場所指定
            if (lastImg != "") {
                openFileDialog1.FileName = Path.GetFileName(lastImg);
                openFileDialog1.InitialDirectory = Path.GetDirectoryName(lastImg);
            } else if (SF.lastImgData != "") {
                openFileDialog1.FileName = Path.GetFileName(SF.lastImgData);
                openFileDialog1.InitialDirectory = Path.GetDirectoryName(SF.lastImgData);
            }
            // フィルター
            openFileDialog1.Filter =
                "画像ファイル(*.png;*.jpg;*tif)|*.png;*.jpg;*tif;*.tiff|すべてのファイル(*.*)|*.*";
            // ダイヤログタイトル
            openFileDialog1.Title = "画像ファイル選択";
            // ディレクトリ記憶
            openFileDialog1.RestoreDirectory = true;
            // ダイヤログ表示
            if ((openFileDialog1.ShowDialog() == DialogResult.OK)
                && File.Exists(openFileDialog1.FileName)) {
                // 画像ファイル記録
                imgPathTxt.Text = img.file = lastImg = openFileDialog1.FileName;
                stmFrm.Renew_stamp();
            }
            openFileDialog1.Dispose();  
        }
        //  スケール　値変更処理
        private void scaleNum_Changed(object sender, EventArgs e)
        {    
            if (loading) { return; }
            // 原寸では無視
            if (scaleCmb.SelectedIndex == 0) { return; }
            //
            TextBox box = (TextBox)sender;
            float val;
            //
            switch (scaleCmb.SelectedIndex) {
            case 1:
                switch (box.Tag as string) {
                case "X": // 横
                    if (!stmFrm.Convert_to_float(box.Text, out val, "横={0}", "正数値を指定します", false)) { return; }
                    img.size[0] = val;
                    break;
                case "Y": // 縦
                    if (!stmFrm.Convert_to_float(box.Text, out val, "縦={0}", "正数値を指定します", false)) { return; }
                    img.size[1] = val;
                    break;
                }
                break;
            case 2:
                switch (box.Tag as string) {
                case "X": // 横
                    if (!stmFrm.Convert_to_float(box.Text, out val, "横={0}", "正数値を指定します", false)) { return; }
                    img.scale[0] = val;
                    break;
                case "Y": // 縦
                    if (!stmFrm.Convert_to_float(box.Text, out val, "縦={0}", "正数値を指定します", false)) { return; }
                    img.scale[1] = val;
                    break;
                }
                break;
            }
            stmFrm.Renew_stamp();
        }
        //
        private void layerCmb_Changed(object sender, EventArgs e)
        {   //　設定値反映
            if (loading) { return; }
            // Item 0 is 前景, so foreground is true only for index 0; index 1 (背景) makes it false.
            img.foreground = (layerCmb.SelectedIndex == 0);
            //
            stmFrm.Renew_stamp();
        }
        //  モノクロ化 変更処理
        private void monochromeChk_Changed(object sender, EventArgs e)
        {   //　入力値チェック
            if (loading) { return; }
            // 設定値反映
            colorTxt.Enabled = colorBtn.Enabled = img.mono_flag = monochromeChk.Checked;
            show_mono_color(img.mono_color);
            //
            stmFrm.Renew_stamp();
        }
        //  モノ色指定ボタン処理
        private void colorBtn_Clicked(object sender, EventArgs e)
        {
            Color rColor;
            // A COMMON colour kind refers to the shared stmData.misc.color, so the picker starts
            // from that value rather than the stored one.
            if (img.mono_color.kind == Color.ColorKind.COMMON) {
                rColor = stmData.misc.color;
            }
            else {
                rColor = img.mono_color;
            }
            ColorSelect cs = new ColorSelect(rColor);
            if (cs.ShowDialog() == DialogResult.OK) {
                // mono_color is replaced by a clone of the picked colour.
                img.mono_color = cs.color.Clone();
                // ColorString gets the shared colour for COMMON and null otherwise;
                // show_mono_color and Image_Load use the same rule.
                colorTxt.Text = img.mono_color.ColorString(img.mono_color.kind == Color.ColorKind.COMMON ? stmData.misc.color : null);
                //
                stmFrm.Renew_stamp();
            }
            cs.Dispose();
        }
        //  スケール　変更処理
        private void scaleCmb_Changed(object sender, EventArgs e)
        {   // 入力値チェック
            if (loading) { return; }
            // 設定値反映
            // Set before the boxes are refilled. The refill raises scaleNum_Changed, which stores
            // the shown values into the array the new index selects.
            img.scale_flag = scaleCmb.SelectedIndex;
            // Example: going from 縮尺指定 to サイズ指定 with size {120, 80} fills the boxes with "120" and
            // "80". Each fill raises scaleNum_Changed, which writes the same value back and
            // redraws, before the final redraw below.
            switch (img.scale_flag) {
            case 0:
                scaleXNum.Enabled = scaleYNum.Enabled = scalexLbl.Enabled = scaleyLbl.Enabled = false;
                // The blank text reaches scaleNum_Changed but is dropped there by its index-0
                // check.
                scaleXNum.Text = scaleYNum.Text = "";
                break;
            case 1:
                scaleXNum.Enabled = scaleYNum.Enabled = scalexLbl.Enabled = scaleyLbl.Enabled = true;
                scaleXNum.Text = img.size[0].ToString();
                scaleYNum.Text = img.size[1].ToString();
                break;
            case 2:
                scaleXNum.Enabled = scaleYNum.Enabled = scalexLbl.Enabled = scaleyLbl.Enabled = true;
                scaleXNum.Text = img.scale[0].ToString();
                scaleYNum.Text = img.scale[1].ToString();
                break;
            }
            //
            stmFrm.Renew_stamp();
        }
        //
        //  位置　値変更処理
        private void offsetNum_Changed(object sender, EventArgs e)
        {   //　入力値チェック
            if (loading) { return; }
            TextBox box = (TextBox)sender;
            float val;
            //
            switch (box.Tag as string) {
            case "X":  // 横
                // Unlike the scale and padding handlers, this conversion gets true and no
                // positive-number message. This matches the offset boxes, which alone set
                // UseMinimumValue to false in the designer.
                if (!stmFrm.Convert_to_float(box.Text, out val, "横={0}", "", true)) { return; }
                img.offset[0] = val;
                break;
            case "Y":  // 縦
                if (!stmFrm.Convert_to_float(box.Text, out val, "縦={0}", "", true)) { return; }
                img.offset[1] = val;
                break;
            }
            stmFrm.Renew_stamp();
        }
        //
        //  余白　値変更処理
        private void padNum_Changed(object sender, EventArgs e)
        {   //　入力値チェック
            if (loading) { return; }
            TextBox box = (TextBox)sender;
            float  val;
            //
            switch (box.Tag as string) {
            case "L": // 左
                if (!stmFrm.Convert_to_float(box.Text, out val, "左={0}", "正数値を指定します", false)) { return; }
                img.expand[0] = val;
                break;
            case "R": // 右
                if (!stmFrm.Convert_to_float(box.Text, out val, "右={0}", "正数値を指定します", false)) { return; }
                img.expand[1] = val;
                break;
            case "T": // 上
                if (!stmFrm.Convert_to_float(box.Text, out val, "上={0}", "正数値を指定します", false)) { return; }
                img.expand[2] = val;
                break;
            case "B": // 下
                if (!stmFrm.Convert_to_float(box.Text, out val, "下={0}", "正数値を指定します", false)) { return; }
                img.expand[3] = val;
                break;
            }
            stmFrm.Renew_stamp();
        }
        //
        //  枠線　変更処理
        private void bColorChk_Changed(object sender, EventArgs e)
        {
            // Not guarded by loading; the group holding border colour and width is enabled only
            // while the check box is on.
            stmData.img.border_flag = borderGrp.Enabled = borderChk.Checked;
            stmFrm.Renew_stamp();
        }
        //  枠線幅　変更処理
        private void bWidthNum_Changed(object sender, EventArgs e)
        {
            // Not guarded by loading, so Image_Load's filling of bWidthNum runs this parse, stores
            // the same width and redraws.
            if (!stmFrm.Convert_to_float(bWidthNum.Text, out float val, "画像枠線幅={0}", "正数値を指定します", false)) {
                return;
            }
            img.border_width = val;
            stmFrm.Renew_stamp();
        }
        //  枠線色　変更処理
        private void bColorBtn_Clicked(object sender, EventArgs e)
        {
            Color rColor;
            // Same COMMON rule as for the monochrome colour: the picker starts from the shared
            // colour.
            if (img.border_color.kind == Color.ColorKind.COMMON) {
                rColor = stmData.misc.color;
            }
            else {
                rColor = img.border_color;
            }
            ColorSelect cs = new ColorSelect(rColor);
            if (cs.ShowDialog() == DialogResult.OK) {
                // Unlike mono_color, border_color keeps its object: the picked colour goes through
                // ColorCopy with border_color as argument, and the kind is assigned afterwards.
                cs.color.ColorCopy(img.border_color);
                img.border_color.kind = cs.color.kind;
                bColorTxt.Text = img.border_color.ColorString(img.border_color.kind == Color.ColorKind.COMMON ? stmData.misc.color : null);
                //
                stmFrm.Renew_stamp();
            }
            cs.Dispose();
        }
        //  枠内背景色　変更処理
        private void bBackColorChk_Changed(object sender, EventArgs e)
        {
            // The group's Enabled state is set only here. Image_Load sets just the check box, so
            // this handler enables the group when background_flag is true; otherwise the group
            // stays at its designer default of disabled.
            stmData.img.background_flag = bBackColorGrp.Enabled = bBackColorChk.Checked;
            stmFrm.Renew_stamp();
        }
        //  枠内背景色　変更処理
        private void bBackColorBtn_Clicked(object sender, EventArgs e)
        {
            Color rColor;
            if (img.background_color.kind == Color.ColorKind.COMMON) {
                rColor = stmData.misc.color;
            }
            else {
                rColor = img.background_color;
            }
            ColorSelect cs = new ColorSelect(rColor);
            if (cs.ShowDialog() == DialogResult.OK) {
                // Same copy-then-set-kind pattern as the border colour, keeping the
                // background_color object.
                cs.color.ColorCopy(img.background_color);
                img.background_color.kind = cs.color.kind;
                bBackColorTxt.Text = img.background_color.ColorString(img.background_color.kind == Color.ColorKind.COMMON ? stmData.misc.color : null);
                //
                stmFrm.Renew_stamp();
            }
            cs.Dispose();
        }
        //  モノ色表示
        private void show_mono_color(Color c)
        {
            // Used by monochromeChk_Changed to refresh the colour text after the check box
            // changes.
            colorTxt.Text = c.ColorString(c.kind == Color.ColorKind.COMMON ? stmData.misc.color : null);
        }
        //  読み込み時　設定値表示
        private void Image_Load(object sender, EventArgs e)
        {
            // During this fill, the layer, scale, offset, padding and monochrome handlers return
            // at once because loading is true. The visibleChk, borderChk, bWidthNum and
            // bBackColorChk handlers are not guarded and run whenever their values change.
            visibleGrp.Enabled = visibleChk.Checked = img.visible;
            layerCmb.SelectedIndex = img.foreground ? 0 : 1;
            imgPathTxt.Text = img.file;
            // scaleCmb_Changed returns while loading, so the scale boxes are filled by the lines
            // below instead.
            scaleCmb.SelectedIndex = img.scale_flag;
            // As in scaleCmb_Changed: sizes for サイズ, scale factors for 倍率, nothing for 原寸.
            float[] shown = img.scale_flag == 1 ? img.size : img.scale;
            scaleXNum.Enabled = scaleYNum.Enabled = scalexLbl.Enabled = scaleyLbl.Enabled = img.scale_flag != 0;
            scaleXNum.Text = img.scale_flag == 0 ? "" : shown[0].ToString();
            scaleYNum.Text = img.scale_flag == 0 ? "" : shown[1].ToString();
            offsetXNum.Text = img.offset[0].ToString();
            offsetYNum.Text = img.offset[1].ToString();
            padLNum.Text = img.expand[0].ToString();
            padRNum.Text = img.expand[1].ToString();
            padTNum.Text = img.expand[2].ToString();
            padBNum.Text = img.expand[3].ToString();
            colorTxt.Enabled = colorBtn.Enabled = monochromeChk.Checked = img.mono_flag;
            colorTxt.Text = img.mono_color.ColorString(img.mono_color.kind == Color.ColorKind.COMMON ? stmData.misc.color : null);
            borderChk.Checked = borderGrp.Enabled = img.border_flag;
            bColorTxt.Text = img.border_color.ColorString(img.border_color.kind == Color.ColorKind.COMMON ? stmData.misc.color : null);
            bWidthNum.Text = img.border_width.ToString();
            bBackColorChk.Checked = img.background_flag;
            bBackColorTxt.Text = img.background_color.ColorString(img.background_color.kind == Color.ColorKind.COMMON ? stmData.misc.color : null);
        }
        //  表示完了
        private void Image_Loaded(object sender, EventArgs e)
        {
            // From here on, the guarded handlers react to user edits.
            loading = false;
        }
        //
        protected override void Dispose(bool disposing)
        {
            // components holds designer-created components and is disposed only on an explicit
            // Dispose, not from a finalizer.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        //
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ImageDlg));
            this.closeBtn = new Button();
            this.visibleChk = new CheckBox();
            this.visibleGrp = new GroupBox();
            this.bBackColorGrp = new GroupBox();
            this.bBackColorTxt = new TextBox();
            this.bBackColorBtn = new Button();
            this.borderGrp = new GroupBox();
            this.bColorTxt = new TextBox();
            this.bWidthNum = new NumericBoxLib.NumericBox();
            this.bColorBtn = new Button();
            this.bWidthLbl = new Label();
            this.bBackColorChk = new CheckBox();
            this.borderChk = new CheckBox();
            this.padRNum = new NumericBoxLib.NumericBox();
            this.padLNum = new NumericBoxLib.NumericBox();
            this.padBNum = new NumericBoxLib.NumericBox();
            this.padTNum = new NumericBoxLib.NumericBox();
            this.padBLbl = new Label();
            this.padRLbl = new Label();
            this.padLLbl = new Label();
            this.padTLbl = new Label();
            this.padLbl = new Label();
            this.offsetYNum = new NumericBoxLib.NumericBox();
            this.offsetXNum = new NumericBoxLib.NumericBox();
            this.offsetYLbl = new Label();
            this.offsetXLbl = new Label();
            this.offsetLbl = new Label();
            this.scaleCmb = new ComboBox();
            this.colorBtn = new Button();
            this.colorTxt = new TextBox();
            this.monochromeChk = new CheckBox();
            this.layerLbl2 = new Label();
            this.layerLbl1 = new Label();
            this.layerCmb = new ComboBox();
            this.scaleYNum = new NumericBoxLib.NumericBox();
            this.scaleXNum = new NumericBoxLib.NumericBox();
            this.scaleyLbl = new Label();
            this.scalexLbl = new Label();
            this.ImgSelBtn = new Button();
            this.fileLbl = new Label();
            this.imgPathTxt = new TextBox();
            this.visibleGrp.SuspendLayout();
            this.bBackColorGrp.SuspendLayout();
            this.borderGrp.SuspendLayout();
            this.SuspendLayout();
            // 
            // closeBtn
            // 
            this.closeBtn.DialogResult = DialogResult.Cancel;
            this.closeBtn.Location = new Point(387, 557);
            this.closeBtn.Name = "closeBtn";
            this.closeBtn.Size = new Size(75, 23);
            this.closeBtn.TabIndex = 0;
            this.closeBtn.Text = "閉じる";
            this.closeBtn.UseVisualStyleBackColor = true;
            this.closeBtn.Click += new EventHandler(this.closeBtn_Clicked);
            // 
            // visibleChk
            // 
            this.visibleChk.AutoSize = true;
            this.visibleChk.Location = new Point(13, 13);
            this.visibleChk.Name = "visibleChk";
            this.visibleChk.Size = new Size(125, 16);
            this.visibleChk.TabIndex = 1;
            this.visibleChk.Text = "スタンプに画像を追加";
            this.visibleChk.UseVisualStyleBackColor = true;
            this.visibleChk.CheckStateChanged += new EventHandler(this.visibleChk_Changed);
            // 
            // visibleGrp
            // 
            this.visibleGrp.Controls.Add(this.bBackColorGrp);
            this.visibleGrp.Controls.Add(this.borderGrp);
            this.visibleGrp.Controls.Add(this.bBackColorChk);
            this.visibleGrp.Controls.Add(this.borderChk);
            this.visibleGrp.Controls.Add(this.padRNum);
            this.visibleGrp.Controls.Add(this.padLNum);
            this.visibleGrp.Controls.Add(this.padBNum);
            this.visibleGrp.Controls.Add(this.padTNum);
            this.visibleGrp.Controls.Add(this.padBLbl);
            this.visibleGrp.Controls.Add(this.padRLbl);
            this.visibleGrp.Controls.Add(this.padLLbl);
            this.visibleGrp.Controls.Add(this.padTLbl);
            this.visibleGrp.Controls.Add(this.padLbl);
            this.visibleGrp.Controls.Add(this.offsetYNum);
            this.visibleGrp.Controls.Add(this.offsetXNum);
            this.visibleGrp.Controls.Add(this.offsetYLbl);
            this.visibleGrp.Controls.Add(this.offsetXLbl);
            this.visibleGrp.Controls.Add(this.offsetLbl);
            this.visibleGrp.Controls.Add(this.scaleCmb);
            this.visibleGrp.Controls.Add(this.colorBtn);
            this.visibleGrp.Controls.Add(this.colorTxt);
            this.visibleGrp.Controls.Add(this.monochromeChk);
            this.visibleGrp.Controls.Add(this.layerLbl2);
            this.visibleGrp.Controls.Add(this.layerLbl1);
            this.visibleGrp.Controls.Add(this.layerCmb);
            this.visibleGrp.Controls.Add(this.scaleYNum);
            this.visibleGrp.Controls.Add(this.scaleXNum);
            this.visibleGrp.Controls.Add(this.scaleyLbl);
            this.visibleGrp.Controls.Add(this.scalexLbl);
            this.visibleGrp.Controls.Add(this.ImgSelBtn);
            this.visibleGrp.Controls.Add(this.fileLbl);
            this.visibleGrp.Controls.Add(this.imgPathTxt);
            this.visibleGrp.Enabled = false;
            this.visibleGrp.Location = new Point(13, 31);
            this.visibleGrp.Name = "visibleGrp";
            this.visibleGrp.Size = new Size(449, 520);
            this.visibleGrp.TabIndex = 2;
            this.visibleGrp.TabStop = false;
            // 
            // bBackColorGrp
            // 
            this.bBackColorGrp.Controls.Add(this.bBackColorTxt);
            this.bBackColorGrp.Controls.Add(this.bBackColorBtn);
            this.bBackColorGrp.Enabled = false;
            this.bBackColorGrp.Location = new Point(28, 324);
            this.bBackColorGrp.Name = "bBackColorGrp";
            this.bBackColorGrp.Size = new Size(394, 55);
            this.bBackColorGrp.TabIndex = 41;
            this.bBackColorGrp.TabStop = false;
            // 
            // bBackColorTxt
            // 
            this.bBackColorTxt.Location = new Point(19, 18);
            this.bBackColorTxt.Name = "bBackColorTxt";
            this.bBackColorTxt.ReadOnly = true;
            this.bBackColorTxt.Size = new Size(318, 19);
            this.bBackColorTxt.TabIndex = 36;
            // 
            // bBackColorBtn
            // 
            this.bBackColorBtn.Location = new Point(343, 16);
            this.bBackColorBtn.Name = "bBackColorBtn";
            this.bBackColorBtn.Size = new Size(26, 23);
            this.bBackColorBtn.TabIndex = 37;
            this.bBackColorBtn.Text = "...";
            this.bBackColorBtn.UseVisualStyleBackColor = true;
            this.bBackColorBtn.Click += new EventHandler(this.bBackColorBtn_Clicked);
            // 
            // borderGrp
            // 
            this.borderGrp.Controls.Add(this.bColorTxt);
            this.borderGrp.Controls.Add(this.bWidthNum);
            this.borderGrp.Controls.Add(this.bColorBtn);
            this.borderGrp.Controls.Add(this.bWidthLbl);
            this.borderGrp.Enabled = false;
            this.borderGrp.Location = new Point(28, 196);
            this.borderGrp.Name = "borderGrp";
            this.borderGrp.Size = new Size(394, 91);
            this.borderGrp.TabIndex = 40;
            this.borderGrp.TabStop = false;
            // 
            // bColorTxt
            // 
            this.bColorTxt.Location = new Point(19, 18);
            this.bColorTxt.Name = "bColorTxt";
            this.bColorTxt.ReadOnly = true;
            this.bColorTxt.Size = new Size(318, 19);
            this.bColorTxt.TabIndex = 32;
            // 
            // bWidthNum
            // 
            this.bWidthNum.Location = new Point(66, 46);
            this.bWidthNum.MaximumValue = 0u;
            this.bWidthNum.Name = "bWidthNum";
            this.bWidthNum.ParticleFloat = 0F;
            this.bWidthNum.Size = new Size(61, 19);
            this.bWidthNum.TabIndex = 39;
            this.bWidthNum.TextAlign = HorizontalAlignment.Center;
            this.bWidthNum.TextChanged += new EventHandler(this.bWidthNum_Changed);
            // 
            // bColorBtn
            // 
            this.bColorBtn.Location = new Point(343, 16);
            this.bColorBtn.Name = "bColorBtn";
            this.bColorBtn.Size = new Size(26, 23);
            this.bColorBtn.TabIndex = 33;
            this.bColorBtn.Text = "...";
            this.bColorBtn.UseVisualStyleBackColor = true;
            this.bColorBtn.Click += new EventHandler(this.bColorBtn_Clicked);
            // 
            // bWidthLbl
            // 
            this.bWidthLbl.AutoSize = true;
            this.bWidthLbl.Location = new Point(17, 49);
            this.bWidthLbl.Name = "bWidthLbl";
            this.bWidthLbl.Size = new Size(41, 12);
            this.bWidthLbl.TabIndex = 38;
            this.bWidthLbl.Text = "枠線幅";
            // 
            // bBackColorChk
            // 
            this.bBackColorChk.AutoSize = true;
            this.bBackColorChk.Location = new Point(28, 309);
            this.bBackColorChk.Name = "bBackColorChk";
            this.bBackColorChk.Size = new Size(86, 16);
            this.bBackColorChk.TabIndex = 35;
            this.bBackColorChk.Text = "枠内背景色:";
            this.bBackColorChk.UseVisualStyleBackColor = true;
            this.bBackColorChk.CheckedChanged += new EventHandler(this.bBackColorChk_Changed);
            // 
            // borderChk
            // 
            this.borderChk.AutoSize = true;
            this.borderChk.Location = new Point(28, 182);
            this.borderChk.Name = "borderChk";
            this.borderChk.Size = new Size(48, 16);
            this.borderChk.TabIndex = 34;
            this.borderChk.Text = "枠線";
            this.borderChk.UseVisualStyleBackColor = true;
            this.borderChk.CheckedChanged += new EventHandler(this.bColorChk_Changed);
            // 
            // padRNum
            // 
            this.padRNum.Location = new Point(378, 451);
            this.padRNum.MaximumValue = 0u;
            this.padRNum.Name = "padRNum";
            this.padRNum.ParticleFloat = 0F;
            this.padRNum.Size = new Size(40, 19);
            this.padRNum.TabIndex = 29;
            this.padRNum.Tag = "R";
            this.padRNum.TextAlign = HorizontalAlignment.Center;
            this.padRNum.TextChanged += new EventHandler(this.padNum_Changed);
            // 
            // padLNum
            // 
            this.padLNum.Location = new Point(276, 451);
            this.padLNum.MaximumValue = 0u;
            this.padLNum.Name = "padLNum";
            this.padLNum.ParticleFloat = 0F;
            this.padLNum.Size = new Size(40, 19);
            this.padLNum.TabIndex = 28;
            this.padLNum.Tag = "L";
            this.padLNum.TextAlign = HorizontalAlignment.Center;
            this.padLNum.TextChanged += new EventHandler(this.padNum_Changed);
            // 
            // padBNum
            // 
            this.padBNum.Location = new Point(326, 476);
            this.padBNum.MaximumValue = 0u;
            this.padBNum.Name = "padBNum";
            this.padBNum.ParticleFloat = 0F;
            this.padBNum.Size = new Size(40, 19);
            this.padBNum.TabIndex = 27;
            this.padBNum.Tag = "B";
            this.padBNum.TextAlign = HorizontalAlignment.Center;
            this.padBNum.TextChanged += new EventHandler(this.padNum_Changed);
            // 
            // padTNum
            // 
            this.padTNum.Location = new Point(326, 427);
            this.padTNum.MaximumValue = 0u;
            this.padTNum.Name = "padTNum";
            this.padTNum.ParticleFloat = 0F;
            this.padTNum.Size = new Size(40, 19);
            this.padTNum.TabIndex = 26;
            this.padTNum.Tag = "T";
            this.padTNum.TextAlign = HorizontalAlignment.Center;
            this.padTNum.TextChanged += new EventHandler(this.padNum_Changed);
            // 
            // padBLbl
            // 
            this.padBLbl.AutoSize = true;
            this.padBLbl.Location = new Point(303, 479);
            this.padBLbl.Name = "padBLbl";
            this.padBLbl.Size = new Size(17, 12);
            this.padBLbl.TabIndex = 25;
            this.padBLbl.Text = "下";
            // 
            // padRLbl
            // 
            this.padRLbl.AutoSize = true;
            this.padRLbl.Location = new Point(355, 454);
            this.padRLbl.Name = "padRLbl";
            this.padRLbl.Size = new Size(17, 12);
            this.padRLbl.TabIndex = 24;
            this.padRLbl.Text = "右";
            // 
            // padLLbl
            // 
            this.padLLbl.AutoSize = true;
            this.padLLbl.Location = new Point(251, 454);
            this.padLLbl.Name = "padLLbl";
            this.padLLbl.Size = new Size(17, 12);
            this.padLLbl.TabIndex = 23;
            this.padLLbl.Text = "左";
            // 
            // padTLbl
            // 
            this.padTLbl.AutoSize = true;
            this.padTLbl.Location = new Point(303, 430);
            this.padTLbl.Name = "padTLbl";
            this.padTLbl.Size = new Size(17, 12);
            this.padTLbl.TabIndex = 22;
            this.padTLbl.Text = "上";
            // 
            // padLbl
            // 
            this.padLbl.AutoSize = true;
            this.padLbl.Location = new Point(251, 414);
            this.padLbl.Name = "padLbl";
            this.padLbl.Size = new Size(31, 12);
            this.padLbl.TabIndex = 21;
            this.padLbl.Text = "余白:";
            // 
            // offsetYNum
            // 
            this.offsetYNum.Location = new Point(156, 484);
            this.offsetYNum.MaximumValue = 0u;
            this.offsetYNum.Name = "offsetYNum";
            this.offsetYNum.ParticleFloat = 0F;
            this.offsetYNum.Size = new Size(63, 19);
            this.offsetYNum.TabIndex = 20;
            this.offsetYNum.Tag = "Y";
            this.offsetYNum.TextAlign = HorizontalAlignment.Center;
            this.offsetYNum.UseMinimumValue = false;
            this.offsetYNum.TextChanged += new EventHandler(this.offsetNum_Changed);
            // 
            // offsetXNum
            // 
            this.offsetXNum.Location = new Point(62, 484);
            this.offsetXNum.MaximumValue = 0u;
            this.offsetXNum.Name = "offsetXNum";
            this.offsetXNum.ParticleFloat = 0F;
            this.offsetXNum.Size = new Size(63, 19);
            this.offsetXNum.TabIndex = 19;
            this.offsetXNum.Tag = "X";
            this.offsetXNum.TextAlign = HorizontalAlignment.Center;
            this.offsetXNum.UseMinimumValue = false;
            this.offsetXNum.TextChanged += new EventHandler(this.offsetNum_Changed);
            // 
            // offsetYLbl
            // 
            this.offsetYLbl.AutoSize = true;
            this.offsetYLbl.Location = new Point(138, 487);
            this.offsetYLbl.Name = "offsetYLbl";
            this.offsetYLbl.Size = new Size(17, 12);
            this.offsetYLbl.TabIndex = 18;
            this.offsetYLbl.Text = "縦";
            // 
            // offsetXLbl
            // 
            this.offsetXLbl.AutoSize = true;
            this.offsetXLbl.Location = new Point(45, 487);
            this.offsetXLbl.Name = "offsetXLbl";
            this.offsetXLbl.Size = new Size(17, 12);
            this.offsetXLbl.TabIndex = 17;
            this.offsetXLbl.Text = "横";
            // 
            // offsetLbl
            // 
            this.offsetLbl.AutoSize = true;
            this.offsetLbl.Location = new Point(26, 470);
            this.offsetLbl.Name = "offsetLbl";
            this.offsetLbl.Size = new Size(31, 12);
            this.offsetLbl.TabIndex = 16;
            this.offsetLbl.Text = "位置:";
            // 
            // scaleCmb
            // 
            this.scaleCmb.FormattingEnabled = true;
            this.scaleCmb.Items.AddRange(new object[] {
            "原寸",
            "サイズ指定",
            "縮尺指定"});
            this.scaleCmb.Location = new Point(28, 406);
            this.scaleCmb.Name = "scaleCmb";
            this.scaleCmb.Size = new Size(89, 20);
            this.scaleCmb.TabIndex = 15;
            this.scaleCmb.SelectedIndexChanged += new EventHandler(this.scaleCmb_Changed);
            // 
            // colorBtn
            // 
            this.colorBtn.Location = new Point(371, 138);
            this.colorBtn.Name = "colorBtn";
            this.colorBtn.Size = new Size(26, 23);
            this.colorBtn.TabIndex = 14;
            this.colorBtn.Text = "...";
            this.colorBtn.UseVisualStyleBackColor = true;
            this.colorBtn.Click += new EventHandler(this.colorBtn_Clicked);
            // 
            // colorTxt
            // 
            this.colorTxt.Location = new Point(47, 140);
            this.colorTxt.Name = "colorTxt";
            this.colorTxt.ReadOnly = true;
            this.colorTxt.Size = new Size(318, 19);
            this.colorTxt.TabIndex = 12;
            // 
            // monochromeChk
            // 
            this.monochromeChk.AutoSize = true;
            this.monochromeChk.Location = new Point(28, 118);
            this.monochromeChk.Name = "monochromeChk";
            this.monochromeChk.Size = new Size(183, 16);
            this.monochromeChk.TabIndex = 13;
            this.monochromeChk.Text = "背景が透明な単色の画像に変換";
            this.monochromeChk.UseVisualStyleBackColor = true;
            this.monochromeChk.CheckedChanged += new EventHandler(this.monochromeChk_Changed);
            // 
            // layerLbl2
            // 
            this.layerLbl2.AutoSize = true;
            this.layerLbl2.Location = new Point(140, 21);
            this.layerLbl2.Name = "layerLbl2";
            this.layerLbl2.Size = new Size(38, 12);
            this.layerLbl2.TabIndex = 10;
            this.layerLbl2.Text = "に配置";
            // 
            // layerLbl1
            // 
            this.layerLbl1.AutoSize = true;
            this.layerLbl1.Location = new Point(26, 21);
            this.layerLbl1.Name = "layerLbl1";
            this.layerLbl1.Size = new Size(38, 12);
            this.layerLbl1.TabIndex = 9;
            this.layerLbl1.Text = "画像を";
            // 
            // layerCmb
            // 
            this.layerCmb.FormattingEnabled = true;
            this.layerCmb.Items.AddRange(new object[] {
            "前景",
            "背景"});
            this.layerCmb.Location = new Point(70, 18);
            this.layerCmb.Name = "layerCmb";
            this.layerCmb.Size = new Size(61, 20);
            this.layerCmb.TabIndex = 8;
            this.layerCmb.SelectedIndexChanged += new EventHandler(this.layerCmb_Changed);
            // 
            // scaleYNum
            // 
            this.scaleYNum.Location = new Point(156, 431);
            this.scaleYNum.MaximumValue = 0u;
            this.scaleYNum.Name = "scaleYNum";
            this.scaleYNum.ParticleFloat = 0F;
            this.scaleYNum.Size = new Size(63, 19);
            this.scaleYNum.TabIndex = 7;
            this.scaleYNum.Tag = "Y";
            this.scaleYNum.TextAlign = HorizontalAlignment.Center;
            this.scaleYNum.TextChanged += new EventHandler(this.scaleNum_Changed);
            // 
            // scaleXNum
            // 
            this.scaleXNum.Location = new Point(62, 431);
            this.scaleXNum.MaximumValue = 0u;
            this.scaleXNum.Name = "scaleXNum";
            this.scaleXNum.ParticleFloat = 0F;
            this.scaleXNum.Size = new Size(63, 19);
            this.scaleXNum.TabIndex = 6;
            this.scaleXNum.Tag = "X";
            this.scaleXNum.TextAlign = HorizontalAlignment.Center;
            this.scaleXNum.TextChanged += new EventHandler(this.scaleNum_Changed);
            // 
            // scaleyLbl
            // 
            this.scaleyLbl.AutoSize = true;
            this.scaleyLbl.Location = new Point(138, 434);
            this.scaleyLbl.Name = "scaleyLbl";
            this.scaleyLbl.Size = new Size(17, 12);
            this.scaleyLbl.TabIndex = 5;
            this.scaleyLbl.Text = "縦";
            // 
            // scalexLbl
            // 
            this.scalexLbl.AutoSize = true;
            this.scalexLbl.Location = new Point(45, 434);
            this.scalexLbl.Name = "scalexLbl";
            this.scalexLbl.Size = new Size(17, 12);
            this.scalexLbl.TabIndex = 4;
            this.scalexLbl.Text = "横";
            // 
            // ImgSelBtn
            // 
            this.ImgSelBtn.Location = new Point(371, 75);
            this.ImgSelBtn.Name = "ImgSelBtn";
            this.ImgSelBtn.Size = new Size(26, 23);
            this.ImgSelBtn.TabIndex = 2;
            this.ImgSelBtn.Text = "...";
            this.ImgSelBtn.UseVisualStyleBackColor = true;
            this.ImgSelBtn.Click += new EventHandler(this.ImgSelBtn_Clicked);
            // 
            // fileLbl
            // 
            this.fileLbl.AutoSize = true;
            this.fileLbl.Location = new Point(26, 62);
            this.fileLbl.Name = "fileLbl";
            this.fileLbl.Size = new Size(65, 12);
            this.fileLbl.TabIndex = 1;
            this.fileLbl.Text = "画像ファイル:";
            // 
            // imgPathTxt
            // 
            this.imgPathTxt.Location = new Point(47, 77);
            this.imgPathTxt.Name = "imgPathTxt";
            this.imgPathTxt.Size = new Size(318, 19);
            this.imgPathTxt.TabIndex = 0;
            // 
            // ImageDlg
            // 
            this.AcceptButton = this.closeBtn;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.closeBtn;
            this.ClientSize = new Size(479, 592);
            this.Controls.Add(this.visibleGrp);
            this.Controls.Add(this.visibleChk);
            this.Controls.Add(this.closeBtn);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "ImageDlg";
            this.Text = "ImageDlg";
            this.FormClosed += new FormClosedEventHandler(this.ImageDlg_Closed);
            this.Load += new EventHandler(this.Image_Load);
            this.Shown += new EventHandler(this.Image_Loaded);
            this.visibleGrp.ResumeLayout(false);
            this.visibleGrp.PerformLayout();
            this.bBackColorGrp.ResumeLayout(false);
            this.bBackColorGrp.PerformLayout();
            this.borderGrp.ResumeLayout(false);
            this.borderGrp.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
