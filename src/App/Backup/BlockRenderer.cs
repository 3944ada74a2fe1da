using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace App.Backup
{
    class BlockRenderer
    {
        private ContentAlignment alignment = ContentAlignment.TopRight;
        private int itemWidth = 20;
        private int margin = 8;
        private Color backColor = Color.White;
        private Color borderColor = Color.Black;
        private int borderWidth = 1;
        private bool isVisible = false;
        private int textIndent = 4;

        public ContentAlignment Alignment()
        {
            return alignment;
        }

        public void Alignment(ContentAlignment value)
        {
            alignment = value;
        }

        public int ItemWidth()
        {
            return itemWidth;
        }

        public void ItemWidth(int value)
        {
            itemWidth = value;
        }

        public int Margin()
        {
            return margin;
        }

        public void Margin(int value)
        {
            margin = value;
        }

        public Color BackColor()
        {
            return backColor;
        }

        public void BackColor(Color value)
        {
            backColor = value;
        }

        public Color BorderColor()
        {
            return borderColor;
        }

        public void BorderColor(Color value)
        {
            borderColor = value;
        }

        public int BorderWidth()
        {
            return borderWidth;
        }

        public void BorderWidth(int value)
        {
            borderWidth = value;
        }

        public bool IsVisible()
        {
            return isVisible;
        }

        public void IsVisible(bool value)
        {
            isVisible = value;
        }

        protected int TextIndent()
        {
            return textIndent;
        }

        protected void TextIndent(int value)
        {
            textIndent = value;
        }

        public void Draw(List<TextItem> items, Graphics graphics, RenderContext context)
        {
            if (!IsVisible() || items.Count == 0)
            {
                return;
            }
            int count = 0;
            foreach (TextItem item in items)
            {
                if (!string.IsNullOrEmpty(item.Text()))
                {
                    count++;
                }
            }
            if (count == 0) return;
            RectangleF bounds = this.MeasureBounds(items, context);
            if (!BackColor().IsEmpty)
            {
                SolidBrush solidBrush = new SolidBrush(BackColor());
                graphics.FillRectangle(solidBrush, bounds);
                solidBrush.Dispose();
            }
            if (!BorderColor().IsEmpty)
            {
                Pen pen = new Pen(BorderColor());
                pen.Width = BorderWidth();
                graphics.DrawRectangle(pen, bounds.X + BorderWidth() / 2, bounds.Y + BorderWidth() / 2, bounds.Width - BorderWidth(), bounds.Height - BorderWidth());
                pen.Dispose();
            }
            float y = bounds.Y + Margin();
            float textX = bounds.X + Margin() + ItemWidth() + TextIndent();
            float markerX = bounds.X + Margin();
            SolidBrush textBrush = context.CreateTextBrush();
            foreach (TextItem item in items)
            {
                string text = item.Text();
                if (!string.IsNullOrEmpty(text))
                {
                    SizeF size = ImageExtensions.MeasureStringSize(text, context.TitleFont(), 0, 0);
                    PointF location = new PointF(textX, y);
                    graphics.DrawString(text, context.TitleFont(), textBrush, location);
                    RectangleF markerRect = new RectangleF(markerX, y, ItemWidth(), size.Height);
                    item.Render(graphics, markerRect);
                    y += size.Height + Margin();
                }
            }
            textBrush.Dispose();
        }

        public RectangleF MeasureBounds(List<TextItem> items, RenderContext context)
        {
            float width = 0f;
            float height = Margin();
            foreach (TextItem item in items)
            {
                string text = item.Text();
                if (!string.IsNullOrEmpty(text))
                {
                    SizeF size = ImageExtensions.MeasureStringSize(text, context.TitleFont(), 0, 0);
                    width = Math.Max(width, size.Width + TextIndent());
                    height += size.Height + Margin();
                }
            }
            width = Margin() + ItemWidth() + width + 2f * Margin();
            RectangleF r = BlockRenderer.AlignInArea(width, height, context.Bounds().Width - Margin() * 2, context.Bounds().Height - Margin() * 2, this.Alignment());
            float outX = r.X;
            float outY = r.Y;
            outX += Margin() + context.Bounds().X;
            outY += Margin() + context.Bounds().Y;
            return new RectangleF(outX, outY, width, height);
        }

        public static RectangleF AlignInArea(float width, float height, float areaWidth, float areaHeight, ContentAlignment alignment)
        {
            areaWidth = ((areaWidth <= 0f) ? width : areaWidth);
            areaHeight = ((areaHeight <= 0f) ? height : areaHeight);
            float spareWidth = areaWidth - width;
            float spareHeight = areaHeight - height;
            float outX = 0f;
            float outY = 0f;
            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                    outX = 0f;
                    outY = 0f;
                    break;

                case ContentAlignment.TopCenter:
                    outX = spareWidth / 2f;
                    break;

                case ContentAlignment.TopRight:
                    outX = spareWidth;
                    break;

                case ContentAlignment.MiddleLeft:
                    outY = spareHeight / 2f;
                    break;

                case ContentAlignment.MiddleCenter:
                    outX = spareWidth / 2f;
                    outY = spareHeight / 2f;
                    break;

                case ContentAlignment.MiddleRight:
                    outX = spareWidth;
                    outY = spareHeight / 2f;
                    break;

                case ContentAlignment.BottomLeft:
                    outY = spareHeight;
                    break;

                case ContentAlignment.BottomCenter:
                    outX = spareWidth / 2f;
                    outY = spareHeight;
                    break;

                case ContentAlignment.BottomRight:
                    outX = spareWidth;
                    outY = spareHeight;
                    break;
            }
            return new RectangleF(outX, outY, width, height);
        }
    }
}
