/*
 * Draws a custom rounded panel with a fill, an optional border, a centred caption in a top label
 * band and a white close cross near the band's right end, and lets that band drag the whole
 * containing form. Mouse presses record a start point and decide whether a drag begins. Moves then
 * either shift the form or track whether the pointer is over the close circle. A click raises the
 * registered close handlers only when the cursor is on a visible close button. The `hovered`,
 * `dragging` and `dragStart` fields carry that state between the mouse events and painting.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Support;

namespace App.Backup
{
    internal class RoundButton : System.Windows.Forms.Control
    {
        /// <summary>
        /// When true, painting stops after the background, so neither caption nor close cross is
        /// drawn, and clicks never count as close clicks.
        /// </summary>
        private bool textHidden;

        private bool closeHidden;

        /// <summary>
        /// True while the pointer is inside the close button bounds; each change triggers a repaint
        /// so the red highlight follows the pointer.
        /// </summary>
        private bool hovered;

        private bool dragging;

        private EventHandler closeClicked;

        private Color hoverColor = Color.Red;

        private int cornerRadius = 20;

        private int topInset = 20;

        private int labelHeight = 50;

        private Color fillColor = Color.LightGray;

        private bool dragEnabled = true;

        private int borderWidth = 2;

        /// <summary>
        /// Parsed as an HTML-style colour string.
        /// </summary>
        private Color borderColor = ColorTranslator.FromHtml(Strings.DefaultBorderColor());

        /// <summary>
        /// Client-coordinate point of the last mouse press; it stays fixed for the whole drag.
        /// </summary>
        private Point dragStart = new Point(0);

        public bool GetTextHidden()
        {
            return this.textHidden;
        }

        public void SetTextHidden(bool value)
        {
            this.textHidden = value;
        }

        public void SetCloseHidden(bool value)
        {
            this.closeHidden = value;
            base.Invalidate();
        }

        public int GetCornerRadius()
        {
            return this.cornerRadius;
        }

        public void SetCornerRadius(int value)
        {
            this.cornerRadius = value;
        }

        public int GetTopInset()
        {
            return this.topInset;
        }

        public void SetTopInset(int value)
        {
            this.topInset = value;
        }

        public int GetLabelHeight()
        {
            return this.labelHeight;
        }

        public void SetLabelHeight(int value)
        {
            this.labelHeight = value;
        }

        public Color GetFillColor()
        {
            return this.fillColor;
        }

        public void SetFillColor(Color value)
        {
            this.fillColor = value;
        }

        public bool GetDragEnabled()
        {
            return this.dragEnabled;
        }

        public void SetDragEnabled(bool value)
        {
            this.dragEnabled = value;
        }

        public int GetBorderWidth()
        {
            return this.borderWidth;
        }

        public void SetBorderWidth(int value)
        {
            this.borderWidth = value;
        }

        public Color GetBorderColor()
        {
            return this.borderColor;
        }

        public void SetBorderColor(Color value)
        {
            this.borderColor = value;
        }

        public RoundButton()
        {
            // The control paints everything itself in OnPaint, double-buffered to avoid flicker,
            // and repaints on every resize because the close button and drag area depend on the
            // control's size.
            base.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (this.dragging)
            {
                // The form, and this control with it, moves by the same delta, so the pointer ends
                // up back near dragStart in client coordinates and dragStart never needs updating;
                // e.g. press at (100,10), move to (105,12) shifts the form by (5,2).
                int dx = e.Location.X - this.dragStart.X;
                int dy = e.Location.Y - this.dragStart.Y;
                Form form = base.FindForm();
                form.Left += dx;
                form.Top += dy;
                return;
            }

            bool overClose = this.GetCloseButtonBounds().Contains(e.Location);
            // Repaints only when the hover state flips, not on every move.
            if (overClose != this.hovered)
            {
                this.hovered = overClose;
                base.Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // While dragging, the pointer can briefly leave the control before the form catches
            // up, so hover is left unchanged then.
            if (!this.dragging)
            {
                this.hovered = false;
                base.Invalidate();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            this.dragStart = e.Location;
            // A press outside the drag area, or with dragging disabled, leaves dragging false, so
            // later moves only update hover.
            this.dragging = this.IsInDragArea(e.Location);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            this.dragging = false;
            base.Invalidate();
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // EventArgs carries no location, so the current screen cursor position is converted to
            // client coordinates instead.
            Point pt = this.PointToClient(Cursor.Position);
            if (this.IsOnCloseButton(pt))
            {
                this.OnCloseClicked();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics graphics = e.Graphics;
            ApplyHighQuality(graphics);
            this.DrawBackground(graphics);
        }

        private void DrawBackground(Graphics graphics)
        {
            GraphicsPath graphicsPath = ImageExtensions.CreateRoundedRectanglePath(0f, 0f, base.ClientSize.Width, base.ClientSize.Height, this.cornerRadius, this.cornerRadius);
            SolidBrush solidBrush = new SolidBrush(this.GetFillColor());
            graphics.FillPath(solidBrush, graphicsPath);
            if (this.GetBorderWidth() > 0)
            {
                // The pen is centred on the path, so the path is inset by half the border width to
                // keep the stroke inside the client area; width 2 gives a path at (1,1) sized
                // Width-2 by Height-2.
                GraphicsPath borderPath = ImageExtensions.CreateRoundedRectanglePath(this.GetBorderWidth() / 2, this.GetBorderWidth() / 2, base.ClientSize.Width - this.GetBorderWidth(), base.ClientSize.Height - this.GetBorderWidth(), this.cornerRadius, this.cornerRadius);
                Pen pen = new Pen(this.GetBorderColor());
                pen.Width = this.GetBorderWidth();
                graphics.DrawPath(pen, borderPath);
                pen.Dispose();
                borderPath.Dispose();
            }

            solidBrush.Dispose();
            graphicsPath.Dispose();
            // Returning here also skips the close cross, which matches IsOnCloseButton rejecting
            // clicks when the text is hidden.
            if (this.textHidden)
            {
                return;
            }

            // The caption is centred in the top label band, not in the whole control.
            Rectangle bounds = new Rectangle(0, 0, base.ClientSize.Width, this.labelHeight);
            if (!string.IsNullOrEmpty(base.Text))
            {
                TextRenderer.DrawText(graphics, base.Text, base.Font, bounds, base.ForeColor, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
            }

            if (!this.closeHidden)
            {
                this.DrawCloseButton(graphics);
            }
        }

        private void DrawCloseButton(Graphics graphics)
        {
            int inset = 4;
            Rectangle bounds = this.GetCloseButtonBounds();
            // The cross area is inset 4 px on each side, so the default 30 px button gives a 22 px
            // cross.
            Rectangle cross = new Rectangle(bounds.X + inset, bounds.Y + inset, bounds.Width - 2 * inset, bounds.Height - 2 * inset);
            if (this.hovered)
            {
                SolidBrush brush = new SolidBrush(this.hoverColor);
                graphics.FillEllipse(brush, bounds);
                brush.Dispose();
            }

            Matrix matrix = new Matrix();
            // Rotating 45 degrees about the cross centre turns the horizontal and vertical lines
            // drawn below into an X.
            matrix.RotateAt(45f, new PointF(cross.X + cross.Width / 2, cross.Y + cross.Height / 2));
            graphics.Transform = matrix;
            Pen pen = new Pen(Color.White, 3f);
            PointF p = new PointF(cross.X, cross.Y + cross.Height / 2);
            PointF p2 = new PointF(cross.X + cross.Width / 2, cross.Y);
            PointF p3 = new PointF(cross.Right, cross.Y + cross.Height / 2);
            PointF p4 = new PointF(cross.X + cross.Width / 2, cross.Bottom);
            graphics.DrawLine(pen, p, p3);
            graphics.DrawLine(pen, p2, p4);
            // Resets the rotation so that any later drawing on this Graphics is not rotated.
            graphics.Transform = new Matrix();
            pen.Dispose();
            matrix.Dispose();
        }

        private Rectangle GetCloseButtonBounds()
        {
            // The side equals labelHeight minus topInset; with the defaults 50 and 20 this gives a
            // 30 px square at (Width-50, 10), centred vertically in the label band.
            int width = this.labelHeight - this.GetTopInset();
            return new Rectangle(base.Width - this.GetTopInset() - width, this.topInset / 2, width, width);
        }

        private bool IsOnCloseButton(Point point)
        {
            if (this.textHidden || this.closeHidden)
            {
                return false;
            }

            return this.GetCloseButtonBounds().Contains(point);
        }

        private bool IsInDragArea(Point point)
        {
            if (!this.dragEnabled)
            {
                return false;
            }

            // The left and right strips, each cornerRadius wide, are excluded from the band; with
            // the defaults the area spans x 20 to Width-20 and y 0 to 50.
            Rectangle rect = new Rectangle(this.cornerRadius, 0, base.ClientSize.Width - 2 * this.cornerRadius, this.labelHeight);
            return rect.Contains(point);
        }

        protected static void ApplyHighQuality(Graphics graphics)
        {
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
            graphics.CompositingQuality = CompositingQuality.HighQuality;
            graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
        }

        public void AddCloseClicked(EventHandler handler)
        {
            this.closeClicked += handler;
        }

        public void RemoveCloseClicked(EventHandler handler)
        {
            this.closeClicked -= handler;
        }

        protected virtual void OnCloseClicked()
        {
            // With no registered handlers, nothing is invoked.
            this.closeClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
