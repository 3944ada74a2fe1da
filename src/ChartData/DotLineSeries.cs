/*
 * Draws a point series as vertical stems: each point gets a line from the baseline at the context
 * anchor's Y up to the point, with an optional ringed circle marker on top. The constructors only
 * forward data to PointSeries, and Render draws the same stem-and-marker shape as a legend sample
 * inside a given rectangle. Pens and brushes are created per call and disposed at its end.
 */
using App.Backup;
using App.Panels;
using System.Collections.Generic;
using System.Drawing;

namespace ChartData
{
    internal class DotLineSeries : PointSeries
    {
        public DotLineSeries()
        {
        }
        public DotLineSeries(List<PointF> points) : base(points)
        {
        }
        public DotLineSeries(IEnumerable<float> xValues, IEnumerable<float> yValues) : base(xValues, yValues)
        {
        }
        public DotLineSeries(IEnumerable<double> xValues, IEnumerable<double> yValues) : base(xValues, yValues)
        {
        }
        public DotLineSeries(IEnumerable<float> values) : base(values)
        {
        }
        public DotLineSeries(Dictionary<double, int> counts) : base(counts)
        {
        }

        /// <summary>
        /// The caller owns and must dispose the returned pen. DashPattern is applied after
        /// DashStyle because setting a pattern switches the pen to a custom dash style, which a
        /// later DashStyle assignment would replace.
        /// </summary>
        protected Pen CreatePen()
        {
            Pen pen = new Pen(lineColor, lineWidth);
            pen.DashStyle = lineDashStyle;
            if (lineDashPattern != null)
            {
                pen.DashPattern = lineDashPattern;
            }
            pen.StartCap = lineCapStyle;
            pen.EndCap = lineCapStyle;
            return pen;
        }

        protected override void DrawItem(Graphics g, RenderContext context, HorizontalAxis xAxis, VerticalAxis yAxis)
        {
            SolidBrush markerBrush = new SolidBrush(markerColor);
            SolidBrush borderBrush = new SolidBrush(markerBorderColor);
            Pen pen = CreatePen();
            List<PointF> points = GetPoints(xAxis.GetData());
            foreach (PointF point in points)
            {
                float xValue = point.X;
                float yValue = point.Y;
                // Data to pixels: x grows to the right from the anchor, and y is subtracted
                // because screen y grows downward. With scale (10,10) and anchor (50,200), the
                // point (2,3) maps to (70,170), and the stem runs from y 200 to y 170.
                float px = xValue * context.Scale().X + context.Anchor().X;
                float py = context.Anchor().Y - yValue * context.Scale().Y;
                float baseY = context.Anchor().Y;
                g.DrawLine(pen, px, baseY, px, py);
                if (showMarkers)
                {
                    // The border circle is markerSize + markerBorderWidth across and the fill
                    // circle is markerSize across, both centred on the point; size 6 with border 2
                    // leaves a ring 1 pixel wide.
                    RectangleF outer = new RectangleF(px - (markerSize + markerBorderWidth) / 2f, py - (markerSize + markerBorderWidth) / 2f, markerSize + markerBorderWidth, markerSize + markerBorderWidth);
                    g.FillEllipse(borderBrush, outer);
                    RectangleF inner = new RectangleF(px - markerSize / 2f, py - markerSize / 2f, markerSize, markerSize);
                    g.FillEllipse(markerBrush, inner);
                }
            }
            markerBrush.Dispose();
            borderBrush.Dispose();
            pen.Dispose();
        }

        public override void Render(Graphics g, RectangleF bounds)
        {
            SolidBrush markerBrush = new SolidBrush(markerColor);
            SolidBrush borderBrush = new SolidBrush(markerBorderColor);
            Pen pen = CreatePen();
            float centerX = bounds.X + bounds.Width / 2f;
            // The stem starts at the marker's centre height, so the marker at the top covers its
            // end.
            PointF top = new PointF(centerX, bounds.Top + markerSize / 2f);
            PointF bottom = new PointF(centerX, bounds.Bottom);
            g.DrawLine(pen, top, bottom);
            if (showMarkers)
            {
                RectangleF outer = new RectangleF(centerX - (markerSize + markerBorderWidth) / 2f, bounds.Top, markerSize + markerBorderWidth, markerSize + markerBorderWidth);
                g.FillEllipse(borderBrush, outer);
                RectangleF inner = new RectangleF(outer.Left + markerBorderWidth / 2f, outer.Top + markerBorderWidth / 2f, markerSize, markerSize);
                g.FillEllipse(markerBrush, inner);
            }
            markerBrush.Dispose();
            borderBrush.Dispose();
            pen.Dispose();
        }
    }
}
