using System.Drawing;
using App.Panels;
using Support;

namespace App.Backup
{
    abstract partial class TextItem
    {
        private string text = Strings.Empty();

        public abstract PointF GetPosition(NumericRange range);

        public abstract PointF GetOffset(NumericRange range);

        public abstract void Render(Graphics graphics, RectangleF bounds);

        protected abstract void DrawItem(Graphics graphics, RenderContext context, HorizontalAxis xAxis, VerticalAxis yAxis);

        public string Text()
        {
            return text;
        }

        public void Text(string value)
        {
            text = value;
        }

        public void Paint(Graphics graphics, RenderContext context, HorizontalAxis xAxis, VerticalAxis yAxis)
        {
            DrawItem(graphics, context, xAxis, yAxis);
        }
    }
}
