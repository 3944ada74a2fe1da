/*
 * Draws a data series as markers joined by a polyline or a smoothed curve, and also draws its
 * legend symbol and reports its extent. A subclass supplies the data-space points through
 * GetPoints, and DrawItem, GetOffset and GetPosition each call it afresh with a NumericRange.
 * DrawItem maps each finite point to the screen using the RenderContext scale and anchor, flipping
 * Y, draws the markers that fit inside the context bounds, and then strokes the kept screen points
 * in their original order. Render applies the same styling and marker geometry, centered in a
 * legend rectangle. Brushes and pen are created per call from the style fields and disposed at the
 * end of each drawing method.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using App.Backup;

namespace App.Panels {
    /// <summary>
    /// 图表系列基类
    /// 包含了曲线绘制相关的通用属性和方法。
    /// </summary>
    internal abstract class LineSeriesRenderer : TextItem {
        #region 属性定义

        /// <summary>
        /// 数据点直径
        /// </summary>
        protected float markerSize = 4f;

        /// <summary>
        /// 数据点的线宽
        /// </summary>
        protected float markerBorderWidth = 2f;

        /// <summary>
        /// 数据点填充颜色
        /// </summary>
        protected Color markerColor = Color.Blue;

        /// <summary>
        /// 数据点线颜色
        /// </summary>
        protected Color markerBorderColor = Color.Green;

        /// <summary>
        /// 线段颜色
        /// </summary>
        protected Color lineColor = Color.Blue;

        /// <summary>
        /// 线段宽度
        /// </summary>
        protected float lineWidth = 2f;

        /// <summary>
        /// 画不画椭圆
        /// </summary>
        protected bool showMarkers = true;

        /// <summary>
        /// 画不画连接数据点的线段
        /// </summary>
        protected bool showLine = true;

        /// <summary>
        /// 是否画平滑曲线
        /// </summary>
        protected bool smoothLine = false;

        /// <summary>
        /// 线段式样
        /// </summary>
        protected DashStyle lineDashStyle = DashStyle.Solid;

        /// <summary>
        /// 线段的自定义虚线样式
        /// </summary>
        protected float[] lineDashPattern;

        ///<value>只起装饰作用，并不影响数据点的真实 Y 坐标值</value>
        protected LineCap lineCapStyle = LineCap.Round;

        /// <summary>
        /// 计算曲线上数据点的坐标并返回此集合
        /// </summary>
        /// <param name="vtCoordMapper">坐标数据范围</param>
        /// <returns>数据点坐标的集合</returns>
        protected abstract List<PointF> GetPoints(NumericRange vtCoordMapper);

        #endregion

        #region 公共方法

        /// <summary>
        /// 获取或设置数据点直径
        /// </summary>
        public float MarkerSize { get { return this.markerSize; } set { this.markerSize = value; } }

        /// <summary>
        /// 获取或设置数据点线宽
        /// </summary>
        public float MarkerBorderWidth { get { return this.markerBorderWidth; } set { this.markerBorderWidth = value; } }

        /// <summary>
        /// 获取或设置数据点填充颜色
        /// </summary>
        public Color MarkerColor { get { return this.markerColor; } set { this.markerColor = value; } }

        /// <summary>
        /// 获取或设置数据点线颜色
        /// </summary>
        public Color MarkerBorderColor { get { return this.markerBorderColor; } set { this.markerBorderColor = value; } }

        /// <summary>
        /// 获取或设置线段颜色
        /// </summary>
        public Color LineColor { get { return this.lineColor; } set { this.lineColor = value; } }

        /// <summary>
        /// 获取或设置线条宽度
        /// </summary>
        public float LineWidth { get { return this.lineWidth; } set { this.lineWidth = value; } }

        /// <summary>
        /// 指示要不要画数据点的椭圆
        /// </summary>
        public bool ShowMarkers { get { return this.showMarkers; } set { this.showMarkers = value; } }

        /// <summary>
        /// 指示要不要画连接数据点的直线
        /// </summary>
        public bool ShowLine { get { return this.showLine; } set { this.showLine = value; } }

        /// <summary>
        /// 与ShowLine 一起，决定要不要画数据点之间的 Curve
        /// </summary>
        public bool SmoothLine { get { return this.smoothLine; } set { this.smoothLine = value; } }

        /// <summary>
        /// 获取或设置线条式样
        /// </summary>
        public DashStyle LineDashStyle { get { return this.lineDashStyle; } set { this.lineDashStyle = value; } }

        /// <summary>
        /// 获取或设置线条的自定义虚线样式
        /// </summary>
        public float[] LineDashPattern { get { return this.lineDashPattern; } set { this.lineDashPattern = value; } }

        /// <summary>
        /// 获取或设置线端头式样
        /// </summary>
        public LineCap LineCapStyle { get { return this.lineCapStyle; } set { this.lineCapStyle = value; } }

        /// <summary>
        /// 绘制线段和标记点
        /// </summary>
        /// <param name="g">GDI+ 图形图像工具集</param>
        /// <param name="context">绘图区的坐标变换信息</param>
        /// <param name="xAxis">横轴</param>
        /// <param name="yAxis">纵轴</param>
        protected override void DrawItem(Graphics g,
                                                    RenderContext context,
                                                    HorizontalAxis xAxis, VerticalAxis yAxis) {
            // One brush fills the whole marker disc in the border color and the other paints the
            // inner disc over it, so the border is never stroked with a pen.
            SolidBrush sbMarkerFill = new SolidBrush(this.markerColor);
            SolidBrush sbMarkerStroke = new SolidBrush(this.markerBorderColor);
            Pen pnLineStroke = new Pen(this.lineColor, this.lineWidth);
            pnLineStroke.DashStyle = this.lineDashStyle;
            // A null pattern keeps the chosen DashStyle. Assigning DashPattern in GDI+ switches
            // the pen to a custom dash style, so a set pattern overrides lineDashStyle.
            if (this.lineDashPattern != null) {
                pnLineStroke.DashPattern = this.lineDashPattern;
            }
            pnLineStroke.StartCap = this.lineCapStyle;
            pnLineStroke.EndCap = this.lineCapStyle;

            // Points are computed for the horizontal axis's data range and are still in data
            // coordinates at this stage.
            List<PointF> points = this.GetPoints(xAxis.GetData());
            // The array is sized for every point, j counts the points actually kept, and the
            // Array.Resize after the loop trims the unused tail. For example, 5 points with one
            // NaN end up as a 4-element array.
            PointF[] screenPoints = new PointF[points.Count];
            int j = 0;
            foreach (PointF point in points) {
                float x = point.X, y = point.Y;
                // Non-finite data points are skipped, so the line joins the neighbors on either
                // side of the gap instead of failing.
                if (float.IsInfinity(x) || float.IsNaN(x) || float.IsInfinity(y) || float.IsNaN(y)) continue;
                // With x = 2, scale 10 and anchor X 50, the screen X is 70. On the next line, y =
                // 3 with scale 10 and anchor Y 200 gives 200 - 30 = 170.
                float fiScreenX = x * context.Scale().X + context.Anchor().X;
                float fiScreenY = context.Anchor().Y - y * context.Scale().Y;// 图像坐标与通常数值坐标的 Y 轴正方向相反
                // Finite data can still overflow to infinity once multiplied by the scale, so the
                // results are checked again.
                if (float.IsInfinity(fiScreenX) || float.IsNaN(fiScreenX) || float.IsInfinity(fiScreenY) || float.IsNaN(fiScreenY)) continue;
                // If anything inside throws, the exception is swallowed and this point is left out
                // of the line, because the assignment to screenPoints comes after the marker
                // drawing.
                try {
                    if (this.showMarkers) {
                        // The outer disc has diameter markerSize + markerBorderWidth and is
                        // centered on the point. With the defaults (4 and 2) it is 6 wide, and the
                        // 4-wide inner disc leaves a 1-pixel ring of border color on each side.
                        RectangleF rect = new RectangleF(fiScreenX - (this.markerSize + this.markerBorderWidth) / 2, fiScreenY - (this.markerSize + this.markerBorderWidth) / 2,
                            this.markerSize + this.markerBorderWidth, this.markerSize + this.markerBorderWidth);
                        // A marker is drawn only when its whole outer disc lies within the plot
                        // bounds. The point still joins the line whether or not its marker is
                        // drawn.
                        if (context.Bounds().Contains(rect)) {
                            g.FillEllipse(sbMarkerStroke, rect);
                            rect = new RectangleF(fiScreenX - this.markerSize / 2, fiScreenY - this.markerSize / 2, this.markerSize, this.markerSize);
                            g.FillEllipse(sbMarkerFill, rect);
                        }
                    }
                    screenPoints[j] = new PointF(fiScreenX, fiScreenY);
                    j++;
                } catch { }
            }
            Array.Resize(ref screenPoints, j);

            // A line needs at least two kept points.
            if (this.showLine && screenPoints.Length > 1) {
                if (this.smoothLine) {
                    // A smooth curve needs more than two points, so exactly two points with
                    // smoothLine set draw no line at all.
                    if (screenPoints.Length > 2)
                        g.DrawCurve(pnLineStroke, screenPoints);
                } else
                    g.DrawLines(pnLineStroke, screenPoints);
            }
            sbMarkerFill.Dispose();
            sbMarkerStroke.Dispose();
            pnLineStroke.Dispose();
        }

        /// <summary>
        /// 绘制图例符号
        /// </summary>
        /// <param name="g">GDI+ 图形图像工具集</param>
        /// <param name="plgBound">外边界</param>
        public override void Render(Graphics g, RectangleF plgBound) {
            // Legend symbol: the same brushes and pen settings as DrawItem, with no bounds check
            // and a single marker at the center of plgBound.
            SolidBrush sbMarkerFill = new SolidBrush(this.markerColor);
            SolidBrush sbMarkerStroke = new SolidBrush(this.markerBorderColor);
            Pen pnLineStroke = new Pen(this.lineColor, this.lineWidth);
            pnLineStroke.DashStyle = this.lineDashStyle;
            if (this.lineDashPattern != null) {
                pnLineStroke.DashPattern = this.lineDashPattern;
            }
            pnLineStroke.StartCap = this.lineCapStyle;
            pnLineStroke.EndCap = this.lineCapStyle;

            float cenX = plgBound.X + plgBound.Width / 2, cenY = plgBound.Y + plgBound.Height / 2;
            if (this.showMarkers) { // showmarker
                RectangleF rect = new RectangleF(cenX - (this.markerSize + this.markerBorderWidth) / 2, cenY - (this.markerSize + this.markerBorderWidth) / 2,
                    this.markerSize + this.markerBorderWidth, this.markerSize + this.markerBorderWidth);
                g.FillEllipse(sbMarkerStroke, rect);   // 椭圆边线用填充来做
                rect = new RectangleF(cenX - this.markerSize / 2, cenY - this.markerSize / 2, this.markerSize, this.markerSize);
                g.FillEllipse(sbMarkerFill, rect);
            }

            // The legend line spans the full width of plgBound at its vertical center. It is drawn
            // after the marker, so it paints over it.
            PointF pt1 = new PointF(plgBound.X, cenY), pt2 = new PointF(plgBound.Right, cenY);
            if (this.showLine) { // showline
                g.DrawLine(pnLineStroke, pt1, pt2);
            }

            sbMarkerFill.Dispose();
            sbMarkerStroke.Dispose();
            pnLineStroke.Dispose();
        }

        /// <summary>
        /// 计算自定义线条的最小 X、Y 坐标
        /// </summary>
        /// <param name="vtCoordMapper">坐标数据范围</param>
        /// <returns>线条的最小 X、Y 坐标</returns>
        public override PointF GetOffset(NumericRange vtCoordMapper) {
            // Uses the raw data points, including any NaN or infinite ones that DrawItem would
            // skip. An empty list returns (float.MaxValue, float.MaxValue).
            List<PointF> points = this.GetPoints(vtCoordMapper);
            float minX = float.MaxValue, minY = float.MaxValue;
            foreach (PointF point in points) {
                // In .NET, Math.Min returns NaN when either argument is NaN, so a single NaN
                // coordinate makes that component of the result NaN.
                minX = Math.Min(minX, point.X);
                minY = Math.Min(minY, point.Y);
            }
            return new PointF(minX, minY);
        }

        /// <summary>
        /// 计算自定义线条的最大 X、Y 坐标
        /// </summary>
        /// <param name="vtCoordMapper">坐标数据范围</param>
        /// <returns>线条的最大 X、Y 坐标</returns>
        public override PointF GetPosition(NumericRange vtCoordMapper) {
            // GetPoints runs again here, so computing both bounds builds the point list twice.
            List<PointF> points = this.GetPoints(vtCoordMapper);
            // float.MinValue is the most negative float, so with no points the result is
            // (MinValue, MinValue). A NaN coordinate carries through Math.Max the same way as in
            // GetOffset.
            float maxX = float.MinValue, maxY = float.MinValue;
            foreach (PointF point in points) {
                maxX = Math.Max(maxX, point.X);
                maxY = Math.Max(maxY, point.Y);
            }
            return new PointF(maxX, maxY);
        }

        #endregion
    }
}
