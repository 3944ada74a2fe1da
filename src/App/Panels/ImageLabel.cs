/*
 * Draws a clickable label by hand on a bare WinForms Control: an optional icon and caption laid
 * over a filled, rounded background. Entering or leaving the control with the mouse sets IsActive,
 * switches the cursor and repaints at once, and a click toggles selection. Each paint measures the
 * content, fills the background path, draws the icon (tinted while locked) and the centred
 * caption, then resizes the host control to the measured width, so its size follows the content
 * rather than the layout.
 */
using App.Backup;
using Lib;
using NiceViews;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.Panels
{
    class ImageLabel : ThemedControl
    {
        /// <summary>
        /// Caption and image are set before the host control is built, because its starting height
        /// is read from ItemHeight at that point.
        /// </summary>
        public ImageLabel(string text = null, Image icon = null, int height = 26)
            : base()
        {
            this.Caption = text;
            SetImageSize(height);
            SetImage(icon);
            this.HostControl = new System.Windows.Forms.Control
            {
                Height = this.ItemHeight,
                Margin = new Padding(0),
                Padding = new Padding(0)
            };
            // Paint goes to paintControl_Paint, which draws, and Click to paintControl_Click,
            // which calls ToggleSelected.
            this.HostControl.Paint += paintControl_Paint;
            this.HostControl.MouseEnter += paintControl_MouseEnter;
            this.HostControl.MouseLeave += paintControl_MouseLeave;
            this.HostControl.Click += paintControl_Click;
            // Start in the normal colour pair.
            this.CurrentBackColor = NormalBackColor;
            this.CurrentForeColor = NormalForeColor;
        }

       
        private void paintControl_Paint(object sender, PaintEventArgs e)
        {
            paintControl_Paint(e.Graphics);
        }
        private void paintControl_Click(object sender, EventArgs e)
        {
            ToggleSelected();
        }

        private void paintControl_MouseLeave(object sender, EventArgs e)
        {
            this.IsActive = false;
            this.HostControl.Cursor = Cursors.Default;
            this.Refresh();
        }

        private void paintControl_MouseEnter(object sender, EventArgs e)
        {
            this.IsActive = true;
            this.HostControl.Cursor = Cursors.Hand;
            this.Refresh();

        }

        private void paintControl_Paint(Graphics g)
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            this.UpdateColors();
            // Layout: reqWidth is CornerRadius + icon width + caption width + CornerRadius. With
            // radius 4, a 16-pixel icon and text measuring 50, the control becomes 74 wide, the
            // icon sits at x 4 and the text box spans x 20 to 70.
            int x = CornerRadius;
            int y = 0;
            int h = ItemHeight;
            // calculate compute width
            int reqWidth = this.CornerRadius;
            if (this.Image != null)
            {
                reqWidth += this.Image.Width;
            }
            int contentWidth = 0;
            if (this.Caption != null && this.Caption.Length>0)
            {
                contentWidth = Convert.ToInt32(TextRenderer.MeasureText(this.Caption, this.Font).Width);
                reqWidth += contentWidth;
            }
            reqWidth += this.CornerRadius;

            System.Drawing.Drawing2D.GraphicsPath shape = ImageExtensions.CreateRoundedRectanglePath(0, 0, reqWidth - 1, ItemHeight - 1, this.BorderWidth, this.BorderWidth);
            Brush backBrush = CreateCurrentBackBrush();
            g.FillPath(backBrush, shape);
            if (this.Image != null)
            {
                // The vertical offset uses integer division, so a 16-pixel icon in a 26-pixel row
                // lands at y 5. A locked label draws the result of TintImage on every paint.
                g.DrawImage(this.GetLocked() ? ImageExtensions.TintImage(this.Image, this.CurrentForeColor) : this.Image, new PointF(x, (ItemHeight - this.Image.Height) / 2));
                x += this.Image.Width;
            }
            
            if (this.Caption != null && this.Caption.Length > 0)
            {
                System.Drawing.Rectangle rect = new Rectangle(x, y, contentWidth, h);
                System.Windows.Forms.TextRenderer.DrawText(g, this.Caption, this.Font, rect, this.CurrentForeColor, Color.Transparent, TextFormatFlags.HorizontalCenter | System.Windows.Forms.TextFormatFlags.VerticalCenter);
            }
            // Because the host size is set here, the width is only correct after the first paint.
            this.HostControl.Width = reqWidth;
            this.HostControl.Height = ItemHeight;
            backBrush.Dispose();
        }
        public override void Refresh()
        {
            // Return early when there is no host or it is disposed, since CreateGraphics on a
            // disposed control throws.
            if (this.HostControl == null || this.HostControl.IsDisposed)
            {
                return;
            }
            HostControl.Invalidate();
            // Draws at once through a new Graphics rather than waiting for the queued Paint event.
            // Only this Graphics is disposed here; the one from a Paint event belongs to the caller.
            Graphics g = HostControl.CreateGraphics();
            paintControl_Paint(g);
            g.Dispose();
        }
    }
}
