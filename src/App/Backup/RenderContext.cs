using System;
using System.Linq;
using System.Drawing;
using Support;

namespace App.Backup
{
    class RenderContext
    {
        private RectangleF bounds;
        private PointF anchor;
        private PointF scale;
        private Color textColor = Color.White;
        private Font titleFont = new Font(Strings.DefaultFontName(), 12f, FontStyle.Bold);
        private Font subtitleFont = new Font(Strings.DefaultFontName(), 12f, FontStyle.Bold);
        private Color lineColor = Color.Black;
        private int lineWidth = 2;
        private bool showBorder = true;

        public RectangleF Bounds()
        {
            return bounds;
        }

        public void Bounds(RectangleF value)
        {
            bounds = value;
        }

        public PointF Anchor()
        {
            return anchor;
        }

        public void Anchor(PointF value)
        {
            anchor = value;
        }

        public PointF Scale()
        {
            return scale;
        }

        public void Scale(PointF value)
        {
            scale = value;
        }

        public Color TextColor()
        {
            return textColor;
        }

        public void TextColor(Color value)
        {
            textColor = value;
        }

        public Font TitleFont()
        {
            return titleFont;
        }

        public void TitleFont(Font value)
        {
            titleFont = value;
        }

        public Font SubtitleFont()
        {
            return subtitleFont;
        }

        public void SubtitleFont(Font value)
        {
            subtitleFont = value;
        }

        public Color LineColor()
        {
            return lineColor;
        }

        public void LineColor(Color value)
        {
            lineColor = value;
        }

        public int LineWidth()
        {
            return lineWidth;
        }

        public void LineWidth(int value)
        {
            lineWidth = value;
        }

        public bool ShowBorder()
        {
            return showBorder;
        }

        public void ShowBorder(bool value)
        {
            showBorder = value;
        }

        public RenderContext(RectangleF bounds, PointF anchor, PointF scale)
        {
            this.bounds = bounds;
            this.anchor = anchor;
            this.scale = scale;
        }

        public bool ContainsPoint(PointF location)
        {
            return Bounds().Contains(location);
        }

        public bool ContainsScaledPoint(PointF location)
        {
            PointF point = new PointF(location.X * scale.X, location.Y * scale.Y);
            return Bounds().Contains(point);
        }

        public SolidBrush CreateTextBrush()
        {
            return new SolidBrush(TextColor());
        }

        public Pen CreateLinePen()
        {
            return new Pen(LineColor(), (float)LineWidth());
        }
    }
}
