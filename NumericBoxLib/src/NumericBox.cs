/*
 * A TextBox that accepts only numeric input. Key presses are filtered to digits, a leading sign,
 * and a single decimal point in 実数 mode. Paste messages are swallowed with a beep. The Up and Down
 * keys step the value by ParticleInt or ParticleFloat within MinimumValue and MaximumValue. Every
 * text change clamps the value to MaximumValue. isReal is recomputed on each text change and is
 * read by the key handlers to choose the step size and the output format.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Media;

namespace NumericBoxLib
{
    /// <summary>
    /// 数値専用テキストボックス
    /// </summary>
    public partial class NumericBox : TextBox
    {
        /// <summary>
        /// DefaultValue 0 corresponds to 実数, the first NumberKind member.
        /// </summary>
        [Description("入力可能な数値")]
        [DefaultValue(0)]
        [Category("Behavior")]
        public NumberKind NumKind { get; set; }
        [Description("増減の整数値")]
        [DefaultValue(1)]
        [Category("Behavior")]
        public int ParticleInt { get; set; }
        [Description("増減の実数値")]
        [DefaultValue(0.25)]
        [Category("Behavior")]
        public float ParticleFloat { get; set; }
        /// <summary>
        /// Zero disables the upper limit in both OnKeyDown and OnTextChanged.
        /// </summary>
        [Description("入力可能な最大値")]
        [DefaultValue(0)]
        [Category("Behavior")]
        public uint MaximumValue { get; set; }
        [Description("入力可能な最小値")]
        [DefaultValue(0)]
        [Category("Behavior")]
        public int MinimumValue { get; set; }
        /// <summary>
        /// When false, the Down key decrements with no floor at MinimumValue.
        /// </summary>
        [Description("負数を許可")]
        [DefaultValue(true)]
        [Category("Behavior")]
        public bool UseMinimumValue { get; set; }
        /// <summary>
        /// Only gates typing '-' with the caret at position 0; the Down key can still produce
        /// negative values.
        /// </summary>
        [Description("負数を許容")]
        [DefaultValue(true)]
        [Category("Behavior")]
        public bool CanMinusValue { get; set; }
        /// <summary>
        /// Backing copy so the getter returns exactly what the setter stored in base.TextAlign.
        /// </summary>
        private HorizontalAlignment textAlign;
        /// <summary>
        /// True while Text contains '.', set in OnTextChanged and starts false.
        /// </summary>
        private bool isReal;
        [Description("テキスト表示位置")]
        [DefaultValue(HorizontalAlignment.Right)]
        [Category("Appearance")]
        public new HorizontalAlignment TextAlign
        {
            get { return textAlign; }
            set { textAlign = value; base.TextAlign = value; }
        }
        /// <summary>
        /// 既定値を代入する。
        /// </summary>
        private void 既定値()
        {
            // Runs after InitializeComponent, so these runtime values replace the designer's
            // ClientSize.
            Size = new System.Drawing.Size(80, 19);
            ParticleFloat = 0.25f;
            ParticleInt = 1;
            MaximumValue = 0;
            MinimumValue = 0;
            UseMinimumValue = true;
            CanMinusValue = true;
            base.TextAlign = textAlign = HorizontalAlignment.Right;
        }
        /// <summary>
        /// コンストラクタ。実行時の既定値を代入する。
        /// </summary>
        public NumericBox()
        {
            InitializeComponent();
            既定値();
            isReal = false;
        }
        /// <summary>
        /// システムメッセージのWM_PASTEを灰する(ペースト実行から文字列を検証する)
        /// WM_PASTE:貼り付け(ctrl+v)
        /// </summary>
        /// <param name="m">システムメッセージ</param>
        protected override void WndProc(ref Message m)
        {
            // Every other message reaches the base TextBox, while WM_PASTE is never forwarded, so
            // clipboard text is never inserted.
            if (m.Msg != 0x0302) //WM_PASTE
            {
                base.WndProc(ref m);
                return;
            }
            SystemSounds.Beep.Play();
        }
        /// <summary>
        /// ↑↓キーが押された時の動作
        /// </summary>
        /// <param name="e">KeyDown情報</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Keys other than Up and Down keep normal TextBox behaviour.
            if (e.KeyCode != Keys.Up && e.KeyCode != Keys.Down)
            {
                base.OnKeyDown(e);
                return;
            }
            switch (NumKind)
            {
                case NumberKind.実数:
                    float floatBuf;
                    // Unparsable or empty text is treated as 0.
                    if (!float.TryParse(Text, out floatBuf)) floatBuf = 0.0f;
                    if (e.KeyCode == Keys.Up)
                    {
                        // Already at or above the maximum: break leaves Text untouched, but the
                        // key press is still suppressed below.
                        if (MaximumValue <= 0 || floatBuf < MaximumValue)
                        {
                            // A zero step falls back to 0.5 for decimal text and 1 otherwise, e.g.
                            // "2.5" becomes 3.
                            if (ParticleFloat == 0.0f) floatBuf += isReal ? 0.5f : 1.0f;
                            else floatBuf += ParticleFloat;
                            // With max 10, text 9.9 and step 0.25, 10.15 is clamped to 10.
                            if (MaximumValue > 0 && floatBuf > MaximumValue) floatBuf = MaximumValue;
                        }
                        else break;
                    }
                    else if (e.KeyCode == Keys.Down)
                    {
                        float particle = ParticleFloat;
                        if (particle == 0.0f) particle = isReal ? 0.5f : 1.0f;
                        if (UseMinimumValue)
                        {
                            floatBuf -= particle;
                            // With min 0, text 0.1 and step 0.25, -0.15 is raised to 0.
                            if (floatBuf < MinimumValue) floatBuf = MinimumValue;
                        }
                        else floatBuf -= particle;
                    }
                    string str = floatBuf.ToString();
                    // Keeps decimal form, so "3" becomes "3.0" when the text had a point.
                    if (str.IndexOf('.') < 0 && isReal) str += ".0";
                    Text = str;
                    break;
                case NumberKind.整数:
                    int intBuf;
                    if (!int.TryParse(Text, out intBuf)) intBuf = 0;
                    if (e.KeyCode == Keys.Up)
                    {
                        // No clamp here: with max 10, text 9 and step 5, Text becomes "14", and
                        // OnTextChanged then beeps and resets it to "10".
                        if (MaximumValue <= 0 || intBuf < MaximumValue) intBuf += ParticleInt;
                        else break;
                    }
                    else if (e.KeyCode == Keys.Down)
                    {
                        if (UseMinimumValue)
                        {
                            intBuf -= ParticleInt;
                            if (intBuf < MinimumValue) intBuf = MinimumValue;
                        }
                        else intBuf -= ParticleInt;
                    }
                    Text = intBuf.ToString();
                    break;
            }
            // Set on both the stepped and the break paths, so no KeyPress follows Up or Down.
            e.SuppressKeyPress = true;
        }
        /// <summary>
        /// キーが押された時の動作
        /// </summary>
        /// <param name="e">KeyPress情報</param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Backspace is passed through unfiltered so deletion always works.
            if (e.KeyChar == '\b')
            {
                base.OnKeyPress(e);
                return;
            }
            else if (e.KeyChar >= '0' && e.KeyChar <= '9' ||
                (e.KeyChar == '-' && CanMinusValue && SelectionStart == 0) ||
                (e.KeyChar == '+' && SelectionStart == 0) ||
                (e.KeyChar == '.' && NumKind == NumberKind.実数 && !isReal))
            {
                // Accepted characters are digits, '-' (if CanMinusValue) or '+' with the caret at
                // 0, and '.' in 実数 mode only while no '.' exists yet.
                e.Handled = false;
                base.OnKeyPress(e);
                return;
            }
            // Marked handled so the base TextBox does not insert the character.
            SystemSounds.Beep.Play();
            e.Handled = true;
            base.OnKeyPress(e);
        }
        /// <summary>
        /// 変更後1度だけ呼ばれる処理
        /// </summary>
        /// <param name="e">EventArgs情報(TextBoxと同様だから無視)</param>
        protected override void OnTextChanged(EventArgs e)
        {
            // Computed first so the clamp suffix and later key handling reflect the new text.
            isReal = Text.IndexOf('.') >= 0;
            float buf;
            // With max 50, typing "75" beeps and sets "50". The assignment re-enters this method,
            // and that second pass stops because 50 is not greater than 50.
            if (float.TryParse(Text, out buf) && MaximumValue != 0 && MaximumValue < buf)
            {
                SystemSounds.Beep.Play();
                // In decimal mode, "60.5" becomes "50.0".
                Text = MaximumValue.ToString() + (isReal ? ".0" : "");
            }
            base.OnTextChanged(e);
        }
    }
    /// <summary>
    /// 変数種別
    /// </summary>
    public enum NumberKind
    {
        /// <summary>
        /// Value 0, the kind a new box starts with.
        /// </summary>
        実数,
        整数
    }
}
