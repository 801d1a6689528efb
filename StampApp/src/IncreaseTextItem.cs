/*
 * Asks for a number of text items. The constructor puts the current count in ItemNums and in the
 * box. OK's click handler replaces ItemNums with the parsed box value, raised to at least 1, so 0
 * gives 1. After Cancel, ItemNums still holds the count passed in.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NumericBoxLib;

namespace StampApp {
    /// <summary>
    /// Asks how many text items the stamp has, at least one; ItemNums holds it after OK.
    /// </summary>
    public class IncreaseTextItem : Form {
        public int ItemNums;
        private Label itemLbl;
        private NumericBox itemNum;
        private Button okBtn;
        private Button cancelBtn;
        //
        //  コンストラクタ
        public IncreaseTextItem(int count)
        {
            InitializeComponent();
            ItemNums = count;
            itemNum.Text = count.ToString();
        }
        //  OK: 1 未満は 1
        private void okBtn_Clicked(object sender, EventArgs e)
        {
            ItemNums = Math.Max(1, StampForm.ToInt(itemNum.Text));
        }
        //
        private void InitializeComponent()
        {
            this.itemLbl = new Label();
            this.itemNum = new NumericBox();
            this.okBtn = new Button();
            this.cancelBtn = new Button();
            this.SuspendLayout();
            // 
            // itemLbl
            // 
            this.itemLbl.AutoSize = true;
            this.itemLbl.Location = new Point(12, 15);
            this.itemLbl.Name = "itemLbl";
            this.itemLbl.Text = "テキスト アイテム数:";
            // 
            // itemNum
            // 
            this.itemNum.CanMinusValue = false;
            this.itemNum.Location = new Point(120, 12);
            this.itemNum.MinimumValue = 1;
            this.itemNum.Name = "itemNum";
            this.itemNum.NumKind = NumberKind.整数;
            this.itemNum.Size = new Size(60, 19);
            this.itemNum.TabIndex = 0;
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
            // IncreaseTextItem
            // 
            this.AcceptButton = this.okBtn;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new Size(210, 80);
            this.Controls.Add(this.itemLbl);
            this.Controls.Add(this.itemNum);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.cancelBtn);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "IncreaseTextItem";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "テキスト アイテム数";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
