/*
 * Choosing a kind in the combo box runs kind_Changed, which relabels, limits and refills the four
 * value boxes for that kind; this includes the selection made in the constructor. Each refill
 * raises TextChanged, so val_Changed runs for every box and stores the clamped number in the
 * edited clone's values for the current kind. While the common kind is selected, the boxes are
 * disabled and show the second clone, given.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NumericBoxLib;

namespace StampApp {
    /// <summary>
    /// Picks the common colour (共通色), or a colour as RGB (0-255), CMYK or gray (0-1), the
    /// ranges of the main window's common colour. Works on a copy: color holds the choice after
    /// OK, the colour passed in is not changed. Switching the kind does not convert values; each
    /// kind keeps its own.
    /// </summary>
    public class ColorSelect : Form {
        public Color color;
        private readonly Color given;    // 共通色 を選んでいる間、変更できない値として表示する
        private Label kindLbl;
        private ComboBox kindCmb;
        private Label[] valLbl;
        private NumericBox[] valNum;
        private Button okBtn;
        private Button cancelBtn;
        //
        //  コンストラクタ
        public ColorSelect(Color color)
        {
            InitializeComponent();
            // Cloned separately, so editing color, including its kind, never changes what the
            // common choice displays.
            this.color = color.Clone();
            given = color.Clone();
            // 表示順は Color.ColorKind の順 (共通色, RGB, CMYK, GRAY)
            kindCmb.SelectedIndex = (int)this.color.kind;
        }
        //  種類 変更処理
        private void kind_Changed(object sender, EventArgs e)
        {
            string[] names;
            string[] values;
            color.kind = (Color.ColorKind)kindCmb.SelectedIndex;
            Color shown = color.kind == Color.ColorKind.COMMON ? given : color;
            bool rgb = shown.kind == Color.ColorKind.RGB;
            // Switching on shown.kind sends a given colour that is itself of the common kind to
            // the default branch, so its gray value is shown.
            switch (shown.kind) {
            case Color.ColorKind.RGB:
                names = new string[] { "Red", "Green", "Blue" };
                values = new string[] { shown.rgb[0].ToString(), shown.rgb[1].ToString(), shown.rgb[2].ToString() };
                break;
            case Color.ColorKind.CMYK:
                names = new string[] { "Cyan", "Magenta", "Yellow", "Black" };
                values = new string[] { shown.cmyk[0].ToString(), shown.cmyk[1].ToString(), shown.cmyk[2].ToString(), shown.cmyk[3].ToString() };
                break;
            default:
                names = new string[] { "Gray" };
                values = new string[] { shown.gray.ToString() };
                break;
            }
            for (int i = 0; i < valNum.Length; i++) {
                // Boxes past the kind's value count are hidden and get empty text, which
                // val_Changed skips; GRAY uses only box 0.
                valLbl[i].Visible = valNum[i].Visible = i < names.Length;
                valNum[i].Enabled = color.kind != Color.ColorKind.COMMON;
                valLbl[i].Text = i < names.Length ? names[i] : "";
                // Decided by shown, so a common colour of RGB kind also shows whole numbers.
                valNum[i].NumKind = rgb ? NumberKind.整数 : NumberKind.実数;
                valNum[i].MaximumValue = rgb ? 255u : 1u;
                valNum[i].ParticleInt = 5;
                valNum[i].ParticleFloat = 0.05f;
                valNum[i].Text = i < values.Length ? values[i] : "";
            }
        }
        //  値 変更処理: 範囲外は範囲内に収める
        private void val_Changed(object sender, EventArgs e)
        {
            int i = Array.IndexOf(valNum, sender);
            if (i < 0 || valNum[i].Text.Length < 1) return;
            // The common kind has no case here, so the values filled in from given while it is
            // shown are not copied into color.
            switch (color.kind) {
            case Color.ColorKind.RGB:
                // "300" stores 255 and "-4" stores 0; without the clamp, the byte cast would wrap.
                if (i < 3) color.rgb[i] = (byte)Math.Max(0, Math.Min(255, StampForm.ToInt(valNum[i].Text)));
                break;
            case Color.ColorKind.CMYK:
                color.cmyk[i] = Math.Max(0f, Math.Min(1f, StampForm.ToFloat(valNum[i].Text)));
                break;
            case Color.ColorKind.GRAY:
                if (i == 0) color.gray = Math.Max(0f, Math.Min(1f, StampForm.ToFloat(valNum[i].Text)));
                break;
            }
        }
        //
        private void InitializeComponent()
        {
            this.kindLbl = new Label();
            this.kindCmb = new ComboBox();
            this.valLbl = new Label[4];
            this.valNum = new NumericBox[4];
            this.okBtn = new Button();
            this.cancelBtn = new Button();
            this.SuspendLayout();
            // 
            // kindLbl
            // 
            this.kindLbl.AutoSize = true;
            this.kindLbl.Location = new Point(12, 15);
            this.kindLbl.Name = "kindLbl";
            this.kindLbl.Text = "表示色:";
            // 
            // kindCmb
            // 
            this.kindCmb.DropDownStyle = ComboBoxStyle.DropDownList;
            this.kindCmb.FormattingEnabled = true;
            this.kindCmb.Items.AddRange(new object[] { "共通色", "RGB", "CMYK", "GRAY" });
            this.kindCmb.Location = new Point(60, 12);
            this.kindCmb.Name = "kindCmb";
            this.kindCmb.Size = new Size(70, 20);
            this.kindCmb.TabIndex = 0;
            this.kindCmb.SelectedIndexChanged += new EventHandler(this.kind_Changed);
            // 
            // valLbl, valNum
            // 
            for (int i = 0; i < 4; i++) {
                this.valLbl[i] = new Label();
                this.valLbl[i].AutoSize = true;
                this.valLbl[i].Location = new Point(12 + i * 60, 42);
                this.valLbl[i].Name = "valLbl" + (i + 1);
                this.valNum[i] = new NumericBox();
                this.valNum[i].CanMinusValue = false;
                this.valNum[i].Location = new Point(12 + i * 60, 58);
                this.valNum[i].Name = "valNum" + (i + 1);
                this.valNum[i].Size = new Size(50, 19);
                this.valNum[i].TabIndex = i + 1;
                this.valNum[i].TextChanged += new EventHandler(this.val_Changed);
                this.Controls.Add(this.valLbl[i]);
                this.Controls.Add(this.valNum[i]);
            }
            // 
            // okBtn
            // 
            this.okBtn.DialogResult = DialogResult.OK;
            this.okBtn.Location = new Point(76, 92);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new Size(75, 23);
            this.okBtn.TabIndex = 5;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = true;
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = DialogResult.Cancel;
            this.cancelBtn.Location = new Point(157, 92);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new Size(75, 23);
            this.cancelBtn.TabIndex = 6;
            this.cancelBtn.Text = "キャンセル";
            this.cancelBtn.UseVisualStyleBackColor = true;
            // 
            // ColorSelect
            // 
            this.AcceptButton = this.okBtn;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new Size(250, 127);
            this.Controls.Add(this.kindLbl);
            this.Controls.Add(this.kindCmb);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.cancelBtn);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ColorSelect";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "色の指定";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
