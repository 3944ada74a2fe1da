using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace App.Backup
{
    /// <summary>
    /// Flat button drawn as a rounded fill, lighter while hovered and darker while pressed, with
    /// its image and text placed by ImageAlign and TextAlign.
    /// </summary>
    public class ActionButton : Button
    {
        private int cornerRadius = 4;
        private Color buttonColor = Color.LightGray;
        private int imagePadding;
        private int textPadding;
        private bool drawShadow = true;
        private bool hovered;
        private bool pressed;

        public ActionButton()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            BackColor = Color.Transparent;
        }

        public void SetCornerRadius(int radius)
        {
            cornerRadius = radius;
            Invalidate();
        }

        public void SetButtonColor(Color color)
        {
            buttonColor = color;
            Invalidate();
        }

        public void SetImagePadding(int padding)
        {
            imagePadding = padding;
            Invalidate();
        }

        public void SetTextPadding(int padding)
        {
            textPadding = padding;
            Invalidate();
        }

        public void SetDrawShadow(bool value)
        {
            drawShadow = value;
            Invalidate();
        }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            base.OnMouseEnter(e);
            hovered = true;
            Invalidate();
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            hovered = false;
            pressed = false;
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            pressed = true;
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            pressed = false;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(Parent != null ? Parent.BackColor : SystemColors.Control);
            g.SmoothingMode = SmoothingMode.HighQuality;
            // The shadow takes 2 px at the right and bottom, so the fill shrinks by as much.
            int shadow = drawShadow ? 2 : 0;
            float radius = System.Math.Min(cornerRadius, (Height - shadow) / 2f);
            if (drawShadow)
            {
                using (GraphicsPath shadowPath = ImageExtensions.CreateRoundedRectanglePath(shadow, shadow, Width - shadow - 1, Height - shadow - 1, radius, radius))
                using (SolidBrush shadowBrush = new SolidBrush(Color.FromArgb(60, Color.Black)))
                {
                    g.FillPath(shadowBrush, shadowPath);
                }
            }
            Color fill = !Enabled ? Color.FromArgb(120, buttonColor) : pressed ? ControlPaint.Dark(buttonColor, 0.05f) : hovered ? ControlPaint.Light(buttonColor, 0.3f) : buttonColor;
            using (GraphicsPath path = ImageExtensions.CreateRoundedRectanglePath(0, 0, Width - shadow - 1, Height - shadow - 1, radius, radius))
            using (SolidBrush brush = new SolidBrush(fill))
            {
                g.FillPath(brush, path);
            }
            Rectangle content = new Rectangle(0, 0, Width - shadow, Height - shadow);
            if (Image != null)
            {
                // As on a plain Button, the image follows ImageAlign and the text keeps the whole
                // face; without text the image is centred.
                int imageLeft = (content.Width - Image.Width) / 2;
                if (!string.IsNullOrEmpty(Text) && (ImageAlign == ContentAlignment.MiddleLeft || ImageAlign == ContentAlignment.TopLeft || ImageAlign == ContentAlignment.BottomLeft))
                {
                    imageLeft = imagePadding;
                }
                g.DrawImage(Image, imageLeft, (content.Height - Image.Height) / 2, Image.Width, Image.Height);
            }
            Rectangle textBounds = content;
            textBounds.Inflate(-textPadding, 0);
            if (!string.IsNullOrEmpty(Text))
            {
                TextRenderer.DrawText(g, Text, Font, textBounds, Enabled ? ForeColor : Color.Gray, TextFlags(TextAlign));
            }
        }

        private static TextFormatFlags TextFlags(ContentAlignment alignment)
        {
            TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;
            switch (alignment)
            {
                case ContentAlignment.TopLeft: case ContentAlignment.MiddleLeft: case ContentAlignment.BottomLeft:
                    flags |= TextFormatFlags.Left; break;
                case ContentAlignment.TopRight: case ContentAlignment.MiddleRight: case ContentAlignment.BottomRight:
                    flags |= TextFormatFlags.Right; break;
                default:
                    flags |= TextFormatFlags.HorizontalCenter; break;
            }
            switch (alignment)
            {
                case ContentAlignment.TopLeft: case ContentAlignment.TopCenter: case ContentAlignment.TopRight:
                    flags |= TextFormatFlags.Top; break;
                case ContentAlignment.BottomLeft: case ContentAlignment.BottomCenter: case ContentAlignment.BottomRight:
                    flags |= TextFormatFlags.Bottom; break;
                default:
                    flags |= TextFormatFlags.VerticalCenter; break;
            }
            return flags;
        }
    }
}
