using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using App.Backup;
using App.Panels;
using ChartData;
using System.Windows.Forms;

namespace Charting
{
    partial class StepLineSeries : PointSeries
    {
        Color riserColor;
        bool showRisers;
        DashStyle riserDashStyle;
        float[] riserDashPattern;
        LineCap riserCap;
        public Color RiserColor()
        {
            return riserColor;
        }
        public void RiserColor(Color value) {riserColor = value;}
        public bool ShowRisers()
        {
            return showRisers;
        }
        public void ShowRisers(bool value)
        {
            showRisers = value;
        }
        public DashStyle RiserDashStyle()
        {
            return riserDashStyle;
        }
        public void RiserDashStyle(DashStyle value)
        {
            riserDashStyle = value;
        }
        public float[] RiserDashPattern()
        {
            return riserDashPattern;
        }
        public void RiserDashPattern(float[] value)
        {
            riserDashPattern = value;
        }
        public LineCap RiserCap()
        {
            return riserCap;
        }
        public void RiserCap(LineCap value)
        {
            riserCap = value;
        }
        public StepLineSeries() {
            riserColor = Color.Empty;
            showRisers = true;
            riserCap = LineCap.Round;
            points = new List<PointF>();
        }
        public StepLineSeries(List<PointF> points)
        {
            riserColor = Color.Empty;
            showRisers = true;
            riserCap = LineCap.Round;
            this.points = points;
        }
        public StepLineSeries(IEnumerable<float> xValues, IEnumerable<float> yValues):base(xValues,yValues)
        {
            riserColor = Color.Empty;
            showRisers = true;
            riserCap = LineCap.Round;
        }
        public StepLineSeries(IEnumerable<double> xValues, IEnumerable<double> yValues):base(xValues,yValues)
        {
            riserColor = Color.Empty;
            showRisers = true;
            riserCap = LineCap.Round;
        }
        public StepLineSeries(List<float> values):base(values)
        {
            riserColor = Color.Empty;
            showRisers = true;
            riserCap = LineCap.Round;
        }
        protected override void DrawItem(Graphics g, RenderContext context, HorizontalAxis xAxis, VerticalAxis yAxis)
        {
            // The line pen draws the levels. It gets its dash pattern only when one is set, so a
            // null pattern keeps the plain dash style.
            Pen linePen = new Pen(lineColor, lineWidth);
            linePen.DashStyle = lineDashStyle;
            if (lineDashPattern != null)
            {
                linePen.DashPattern = lineDashPattern;
            }
            linePen.StartCap = lineCapStyle;
            linePen.EndCap = lineCapStyle;
            // The riser pen draws the vertical joins; an empty RiserColor means the line colour.
            Pen riserPen = new Pen(RiserColor().IsEmpty ?lineColor:RiserColor(), lineWidth);
            riserPen.DashStyle = RiserDashStyle();
            if (RiserDashPattern() != null)
            {
                riserPen.DashPattern = RiserDashPattern();
            }
            riserPen.StartCap = RiserCap();
            riserPen.EndCap = RiserCap();
            List<PointF> dataPoints = GetPoints(xAxis.GetData());
            int pointCount = 0;
            PointF lastPoint = new PointF();
            PointF riserStart = new PointF();
            // Tolerance is in pixels, after scaling. Points closer than this in x count as the
            // same column: nothing is drawn, and only lastPoint moves to the newer y.
            float tolerance = 0.001f;
            foreach (PointF pt in dataPoints)
            {
                float xValue = pt.X;
                float yValue = pt.Y;
                // Data to pixels: x grows right from the anchor, y is flipped so larger values go
                // up. With Anchor (10,200), Scale (2,3), the point (5,4) maps to (20,188).
                float px = xValue * context.Scale().X + context.Anchor().X;
                float py = context.Anchor().Y - yValue * context.Scale().Y;
                PointF pixel = new PointF(px, py);
                if (pointCount > 0)
                {
                    
                    if (Math.Abs(px - lastPoint.X) > tolerance)
                    {
                        // riserStart sits at the current x on the previous level, so this is the vertical
                        // join up to lastPoint. On the first move it has zero length, because riserStart
                        // equals lastPoint. Hiding risers removes only these joins.
                        if (this.ShowRisers())
                            g.DrawLine(riserPen, riserStart, lastPoint);
                        pixel = new PointF(px, lastPoint.Y);
                         // Joins lastPoint to the new x at lastPoint's level.
                         g.DrawLine(linePen, lastPoint, pixel);
                        riserStart = pixel;
                        pixel = new PointF(px, py);
                        
                    }
                }
                else
                {
                    riserStart = pixel;
                }
                lastPoint = new PointF(px, py);
                pointCount++;
            }
            // With two or more points, the last vertical join is still pending because the loop
            // draws each join one step late.
            if (pointCount > 1 && this.ShowRisers())
            {
                g.DrawLine(riserPen, riserStart, lastPoint);
            }
            
            linePen.Dispose();
            riserPen.Dispose ();
        }
    }
}
