using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace App.Backup
{
    /// <summary>
    /// Label drawn on a rounded fill; the corner radius is a share of the height, half by default,
    /// which gives fully rounded ends.
    /// </summary>
    public class CaptionLabel : Label
    {
        private Color fillColor = Color.LightGray;
        private float cornerRatio = 0.5f;

        public CaptionLabel()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            AutoSize = false;
        }

        public void SetFillColor(Color color)
        {
            fillColor = color;
            Invalidate();
        }

        /// <summary>
        /// Sets the corner radius as a share of the height, e.g. 0.1 of 60 px gives 6 px.
        /// </summary>
        public void SetCornerRatio(float ratio)
        {
            cornerRatio = ratio;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(Parent != null ? Parent.BackColor : SystemColors.Control);
            g.SmoothingMode = SmoothingMode.HighQuality;
            float radius = System.Math.Max(1f, Height * cornerRatio);
            using (GraphicsPath path = ImageExtensions.CreateRoundedRectanglePath(0, 0, Width - 1, Height - 1, radius, radius))
            using (SolidBrush brush = new SolidBrush(fillColor))
            {
                g.FillPath(brush, path);
            }
            TextFormatFlags flags = TextFormatFlags.WordBreak | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter;
            if (TextAlign == ContentAlignment.MiddleLeft || TextAlign == ContentAlignment.TopLeft || TextAlign == ContentAlignment.BottomLeft)
            {
                flags = TextFormatFlags.WordBreak | TextFormatFlags.VerticalCenter | TextFormatFlags.Left;
            }
            Rectangle bounds = new Rectangle(Padding.Left + (int)radius / 2, Padding.Top, Width - Padding.Horizontal - (int)radius, Height - Padding.Vertical);
            TextRenderer.DrawText(g, Text, Font, bounds, ForeColor, flags);
        }
    }
}
