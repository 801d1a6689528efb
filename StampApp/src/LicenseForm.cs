/*
 * Collects a licence key. The key passed in fills the text box, with null shown as empty, and the
 * two-argument constructor also shows the rejection error code in red. The form checks nothing
 * itself; the caller reads the public text box and check box after OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace StampApp {
    /// <summary>
    /// Asks for the licence key. The caller checks the key with the engine after OK and reads
    /// licenseTxt and storeChk.
    /// </summary>
    public class LicenseForm : Form {
        public TextBox licenseTxt;
        public CheckBox storeChk;
        private Label keyLbl;
        private Label statLbl;
        private Button okBtn;
        private Button cancelBtn;
        //
        //  コンストラクタ
        public LicenseForm(string key)
        {
            InitializeComponent();
            licenseTxt.Text = key ?? "";
        }
        //  stat: 拒否されたキーのエラー (Stamper.GetLicenseError)
        public LicenseForm(string key, int stat) : this(key)
        {
            statLbl.Text = string.Format("ライセンスキーが拒否されました。(エラー {0})", stat);
        }
        //
        private void InitializeComponent()
        {
            this.keyLbl = new Label();
            this.licenseTxt = new TextBox();
            this.storeChk = new CheckBox();
            this.statLbl = new Label();
            this.okBtn = new Button();
            this.cancelBtn = new Button();
            this.SuspendLayout();
            // 
            // keyLbl
            // 
            this.keyLbl.AutoSize = true;
            this.keyLbl.Location = new Point(12, 15);
            this.keyLbl.Name = "keyLbl";
            this.keyLbl.Text = "ライセンスキー:";
            // 
            // licenseTxt
            // 
            this.licenseTxt.Location = new Point(100, 12);
            this.licenseTxt.Name = "licenseTxt";
            this.licenseTxt.Size = new Size(260, 19);
            this.licenseTxt.TabIndex = 0;
            // 
            // storeChk
            // 
            this.storeChk.AutoSize = true;
            this.storeChk.Location = new Point(100, 40);
            this.storeChk.Name = "storeChk";
            this.storeChk.TabIndex = 1;
            this.storeChk.Text = "ライセンスキーを保存する";
            this.storeChk.UseVisualStyleBackColor = true;
            // 
            // statLbl
            // 
            this.statLbl.AutoSize = true;
            this.statLbl.ForeColor = System.Drawing.Color.Red;
            this.statLbl.Location = new Point(12, 68);
            this.statLbl.Name = "statLbl";
            // 
            // okBtn
            // 
            this.okBtn.DialogResult = DialogResult.OK;
            this.okBtn.Location = new Point(204, 95);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new Size(75, 23);
            this.okBtn.TabIndex = 2;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = true;
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = DialogResult.Cancel;
            this.cancelBtn.Location = new Point(285, 95);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new Size(75, 23);
            this.cancelBtn.TabIndex = 3;
            this.cancelBtn.Text = "キャンセル";
            this.cancelBtn.UseVisualStyleBackColor = true;
            // 
            // LicenseForm
            // 
            this.AcceptButton = this.okBtn;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new Size(374, 130);
            this.Controls.Add(this.keyLbl);
            this.Controls.Add(this.licenseTxt);
            this.Controls.Add(this.storeChk);
            this.Controls.Add(this.statLbl);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.cancelBtn);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LicenseForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "ライセンスキー";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
