/*
 * Shows one PDF page with a stamp preview that follows the mouse over it, and on save paints the
 * stamp into the PDF at the clicked point. Load renders the stamp once into a transparent bitmap
 * through the shared Stamper. init then opens the PDF, renders the chosen page into pdfPict,
 * closes the document and lays a transparent overlay bitmap over the page. scale_stamp fits the
 * page into the view and resizes the stamp to match. Mouse moves draw on the overlay, and a click
 * fixes the position. Save and XML export turn that view position back into stampPos and swap
 * currLayer into stmData.layer only while the XML is built.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using PDFTools.PDFStructure;

namespace StampApp {
public class PdfForm : Form {
    private const string formText = "電子押印 - ";
    private const string DateFormat = "yyyy/MM/dd HH:mm:ss";
    /// <summary>
    /// Draws into the overlay bitmap. It is disposed and recreated each time foregroundPict.Image
    /// is replaced, so it never outlives its bitmap.
    /// </summary>
    private Graphics   fore;
    /// <summary>
    /// ratio[0] is view pixels per page-image pixel, set by scale_stamp. It stays 1.0 until the
    /// first scale, and the save code divides by it.
    /// </summary>
    private float []   ratio = {1.0f};
    /// <summary>
    /// Set to the full stamp size in Load, then overwritten by scale_stamp with the scaled size
    /// used for drawing. In init the parameters of the same name hide these fields.
    /// </summary>
    private int stampX, stampY;
    /// <summary>
    /// Last accepted cursor position on the overlay. X is counted from the left edge and Y from the
    /// bottom edge.
    /// </summary>
    private int stampPosX, stampPosY;
    /// <summary>
    /// Preview shift for a negative x_pos or y_pos. Each stays 0 unless scale_stamp finds that
    /// value negative.
    /// </summary>
    private int offsetX, offsetY;
    /// <summary>
    /// Layer, blend mode, alpha, annotation and date settings edited by the controls. They take
    /// effect only when the save or export code swaps them into stmData.layer.
    /// </summary>
    private StampLayer currLayer = new StampLayer();
    /// <summary>
    /// pdfPict size captured in Load before any page image is assigned. Zoom mode restores it
    /// because AutoSize mode grows the picture to the page.
    /// </summary>
    private Size pdfPictSize;
    /// <summary>
    /// Bounds of the area the page fills on the overlay, in overlay pixels. The mouse handlers
    /// ignore positions outside them.
    /// </summary>
    private float padL, padR, padT, padB;
    /// <summary>
    /// True while a stamp is fixed by a click. It is set together with the Enabled state of both
    /// save menu items.
    /// </summary>
    private bool done;
    private string originalPdf = "";
    /// <summary>
    /// Empty until the first successful save. Once set, further saves and page moves read this file
    /// instead of originalPdf.
    /// </summary>
    private string stampedPdf  = "";
    /// <summary>
    /// Current page image, the same object assigned to pdfPict.Image.
    /// </summary>
    private Image pdfImg;
    private Image stampImage;
    /// <summary>
    /// stampImage resized by scale_stamp for the current view, replaced on each rescale.
    /// </summary>
    private Image stampScaled;
    private Stamper stm;
    private StampData stmData;
    private int pageCount = 1;
    /// <summary>
    /// One-based page number. page_menu keeps the Prev and Next items from moving it past 1 or
    /// pageCount.
    /// </summary>
    private int selectedPageNumber = 1;
    /// <summary>
    /// Page and stamp image wrappers. They are released through Dispose(stm) rather than plain
    /// Dispose.
    /// </summary>
    private StampForm.PdfImage pdfBmp;
    private StampForm.PdfImage stampBmp;
    /// <summary>
    /// Set by init when the PDF fails to open or has no pages.
    /// </summary>
    private bool mustClose;
    private string currPdfName;
    private StampAppSetting SAS = new StampAppSetting();
    /// <summary>
    /// Holds the view size mode, window size, layer, annotation creator and title, and the last PDF
    /// path. Both settings objects are saved on closing.
    /// </summary>
    private StampAppSetting PF  = new StampAppSetting("pf");
    private Point                     point00 = new Point(0, 0);
    private System.ComponentModel.IContainer components = null;
    /// <summary>
    /// 使用されているリソースをすべてクリーンアップします。
    /// </summary>
    /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
    protected override void Dispose(bool disposing) {
        if (disposing && (components != null)) components.Dispose();
        base.Dispose(disposing);
    }
    /// <summary>
    /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
    /// コード エディタで変更しないでください。
    /// </summary>
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PdfForm));
      mainMenu = new MenuStrip();
      mm_File = new ToolStripMenuItem();
      mm_F_Open = new ToolStripMenuItem();
      this.toolStripSeparator3 = new ToolStripSeparator();
      mm_F_Save = new ToolStripMenuItem();
      this.mm_F_xMl = new ToolStripMenuItem();
      toolStripSeparator1 = new ToolStripSeparator();
      mm_F_Exit = new ToolStripMenuItem();
      mm_View = new ToolStripMenuItem();
      mm_V_Replace = new ToolStripMenuItem();
      toolStripSeparator2 = new ToolStripSeparator();
      mm_V_Prev = new ToolStripMenuItem();
      mm_V_Next = new ToolStripMenuItem();
      mm_V_Sel = new ToolStripMenuItem();
      this.pdfPnl = new Panel();
      pdfPict = new PictureBox();
      foregroundPict = new PictureBox();
      this.sizeModeCmb = new ComboBox();
      this.layerLbl = new Label();
      this.layerCmb = new ComboBox();
      this.blendmodeLbl = new Label();
      this.blendmodeCmb = new ComboBox();
      this.alphaLbl = new Label();
      this.alphaNum = new NumericBoxLib.NumericBox();
      this.alphaUnitLbl = new Label();
      this.mtrxLbl = new System.Windows.Forms.Label();
      this.mtrxALbl = new System.Windows.Forms.Label();
      this.mtrxANum = new NumericBoxLib.NumericBox();
      this.mtrxDLbl = new System.Windows.Forms.Label();
      this.mtrxDNum = new NumericBoxLib.NumericBox();
      this.defaultLayerLbl1 = new Label();
      this.defaultLayerLbl2 = new Label();
      this.creatorLbl = new Label();
      this.creatorTxt = new TextBox();
      this.titleLbl = new Label();
      this.titleTxt = new TextBox();
      this.creationLbl = new Label();
      this.creationDate = new DateTimePicker();
      this.creationCmb = new ComboBox();
      this.modLbl = new Label();
      this.modDate = new DateTimePicker();
      this.modCmb = new ComboBox();
      this.lockChk = new CheckBox();
      this.pageSecCmb = new ComboBox();
      this.pageSecLbl = new System.Windows.Forms.Label();
      this.statusStrip = new StatusStrip();
      this.pdfStatus = new ToolStripStatusLabel();
      this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
      this.mainMenu.SuspendLayout();
      this.pdfPnl.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pdfPict)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.foregroundPict)).BeginInit();
      this.statusStrip.SuspendLayout();
      this.SuspendLayout();
      // 
      // mainMenu
      // 
      this.mainMenu.Items.AddRange(new ToolStripItem[] {
            this.mm_File,
            this.mm_View});
      this.mainMenu.Location = new Point(0, 0);
      this.mainMenu.Name = "mainMenu";
      this.mainMenu.Size = new Size(609, 24);
      this.mainMenu.TabIndex = 18;
      this.mainMenu.Text = "menuStrip1";
      // 
      // mm_File
      // 
      this.mm_File.DropDownItems.AddRange(new ToolStripItem[] {
            this.mm_F_Open,
            this.toolStripSeparator3,
            this.mm_F_Save,
            this.mm_F_xMl,
            this.toolStripSeparator1,
            this.mm_F_Exit});
      this.mm_File.Name = "mm_File";
      this.mm_File.Size = new Size(67, 20);
      this.mm_File.Text = "ファイル(&F)";
      // 
      // mm_F_Open
      // 
      this.mm_F_Open.Name = "mm_F_Open";
      this.mm_F_Open.Size = new Size(195, 22);
      this.mm_F_Open.Text = "PDFを開く...(&O)";
      this.mm_F_Open.Click += new EventHandler(this.mm_File_Open_Clicked);
      // 
      // toolStripSeparator3
      // 
      this.toolStripSeparator3.Name = "toolStripSeparator3";
      this.toolStripSeparator3.Size = new Size(192, 6);
      // 
      // mm_F_Save
      // 
      this.mm_F_Save.Enabled = false;
      this.mm_F_Save.Name = "mm_F_Save";
      this.mm_F_Save.Size = new Size(195, 22);
      this.mm_F_Save.Text = "押印済みを保存...(&S)";
      this.mm_F_Save.Click += new EventHandler(this.mm_File_Save_Clicked);
      // 
      // mm_F_xMl
      // 
      this.mm_F_xMl.Enabled = false;
      this.mm_F_xMl.Name = "mm_F_xMl";
      this.mm_F_xMl.Size = new Size(195, 22);
      this.mm_F_xMl.Text = "スタンプ設定を保存...(&M)";
      this.mm_F_xMl.Click += new EventHandler(this.mm_File_xMl_Clicked);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new Size(192, 6);
      // 
      // mm_F_Exit
      // 
      this.mm_F_Exit.Name = "mm_F_Exit";
      this.mm_F_Exit.Size = new Size(195, 22);
      this.mm_F_Exit.Text = "終了(&E)";
      this.mm_F_Exit.Click += new EventHandler(this.mm_File_Exit_Clicked);
      // 
      // mm_View
      // 
      this.mm_View.DropDownItems.AddRange(new ToolStripItem[] {
            this.mm_V_Replace,
            this.toolStripSeparator2,
            this.mm_V_Prev,
            this.mm_V_Next,
            this.mm_V_Sel});
      this.mm_View.Name = "mm_View";
      this.mm_View.Size = new Size(58, 20);
      this.mm_View.Text = "表示(&V)";
      // 
      // mm_V_Replace
      // 
      this.mm_V_Replace.Checked = true;
      this.mm_V_Replace.CheckOnClick = true;
      this.mm_V_Replace.CheckState = CheckState.Checked;
      this.mm_V_Replace.Name = "mm_V_Replace";
      this.mm_V_Replace.Size = new Size(180, 22);
      this.mm_V_Replace.Text = "押印後のPDF表示(&R)";
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      this.toolStripSeparator2.Size = new Size(177, 6);
      // 
      // mm_V_Prev
      // 
      this.mm_V_Prev.Enabled = false;
      this.mm_V_Prev.Name = "mm_V_Prev";
      this.mm_V_Prev.Size = new Size(180, 22);
      this.mm_V_Prev.Text = "前のページ(&P)";
      this.mm_V_Prev.Click += new EventHandler(this.mm_View_Prev_Clicked);
      // 
      // mm_V_Next
      // 
      this.mm_V_Next.Enabled = false;
      this.mm_V_Next.Name = "mm_V_Next";
      this.mm_V_Next.Size = new Size(180, 22);
      this.mm_V_Next.Text = "次のページ(&N)";
      this.mm_V_Next.Click += new EventHandler(this.mm_View_Next_Clicked);
      // 
      // mm_V_Sel
      // 
      this.mm_V_Sel.Enabled = false;
      this.mm_V_Sel.Name = "mm_V_Sel";
      this.mm_V_Sel.Size = new Size(180, 22);
      this.mm_V_Sel.Text = "ページ指定...(&S)";
      this.mm_V_Sel.Click += new EventHandler(this.mm_View_Sel_Clicked);
      // 
      // pdfPnl
      // 
      this.pdfPnl.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
      this.pdfPnl.AutoScroll = true;
      this.pdfPnl.BorderStyle = BorderStyle.Fixed3D;
      this.pdfPnl.Controls.Add(this.pdfPict);
      this.pdfPnl.Location = new Point(12, 27);
      this.pdfPnl.Name = "pdfPnl";
      this.pdfPnl.Size = new Size(300, 363);
      this.pdfPnl.TabIndex = 21;
      this.pdfPnl.Resize += new EventHandler(this.pdfPnl_Resized);
      // 
      // pdfPict
      // 
      this.pdfPict.Location = new Point(0, 0);
      this.pdfPict.Name = "pdfPict";
      this.pdfPict.Size = new Size(296, 359);
      this.pdfPict.SizeMode = PictureBoxSizeMode.AutoSize;
      this.pdfPict.TabIndex = 0;
      this.pdfPict.TabStop = false;
      // 
      // foregroundPict
      // 
      this.foregroundPict.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
      this.foregroundPict.BorderStyle = BorderStyle.FixedSingle;
      this.foregroundPict.Location = new Point(12, 396);
      this.foregroundPict.Name = "foregroundPict";
      this.foregroundPict.Size = new Size(56, 19);
      this.foregroundPict.TabIndex = 2;
      this.foregroundPict.TabStop = false;
      this.foregroundPict.MouseDown += new MouseEventHandler(this.foregroundPict_MDown);
      this.foregroundPict.MouseLeave += new EventHandler(this.foregroundPict_MLeaved);
      this.foregroundPict.MouseMove += new MouseEventHandler(this.foregroundPict_MMove);
      // 
      // sizeModeCmb
      // 
      this.sizeModeCmb.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      this.sizeModeCmb.DropDownStyle = ComboBoxStyle.DropDownList;
      this.sizeModeCmb.FormattingEnabled = true;
      this.sizeModeCmb.Items.AddRange(new object[] {
            "100%表示",
            "縮小・拡大表示（低品質）"});
      this.sizeModeCmb.Location = new Point(156, 394);
      this.sizeModeCmb.Name = "sizeModeCmb";
      this.sizeModeCmb.Size = new Size(154, 20);
      this.sizeModeCmb.TabIndex = 22;
      this.sizeModeCmb.SelectedIndexChanged += new EventHandler(this.sizeMode_Changed);
      // 
      // layerLbl
      // 
      this.layerLbl.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.layerLbl.AutoSize = true;
      this.layerLbl.Location = new Point(342, 45);
      this.layerLbl.Name = "layerLbl";
      this.layerLbl.Size = new Size(111, 12);
      this.layerLbl.TabIndex = 1;
      this.layerLbl.Text = "印鑑を配置するレイヤ:";
      // 
      // layerCmb
      // 
      this.layerCmb.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.layerCmb.DropDownStyle = ComboBoxStyle.DropDownList;
      this.layerCmb.FormattingEnabled = true;
      this.layerCmb.Items.AddRange(new object[] {
            "指定しない",
            "前景",
            "背景",
            "注釈"});
      this.layerCmb.Location = new Point(462, 42);
      this.layerCmb.Name = "layerCmb";
      this.layerCmb.Size = new Size(116, 20);
      this.layerCmb.TabIndex = 2;
      this.layerCmb.SelectedIndexChanged += new EventHandler(this.layerCmb_Changed);
      // 
      // blendmodeLbl
      // 
      this.blendmodeLbl.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.blendmodeLbl.AutoSize = true;
      this.blendmodeLbl.Location = new Point(342, 82);
      this.blendmodeLbl.Name = "blendmodeLbl";
      this.blendmodeLbl.Size = new Size(71, 12);
      this.blendmodeLbl.TabIndex = 3;
      this.blendmodeLbl.Text = "ブレンドモード:";
      // 
      // blendmodeCmb
      // 
      this.blendmodeCmb.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.blendmodeCmb.DropDownStyle = ComboBoxStyle.DropDownList;
      this.blendmodeCmb.FormattingEnabled = true;
      this.blendmodeCmb.Location = new Point(462, 79);
      this.blendmodeCmb.Name = "blendmodeCmb";
      this.blendmodeCmb.Size = new Size(116, 20);
      this.blendmodeCmb.TabIndex = 4;
      this.blendmodeCmb.SelectedIndexChanged += new EventHandler(this.blendmodeCmb_Changed);
      // 
      // alphaLbl
      // 
      this.alphaLbl.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.alphaLbl.AutoSize = true;
      this.alphaLbl.Location = new Point(342, 106);
      this.alphaLbl.Name = "alphaLbl";
      this.alphaLbl.Size = new Size(55, 12);
      this.alphaLbl.TabIndex = 5;
      this.alphaLbl.Text = "不透明度:";
      // 
      // alphaNum
      // 
      this.alphaNum.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.alphaNum.CanMinusValue = false;
      this.alphaNum.Location = new Point(409, 103);
      this.alphaNum.MaximumValue = 100u;
      this.alphaNum.Name = "alphaNum";
      this.alphaNum.ParticleFloat = 0.5F;
      this.alphaNum.Size = new Size(46, 19);
      this.alphaNum.TabIndex = 6;
      this.alphaNum.Text = "100";
      this.alphaNum.TextChanged += new EventHandler(this.alphaNum_Changed);
      // 
      // alphaUnitLbl
      // 
      this.alphaUnitLbl.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.alphaUnitLbl.AutoSize = true;
      this.alphaUnitLbl.Location = new Point(456, 109);
      this.alphaUnitLbl.Name = "alphaUnitLbl";
      this.alphaUnitLbl.Size = new Size(11, 12);
      this.alphaUnitLbl.TabIndex = 20;
      this.alphaUnitLbl.Text = "%";
      // 
      // mtrxLbl
      // 
      this.mtrxLbl.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.mtrxLbl.AutoSize = true;
      this.mtrxLbl.Location = new Point(342, 130);
      this.mtrxLbl.Name = "mtrxLbl";
      this.mtrxLbl.Size = new Size(61, 12);
      this.mtrxLbl.TabIndex = 27;
      this.mtrxLbl.Text = "拡大・縮小:";
      // 
      // mtrxALbl
      // 
      this.mtrxALbl.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.mtrxALbl.AutoSize = true;
      this.mtrxALbl.Location = new Point(450, 130);
      this.mtrxALbl.Name = "mtrxALbl";
      this.mtrxALbl.Size = new Size(17, 12);
      this.mtrxALbl.TabIndex = 29;
      this.mtrxALbl.Text = "横";
      // 
      // mtrxANum
      // 
      this.mtrxANum.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.mtrxANum.CanMinusValue = false;
      this.mtrxANum.Enabled = false;
      this.mtrxANum.Location = new Point(468, 127);
      this.mtrxANum.MaximumValue = 0u;
      this.mtrxANum.Name = "mtrxANum";
      this.mtrxANum.ParticleFloat = 0.25F;
      this.mtrxANum.Size = new Size(39, 19);
      this.mtrxANum.TabIndex = 28;
      this.mtrxANum.TextAlign = HorizontalAlignment.Center;
      // 
      // mtrxDLbl
      // 
      this.mtrxDLbl.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.mtrxDLbl.AutoSize = true;
      this.mtrxDLbl.Location = new Point(521, 130);
      this.mtrxDLbl.Name = "mtrxDLbl";
      this.mtrxDLbl.Size = new Size(17, 12);
      this.mtrxDLbl.TabIndex = 30;
      this.mtrxDLbl.Text = "縦";
      // 
      // mtrxDNum
      // 
      this.mtrxDNum.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.mtrxDNum.Enabled = false;
      this.mtrxDNum.Location = new Point(539, 127);
      this.mtrxDNum.MaximumValue = 0u;
      this.mtrxDNum.Name = "mtrxDNum";
      this.mtrxDNum.ParticleFloat = 0.25F;
      this.mtrxDNum.Size = new Size(39, 19);
      this.mtrxDNum.TabIndex = 31;
      // 
      // defaultLayerLbl1
      // 
      this.defaultLayerLbl1.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.defaultLayerLbl1.AutoSize = true;
      this.defaultLayerLbl1.Location = new Point(342, 160);
      this.defaultLayerLbl1.Name = "defaultLayerLbl1";
      this.defaultLayerLbl1.Size = new Size(190, 12);
      this.defaultLayerLbl1.TabIndex = 23;
      this.defaultLayerLbl1.Text = "前景・背景または注釈を指定できます。";
      // 
      // defaultLayerLbl2
      // 
      this.defaultLayerLbl2.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.defaultLayerLbl2.AutoSize = true;
      this.defaultLayerLbl2.Location = new Point(362, 176);
      this.defaultLayerLbl2.Name = "defaultLayerLbl2";
      this.defaultLayerLbl2.Size = new Size(87, 12);
      this.defaultLayerLbl2.TabIndex = 24;
      this.defaultLayerLbl2.Text = "（既定は「注釈」）";
      // 
      // creatorLbl
      // 
      this.creatorLbl.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.creatorLbl.AutoSize = true;
      this.creatorLbl.Location = new Point(342, 199);
      this.creatorLbl.Name = "creatorLbl";
      this.creatorLbl.Size = new Size(43, 12);
      this.creatorLbl.TabIndex = 7;
      this.creatorLbl.Text = "作成者:";
      // 
      // creatorTxt
      // 
      this.creatorTxt.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.creatorTxt.Location = new Point(404, 196);
      this.creatorTxt.Name = "creatorTxt";
      this.creatorTxt.Size = new Size(174, 19);
      this.creatorTxt.TabIndex = 8;
      this.creatorTxt.TextChanged += new EventHandler(this.creatorTxt_Changed);
      // 
      // titleLbl
      // 
      this.titleLbl.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.titleLbl.AutoSize = true;
      this.titleLbl.Location = new Point(342, 223);
      this.titleLbl.Name = "titleLbl";
      this.titleLbl.Size = new Size(42, 12);
      this.titleLbl.TabIndex = 9;
      this.titleLbl.Text = "タイトル:";
      // 
      // titleTxt
      // 
      this.titleTxt.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.titleTxt.Location = new Point(404, 220);
      this.titleTxt.Name = "titleTxt";
      this.titleTxt.Size = new Size(174, 19);
      this.titleTxt.TabIndex = 10;
      this.titleTxt.TextChanged += new EventHandler(this.titleTxt_Changed);
      // 
      // creationLbl
      // 
      this.creationLbl.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.creationLbl.AutoSize = true;
      this.creationLbl.Location = new Point(342, 247);
      this.creationLbl.Name = "creationLbl";
      this.creationLbl.Size = new Size(55, 12);
      this.creationLbl.TabIndex = 11;
      this.creationLbl.Text = "作成日時:";
      // 
      // creationDate
      // 
      this.creationDate.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.creationDate.CustomFormat = "yyyy/MM/dd HH:mm:ss";
      this.creationDate.Format = DateTimePickerFormat.Custom;
      this.creationDate.Location = new Point(404, 244);
      this.creationDate.Name = "creationDate";
      this.creationDate.Size = new Size(153, 19);
      this.creationDate.TabIndex = 12;
      this.creationDate.ValueChanged += new EventHandler(this.creationDate_Changed);
      // 
      // creationCmb
      // 
      this.creationCmb.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.creationCmb.DropDownStyle = ComboBoxStyle.DropDownList;
      this.creationCmb.FormattingEnabled = true;
      this.creationCmb.Items.AddRange(new object[] {
            "自動挿入",
            "表示の日時"});
      this.creationCmb.Location = new Point(404, 266);
      this.creationCmb.Name = "creationCmb";
      this.creationCmb.Size = new Size(106, 20);
      this.creationCmb.TabIndex = 13;
      this.creationCmb.SelectedIndexChanged += new EventHandler(this.creationCmb_Changed);
      // 
      // modLbl
      // 
      this.modLbl.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.modLbl.AutoSize = true;
      this.modLbl.Location = new Point(342, 295);
      this.modLbl.Name = "modLbl";
      this.modLbl.Size = new Size(55, 12);
      this.modLbl.TabIndex = 14;
      this.modLbl.Text = "更新日時:";
      // 
      // modDate
      // 
      this.modDate.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.modDate.CustomFormat = "yyyy/MM/dd HH:mm:ss";
      this.modDate.Format = DateTimePickerFormat.Custom;
      this.modDate.Location = new Point(404, 292);
      this.modDate.Name = "modDate";
      this.modDate.Size = new Size(153, 19);
      this.modDate.TabIndex = 15;
      this.modDate.ValueChanged += new EventHandler(this.modDate_Changed);
      // 
      // modCmb
      // 
      this.modCmb.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.modCmb.DropDownStyle = ComboBoxStyle.DropDownList;
      this.modCmb.FormattingEnabled = true;
      this.modCmb.Items.AddRange(new object[] {
            "自動挿入",
            "表示の日時",
            "「作成日」と同じ"});
      this.modCmb.Location = new Point(404, 314);
      this.modCmb.Name = "modCmb";
      this.modCmb.Size = new Size(106, 20);
      this.modCmb.TabIndex = 16;
      this.modCmb.SelectedIndexChanged += new EventHandler(this.modCmb_Changed);
      // 
      // lockChk
      // 
      this.lockChk.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.lockChk.AutoSize = true;
      this.lockChk.Checked = true;
      this.lockChk.CheckState = CheckState.Checked;
      this.lockChk.Location = new Point(345, 340);
      this.lockChk.Name = "lockChk";
      this.lockChk.Size = new Size(106, 16);
      this.lockChk.TabIndex = 17;
      this.lockChk.Text = "変更不能な印鑑";
      this.lockChk.UseVisualStyleBackColor = true;
      this.lockChk.CheckedChanged += new EventHandler(this.lockChk_Changed);
      // 
      // pageSecCmb
      // 
      this.pageSecCmb.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.pageSecCmb.DropDownStyle = ComboBoxStyle.DropDownList;
      this.pageSecCmb.FormattingEnabled = true;
      this.pageSecCmb.Location = new Point(345, 378);
      this.pageSecCmb.Name = "pageSecCmb";
      this.pageSecCmb.Size = new Size(110, 20);
      this.pageSecCmb.TabIndex = 25;
      // 
      // pageSecLbl
      // 
      this.pageSecLbl.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.pageSecLbl.AutoSize = true;
      this.pageSecLbl.Location = new Point(457, 381);
      this.pageSecLbl.Name = "pageSecLbl";
      this.pageSecLbl.Size = new Size(65, 12);
      this.pageSecLbl.TabIndex = 26;
      this.pageSecLbl.Text = "に配置する。";
      // 
      // statusStrip
      // 
      this.statusStrip.Items.AddRange(new ToolStripItem[] {
            this.pdfStatus});
      this.statusStrip.Location = new Point(0, 427);
      this.statusStrip.Name = "statusStrip";
      this.statusStrip.Size = new Size(609, 22);
      this.statusStrip.TabIndex = 19;
      this.statusStrip.Text = "statusStrip1";
      // 
      // pdfStatus
      // 
      this.pdfStatus.Name = "pdfStatus";
      this.pdfStatus.Size = new Size(39, 17);
      this.pdfStatus.Text = "Ready";
      // 
      // PdfForm
      // 
      this.AutoScaleDimensions = new SizeF(6F, 12F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new Size(609, 449);
      this.Controls.Add(this.mtrxDNum);
      this.Controls.Add(this.mtrxDLbl);
      this.Controls.Add(this.mtrxALbl);
      this.Controls.Add(this.mtrxANum);
      this.Controls.Add(this.mtrxLbl);
      this.Controls.Add(this.pageSecLbl);
      this.Controls.Add(this.pageSecCmb);
      this.Controls.Add(this.defaultLayerLbl2);
      this.Controls.Add(this.defaultLayerLbl1);
      this.Controls.Add(this.sizeModeCmb);
      this.Controls.Add(this.pdfPnl);
      this.Controls.Add(this.modCmb);
      this.Controls.Add(this.creationCmb);
      this.Controls.Add(this.modLbl);
      this.Controls.Add(this.modDate);
      this.Controls.Add(this.creationLbl);
      this.Controls.Add(this.creationDate);
      this.Controls.Add(this.blendmodeLbl);
      this.Controls.Add(this.layerCmb);
      this.Controls.Add(this.creatorLbl);
      this.Controls.Add(this.titleTxt);
      this.Controls.Add(this.creatorTxt);
      this.Controls.Add(this.titleLbl);
      this.Controls.Add(this.lockChk);
      this.Controls.Add(this.blendmodeCmb);
      this.Controls.Add(this.alphaUnitLbl);
      this.Controls.Add(this.alphaNum);
      this.Controls.Add(this.alphaLbl);
      this.Controls.Add(this.layerLbl);
      this.Controls.Add(this.statusStrip);
      this.Controls.Add(this.foregroundPict);
      this.Controls.Add(this.mainMenu);
      this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
      this.MainMenuStrip = this.mainMenu;
      this.MinimumSize = new Size(625, 488);
      this.Name = "PdfForm";
      this.Text = "電子押印";
      this.FormClosing += new FormClosingEventHandler(this.pdfForm_Closing);
      this.FormClosed += new FormClosedEventHandler(this.pdfForm_Closed);
      this.Load += new EventHandler(this.PdfForm_Load);
      this.Shown += new EventHandler(this.pdfForm_Shown);
      this.mainMenu.ResumeLayout(false);
      this.mainMenu.PerformLayout();
      this.pdfPnl.ResumeLayout(false);
      this.pdfPnl.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pdfPict)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.foregroundPict)).EndInit();
      this.statusStrip.ResumeLayout(false);
      this.statusStrip.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private PictureBox pdfPict;
    private PictureBox foregroundPict;
    private MenuStrip mainMenu;
    private ToolStripMenuItem mm_File;
    private ToolStripMenuItem mm_F_Exit;
    private ToolStripMenuItem mm_F_Save;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripMenuItem mm_View;
    private ToolStripMenuItem mm_V_Replace;
    private ToolStripMenuItem mm_F_Open;
    private StatusStrip statusStrip;
    private ToolStripStatusLabel pdfStatus;
    private Label layerLbl;
    private ComboBox blendmodeCmb;
    private TextBox creatorTxt;
    private Label creatorLbl;
    private TextBox titleTxt;
    private Label titleLbl;
    private CheckBox lockChk;
    private Label alphaUnitLbl;
    /// <summary>
    /// The designer caps this at 100. alphaNum_Changed converts its text with StampForm.ToInt into
    /// currLayer.alpha.
    /// </summary>
    private NumericBoxLib.NumericBox alphaNum;
    private Label alphaLbl;
    private ComboBox layerCmb;
    private Label blendmodeLbl;
    private DateTimePicker creationDate;
    private Label creationLbl;
    private DateTimePicker modDate;
    private Label modLbl;
    private ComboBox creationCmb;
    private ComboBox modCmb;
    private Panel pdfPnl;
    private ToolStripSeparator toolStripSeparator2;
    private ToolStripMenuItem mm_V_Prev;
    private ToolStripMenuItem mm_V_Next;
    private ToolStripMenuItem mm_V_Sel;
    private ComboBox sizeModeCmb;
    private Label defaultLayerLbl1;
    private Label defaultLayerLbl2;
    /// <summary>
    /// Its SelectedIndex becomes the second argument of StampPage in both the save and the export.
    /// </summary>
    private ComboBox pageSecCmb;
    private System.ComponentModel.BackgroundWorker backgroundWorker;
    private System.Windows.Forms.Label pageSecLbl;
    private System.Windows.Forms.Label mtrxLbl;
    private NumericBoxLib.NumericBox mtrxANum;
    private System.Windows.Forms.Label mtrxALbl;
    private System.Windows.Forms.Label mtrxDLbl;
    private NumericBoxLib.NumericBox mtrxDNum;
    private ToolStripSeparator toolStripSeparator3;
    private ToolStripMenuItem mm_F_xMl;
    /// <summary>
    /// ビューの各部定義値設定
    /// </summary>
    private void initView() {
    // ブレンドモード
      blendmodeCmb.Items.AddRange(stmData.layer.BlendModeString);
      // Setting SelectedIndex from -1 raises each SelectedIndexChanged handler, so currLayer gets
      // its blend mode, its "/" creation and mod values here. The chained setters run right to
      // left: blend mode first, then mod, then creation.
      creationCmb.SelectedIndex = modCmb.SelectedIndex = blendmodeCmb.SelectedIndex = 0;
    // 印鑑を配置する頁指定
      pageSecCmb.Items.AddRange(StampPage.pageKindString);
      // The first page kind from StampPage.pageKindString is selected.
      pageSecCmb.SelectedIndex = 0;
      var p = pageSecCmb.Location;
      // The page combo moves up into the space left by the hidden scale controls.
      p.Y = 157;
      pageSecCmb.Location = p;
      p = pageSecLbl.Location;
      p.Y = 160;
      pageSecLbl.Location = p;
    // 拡大・縮小率
      mtrxANum.Text = mtrxDNum.Text = "1.0";
    // PDF表示サイズ調整
      sizeModeCmb.SelectedIndex = PF.pdfSizeMode;
    // フォーム位置
      // Stored sizes are raised to the form's MinimumSize.
      Width = Math.Max(PF.width, MinimumSize.Width);
      // pdfPnl is anchored on all four sides, so resizing the form resizes it and can raise
      // pdfPnl_Resized.
      Height = Math.Max(PF.height, MinimumSize.Height);
   // 既定レイヤ
      mtrxLbl.Visible = mtrxALbl.Visible = mtrxDLbl.Visible = mtrxANum.Visible = mtrxDNum.Visible = false;   // 非表示
      // Raises layerCmb_Changed, which shows or hides the settings for that layer and writes the
      // index back to PF.layer.
      layerCmb.SelectedIndex = PF.layer;
   // デフォルト注釈パラメータ
      creatorTxt.Text = PF.annotCreator;
      // When the text changes, TextChanged also copies it into currLayer and PF.
      titleTxt.Text = PF.annotTitle;
    }
  // フィールド値初期設定／PDF展開
    private void init(int stampX, int stampY, string pdfPath, bool register = true) {
      // On any failure mustClose is set, and the form closes itself once it is shown.
      if (stm.OpenDoc(pdfPath, "") != (int)Erresult.ERR_OK) {
        MessageBox.Show("オープン失敗");
        mustClose = true;
        return;
      }
      // Every failure path below closes the document itself before returning.
      pageCount = stm.PageCount();
      if (pageCount == 0) {
        MessageBox.Show("PDFにページ無し");
        stm.CloseDoc();
        mustClose = true;
        return;
      }
      // register is true only for a newly opened file. It resets the page to 1, asks for a page
      // when there are several, and records the path in PF. Page moves and reloads pass false to
      // keep the page and title.
      if (register) {
        selectedPageNumber = 1;
        if (pageCount > 1) {  // 複数ページ
          using (var ps = new PageSelectDlg(pageCount, 1)) {
            if (ps.ShowDialog() == DialogResult.OK) {
              selectedPageNumber = ps.selectedPageNumber;
            }
            // page_menu runs after the dialog, so the menu items match the page that was picked.
            page_menu();
          }
          // currPdfName is assigned inside the interpolation. Later title updates on page moves
          // reuse it.
          Text = $"{formText}{currPdfName = Path.GetFileName(pdfPath)} [ {selectedPageNumber} ]";
        }
        else {  // 1ページ
          page_menu();
          Text = $"{formText}{currPdfName = Path.GetFileName(pdfPath)}";
        }
        PF.lastPdf = pdfPath;
      }
// 当該ページをイメージに変換
      pdfBmp?.Dispose(stm);
      pdfPict.Image = (pdfImg = (pdfBmp = StampForm.CreateImage(selectedPageNumber, stm)).img);
//押印シミュレータ
      stm.CloseDoc();
      // Parenting the overlay to pdfPict with a transparent background lets the page show through.
      // The overlay bitmap has the same size as the page picture, so mouse coordinates match page
      // pixels.
      foregroundPict.Parent = pdfPict;
      // In AutoSize mode pdfPict already has the page image size, so the overlay matches the page
      // pixel for pixel.
      foregroundPict.Size = pdfPict.Size;
      foregroundPict.Location = new System.Drawing.Point(0, 0);
      foregroundPict.BackColor = System.Drawing.Color.Transparent;
      var placeHolderW = foregroundPict.Width;
      var placeHolderH = foregroundPict.Height;
      // The old Graphics and overlay bitmap are disposed before they are replaced.
      fore?.Dispose();
      foregroundPict.Image?.Dispose();
      foregroundPict.Image = new Bitmap(placeHolderW, placeHolderH);
      fore = Graphics.FromImage(foregroundPict.Image);
      // In 100% mode the view equals the page size, so scale_stamp gives ratio 1 and zero pads.
      scale_stamp(placeHolderW, placeHolderH, stampX, stampY);
    }
  // スタンプ画像の縮小（カレントビューだけね）
    private void scale_stamp(int currW, int currH, int stampW, int stampH) {
      // Fits the page image into currW x currH keeping its aspect ratio, and sets the pad bounds
      // of the area the page fills. Example: a 300x400 view and a 600x600 page give 0.75 <= 1, so
      // ratio 0.5, padT 50, padB 350, padL 0, padR 300.
      float currRatio = currW / (float)currH;
      float imgRatio = pdfImg.Width / (float)(pdfImg.Height);
      // The view is relatively taller than the page, so width limits the fit and the page is
      // centred vertically.
      if (currRatio <= imgRatio) {
        ratio[0] = currW / (float)(pdfImg.Width);
        padL = 0;
        padR = currW;
        padT = (currH - pdfImg.Height * ratio[0]) / 2;
        padB = currH - padT;
      } else {
        // Height limits the fit here, so padT is 0 and the page is centred horizontally. Example:
        // a 400x300 view and a 600x600 page give ratio 0.5, padL 50 and padR 350.
        ratio[0] = currH / (float)(pdfImg.Height);
        padL = (int)((currW - pdfImg.Width * ratio[0]) / 2 + 0.5f);
        padR = currW - padL;
        padT = (currH - pdfImg.Height * ratio[0]) / 2;
        padB = currH;
      }
      {
        // The stamp is scaled by the same ratio and rounded to the nearest pixel. Example: 200
        // pixels at ratio 0.5 become 100.
        stampX = (int)(stampW * ratio[0] + 0.5f);
        stampY = (int)(stampH * ratio[0] + 0.5f);
        stampScaled?.Dispose();
        stampScaled = StampForm.ResizeImage(stampImage, stampX, stampY);
        // A negative x_pos or y_pos shifts the drawn preview by that distance scaled to the view,
        // rounded away from zero.
        if (stmData.x_pos < 0.0f) {
          offsetX = (int)(stmData.x_pos * ratio[0] - 0.5f);
        }
        if (stmData.y_pos < 0.0f) {
          offsetY = (int)(stmData.y_pos * ratio[0] - 0.5f);
        }
      }
    }
//
// 以下、ハンドラー
//
    private void PdfForm_Load(object sender, EventArgs e) {
      // stampPos is saved because the branches below overwrite it while the stamp bitmap is
      // rendered.
      float origX = stmData.stampPos[0];
      float origY = stmData.stampPos[1];
      // The canvas must hold the stamp plus its offset, and never be smaller than the page.
      // Example: width 100 and x_pos -20 give w 120, raised to the page width if that is larger.
      int w = (int)(stmData.width + Math.Abs(stmData.x_pos) + 0.5f);
      int h = (int)(stmData.height + Math.Abs(stmData.y_pos) + 0.5f);
      if (stmData.x_pos >= 0.0f && stmData.y_pos >= 0.0f) {
        if (w < stmData.pageSize[0]) { w = stmData.pageSize[0]; }
        if (h < stmData.pageSize[1]) { h = stmData.pageSize[1]; }
      }
      else if (stmData.x_pos < 0.0f && stmData.y_pos >= 0.0f) {
        if (w < stmData.pageSize[0]) { w = stmData.pageSize[0]; }
        if (h < stmData.pageSize[1]) { h = stmData.pageSize[1]; }
        // Negative offsets are moved into stampPos so the whole stamp lands inside the canvas. The
        // original stampPos is restored below, before init reads it.
        stmData.stampPos[0] = -stmData.x_pos;
      }
      else if (stmData.x_pos >= 0.0f && stmData.y_pos < 0.0f) {
        if (w < stmData.pageSize[0]) { w = stmData.pageSize[0]; }
        // Recomputes h from height and y_pos. With y_pos negative this gives the same value as the
        // line above.
        h = (int)(stmData.height - stmData.y_pos + 0.5f);
        if (h < stmData.pageSize[1]) { h = stmData.pageSize[1]; }
        stmData.stampPos[1] = -stmData.y_pos;
      }
      else {
        if (w < stmData.pageSize[0]) { w = stmData.pageSize[0]; }
        if (h < stmData.pageSize[1]) { h = stmData.pageSize[1]; }
        stmData.stampPos[0] = -stmData.x_pos;
        stmData.stampPos[1] = -stmData.y_pos;
      }
//印鑑画像作成（PictureBox用）
      stm.SetPictureTransparent(true);
      stm.ResetStamp();
      // A blank document of the canvas size w x h receives the stamp alone.
      stm.OpenNewDoc(w, h, 0);
      stm.PaintStampData(stmData.CreateXml(false, 1));
      // The stamp wrapper is created once. UpdateImage then refreshes its image from the current
      // document.
      if (stampBmp == null) {
        stampBmp = StampForm.CreateImage(stm, true);
      }
      StampForm.UpdateImage(stm, stampBmp, true);
      stampImage = stampBmp.img;
      stm.CloseDoc();
      stm.SetPictureTransparent(false);
      stmData.stampPos[0] = origX;
      stmData.stampPos[1] = origY;
      // The full stamp size goes to init. scale_stamp later overwrites these fields with the
      // scaled size.
      stampX = stampImage.Width;
      stampY = stampImage.Height;
      // Captured before init assigns the page image, which would grow pdfPict in AutoSize mode.
      pdfPictSize = pdfPict.Size;
      init(stampX, stampY, originalPdf, true);
      // A PDF that did not open closes the form at Shown, so the view is not set up.
      if (mustClose) return;
      initView();
    }
    private void mm_File_Exit_Clicked(object sender, EventArgs e) {
      this.Close();
    }
    private void mm_File_Open_Clicked(object sender, EventArgs e) {
      using (var ofd = new OpenFileDialog()) {
        // The dialog starts at the name and folder of the PDF opened last.
        ofd.FileName = Path.GetFileNameWithoutExtension(originalPdf);
        ofd.InitialDirectory = Path.GetDirectoryName(originalPdf);
        ofd.Filter = "PDFファイル(*.pdf)|*.pdf|すべて(*.*)|*.*";
        ofd.Title = "押印するPDFを開く";
        ofd.RestoreDirectory = true;
        if (ofd.ShowDialog() == DialogResult.OK) {
          // A file that does not open leaves the open PDF, its page and its placed stamp as they
          // were; the form is already shown, so it stays open.
          init(stampImage.Width, stampImage.Height, ofd.FileName, true);
          if (mustClose) {
            mustClose = false;
            return;
          }
          // stampedPdf is cleared so later page moves and saves read the newly opened file, not a
          // stamped copy of the previous one.
          PF.lastPdf = originalPdf = ofd.FileName;
          stampedPdf = "";
          // Any fixed stamp is released, and saving stays off until a new click.
          mm_F_Save.Enabled = mm_F_xMl.Enabled = done = false;
        }
      }
    }
    private void mm_File_Save_Clicked(object sender, EventArgs e) {
      using (var sfd = new SaveFileDialog()) {
        // After a first save, the dialog suggests the stamped file itself.
        if (stampedPdf != "") {
          sfd.FileName = Path.GetFileNameWithoutExtension(stampedPdf);
          sfd.InitialDirectory = Path.GetDirectoryName(stampedPdf);
        } else {
          sfd.FileName = Path.GetFileNameWithoutExtension(originalPdf) + "_Stamped.pdf";
          sfd.InitialDirectory = Path.GetDirectoryName(originalPdf);
        }
        sfd.Filter = "PDFファイル(*.pdf)|*.pdf|すべて(*.*)|*.*";
        sfd.Title = "押印したPDFを保存";
        sfd.RestoreDirectory = true;
        if (sfd.ShowDialog() == DialogResult.OK) {
      // 押印座標調整
          var origX = stmData.stampPos[0];
          var origY = stmData.stampPos[1];
          // Converts the bottom-left based view position to page units and adds it to the stored
          // stampPos. Example: stampPosX 150, padL 50, ratio 0.5 give 200 times VIEW_RATIO. padB
          // is currH minus padT, so the bottom margin also equals padT.
          stmData.stampPos[0] += (stampPosX - padL) * StampForm.VIEW_RATIO / ratio[0];
          stmData.stampPos[1] += (stampPosY - padT) * StampForm.VIEW_RATIO / ratio[0];
          // The layer settings edited in this form replace the stored layer only while the XML is
          // built. The copy puts the caller's settings back afterwards.
          var cpLayer = stmData.layer.Clone();
          stmData.layer = currLayer;
          stm.ResetStamp();
          // A second save stamps onto the already stamped file, so stamps accumulate.
          stm.OpenDoc(stampedPdf != "" ? stampedPdf : originalPdf, "");
          // The page number and the page kind from pageSecCmb pick where the stamp is placed.
          var page = new StampPage(selectedPageNumber, pageSecCmb.SelectedIndex);
          stm.PaintStampData(stmData.CreateXml(false, page));
          var failed = false;
          // When writing to the chosen name fails, the document is written beside it under a "_$"
          // prefix. It is closed, the target is deleted, and the temporary file is moved onto the
          // chosen name. The move needs the document closed first. When that write fails too, the
          // target is left as it was and the stamp stays placed.
          if (stm.SavePDF(sfd.FileName) != (int)Erresult.ERR_OK) {
            // The temporary name is the chosen file name with "_$" prefixed, in the same folder.
            var temporary = Path.GetDirectoryName(sfd.FileName) + @"\_$" + Path.GetFileName(sfd.FileName);
            failed = stm.SavePDF(temporary) != (int)Erresult.ERR_OK;
            stm.CloseDoc();
            if (!failed) {
              File.Delete(sfd.FileName);
              File.Move(temporary, sfd.FileName);
            }
          } else {
            stm.CloseDoc();
          }
          // stampPos and the layer are restored whether or not the save succeeded, so a later save
          // starts from the same values.
          stmData.stampPos[0] = origX;
          stmData.stampPos[1] = origY;
          stmData.layer = cpLayer;
          if (failed) {
            MessageBox.Show("保存失敗");
            return;
          }
          // Set only after a successful save, so a failed save leaves later saves reading the
          // previous file.
          stampedPdf = sfd.FileName;
        } else {
          return;
        }
      }
      // Saving clears the placed stamp. Reloading without registering keeps the current page and
      // title. "押印後のPDF表示" picks whether the stamped or the original file is shown.
      mm_F_Save.Enabled = mm_F_xMl.Enabled = done = false;
      if (mm_V_Replace.Checked) {
        // Reopening the file also rebuilds the overlay, which removes the drawn stamp.
        init(stampImage.Width, stampImage.Height, stampedPdf, false);
      } else {
        init(stampImage.Width, stampImage.Height, originalPdf, false);
      }
    }
    private void mm_File_xMl_Clicked(object sender, EventArgs e) {
      using (var sfd = new SaveFileDialog()) {
        // Suggests the PDF's base name with an .xml extension in the PDF's folder.
        sfd.FileName = Path.GetFileNameWithoutExtension(originalPdf) + ".xml";
        sfd.InitialDirectory = Path.GetDirectoryName(originalPdf);
        sfd.Filter = "スタンプ設定ファイル(*.xml)|*.xml|すべて(*.*)|*.*";
        sfd.Title = "スタンプ設定を保存";
        sfd.RestoreDirectory = true;
        sfd.OverwritePrompt = true;
        if (sfd.ShowDialog() == DialogResult.OK) {
      // 押印座標調整
          var origX = stmData.stampPos[0];
          var origY = stmData.stampPos[1];
          // Same view-to-page conversion as in the save, so the exported XML holds the position
          // that saving would use.
          stmData.stampPos[0] += (stampPosX - padL) * StampForm.VIEW_RATIO / ratio[0];
          stmData.stampPos[1] += (stampPosY - padT) * StampForm.VIEW_RATIO / ratio[0];
          var cpLayer = stmData.layer.Clone();
          stmData.layer = currLayer;
          // UnicodeEncoding writes UTF-16 with a byte order mark, so readers of this XML must
          // accept that encoding.
          var stream = sfd.OpenFile();
          // Nothing is written when no stream is returned, but stampPos and the layer are still
          // restored below.
          if (stream != null) {
            var stampPage = new StampPage(selectedPageNumber, pageSecCmb.SelectedIndex);
            // フォントパスをフォント名だけにするかどうか。
            if (!SAS.useFontNameOnly) {
              stmData.SetFontPath(stm); // フォントパスを含める場合は念のためエンコード時に改めてpdfDocからフォントパスを取得する。
            }
            else {
              stmData.CleanFontName();  // フォント名だけにする場合はフォント名を入れる変数から不要な文字列を削除しておく。
            }
            string xmlString = stmData.CreateXml(false, stampPage);
            var sw = new StreamWriter(stream, new UnicodeEncoding());
            sw.Write(xmlString);
            sw.Close();
            stream.Close();
          }
          stmData.stampPos[0] = origX;
          stmData.stampPos[1] = origY;
          // A further clone is restored, so stmData.layer does not share an object with cpLayer.
          stmData.layer = cpLayer.Clone();
        }
      }
    }
    private void page_menu() {
      // A single page disables all three page items.
      if (pageCount <= 1) {
        mm_V_Prev.Enabled = mm_V_Next.Enabled = mm_V_Sel.Enabled = false;
      } else {
        // A selected page at or past pageCount counts as the last page, so only "previous" and
        // "select" stay enabled.
        if (pageCount <= selectedPageNumber) {
          mm_V_Prev.Enabled = mm_V_Sel.Enabled = true;
          mm_V_Next.Enabled = false;
        } else if (selectedPageNumber == 1) {
          mm_V_Next.Enabled = mm_V_Sel.Enabled = true;
          mm_V_Prev.Enabled = false;
        } else {
          mm_V_Prev.Enabled = mm_V_Next.Enabled = mm_V_Sel.Enabled = true;
        }
      }
    }
    private void page_move() {
      // Moving to another page releases a fixed stamp and disables saving.
      mm_F_Save.Enabled = mm_F_xMl.Enabled = done = false;
      // After a save, moves read the stamped file, so the shown pages include earlier stamps.
      init(stampImage.Width, stampImage.Height, stampedPdf == "" ? originalPdf : stampedPdf, false);
      page_menu();
    }
    private void mm_View_Prev_Clicked(object sender, EventArgs e) {
      // Prev is enabled only when the page is above 1, so the number stays at 1 or more.
      --selectedPageNumber;
      Text = formText + currPdfName + string.Format(" [ {0} ]", selectedPageNumber);
      page_move();
    }
    private void mm_View_Next_Clicked(object sender, EventArgs e) {
      // Next is disabled on the last page, so the number stays at pageCount or less.
      ++selectedPageNumber;
      Text = formText + currPdfName + string.Format(" [ {0} ]", selectedPageNumber);
      page_move();
    }
    private void mm_View_Sel_Clicked(object sender, EventArgs e) {
      using (var ps = new PageSelectDlg(pageCount, selectedPageNumber)) {
        if (ps.ShowDialog() == DialogResult.OK) {
          // Picking the current page again skips the reload and keeps a fixed stamp.
          if (selectedPageNumber == ps.selectedPageNumber) {
            return;
          }
          selectedPageNumber = ps.selectedPageNumber;
        } else {
          return;
        }
      }
      Text = formText + currPdfName + string.Format(" [ {0} ]", selectedPageNumber);
      page_move();
    }
    public PdfForm(Stamper stm, StampData stmData, string pdfPath) {
      InitializeComponent();
      done = false;
      // The Stamper is shared with the caller. This form opens and closes documents on it, and
      // closes it again when the form closes.
      this.stm = stm;
      // The form works on its own copy, so the caller's stamp data keeps its values.
      this.stmData = stmData.Clone();
      this.originalPdf = pdfPath;
    }
    private void pdfForm_Shown(object sender, EventArgs e) {
      // init sets mustClose during Load, and the form is closed once it has been shown.
      if (mustClose) {
        this.Close();
      }
    }
    private void pdfForm_Closing(object sender, FormClosingEventArgs e) {
      // The window size is stored even when the form closes at once because the PDF failed to
      // open.
      PF.width = Width;
      PF.height = Height;
      PF.Save();
      SAS.Save();
    }
    private void pdfForm_Closed(object sender, FormClosedEventArgs e) {
      // Page and stamp wrappers go through Dispose(stm), then the images and the overlay Graphics
      // are disposed.
      pdfBmp?.Dispose(stm);
      stampBmp?.Dispose(stm);
      pdfImg?.Dispose();
      stampImage?.Dispose();
      stampScaled?.Dispose();
      fore?.Dispose();
      stm?.CloseDoc();
    }
    private void layerCmb_Changed(object sender, EventArgs e) {
      var layer = StampLayer.Layer.defaultLayer;
      // The combo items must stay in the same order as StampLayer.Layer, because the index is cast
      // directly to the enum.
      currLayer.layer = layer = (StampLayer.Layer)(layerCmb.SelectedIndex);
      switch(layer) {
        // With no layer chosen, every stamp setting is hidden and only the note about the default
        // layer shows.
        case StampLayer.Layer.defaultLayer:    // [1] 指定しないまたは無指定
          blendmodeLbl.Visible = blendmodeCmb.Visible = creatorLbl.Visible
                      = creatorTxt.Visible = titleLbl.Visible = titleTxt.Visible = lockChk.Visible = alphaLbl.Visible
                      = alphaNum.Visible = alphaUnitLbl.Visible = creationLbl.Visible = creationDate.Visible = creationCmb.Visible
                      = modLbl.Visible= modDate.Visible= modCmb.Visible = pageSecCmb.Visible = pageSecLbl.Visible = false;
                      defaultLayerLbl1.Visible = defaultLayerLbl2.Visible = true;
          break;
        case StampLayer.Layer.Foreground:    // [2] 前景
        case StampLayer.Layer.Background:    // [3] 背景
          blendmodeLbl.Visible = blendmodeCmb.Visible = alphaLbl.Visible = alphaNum.Visible = alphaUnitLbl.Visible
                               = creatorLbl.Visible = creatorTxt.Visible = titleLbl.Visible = titleTxt.Visible = lockChk.Visible
                               = creationLbl.Visible =  creationDate.Visible = creationCmb.Visible= modLbl.Visible= modDate.Visible
                               = modCmb.Visible = pageSecCmb.Visible = pageSecLbl.Visible = true;
                      defaultLayerLbl1.Visible = defaultLayerLbl2.Visible = false;
          break;
        case StampLayer.Layer.Annotation:    // [4] 注釈
          // Annotations show every setting except the blend mode.
          blendmodeLbl.Visible = blendmodeCmb.Visible = defaultLayerLbl1.Visible = defaultLayerLbl2.Visible = false;
                      pageSecCmb.Visible = pageSecLbl.Visible
                      = creatorLbl.Visible = creatorTxt.Visible = titleLbl.Visible = titleTxt.Visible = lockChk.Visible = alphaLbl.Visible
                      = alphaNum.Visible = alphaUnitLbl.Visible = creationLbl.Visible = creationDate.Visible = creationCmb.Visible
                      = modLbl.Visible= modDate.Visible= modCmb.Visible = true;
          break;
        default:
          break;
      }
      // The index is stored as given, and initView restores it on the next start.
      PF.layer = layerCmb.SelectedIndex;
    }
    private void blendmodeCmb_Changed(object sender, EventArgs e) {
      // The items come from BlendModeString in initView, so the index is cast directly to the
      // enum.
      currLayer.blendmode = (StampLayer.BlendMode)blendmodeCmb.SelectedIndex;
    }
    private void creatorTxt_Changed(object sender, EventArgs e) {
      // The creator goes into both the stamp settings and the stored default for the next start.
      PF.annotCreator = currLayer.creator = creatorTxt.Text;
    }
    private void titleTxt_Changed(object sender, EventArgs e) {
      PF.annotTitle = currLayer.subject = titleTxt.Text;
    }
    private void lockChk_Changed(object sender, EventArgs e) {
      // A checked box means a locked stamp, so unlock is its inverse.
      currLayer.unlock = !lockChk.Checked;
    }
    private void alphaNum_Changed(object sender, EventArgs e) {
      currLayer.alpha = StampForm.ToInt(alphaNum.Text);
    }
    private void creationCmb_Changed(object sender, EventArgs e) {
      creationDate.Enabled = true;
      switch(creationCmb.SelectedIndex) {
      case 0:
        creationDate.Enabled = false;
        // "/" is stored instead of a date when "自動挿入" is chosen.
        currLayer.creation = "/";
        break;
      case 1:
        creationDate.Enabled = true;
        // The picker is set to now, and the same moment is stored as text in DateFormat.
        currLayer.creation = (creationDate.Value = DateTime.Now).ToString(DateFormat);
        break;
      default:
        break;
      }
    }
    private void modCmb_Changed(object sender, EventArgs e) {
      modDate.Enabled = true;
      var mode = modCmb.SelectedIndex;
      switch(mode) {
        case 0:
          // Like the creation combo, index 0 disables the picker and stores "/".
          modDate.Enabled = false;
          currLayer.mod = "/";
          break;
        case 1:
          modDate.Enabled = true;
          currLayer.mod = (modDate.Value = DateTime.Now).ToString(DateFormat);
          break;
        case 2:
          modDate.Enabled = false;
          // Index 2 copies the creation date. creationDate_Changed keeps the picker and the
          // stored date in step afterwards.
          currLayer.mod = (modDate.Value = creationDate.Value).ToString(DateFormat);
          break;
        default:
          break;
      }
    }
    private void sizeMode_Changed(object sender, EventArgs e) {
      var mode = sizeModeCmb.SelectedIndex;
      if (mode == 0) {            // 100%表示
        // AutoSize makes pdfPict the page image size, and the panel scrolls when it does not fit.
        pdfPict.SizeMode = PictureBoxSizeMode.AutoSize;
        pdfPnl.AutoScroll = true;
        PF.pdfSizeMode = 0;
      } else {                    // 縮小・拡大表示
        pdfPnl.AutoScroll = false;
        pdfPict.SizeMode = PictureBoxSizeMode.Zoom;
        // Restores the size captured at Load, because AutoSize mode resized the picture to the
        // full page.
        pdfPict.Size = pdfPictSize;    // pdfPictのサイズが既に変更されている場合に備える。
        // Rebuilds the overlay at the restored size before the page is reloaded below.
        pdfPnl_Resized(sender, e);
        PF.pdfSizeMode = 1;
      }
      // The page is reloaded so the overlay and scale match the new mode. This also drops a fixed
      // stamp.
      page_move();
    }
    private void creationDate_Changed(object sender, EventArgs e) {
      // Only the "表示の日時" choice follows the picker. With "自動挿入" the stored "/" is kept.
      if (creationCmb.SelectedIndex == 1) {
        currLayer.creation = creationDate.Value.ToString(DateFormat);
      }
      if (modCmb.SelectedIndex == 2) {
        currLayer.mod = (modDate.Value = creationDate.Value).ToString(DateFormat);
      }
    }
    private void modDate_Changed(object sender, EventArgs e) {
      // The mod date follows its own picker only for index 1. Index 2 is driven from
      // creationDate_Changed.
      if (modCmb.SelectedIndex == 1) {
        currLayer.mod = modDate.Value.ToString(DateFormat);
      }
    }
    private void pdfPnl_Resized(object sender, EventArgs e) {
      // In 100% mode a resize only updates the status text, because the overlay keeps the page
      // size.
      if (sizeModeCmb.SelectedIndex == 1) {   // 縮小・拡大表示の場合
        // The picture fills the panel inside its 3D border, so the fit ratio follows the panel
        // size.
        pdfPict.Width = pdfPnl.Width - 4;   // 太さ2のボーダーがついている分を差し引く。
        pdfPict.Height = pdfPnl.Height - 4; // 同上
        foregroundPict.Size = pdfPict.Size;
        foregroundPict.Location = point00;
        // A resize releases a fixed stamp, because its view position no longer matches the new
        // scale.
        clean_stamp();
        // The overlay bitmap and its Graphics are rebuilt at the new size. The stamp is rescaled
        // so the preview matches the zoomed page.
        var overlay = foregroundPict.Image;
        // The old overlay is scaled into a bitmap of the new size and then disposed.
        foregroundPict.Image = new Bitmap(overlay, pdfPict.Size);
        overlay.Dispose();
        fore.Dispose();
        fore = Graphics.FromImage(foregroundPict.Image);
        scale_stamp(pdfPict.Width, pdfPict.Height, stampImage.Width, stampImage.Height);
      }
      // The status bar reports panel, picture and page image widths after each resize.
      pdfStatus.Text = "PdfPnl:" + "Width=" + pdfPnl.Width + ", " + "PdfPict:" + "Width=" + pdfPict.Width;
      if (pdfImg != null) {
        pdfStatus.Text += ", " + "PdfImg:" + "W=" + pdfImg.Width + " " + "H=" + pdfImg.Height;
      }
    }
    private void clean_stamp() {
      // Color.FromArgb(0) is fully transparent, so the cleared overlay shows the page again.
      fore.Clear(System.Drawing.Color.FromArgb(0));
      foregroundPict.Invalidate();
      mm_F_Save.Enabled = mm_F_xMl.Enabled = done = false;
    }
    private void foregroundPict_MLeaved(object sender, EventArgs e) {
      // Once the stamp is fixed, leaving the picture keeps it drawn.
      if (!done) {
        fore.Clear(System.Drawing.Color.FromArgb(0));
        foregroundPict.Invalidate();
      }
    }
    private void foregroundPict_MMove(object sender, MouseEventArgs e) {
      int x = e.X;
      int y = e.Y;
      if (!done) {
// 押印不可領域
        if (e.X < padL || e.X > padR || y < padT || y > padB) {
          return;
        }
      // 押印座標保存
        stampPosX = x;
        // Y is stored from the bottom edge, as the save code expects.
        stampPosY = pdfPict.ClientRectangle.Height - y;
        // スタンプを描く
        fore.Clear(System.Drawing.Color.FromArgb(0));
        // Subtracting stampY puts the stamp's bottom-left corner at the cursor.
        fore.DrawImage(stampScaled, x + offsetX, y - offsetY - stampY);
        this.foregroundPict.Invalidate();
      }
    }
    private void foregroundPict_MDown(object sender, MouseEventArgs e) {
      if (!done) {
        // A click toggles done. The first click fixes the stamp and enables saving, and the next
        // click releases it. done is set before the bounds check, so a click in the margin keeps
        // the position from the last mouse move.
        mm_F_Save.Enabled = mm_F_xMl.Enabled = done = true;
        int x = e.X;
        int y = e.Y;
        if (e.X < padL || e.X > padR || y < padT || y > padB) {
          return;
        }
      // 押印座標保存
        stampPosX = x;
        // Same bottom-based Y as in the mouse move, so save reads one convention.
        stampPosY = pdfPict.ClientRectangle.Height - y;
      } else {
        // Clicking a fixed stamp releases it and disables both save items. The next mouse move
        // draws it at the cursor again.
        mm_F_Save.Enabled = mm_F_xMl.Enabled = done = false;
      }
    }
  }
}
