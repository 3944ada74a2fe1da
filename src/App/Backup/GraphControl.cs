/*
 * A PictureBox-based plotting surface that paints a list of series items and their annotations
 * inside a plot rectangle. The plot is framed by a horizontal and a vertical axis, with a caption
 * above it and a column of four rounded buttons (zoom in, zoom out, copy, settings) at the right
 * edge. The viewport is shared state: mouse drags move its anchor, the zoom methods rescale the
 * axes' tick spacing and move the anchor, and every paint recomputes its bounds and scale from the
 * control size and the axes. Hit testing rebuilds each button's path from the same geometry used
 * for painting. CopyImage and RenderImage reuse the paint routine on a bitmap without buttons, and
 * ViewChanged subscribers are told of zoom steps.
 */
namespace App.Backup
{
    using App.Panels;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    internal class GraphControl : PictureBox
    {
        /// <summary>
        /// Items painted in list order inside the clipped plot area, also handed to the annotation
        /// renderer and scanned by GetDataMin and GetDataMax.
        /// </summary>
        private System.Collections.Generic.List<TextItem> series;
        /// <summary>
        /// Chooses which axes ZoomIn and ZoomOut affect; with None both methods return at once and
        /// zoomLevel is left unchanged.
        /// </summary>
        private Graph.GraphZoomMode zoomMode;
        /// <summary>
        /// Chooses which anchor coordinates a drag moves; with None a drag still sets isPanning but
        /// never moves the anchor or repaints.
        /// </summary>
        private Graph.GraphPanMode panMode;
        /// <summary>
        /// Path data parsed once in the constructor into copyIcon, the glyph filled on the copy
        /// button.
        /// </summary>
        private const string DownloadIconPathData = "M19 12v7H5v-7H3v7c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2v-7h-2zm-6 .67l2.59-2.58L17 11.5l-5 5-5-5 1.41-1.41L11 12.67V3h2v9.67z";
        /// <summary>
        /// Path data parsed once in the constructor into settingsIcon, the glyph filled on the
        /// fourth button.
        /// </summary>
        private const string SettingsIconPathData = "M 9.6660156 2 L 9.1757812 4.5234375 C 8.3516137 4.8342536 7.5947862 5.2699307 6.9316406 5.8144531 L 4.5078125 4.9785156 L 2.171875 9.0214844 L 4.1132812 10.708984 C 4.0386488 11.16721 4 11.591845 4 12 C 4 12.408768 4.0398071 12.832626 4.1132812 13.291016 L 4.1132812 13.292969 L 2.171875 14.980469 L 4.5078125 19.021484 L 6.9296875 18.1875 C 7.5928951 18.732319 8.3514346 19.165567 9.1757812 19.476562 L 9.6660156 22 L 14.333984 22 L 14.824219 19.476562 C 15.648925 19.165543 16.404903 18.73057 17.068359 18.185547 L 19.492188 19.021484 L 21.826172 14.980469 L 19.886719 13.291016 C 19.961351 12.83279 20 12.408155 20 12 C 20 11.592457 19.96113 11.168374 19.886719 10.710938 L 19.886719 10.708984 L 21.828125 9.0195312 L 19.492188 4.9785156 L 17.070312 5.8125 C 16.407106 5.2676813 15.648565 4.8344327 14.824219 4.5234375 L 14.333984 2 L 9.6660156 2 z M 11.314453 4 L 12.685547 4 L 13.074219 6 L 14.117188 6.3945312 C 14.745852 6.63147 15.310672 6.9567546 15.800781 7.359375 L 16.664062 8.0664062 L 18.585938 7.40625 L 19.271484 8.5917969 L 17.736328 9.9277344 L 17.912109 11.027344 L 17.912109 11.029297 C 17.973258 11.404235 18 11.718768 18 12 C 18 12.281232 17.973259 12.595718 17.912109 12.970703 L 17.734375 14.070312 L 19.269531 15.40625 L 18.583984 16.59375 L 16.664062 15.931641 L 15.798828 16.640625 C 15.308719 17.043245 14.745852 17.36853 14.117188 17.605469 L 14.115234 17.605469 L 13.072266 18 L 12.683594 20 L 11.314453 20 L 10.925781 18 L 9.8828125 17.605469 C 9.2541467 17.36853 8.6893282 17.043245 8.1992188 16.640625 L 7.3359375 15.933594 L 5.4140625 16.59375 L 4.7285156 15.408203 L 6.265625 14.070312 L 6.0878906 12.974609 L 6.0878906 12.972656 C 6.0276183 12.596088 6 12.280673 6 12 C 6 11.718768 6.026742 11.404282 6.0878906 11.029297 L 6.265625 9.9296875 L 4.7285156 8.59375 L 5.4140625 7.40625 L 7.3359375 8.0683594 L 8.1992188 7.359375 C 8.6893282 6.9567546 9.2541467 6.6314701 9.8828125 6.3945312 L 10.925781 6 L 11.314453 4 z M 12 8 C 9.8034768 8 8 9.8034768 8 12 C 8 14.196523 9.8034768 16 12 16 C 14.196523 16 16 14.196523 16 12 C 16 9.8034768 14.196523 8 12 8 z M 12 10 C 13.111477 10 14 10.888523 14 12 C 14 13.111477 13.111477 14 12 14 C 10.888523 14 10 13.111477 10 12 C 10 10.888523 10.888523 10 12 10 z";
        private const int DefaultLimit = 5000;
        /// <summary>
        /// Holds plot bounds, scale, anchor, fonts and text colour; painting, panning, zooming and
        /// resizing all read or write it, and both axes are built from it.
        /// </summary>
        private RenderContext viewport;
        private Font titleFont;
        private VerticalAxis yAxis;
        /// <summary>
        /// Transformed in place on every painted frame by GetCopyButtonPath so that it fits inside
        /// the copy button.
        /// </summary>
        private GraphicsPath copyIcon;
        private GraphicsPath settingsIcon;
        private HorizontalAxis xAxis;
        private string caption;
        /// <summary>
        /// Invoked by OpenSettings when the settings button is clicked; if it is left null, the
        /// click does nothing.
        /// </summary>
        public Action SettingsRequested;
        /// <summary>
        /// Set the first time the control becomes visible and never cleared, so the delayed repaint
        /// is scheduled only once.
        /// </summary>
        private bool refreshScheduled;
        /// <summary>
        /// Multicast delegate changed only through the compare-exchange loops in AddViewChanged and
        /// RemoveViewChanged.
        /// </summary>
        private EventHandler viewChanged;
        private BlockRenderer annotations;
        private int panStep;
        private int panLimit;
        private float scaleFactor;
        /// <summary>
        /// Net count of zoom steps; its parity picks the factor in ZoomIn and ZoomOut so that a
        /// zoom out reverses the preceding zoom in.
        /// </summary>
        private int zoomLevel;
        /// <summary>
        /// Size, gap and corner radius of the four stacked buttons; with the defaults 24, 8 and 4,
        /// their tops fall at y = 8, 40, 72 and 104, and their left edge at x = Width - 32.
        /// </summary>
        private int buttonWidth;
        private int buttonHeight;
        private int buttonMargin;
        private int buttonRadius;
        /// <summary>
        /// Last position seen by OnMouseMove, used to drop move events that report no change of
        /// position.
        /// </summary>
        private Point lastMouseLocation;
        private bool isPanning;
        /// <summary>
        /// Press position, used both as the origin of the pan offset and as the reference point for
        /// the click tolerance check in OnClick.
        /// </summary>
        private Point mouseDownLocation;
        /// <summary>
        /// Viewport anchor captured at the press, so each move sets the anchor to start plus total
        /// drag instead of adding per-event deltas.
        /// </summary>
        private PointF panStartAnchor;
        /// <summary>
        /// Hover flags, recomputed on mouse moves while not panning, pick the brighter pen and
        /// brush for a button and decide the tooltip text.
        /// </summary>
        private bool zoomInHovered;
        private bool zoomOutHovered;
        private bool copyHovered;
        private bool settingsHovered;
        /// <summary>
        /// Largest distance in pixels between press and click positions for which OnClick still
        /// raises the Click event.
        /// </summary>
        private int clickTolerance;
        /// <summary>
        /// When true, OnResize keeps the axes' data ranges across a change of plot size.
        /// </summary>
        private bool preserveAspect;
        private ToolTip toolTip;

        public System.Collections.Generic.List<TextItem> Series()
        {
            return this.series;
        }

        public HorizontalAxis XAxis()
        {
            return this.xAxis;
        }

        public VerticalAxis YAxis()
        {
            return this.yAxis;
        }

        public RenderContext Viewport()
        {
            return this.viewport;
        }

        public string Caption()
        {
            return this.caption;
        }

        public void Caption(string value)
        {
            this.caption = value;
        }

        public BlockRenderer Annotations()
        {
            return this.annotations;
        }

        public Font TitleFont()
        {
            return this.titleFont;
        }

        public void TitleFont(Font value)
        {
            this.titleFont = value;
        }

        public int PanStep()
        {
            return this.panStep;
        }

        public void PanStep(int value)
        {
            this.panStep = value;
        }

        public int PanLimit()
        {
            return this.panLimit;
        }

        public void PanLimit(int value)
        {
            this.panLimit = value;
        }

        public float ScaleFactor()
        {
            return this.scaleFactor;
        }

        public void ScaleFactor(float value)
        {
            this.scaleFactor = value;
        }

        public int ZoomLevel()
        {
            return this.zoomLevel;
        }

        public bool IsPanning()
        {
            return this.isPanning;
        }

        public bool PreserveAspect()
        {
            return this.preserveAspect;
        }

        public void PreserveAspect(bool value)
        {
            this.preserveAspect = value;
        }

        public Graph.GraphZoomMode ZoomMode()
        {
            return this.zoomMode;
        }

        public void ZoomMode(Graph.GraphZoomMode value)
        {
            this.zoomMode = value;
        }

        public Graph.GraphPanMode PanMode()
        {
            return this.panMode;
        }

        public void PanMode(Graph.GraphPanMode value)
        {
            this.panMode = value;
        }

        public GraphControl()
        {
            this.caption = Support.Strings.crv();
            this.annotations = new BlockRenderer();
            this.panStep = 10;
            // panLimit is set negative here and DefaultLimit is not used.
            this.panLimit = -10;
            this.scaleFactor = 0.5f;
            this.buttonWidth = 24;
            this.buttonHeight = 24;
            this.buttonMargin = 8;
            this.buttonRadius = 4;
            this.clickTolerance = 2;
            this.zoomMode = Graph.GraphZoomMode.All;
            this.panMode = Graph.GraphPanMode.All;
            // Double buffering with all painting done in WM_PAINT avoids flicker, and ResizeRedraw
            // repaints on every size change, which the layout needs because the plot rectangle,
            // caption and buttons all depend on the control size.
            base.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            this.series = new System.Collections.Generic.List<TextItem>();
            // These bounds are replaced by GetPlotBounds on the first resize or paint.
            this.viewport = new RenderContext(new RectangleF(0f, 0f, 10f, 10f), new PointF(10f, 200f), new PointF(1f, 1f));
            // Both axes are constructed from this viewport, which DrawGraph updates before they
            // render.
            this.xAxis = new HorizontalAxis(this.viewport);
            this.yAxis = new VerticalAxis(this.viewport);
            this.Cursor = Cursors.Hand;
            this.titleFont = new Font(Support.Strings.cxs(), 12f, FontStyle.Bold);
            // The parsed icons keep their parse-time coordinates until the first paint scales and
            // moves them into their buttons.
            this.copyIcon = ImageExtensions.ParsePathData(DownloadIconPathData);
            this.settingsIcon = ImageExtensions.ParsePathData(SettingsIconPathData);
            this.toolTip = new ToolTip();
            this.toolTip.InitialDelay = 700;
            this.toolTip.ReshowDelay = 300;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Becoming visible schedules one repaint about 300 ms later, in addition to the normal
            // paint.
            if (this.Visible)
            {
                if (!this.refreshScheduled)
                {
                    this.refreshScheduled = true;
                    this.RefreshAfterDelay();
                }
            }
        }

        /// <summary>
        /// The sleep runs on a thread-pool thread; awaiting it from the UI thread resumes on the
        /// WinForms synchronization context, so Invalidate runs on the UI thread.
        /// </summary>
        private async Task RefreshAfterDelay()
        {
            await Task.Run(() => Thread.Sleep(300));
            base.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics graphics = e.Graphics;
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            // The on-screen paint includes the buttons; the bitmap exports pass false.
            this.DrawGraph(graphics, true);
        }

        /// <summary>
        /// Plot rectangle left of the button column, below the caption and right of and above the
        /// axes; e.g. client 600×400, zero padding, Y axis size 50, X axis size 30 and title height
        /// 20 give x = 50, y = 24, width = 600 - 50 - 24 - 16 = 510 and height = 400 - 24 - 30 =
        /// 346.
        /// </summary>
        public RectangleF GetPlotBounds()
        {
            float axisWidth = this.YAxis().GetSize();
            float axisHeight = this.XAxis().GetSize();
            SizeF titleSize = ImageExtensions.MeasureStringSize(Support.Strings.cxv(), this.titleFont, 0, 0);
            float x = this.Padding.Left + axisWidth;
            float y = (this.Padding.Top + titleSize.Height) + 4f;
            // Reserves the button width plus two margins at the right; width and height never drop
            // below 2.
            float width = Math.Max(2f, ((this.ClientSize.Width - x) - this.Padding.Right) - this.buttonWidth - (2 * this.buttonMargin));
            float height = Math.Max(2f, ((this.ClientSize.Height - y) - axisHeight) - this.Padding.Bottom);
            return new RectangleF(x, y, width, height);
        }

        private void DrawGraph(Graphics g, bool drawButtons = true)
        {
            // Bounds are recomputed on every paint, so size changes take effect even when OnResize
            // skipped them.
            this.viewport.Bounds(this.GetPlotBounds());
            // Below 100 pixels in either dimension nothing at all is painted, including the
            // caption and buttons.
            if ((this.viewport.Bounds().Width >= 100f) && (this.viewport.Bounds().Height >= 100f))
            {
                HorizontalAxis horizontalAxis = this.XAxis();
                VerticalAxis verticalAxis = this.YAxis();
                // Scale is taken from the axes on each paint, so it follows the ValuePerTick
                // changes made by zooming.
                this.viewport.Scale(new PointF(this.XAxis().GetPixelsPerUnit(), this.YAxis().GetPixelsPerUnit()));
                this.viewport.TitleFont(this.Font);
                this.viewport.SubtitleFont(this.titleFont);
                this.viewport.TextColor(this.ForeColor);
                Pen pen = this.viewport.CreateLinePen();
                g.DrawRectangle(pen, this.viewport.Bounds().X, this.viewport.Bounds().Y, this.viewport.Bounds().Width, this.viewport.Bounds().Height);
                pen.Dispose();
                // Axes and their labels are drawn before the series, so series and annotations
                // appear on top.
                horizontalAxis.Render(g);
                verticalAxis.Render(g);
                horizontalAxis.RenderLabels(g);
                verticalAxis.RenderLabels(g);
                // Series and annotations are clipped to the plot rectangle; the saved state is
                // restored before the caption and buttons so they are not clipped.
                GraphicsState gstate = g.Save();
                g.IntersectClip(this.viewport.Bounds());
                foreach (TextItem item in this.Series())
                {
                    item.Paint(g, this.viewport, this.XAxis(), this.YAxis());
                }
                this.annotations.Draw(this.Series(), g, this.viewport);
                g.Restore(gstate);
                if (!string.IsNullOrEmpty(this.caption))
                {
                    SolidBrush textBrush = this.viewport.CreateTextBrush();
                    SizeF captionSize = ImageExtensions.MeasureStringSize(this.caption, this.titleFont, 0, 0);
                    // The caption is centred on the full control width, not on the plot rectangle;
                    // e.g. width 600 and caption width 120 put it at x = 240.
                    PointF point = new PointF((this.Width - captionSize.Width) / 2f, this.Padding.Top);
                    g.DrawString(this.caption, this.titleFont, textBrush, point);
                    textBrush.Dispose();
                }
                // These pens and brushes are created even when buttons are skipped, and are
                // disposed at the end in both cases.
                SolidBrush backBrush = new SolidBrush(this.BackColor);
                Pen hoverPen = new Pen(this.ForeColor, 2f);
                Pen normalPen = new Pen(ControlPaint.Dark(this.ForeColor, 0.1f), 2f);
                SolidBrush hoverBrush = new SolidBrush(this.ForeColor);
                SolidBrush normalBrush = new SolidBrush(ControlPaint.Dark(this.ForeColor, 0.1f));
                if (drawButtons)
                {
                    GraphicsPath zoomInPath = this.GetZoomInButtonPath();
                    g.FillPath(backBrush, zoomInPath);
                    g.DrawPath(this.zoomInHovered ? hoverPen : normalPen, zoomInPath);
                    GraphicsPath zoomOutPath = this.GetZoomOutButtonPath();
                    g.FillPath(backBrush, zoomOutPath);
                    g.DrawPath(this.zoomOutHovered ? hoverPen : normalPen, zoomOutPath);
                    // Passing true refits the icon to the button on every paint so it follows
                    // width changes; because the fit is computed from the icon's current bounds,
                    // repeating it at the same size maps it onto the same box.
                    GraphicsPath copyPath = this.GetCopyButtonPath(true);
                    g.FillPath(backBrush, copyPath);
                    g.DrawPath(this.copyHovered ? hoverPen : normalPen, copyPath);
                    g.FillPath(this.copyHovered ? hoverBrush : normalBrush, this.copyIcon);
                    GraphicsPath settingsPath = this.GetSettingsButtonPath(true);
                    g.FillPath(backBrush, settingsPath);
                    g.DrawPath(this.settingsHovered ? hoverPen : normalPen, settingsPath);
                    g.FillPath(this.settingsHovered ? hoverBrush : normalBrush, this.settingsIcon);
                    zoomInPath.Dispose();
                    zoomOutPath.Dispose();
                    copyPath.Dispose();
                    settingsPath.Dispose();
                }
                backBrush.Dispose();
                hoverPen.Dispose();
                normalPen.Dispose();
                hoverBrush.Dispose();
                normalBrush.Dispose();
            }
        }

        /// <summary>
        /// Top button: a rounded rectangle plus two lines forming a plus sign inset 5 px from each
        /// side; each CloseFigure starts a new figure so the lines are not joined to the outline.
        /// </summary>
        private GraphicsPath GetZoomInButtonPath()
        {
            int x = this.Width - this.buttonWidth - this.buttonMargin;
            int y = this.buttonMargin;
            GraphicsPath path = ImageExtensions.CreateRoundedRectanglePath(x, y, this.buttonWidth, this.buttonHeight, this.buttonRadius, this.buttonRadius);
            path.CloseFigure();
            int inset = 5;
            path.AddLine(x + (this.buttonWidth / 2), y + inset, x + (this.buttonWidth / 2), (y + this.buttonHeight) - inset);
            path.CloseFigure();
            path.AddLine(x + inset, y + (this.buttonHeight / 2), (x + this.buttonWidth) - inset, y + (this.buttonHeight / 2));
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Second button, one height and one margin below the first, with only the horizontal line,
        /// forming a minus sign.
        /// </summary>
        private GraphicsPath GetZoomOutButtonPath()
        {
            int x = this.Width - this.buttonWidth - this.buttonMargin;
            int y = (2 * this.buttonMargin) + this.buttonHeight;
            GraphicsPath path = ImageExtensions.CreateRoundedRectanglePath(x, y, this.buttonWidth, this.buttonHeight, this.buttonRadius, this.buttonRadius);
            path.CloseFigure();
            int inset = 5;
            path.AddLine(x + inset, y + (this.buttonHeight / 2), (x + this.buttonWidth) - inset, y + (this.buttonHeight / 2));
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Third button. With updateIcon, copyIcon is scaled, non-uniformly if needed, to the
        /// button size less 5 px per side and moved to the inset corner, e.g. a 14 px square at (x
        /// + 5, y + 5); hit tests pass false so they leave the icon alone.
        /// </summary>
        private GraphicsPath GetCopyButtonPath(bool updateIcon = true)
        {
            int x = this.Width - this.buttonWidth - this.buttonMargin;
            int y = 3 * this.buttonMargin + this.buttonHeight * 2;
            GraphicsPath path = ImageExtensions.CreateRoundedRectanglePath(x, y, this.buttonWidth, this.buttonHeight, this.buttonRadius, this.buttonRadius);
            path.CloseFigure();
            if (updateIcon)
            {
                int insetX;
                int insetY = insetX = 5;
                int iconWidth = this.buttonWidth - (insetX * 2);
                int iconHeight = this.buttonHeight - (insetY * 2);
                RectangleF bounds = this.copyIcon.GetBounds();
                Matrix matrix = new Matrix();
                float scaleX = iconWidth / bounds.Width;
                float scaleY = iconHeight / bounds.Height;
                matrix.Scale(scaleX, scaleY);
                // The translation is appended after the scale, so it moves the icon's already
                // scaled bounds origin onto the inset corner.
                matrix.Translate((x + insetX) - (bounds.X * scaleX), (y + insetY) - (bounds.Y * scaleY), MatrixOrder.Append);
                this.copyIcon.Transform(matrix);
            }
            return path;
        }

        /// <summary>
        /// Fourth and lowest button, with settingsIcon fitted the same way as the copy icon.
        /// </summary>
        private GraphicsPath GetSettingsButtonPath(bool updateIcon = true)
        {
            int x = this.Width - this.buttonWidth - this.buttonMargin;
            int y = (4 * this.buttonMargin) + (3 * this.buttonHeight);
            GraphicsPath path = ImageExtensions.CreateRoundedRectanglePath(x, y, this.buttonWidth, this.buttonHeight, this.buttonRadius, this.buttonRadius);
            path.CloseFigure();
            if (updateIcon)
            {
                int insetX;
                int insetY = insetX = 5;
                int iconWidth = this.buttonWidth - (insetX * 2);
                int iconHeight = this.buttonHeight - (insetY * 2);
                RectangleF bounds = this.settingsIcon.GetBounds();
                Matrix matrix = new Matrix();
                float scaleX = iconWidth / bounds.Width;
                float scaleY = iconHeight / bounds.Height;
                matrix.Scale(scaleX, scaleY);
                matrix.Translate((x + insetX) - (bounds.X * scaleX), (y + insetY) - (bounds.Y * scaleY), MatrixOrder.Append);
                this.settingsIcon.Transform(matrix);
            }
            return path;
        }

        /// <summary>
        /// Builds the same path used for painting and tests the point against the region it
        /// encloses; the path and region are disposed before returning.
        /// </summary>
        private bool IsOverZoomIn(Point location)
        {
            GraphicsPath path = this.GetZoomInButtonPath();
            Region region = new Region(path);
            path.Dispose();
            bool isOver = region.IsVisible(location);
            region.Dispose();
            return isOver;
        }

        private bool IsOverZoomOut(Point location)
        {
            GraphicsPath path = this.GetZoomOutButtonPath();
            Region region = new Region(path);
            path.Dispose();
            bool isOver = region.IsVisible(location);
            region.Dispose();
            return isOver;
        }

        private bool IsOverCopy(Point location)
        {
            // False keeps the hit test from transforming the shared icon path.
            GraphicsPath path = this.GetCopyButtonPath(false);
            Region region = new Region(path);
            path.Dispose();
            bool isOver = region.IsVisible(location);
            region.Dispose();
            return isOver;
        }

        private bool IsOverSettings(Point location)
        {
            GraphicsPath path = this.GetSettingsButtonPath(false);
            Region region = new Region(path);
            path.Dispose();
            bool isOver = region.IsVisible(location);
            region.Dispose();
            return isOver;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // A press on any button never starts a pan and leaves mouseDownLocation at its
            // previous value; OnClick then decides which button acts.
            if (this.IsOverZoomIn(e.Location) || this.IsOverZoomOut(e.Location) || this.IsOverCopy(e.Location) || this.IsOverSettings(e.Location))
            {
                return;
            }
            this.isPanning = true;
            this.mouseDownLocation = e.Location;
            this.panStartAnchor = this.viewport.Anchor();
            this.lastMouseLocation = e.Location;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Moves that report the same position as the last one are dropped entirely, including
            // the base MouseMove event.
            if (!this.lastMouseLocation.Equals(e.Location))
            {
                this.lastMouseLocation = e.Location;
                base.OnMouseMove(e);
                if (this.isPanning)
                {
                    Point location = e.Location;
                    PointF anchor = this.panStartAnchor;
                    if (!this.PanMode().Equals(Graph.GraphPanMode.None))
                    {
                        float x = anchor.X;
                        float y = anchor.Y;
                        if (this.PanMode().Equals(Graph.GraphPanMode.All) || this.PanMode().Equals(Graph.GraphPanMode.XAxis))
                        {
                            // The offset is the total displacement since the press, e.g. start
                            // anchor 100, press at x = 300 and pointer now at x = 340 give an
                            // anchor of 140.
                            x = anchor.X + (location.X - this.mouseDownLocation.X);
                        }
                        if (this.PanMode().Equals(Graph.GraphPanMode.All) || this.PanMode().Equals(Graph.GraphPanMode.YAxis))
                        {
                            y = anchor.Y + (location.Y - this.mouseDownLocation.Y);
                        }
                        // Panning repaints but does not raise ViewChanged.
                        this.viewport.Anchor(new PointF(x, y));
                        base.Invalidate();
                    }
                }
                else
                {
                    bool overZoomIn = this.IsOverZoomIn(e.Location);
                    bool overZoomOut = this.IsOverZoomOut(e.Location);
                    bool overCopy = this.IsOverCopy(e.Location);
                    bool overSettings = this.IsOverSettings(e.Location);
                    // Repaints only when some hover state changed; the tooltip is refreshed on
                    // every distinct move.
                    if (overZoomIn != this.zoomInHovered || overZoomOut != this.zoomOutHovered || overCopy != this.copyHovered || overSettings != this.settingsHovered)
                    {
                        this.zoomInHovered = overZoomIn;
                        this.zoomOutHovered = overZoomOut;
                        this.copyHovered = overCopy;
                        this.settingsHovered = overSettings;
                        base.Invalidate();
                    }
                    this.UpdateToolTip();
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Ending the pan here lets later moves update hover state and tooltips again.
            this.isPanning = false;
            this.lastMouseLocation = e.Location;
            base.OnMouseUp(e);
            base.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // During a drag the hover flags are kept; otherwise they are all cleared and the last
            // location reset to the origin, so the next move at any other point is processed.
            if (!this.isPanning)
            {
                this.zoomInHovered = false;
                this.zoomOutHovered = false;
                this.copyHovered = false;
                this.settingsHovered = false;
                this.lastMouseLocation = new Point();
                base.Invalidate();
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            // Seeds the last location with the entry point, so a move event reporting that same
            // point is dropped.
            this.lastMouseLocation = base.PointToClient(System.Windows.Forms.Cursor.Position);
            base.OnMouseEnter(e);
        }

        protected override void OnClick(EventArgs e)
        {
            // Uses the cursor position at click time; buttons are tested in the order zoom in,
            // zoom out, copy, settings, and the first hit runs its action instead of raising
            // Click.
            Point pt = base.PointToClient(System.Windows.Forms.Cursor.Position);
            if (!this.IsOverZoomIn(pt))
            {
                if (!this.IsOverZoomOut(pt))
                {
                    if (!this.IsOverCopy(pt))
                    {
                        if (!this.IsOverSettings(pt))
                        {
                            // Click is raised only when the pointer ended within clickTolerance
                            // pixels of the press; with a tolerance of 2, a move of (2, 2) gives
                            // 2.83 and suppresses it, so a drag is not taken as a click.
                            if (!(Math.Sqrt(Math.Pow(pt.X - this.mouseDownLocation.X, 2.0) + Math.Pow(pt.Y - this.mouseDownLocation.Y, 2.0)) > this.clickTolerance))
                            {
                                base.OnClick(e);
                            }
                            return;
                        }
                        this.OpenSettings();
                        return;
                    }
                    this.CopyImage();
                    return;
                }
                this.ZoomOut();
                return;
            }
            this.ZoomIn();
        }

        /// <summary>
        /// Alternately divides the tick value by 2.5 and by 2: from level 0 the first step uses 2.5
        /// and the second 2, so a tick of 10 becomes 4, then 2, then 0.8.
        /// </summary>
        public void ZoomIn()
        {
            if (!this.ZoomMode().Equals(Graph.GraphZoomMode.None))
            {
                this.zoomLevel++;
                float factor = ((this.zoomLevel % 2) == 0) ? 2f : 2.5f;
                if (this.ZoomMode().Equals(Graph.GraphZoomMode.All) || this.ZoomMode().Equals(Graph.GraphZoomMode.XAxis))
                {
                    this.XAxis().ValuePerTick /= factor;
                }
                if (this.ZoomMode().Equals(Graph.GraphZoomMode.All) || this.ZoomMode().Equals(Graph.GraphZoomMode.YAxis))
                {
                    this.YAxis().ValuePerTick /= factor;
                }
                float x = this.viewport.Anchor().X;
                float y = this.viewport.Anchor().Y;
                if (this.ZoomMode().Equals(Graph.GraphZoomMode.All) || this.ZoomMode().Equals(Graph.GraphZoomMode.XAxis))
                {
                    // Scales the anchor's distance from the client centre by the same factor, so
                    // the data under the centre stays put: width 400, anchor 100 and factor 2.5
                    // give 200 + (100 - 200) × 2.5 = -50. The centre uses integer division of
                    // ClientSize.
                    x = (this.ClientSize.Width / 2) + ((this.viewport.Anchor().X - (this.ClientSize.Width / 2)) * factor);
                }
                if (this.ZoomMode().Equals(Graph.GraphZoomMode.All) || this.ZoomMode().Equals(Graph.GraphZoomMode.YAxis))
                {
                    y = (this.ClientSize.Height / 2) + ((this.viewport.Anchor().Y - (this.ClientSize.Height / 2)) * factor);
                }
                this.viewport.Anchor(new PointF(x, y));
                base.Invalidate();
                this.OnViewChanged();
            }
        }

        /// <summary>
        /// Decrements first, then picks 2.5 for an even new level and 2 for an odd one, which is
        /// the factor ZoomIn used to reach the old level; e.g. going from level 1 back to 0
        /// multiplies the tick by 2.5 and divides the anchor offset by 2.5.
        /// </summary>
        public void ZoomOut()
        {
            if (!this.ZoomMode().Equals(Graph.GraphZoomMode.None))
            {
                this.zoomLevel--;
                float factor = ((this.zoomLevel % 2) == 0) ? 2.5f : 2f;
                if (this.ZoomMode().Equals(Graph.GraphZoomMode.All) || this.ZoomMode().Equals(Graph.GraphZoomMode.XAxis))
                {
                    this.XAxis().ValuePerTick *= factor;
                }
                if (this.ZoomMode().Equals(Graph.GraphZoomMode.All) || this.ZoomMode().Equals(Graph.GraphZoomMode.YAxis))
                {
                    this.YAxis().ValuePerTick *= factor;
                }
                float x = this.viewport.Anchor().X;
                float y = this.viewport.Anchor().Y;
                if (this.ZoomMode().Equals(Graph.GraphZoomMode.All) || this.ZoomMode().Equals(Graph.GraphZoomMode.XAxis))
                {
                    x = (this.ClientSize.Width / 2) + ((this.viewport.Anchor().X - (this.ClientSize.Width / 2)) / factor);
                }
                if (this.ZoomMode().Equals(Graph.GraphZoomMode.All) || this.ZoomMode().Equals(Graph.GraphZoomMode.YAxis))
                {
                    y = (this.ClientSize.Height / 2) + ((this.viewport.Anchor().Y - (this.ClientSize.Height / 2)) / factor);
                }
                this.viewport.Anchor(new PointF(x, y));
                base.Invalidate();
                this.OnViewChanged();
            }
        }

        /// <summary>
        /// Renders at client size without buttons onto a bitmap cleared to BackColor and hands it
        /// to ImageExtensions.SaveImage; the bitmap is disposed after that call returns.
        /// </summary>
        public void CopyImage()
        {
            Bitmap image = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
            Graphics graphics = Graphics.FromImage(image);
            graphics.Clear(this.BackColor);
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            this.DrawGraph(graphics, false);
            ImageExtensions.SaveImage(image, true);
            image.Dispose();
            graphics.Dispose();
        }

        public void OpenSettings()
        {
            if (this.SettingsRequested != null)
            {
                this.SettingsRequested();
            }
        }

        public Image RenderImage(int maxSize = 2000)
        {
            int width = this.ClientSize.Width;
            int height = this.ClientSize.Height;
            float scale = 1f;
            if (maxSize > 0)
            {
                // Fits the larger side to maxSize and can enlarge as well as shrink: 800×500 with
                // 2000 gives min(2.5, 4) = 2.5 and a 2000×1250 bitmap; with maxSize 0 or less, the
                // client size is kept.
                scale = Math.Min((float) maxSize / width, (float) maxSize / height);
                width = (int) (width * scale);
                height = (int) (height * scale);
            }
            Bitmap bitmap = new Bitmap(width, height);
            Graphics graphics = Graphics.FromImage(bitmap);
            // DrawGraph lays out in client coordinates, so this transform maps that layout onto
            // the resized bitmap.
            if (scale != 1f)
            {
                Matrix matrix = new Matrix();
                matrix.Scale(scale, scale);
                graphics.MultiplyTransform(matrix);
            }
            graphics.Clear(this.BackColor);
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            this.DrawGraph(graphics, false);
            graphics.Dispose();
            // The caller owns the returned bitmap and must dispose it.
            return bitmap;
        }

        /// <summary>
        /// Converts client pixels to data values through each axis independently.
        /// </summary>
        public PointF ScreenToData(PointF location)
        {
            float x = this.XAxis().PixelToValue(location.X);
            float y = this.YAxis().PixelToValue(location.Y);
            return new PointF(x, y);
        }

        public PointF GetCursorDataPoint()
        {
            Point pt = this.PointToClient(System.Windows.Forms.Cursor.Position);
            return this.ScreenToData(pt);
        }

        private void UpdateToolTip()
        {
            Point pt = this.PointToClient(System.Windows.Forms.Cursor.Position);
            string str = Support.Strings.crv();
            // Button tooltips take priority in the order zoom out, zoom in, copy, settings;
            // elsewhere the text shows the data coordinates under the cursor, formatted with the
            // strings returned by Support.Strings.
            if (this.zoomOutHovered)
            {
                pt = new Point(pt.X - 50, pt.Y - 20);
                str = Support.Strings.cxw();
            }
            else if (this.zoomInHovered)
            {
                pt = new Point(pt.X - 50, pt.Y - 20);
                str = Support.Strings.cxx();
            }
            else if (this.copyHovered)
            {
                pt = new Point(pt.X - 50, pt.Y - 20);
                str = Support.Strings.cxy();
            }
            else if (this.settingsHovered)
            {
                pt = new Point(pt.X - 50, pt.Y - 20);
                str = Support.Strings.cxz();
            }
            else
            {
                pt = new Point(pt.X + 8, pt.Y + 2);
                PointF dataPoint = this.GetCursorDataPoint();
                str = string.Format(Support.Strings.cya(), dataPoint.X.ToString(Support.Strings.cyb()), dataPoint.Y.ToString(Support.Strings.cyb()));
            }
            this.toolTip.SetToolTip(this, str);
        }

        protected override void OnResize(EventArgs e)
        {
            RectangleF newRect = this.GetPlotBounds();
            // A plot rectangle with a side of 4 px or less leaves the viewport unchanged until a
            // later paint recomputes it.
            if (Math.Min(newRect.Width, newRect.Height) > 4f)
            {
                if (this.PreserveAspect())
                {
                    // Data ranges are read before the bounds change and bound again afterwards, so
                    // the axes keep the same ranges at the new size; when the old bounds had no
                    // area the ranges are not bound again.
                    NumericRange xRange = this.XAxis().GetData();
                    NumericRange yRange = this.YAxis().GetData();
                    RectangleF oldRect = this.viewport.Bounds();
                    this.viewport.Bounds(newRect);
                    if ((oldRect.Width > 0f) && (oldRect.Height > 0f))
                    {
                        this.YAxis().BindData(yRange);
                        this.XAxis().BindData(xRange);
                    }
                }
                else
                {
                    this.viewport.Bounds(newRect);
                }
            }
            base.OnResize(e);
        }

        /// <summary>
        /// Smallest coordinates over every series' GetOffset result for the X axis range; with no
        /// series it returns (float.MaxValue, float.MaxValue).
        /// </summary>
        public PointF GetDataMin()
        {
            float x = float.MaxValue;
            float y = float.MaxValue;
            foreach (TextItem item in this.Series())
            {
                PointF point = item.GetOffset(this.XAxis().GetData());
                x = Math.Min(x, point.X);
                y = Math.Min(y, point.Y);
            }
            return new PointF(x, y);
        }

        /// <summary>
        /// Largest coordinates over every series' GetPosition result; with no series it returns
        /// (float.MinValue, float.MinValue).
        /// </summary>
        public PointF GetDataMax()
        {
            float x = float.MinValue;
            float y = float.MinValue;
            foreach (TextItem item in this.Series())
            {
                PointF point = item.GetPosition(this.XAxis().GetData());
                x = Math.Max(x, point.X);
                y = Math.Max(y, point.Y);
            }
            return new PointF(x, y);
        }

        /// <summary>
        /// Lock-free subscribe: combines the handler with the delegate that was read and publishes
        /// the result only if no other thread replaced the field meanwhile, otherwise it retries
        /// with the newer value.
        /// </summary>
        public void AddViewChanged(EventHandler handler)
        {
            EventHandler current = this.viewChanged;
            EventHandler previous;
            do
            {
                previous = current;
                EventHandler combined = (EventHandler) Delegate.Combine(previous, handler);
                current = Interlocked.CompareExchange<EventHandler>(ref this.viewChanged, combined, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        /// <summary>
        /// Same loop using Delegate.Remove; a handler that was never added leaves the list
        /// unchanged, and removing the last one leaves null.
        /// </summary>
        public void RemoveViewChanged(EventHandler handler)
        {
            EventHandler current = this.viewChanged;
            EventHandler previous;
            do
            {
                previous = current;
                EventHandler remaining = (EventHandler) Delegate.Remove(previous, handler);
                current = Interlocked.CompareExchange<EventHandler>(ref this.viewChanged, remaining, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        /// <summary>
        /// Copies the field to a local first, so a concurrent removal between the null check and
        /// the call cannot leave it null; within this class only ZoomIn and ZoomOut call it.
        /// </summary>
        protected virtual void OnViewChanged()
        {
            EventHandler handler = this.viewChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
