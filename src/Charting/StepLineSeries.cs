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
        public void RiserColor(Color m) {riserColor = m;}
        public bool ShowRisers()
        {
            return showRisers;
        }
        public void ShowRisers(bool m)
        {
             showRisers= m;
        }
        public DashStyle RiserDashStyle()
        {
            return riserDashStyle;
        }
        public void RiserDashStyle(DashStyle m)
        {
             riserDashStyle= m;
        }
        public float[] RiserDashPattern()
        {
            return riserDashPattern;
        }
        public void RiserDashPattern(float[] m)
        {
             riserDashPattern= m;
        }
        public LineCap RiserCap()
        {
            return riserCap;
        }
        public void RiserCap(LineCap m)
        {
             riserCap= m;
        }
        public StepLineSeries() {
            riserColor = Color.Empty;
            showRisers = true;
            riserCap = LineCap.Round;
            points = new List<PointF>();
        }
        public StepLineSeries( List<PointF> m)
        {
            riserColor = Color.Empty;
            showRisers = true;
            riserCap = LineCap.Round;
            points = m;
        }
        public StepLineSeries(IEnumerable<float> m, IEnumerable<float> n):base(m,n)
        {
            riserColor = Color.Empty;
            showRisers = true;
            riserCap = LineCap.Round;
        }
        public StepLineSeries(IEnumerable<double> m, IEnumerable<double> n):base(m,n)
        {
            riserColor = Color.Empty;
            showRisers = true;
            riserCap = LineCap.Round;
        }
        public StepLineSeries(List<float> m):base(m)
        {
            riserColor = Color.Empty;
            showRisers = true;
            riserCap = LineCap.Round;
        }
        protected override void DrawItem(Graphics m, RenderContext n, HorizontalAxis p, VerticalAxis v)
        {
            // The line pen draws the levels. It gets its dash pattern only when one is set, so a
            // null pattern keeps the plain dash style.
            Pen x = new Pen(lineColor, lineWidth);
            x.DashStyle = lineDashStyle;
            if (lineDashPattern != null)
            {
                x.DashPattern = lineDashPattern;
            }
            x.StartCap = lineCapStyle;
            x.EndCap = lineCapStyle;
            // The riser pen draws the vertical joins; an empty RiserColor means the line colour.
            Pen astd = new Pen(RiserColor().IsEmpty ?lineColor:RiserColor(), lineWidth);
            astd.DashStyle = RiserDashStyle();
            if (RiserDashPattern() != null)
            {
                astd.DashPattern = RiserDashPattern();
            }
            astd.StartCap = RiserCap();
            astd.EndCap = RiserCap();
            List<PointF> xs = GetPoints(p.GetData());
            int by = 0;
            PointF ct= new PointF ();
            PointF dp = new PointF();
            // Tolerance is in pixels, after scaling. Points closer than this in x count as the
            // same column: nothing is drawn, and only ct moves to the newer y.
            float fh = 0.001f;
            foreach (PointF pt in xs)
            {
                float hi = pt.X;
                float jk = pt.Y;
                // Data to pixels: x grows right from the anchor, y is flipped so larger values go
                // up. With Anchor (10,200), Scale (2,3), the point (5,4) maps to (20,188).
                float lm = (hi) * n.Scale().X + n.Anchor().X;
                float on = (n.Anchor().Y - jk * n.Scale().Y);
                PointF desc = new PointF(lm, on);
                if (by > 0)
                {
                    
                    if (Math.Abs(lm - ct.X) > fh)
                    {
                        // dp sits at the current x on the previous level, so this is the vertical
                        // join up to ct. On the first move it has zero length, because dp equals
                        // ct. Hiding risers removes only these joins.
                        if (this.ShowRisers())
                            m.DrawLine(astd, dp, ct);
                        desc = new PointF(lm, ct.Y);
                         // Joins ct to the new x at ct's level.
                         m.DrawLine(x, ct, desc);
                        dp = (desc);
                        desc = new PointF(lm, on);
                        
                    }
                }
                else
                {
                    dp = (desc);
                }
                ct = new PointF(lm, on);
                by++;
            }
            // With two or more points, the last vertical join is still pending because the loop
            // draws each join one step late.
            if (by > 1 && this.ShowRisers())
            {
                m.DrawLine(astd, dp, ct);
            }
            
            x.Dispose();
            astd.Dispose ();
        }
    }
}
