/*
 * Edits viewing and printing options. The constructor copies the current values from the shared
 * settings object and stamp data into the controls. OK's click handler writes every value back
 * into those same objects, so after Cancel nothing has changed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NumericBoxLib;

namespace StampApp {
    /// <summary>
    /// Options: viewing and printing resolution, the image export's background, the page as
    /// canvas and XML export with font names only. OK writes them back into SAS and the stamp
    /// data; the caller reads viewDpiTxt.
    /// </summary>
    public class StampOption : Form {
        public NumericUpDown viewDpiTxt;
        private StampData stmData;
        private StampAppSetting SAS;
        private Label viewDpiLbl;
        private Label printDpiLbl;
        private NumericBox printDpiNum;
        private CheckBox transparentChk;
        private CheckBox canvasChk;
        private CheckBox fontNameChk;
        private Button okBtn;
        private Button cancelBtn;
        //
        //  コンストラクタ
        public StampOption(StampData stmData, StampAppSetting SAS)
        {
            InitializeComponent();
            this.stmData = stmData;
            this.SAS = SAS;
            viewDpiTxt.Minimum = StampForm.MIN_DPI;
            viewDpiTxt.Maximum = StampForm.MAX_DPI;
            // The limits are set first and the saved value is clamped into them, because
            // NumericUpDown throws when Value lies outside Minimum..Maximum.
            viewDpiTxt.Value = Math.Max(StampForm.MIN_DPI, Math.Min(StampForm.MAX_DPI, SAS.viewingDpi));
            printDpiNum.Text = SAS.printingDpi.ToString();
            transparentChk.Checked = stmData.config.transparent;
            canvasChk.Checked = stmData.pageIsCanvas;
            fontNameChk.Checked = SAS.useFontNameOnly;
        }
        //  OK: 設定値反映。印刷解像度は MIN_DPI 以上
        private void okBtn_Clicked(object sender, EventArgs e)
        {
            SAS.viewingDpi = (int)viewDpiTxt.Value;
            // Only a lower bound applies: a number under MIN_DPI is raised to it, and any larger
            // number is kept.
            SAS.printingDpi = Math.Max(StampForm.MIN_DPI, StampForm.ToInt(printDpiNum.Text));
            stmData.config.transparent = transparentChk.Checked;
            stmData.pageIsCanvas = canvasChk.Checked;
            SAS.useFontNameOnly = fontNameChk.Checked;
        }
        //
        private void InitializeComponent()
        {
            this.viewDpiLbl = new Label();
            this.viewDpiTxt = new NumericUpDown();
            this.printDpiLbl = new Label();
            this.printDpiNum = new NumericBox();
            this.transparentChk = new CheckBox();
            this.canvasChk = new CheckBox();
            this.fontNameChk = new CheckBox();
            this.okBtn = new Button();
            this.cancelBtn = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.viewDpiTxt)).BeginInit();
            this.SuspendLayout();
            // 
            // viewDpiLbl
            // 
            this.viewDpiLbl.AutoSize = true;
            this.viewDpiLbl.Location = new Point(12, 15);
            this.viewDpiLbl.Name = "viewDpiLbl";
            this.viewDpiLbl.Text = "表示解像度 [dpi]:";
            // 
            // viewDpiTxt
            // 
            this.viewDpiTxt.Location = new Point(140, 12);
            this.viewDpiTxt.Name = "viewDpiTxt";
            this.viewDpiTxt.Size = new Size(60, 19);
            this.viewDpiTxt.TabIndex = 0;
            // 
            // printDpiLbl
            // 
            this.printDpiLbl.AutoSize = true;
            this.printDpiLbl.Location = new Point(12, 40);
            this.printDpiLbl.Name = "printDpiLbl";
            this.printDpiLbl.Text = "印刷解像度 [dpi]:";
            // 
            // printDpiNum
            // 
            this.printDpiNum.CanMinusValue = false;
            this.printDpiNum.Location = new Point(140, 37);
            this.printDpiNum.Name = "printDpiNum";
            this.printDpiNum.NumKind = NumberKind.整数;
            this.printDpiNum.ParticleInt = 10;
            this.printDpiNum.Size = new Size(60, 19);
            this.printDpiNum.TabIndex = 1;
            // 
            // transparentChk
            // 
            this.transparentChk.AutoSize = true;
            this.transparentChk.Location = new Point(14, 66);
            this.transparentChk.Name = "transparentChk";
            this.transparentChk.TabIndex = 2;
            this.transparentChk.Text = "画像形式で保存する時、背景を透明にする";
            this.transparentChk.UseVisualStyleBackColor = true;
            // 
            // canvasChk
            // 
            this.canvasChk.AutoSize = true;
            this.canvasChk.Location = new Point(14, 88);
            this.canvasChk.Name = "canvasChk";
            this.canvasChk.TabIndex = 3;
            this.canvasChk.Text = "画像サイズをキャンバスにする（原点は左上）";
            this.canvasChk.UseVisualStyleBackColor = true;
            // 
            // fontNameChk
            // 
            this.fontNameChk.AutoSize = true;
            this.fontNameChk.Location = new Point(14, 110);
            this.fontNameChk.Name = "fontNameChk";
            this.fontNameChk.TabIndex = 4;
            this.fontNameChk.Text = "XMLで保存する時、フォント名だけにする";
            this.fontNameChk.UseVisualStyleBackColor = true;
            // 
            // okBtn
            // 
            this.okBtn.DialogResult = DialogResult.OK;
            this.okBtn.Location = new Point(150, 140);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new Size(75, 23);
            this.okBtn.TabIndex = 5;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new EventHandler(this.okBtn_Clicked);
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = DialogResult.Cancel;
            this.cancelBtn.Location = new Point(231, 140);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new Size(75, 23);
            this.cancelBtn.TabIndex = 6;
            this.cancelBtn.Text = "キャンセル";
            this.cancelBtn.UseVisualStyleBackColor = true;
            // 
            // StampOption
            // 
            this.AcceptButton = this.okBtn;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new Size(320, 175);
            this.Controls.Add(this.viewDpiLbl);
            this.Controls.Add(this.viewDpiTxt);
            this.Controls.Add(this.printDpiLbl);
            this.Controls.Add(this.printDpiNum);
            this.Controls.Add(this.transparentChk);
            this.Controls.Add(this.canvasChk);
            this.Controls.Add(this.fontNameChk);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.cancelBtn);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StampOption";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "オプション";
            ((System.ComponentModel.ISupportInitialize)(this.viewDpiTxt)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
