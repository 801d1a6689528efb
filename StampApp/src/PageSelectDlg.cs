/*
 * Asks for a page number. The constructor shows the given page and the page count. OK's click
 * handler parses the box and clamps the number into 1..pageCount before storing it, so
 * selectedPageNumber keeps the passed value after Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NumericBoxLib;

namespace StampApp {
    /// <summary>
    /// Asks for a page from 1 to the page count; selectedPageNumber holds it after OK.
    /// </summary>
    public class PageSelectDlg : Form {
        public int selectedPageNumber;
        private int pageCount;
        private Label pageLbl;
        private NumericBox pageNum;
        private Label countLbl;
        private Button okBtn;
        private Button cancelBtn;
        //
        //  コンストラクタ
        public PageSelectDlg(int pageCount, int selectedPageNumber)
        {
            InitializeComponent();
            this.pageCount = pageCount;
            this.selectedPageNumber = selectedPageNumber;
            // The box maximum is kept at least 1, so a zero page count still gives a usable limit.
            pageNum.MaximumValue = (uint)Math.Max(pageCount, 1);
            pageNum.Text = selectedPageNumber.ToString();
            countLbl.Text = string.Format("/ {0} ページ", pageCount);
        }
        //  OK: 範囲外は 1 ～ pageCount に収める
        private void okBtn_Clicked(object sender, EventArgs e)
        {
            int n = StampForm.ToInt(pageNum.Text);
            // The lower bound is applied last: 7 of 5 pages gives 5, and with a page count of 0
            // any entry gives 1.
            selectedPageNumber = Math.Max(1, Math.Min(n, pageCount));
        }
        //
        private void InitializeComponent()
        {
            this.pageLbl = new Label();
            this.pageNum = new NumericBox();
            this.countLbl = new Label();
            this.okBtn = new Button();
            this.cancelBtn = new Button();
            this.SuspendLayout();
            // 
            // pageLbl
            // 
            this.pageLbl.AutoSize = true;
            this.pageLbl.Location = new Point(12, 15);
            this.pageLbl.Name = "pageLbl";
            this.pageLbl.Text = "ページ:";
            // 
            // pageNum
            // 
            this.pageNum.CanMinusValue = false;
            this.pageNum.Location = new Point(60, 12);
            this.pageNum.MinimumValue = 1;
            this.pageNum.Name = "pageNum";
            this.pageNum.NumKind = NumberKind.整数;
            this.pageNum.Size = new Size(60, 19);
            this.pageNum.TabIndex = 0;
            // 
            // countLbl
            // 
            this.countLbl.AutoSize = true;
            this.countLbl.Location = new Point(126, 15);
            this.countLbl.Name = "countLbl";
            // 
            // okBtn
            // 
            this.okBtn.DialogResult = DialogResult.OK;
            this.okBtn.Location = new Point(40, 45);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new Size(75, 23);
            this.okBtn.TabIndex = 1;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new EventHandler(this.okBtn_Clicked);
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = DialogResult.Cancel;
            this.cancelBtn.Location = new Point(121, 45);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new Size(75, 23);
            this.cancelBtn.TabIndex = 2;
            this.cancelBtn.Text = "キャンセル";
            this.cancelBtn.UseVisualStyleBackColor = true;
            // 
            // PageSelectDlg
            // 
            this.AcceptButton = this.okBtn;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new Size(210, 80);
            this.Controls.Add(this.pageLbl);
            this.Controls.Add(this.pageNum);
            this.Controls.Add(this.countLbl);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.cancelBtn);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PageSelectDlg";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "ページ指定";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
