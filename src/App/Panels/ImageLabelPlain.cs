/*
 * Uses the same drawing scheme as ImageLabel but draws no background shape: only the icon and
 * caption are drawn, starting CornerRadius in from the left, and the host control is resized to
 * fit after each paint. Hover feedback (IsActive, hand cursor, immediate redraw) runs only when
 * IsClickable() is true, while a click always reaches ToggleSelected. The label starts unlocked.
 */
using App.Backup;
using Lib;
using NiceViews;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.Panels
{
    internal class ImageLabelPlain : ThemedControl
    {
        public ImageLabelPlain(string text = null, Image icon = null, int height=26)
            : base()
        {
            this.Caption = text;
            SetImageSize(height);
            SetImage(icon);
            // Unlocked by default, so the icon is drawn untinted until SetLocked(true) is called.
            SetLocked(false);
            this.HostControl = new System.Windows.Forms.Control
            {
                Height = this.ItemHeight,
                Margin = new Padding(0),
                Padding = new Padding(0)
            };
            this.HostControl.Paint += paintControl_Paint;
            this.HostControl.MouseEnter += paintControl_MouseEnter;
            this.HostControl.MouseLeave += paintControl_MouseLeave;
            this.HostControl.Click += paintControl_Click;
            this.CurrentBackColor = NormalBackColor;
            this.CurrentForeColor = NormalForeColor;
        }

        private void paintControl_Paint(object sender, PaintEventArgs e)
        {            
            paintControl_Paint(e.Graphics);
        }
        /// <summary>
        /// No IsClickable check is made here, unlike in the hover handlers below.
        /// </summary>
        private void paintControl_Click(object sender, EventArgs e)
        {
            ToggleSelected();
        }

        private void paintControl_MouseLeave(object sender, EventArgs e)
        {
            // A label that is not clickable gets no hover state or hand cursor.
            if (!this.IsClickable())
            {
                return;
            }
            this.IsActive = false;
            this.HostControl.Cursor = Cursors.Default;
            this.Refresh();            
        }

        private void paintControl_MouseEnter(object sender, EventArgs e)
        {
            if (!this.IsClickable())
            {
                return;
            }
            this.IsActive = true;
            this.HostControl.Cursor = Cursors.Hand;
            this.Refresh();
            
        }

        /// <summary>
        /// Nothing is filled, so the host control's own background shows behind the icon and text.
        /// </summary>
        private void paintControl_Paint(Graphics g)
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            this.UpdateColors();          
            int x = CornerRadius;
            int y = 0;
            int h = ItemHeight;
            // calculate compute width
            int reqWidth = this.CornerRadius;
            if (this.Image != null )
            {
                reqWidth += this.Image.Width;
            }
            int contentWidth = 0;            
            if (this.Caption != null && this.Caption.Length > 0)
            {
                contentWidth = Convert.ToInt32(TextRenderer.MeasureText(this.Caption, this.Font).Width);
                reqWidth += contentWidth;
            }
            // Width is CornerRadius + icon + caption + CornerRadius even though no rounded shape
            // is drawn, so the same padding sits on both sides.
            reqWidth += this.CornerRadius;
           
            if (this.Image != null)
            {
                g.DrawImage(this.GetLocked() ? ImageExtensions.TintImage(this.Image, this.CurrentForeColor) : this.Image, new PointF(x, (ItemHeight - this.Image.Height) / 2));
                x += this.Image.Width;
            }
            
            if (this.Caption != null && this.Caption.Length>0)
            {
                System.Drawing.Rectangle rect = new Rectangle(x, y, contentWidth, h);                
                System.Windows.Forms.TextRenderer.DrawText(g, this.Caption, this.Font, rect, this.CurrentForeColor, Color.Transparent, TextFormatFlags.HorizontalCenter | System.Windows.Forms.TextFormatFlags.VerticalCenter);                
            }
            this.HostControl.Width = reqWidth;
            this.HostControl.Height = ItemHeight;
        }
        /// <summary>
        /// HostControl must exist and not be disposed when this runs, or Invalidate or
        /// CreateGraphics throws; the Graphics made here is disposed after drawing.
        /// </summary>
        public override void Refresh()
        {
            HostControl.Invalidate();
            Graphics g = HostControl.CreateGraphics();
            paintControl_Paint(g);
            g.Dispose();
        }
    }
}
