/*
 * Uses a borderless, centred TextBox as the base class's input control, revalidating on every text
 * change. When positioned, the field reserves a light-grey slot at the right end of the given
 * width, draws the suffix centred in that slot, and gives the text box the remaining width to its
 * left.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using App.Backup;
using Support;

namespace App.Panels
{
    internal class SuffixTextBoxEditor : InputBase
    {
        private int minSuffixWidth = 64;

        private string suffix = Strings.DefaultSuffix();

        public string GetSuffix()
        {
            return this.suffix;
        }

        public void SetSuffix(string value)
        {
            this.suffix = value;
        }

        public SuffixTextBoxEditor()
        {
            TextBox textBox = new TextBox();
            textBox.BorderStyle = BorderStyle.None;
            textBox.TextAlign = HorizontalAlignment.Center;
            textBox.TextChanged += new System.EventHandler(this.InputControl_TextChanged);
            base.InputControl = textBox;
            InitializeField(true);
        }

        public TextBox GetTextBox()
        {
            return this.InputControl as TextBox;
        }

        protected override void PositionField(Graphics graphics, int left, int top, int width)
        {
            Brush brush = new SolidBrush(Color.LightGray);
            SizeF sizeF = ImageExtensions.MeasureStringSize(this.suffix, base.InputControl.Font, 0, 0);
            // The slot is the larger of the rounded measured suffix width and 64; a suffix
            // measuring 40.4 px gives 64, so with width 200 the slot starts at left+136 and the
            // text box is 136 wide.
            int slotWidth = System.Math.Max(System.Convert.ToInt32(sizeF.Width), this.minSuffixWidth);
            Rectangle rectangle = new Rectangle(left + width - slotWidth, top, slotWidth, base.InputControl.ClientSize.Height);
            // The grey slot is filled even when the suffix is empty, so the space stays reserved.
            graphics.FillRectangle(brush, rectangle);
            if (!string.IsNullOrEmpty(this.suffix))
            {
                TextRenderer.DrawText(graphics, this.suffix, base.InputControl.Font, rectangle, Color.Black, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }

            base.InputControl.Left = left;
            base.InputControl.Top = top;
            base.InputControl.Width = width - slotWidth;
            brush.Dispose();
        }

        private void InputControl_TextChanged(object sender, System.EventArgs e)
        {
            this.Validate();
        }
    }
}
