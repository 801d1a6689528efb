/*
 * Checks NumericBox's key filter, arrow stepping, clamping to its limits and paste handling. A
 * subclass calls the protected key and message handlers directly, the way keyboard input would
 * reach them. Two boxes are tested: a real-number box with maximum 10 and step 0.25, and a
 * whole-number box with maximum 255, step 5 and no minus sign.
 */
using System;
using System.Windows.Forms;
using NumericBoxLib;
using Xunit;

namespace StampApp.Tests
{
    public class NumericBoxTests
    {
        // The box's own key handling, as a keyboard reaches it.
        class Box : NumericBox
        {
            /// <summary>
            /// Behaves like a text box: a key that KeyPress leaves unhandled replaces the
            /// selection. The result tells whether the character got in.
            /// </summary>
            public bool Type(char c)
            {
                KeyPressEventArgs e = new KeyPressEventArgs(c);
                OnKeyPress(e);
                if (!e.Handled) {
                    SelectedText = c.ToString();
                }
                return !e.Handled;
            }

            public void Arrow(Keys key)
            {
                OnKeyDown(new KeyEventArgs(key));
            }

            public void PasteKey()
            {
                // Sends the paste message through WndProc, as Ctrl+V would.
                Message m = Message.Create(Handle, 0x0302, IntPtr.Zero, IntPtr.Zero);
                WndProc(ref m);
            }
        }

        [Fact]
        public void AcceptsNumbersOnlyStepsWithinLimitsAndResetsTooLargeValues()
        {
            using (Box box = new Box { NumKind = NumberKind.実数, MaximumValue = 10, ParticleFloat = 0.25f }) {
                int pressed = 0;
                box.KeyPress += (s, e) => pressed++;
                Assert.True(box.Type('-'));
                Assert.True(box.Type('1'));
                Assert.False(box.Type('a'));
                Assert.False(box.Type('-'));        // only at the start
                Assert.False(box.Type('+'));
                Assert.True(box.Type('.'));
                Assert.False(box.Type('.'));        // one '.'
                Assert.True(box.Type('5'));
                Assert.Equal("-1.5", box.Text);
                // All eight keys raise KeyPress, rejected ones included.
                Assert.Equal(8, pressed);           // the form's own KeyPress handlers see every key

                box.Text = "9.9";
                box.Arrow(Keys.Up);
                Assert.Equal("10.0", box.Text);     // cut to the maximum
                box.Arrow(Keys.Up);
                Assert.Equal("10.0", box.Text);
                box.Text = "0.1";
                box.Arrow(Keys.Down);
                // 0.1 - 0.25 would be -0.15, but the arrow stops at 0 even though typing a minus
                // sign was allowed.
                Assert.Equal("0.0", box.Text);      // stops at the minimum 0

                box.Text = "150.5";
                // Setting Text above the maximum resets it to the maximum, in the box's
                // one-decimal format.
                Assert.Equal("10.0", box.Text);

                Clipboard.SetText("123");
                box.Text = "7";
                box.PasteKey();
                // The pasted "123" does not get into the box.
                Assert.Equal("7", box.Text);
            }
            using (Box box = new Box { NumKind = NumberKind.整数, MaximumValue = 255, ParticleInt = 5, CanMinusValue = false }) {
                Assert.False(box.Type('.'));
                Assert.False(box.Type('-'));
                Assert.True(box.Type('+'));
                box.Text = "253";
                box.Arrow(Keys.Up);
                // 253 + 5 = 258 is over 255, so the box shows the maximum rather than the
                // unchanged value.
                Assert.Equal("255", box.Text);      // 258 is reset to the maximum
                box.Arrow(Keys.Down);
                // The down step starts from the clamped 255, giving 255 - 5 = 250.
                Assert.Equal("250", box.Text);
                box.Text = "300";
                Assert.Equal("255", box.Text);
            }
        }
    }
}
