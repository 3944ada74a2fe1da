/*
 * Uses a borderless, centred TextBox as the base class's input control and calls Validate on every
 * text change. When positioned, the field draws the image scaled to 32×32 at the right end of the
 * given width and narrows the text box so it stops 2 px short of that slot.
 */
using System.Drawing;
using System.Windows.Forms;
using App.Backup;

namespace App.Panels
{
    internal class ImageTextBoxEditor : InputBase
    {
        private int imageSize = 32;

        private Image image;

        public Image GetImage()
        {
            return this.image;
        }

        public void SetImage(Image value)
        {
            this.image = value;
        }

        public ImageTextBoxEditor()
        {
            TextBox textBox = new TextBox();
            textBox.BorderStyle = BorderStyle.None;
            textBox.TextAlign = HorizontalAlignment.Center;
            textBox.TextChanged += new System.EventHandler(this.InputControl_TextChanged);
            base.InputControl = textBox;
            InitializeField(true);
        }

        protected override void PositionField(Graphics graphics, int left, int top, int width)
        {
            int size = this.imageSize;
            // The image is drawn at its location only, so it keeps its resized 32 px size whatever
            // the box height is; with width 200, the image sits at left+168 and the text box is
            // 166 wide.
            Rectangle imageBounds = new Rectangle(left + width - size, top, size, base.InputControl.ClientSize.Height);
            Image resized;
            if (this.image != null)
            {
                resized = ImageExtensions.Resize(this.image, new Size(this.imageSize, this.imageSize), true);
                graphics.DrawImage(resized, imageBounds.Location);
                // A new resized copy is made on each call, so it is disposed here.
                resized.Dispose();
            }

            base.InputControl.Left = left;
            base.InputControl.Top = top;
            base.InputControl.Width = width - size - 2;
        }

        private void InputControl_TextChanged(object sender, System.EventArgs e)
        {
            this.Validate();
        }
    }
}
