/*
 * Draws the horizontal value axis of a chart: dashed minor grid lines, major grid lines with edge
 * tick marks, a solid axis line, numeric tick labels and an axis title. The RenderContext anchor
 * holds the pixel position of value zero. BindData moves the anchor's X so the range minimum lands
 * on the left edge of the bounds, and GetData reads the minimum, maximum and step back from that
 * anchor, the major step length and valuePerTick. Each drawing loop walks outward from the anchor
 * in both directions at once and stops when both sides have left the bounds, or after 10000
 * iterations.
 */
using App.Backup;
using Support;

using System;
using System.Drawing;

namespace App.Panels
{
    /// <summary>
    /// Represents the horizontal value axis of a chart.
    /// </summary>
    class HorizontalAxis : ChartElement
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public HorizontalAxis(RenderContext chartSpace) : base(chartSpace)
        {
        }

        protected override void DrawBody(Graphics gr)
        {
            RenderContext cs = plot;
            PointF center = cs.Anchor();
            RectangleF chartRect = cs.Bounds();
            // The axis line runs across the full bounds at the anchor's Y, the height of value
            // zero on the vertical axis.
            PointF left = new PointF(chartRect.X, center.Y);
            PointF right = new PointF(chartRect.Right, center.Y);

            Pen pSolid = CreatePrimaryPen();
            Pen minLines = CreateDashedPen();
            Pen majLines = CreateSecondaryPen();

            Boolean run = true;
            Int32 counter = 0;

            // Minor lines need visibility and more than one tick per major step. Every
            // tickCount-th counter is skipped, so with tickCount 5 the dashed lines fall at
            // counters 1–4, 6–9 and so on.
            if ((isVisible) && (tickCount > 1))
            {
                Single minStep = GetTickSpacing();
                run = true;
                counter = 0;
                // The 10000 cap ends the loop if the spacing is zero or tiny, because run could
                // otherwise stay true forever.
                while ((run) && (counter < 10000))
                {
                    counter++;
                    if ((counter % tickCount) != 0)
                    {
                        Single xShift = counter * minStep;
                        PointF tr = new PointF(center.X + xShift, chartRect.Y);
                        PointF br = new PointF(center.X + xShift, chartRect.Bottom);
                        PointF tl = new PointF(center.X - xShift, chartRect.Y);
                        PointF bl = new PointF(center.X - xShift, chartRect.Bottom);

                        if (chartRect.Contains(tr))
                        {
                            gr.DrawLine(minLines, tr, br);
                        }

                        if (chartRect.Contains(tl))
                        {
                            gr.DrawLine(minLines, tl, bl);
                        }
                        // The loop continues while either side is still inside the bounds, so with
                        // the anchor left of the chart the right-hand lines keep it going alone;
                        // run changes only on counters that are not skipped.
                        run = ((tr.X <= chartRect.Right) || (tl.X >= chartRect.X));
                    }
                }
            }

            // Starting at -1 makes the first pass use counter 0, the line through the anchor
            // itself. It is drawn only with a border; without one, that position is left to the
            // solid central line VerticalAxis.DrawBody draws when enabled.
            counter = -1;
            run = true;
            while ((run) && (counter < 10000))
            {
                counter++;
                if ((counter != 0) || (cs.ShowBorder()))
                {
                    Single xShift = counter * length;
                    PointF tr = new PointF(center.X + xShift, chartRect.Y);
                    PointF br = new PointF(center.X + xShift, chartRect.Bottom);
                    PointF tl = new PointF(center.X - xShift, chartRect.Y);
                    PointF bl = new PointF(center.X - xShift, chartRect.Bottom);

                    // Full-height grid lines depend on IsEnabled, but the short marks of length
                    // Width at the top and bottom edges are drawn either way.
                    if (chartRect.Contains(tr))
                    {
                        //top
                        if (IsEnabled)
                        {
                            gr.DrawLine(majLines, tr, br);
                        }
                        gr.DrawLine(majLines, tr.X, tr.Y, tr.X, tr.Y + Width);
                        gr.DrawLine(majLines, tr.X, br.Y, tr.X, br.Y - Width);
                    }

                    // At counter 0 the left and right points coincide, so the left side is skipped
                    // and run is not updated, keeping the loop alive for counter 1.
                    if (counter != 0)
                    {
                        if (chartRect.Contains(tl))
                        {
                            if (IsEnabled)
                            {
                                gr.DrawLine(majLines, tl, bl);
                            }
                            gr.DrawLine(majLines, tl.X, tl.Y, tl.X, tl.Y + Width);
                            gr.DrawLine(majLines, tl.X, bl.Y, tl.X, bl.Y - Width);
                        }
                        run = ((tr.X <= chartRect.Right) || (tl.X >= chartRect.X));
                    }
                }
            }

            // Without a border, the solid axis line is drawn at the anchor's Y, and only when its
            // left end lies inside the bounds.
            if (!(cs.ShowBorder()))
            {
                if (IsEnabled)
                {
                    if (chartRect.Contains(left))
                    {
                        gr.DrawLine(pSolid, left, right); //central
                    }
                }
            }

            minLines.Dispose();
            majLines.Dispose();
            pSolid.Dispose();
        }

        protected override void DrawLabels(Graphics gr)
        {
            RenderContext cs = plot;
            PointF center = cs.Anchor();
            RectangleF chartRect = cs.Bounds();
            // RectangleF.Contains excludes the right and bottom edges, so the one-pixel margin
            // lets a tick lying exactly on an edge still get its label.
            RectangleF scaleRect = new RectangleF(chartRect.X - 1, chartRect.Y - 1, chartRect.Width + 2, chartRect.Height + 2);
            // Labels hang below the axis line at the anchor's Y, or below the bottom edge when a
            // border is shown.
            PointF topLabel = new PointF(chartRect.X, center.Y);
            if (cs.ShowBorder()) topLabel = new PointF(chartRect.X, chartRect.Bottom);
            SolidBrush sb = cs.CreateTextBrush();

            // lastLabel keeps the most recently drawn label position, which is used later to lift
            // the axis title above the labels.
            PointF lastLabel = topLabel;

            Boolean run = true;
            Int32 counter = 0;
            while ((run) && (counter < 10000))
            {
                counter++;
                Single xShift = counter * length;
                PointF tr = new PointF(center.X + xShift, chartRect.Y);
                PointF tl = new PointF(center.X - xShift, chartRect.Y);

                if (scaleRect.Contains(tr))
                {
                    // FormatValue receives the signed multiple of the major step: counter on the
                    // right and -counter on the left.
                    String s = FormatValue(counter);
                    var ms = ImageExtensions.MeasureStringSize(s, cs.TitleFont(), 0, 0);
                    PointF ptr = new PointF(tr.X - (ms.Width / 2), topLabel.Y + primaryPenWidth);
                    // Without a border, the label is clamped into the bounds so it stays visible
                    // when the zero line is scrolled out. For example, with the axis at Y 500, a
                    // bottom edge at 400 and a text height of 12, the label moves up to 388.
                    if (!(cs.ShowBorder()))
                    {
                        ptr = new PointF(ptr.X, Math.Min(ptr.Y, chartRect.Bottom - ms.Height));
                        ptr = new PointF(ptr.X, Math.Max(ptr.Y, chartRect.Y));
                    }
                    lastLabel = ptr;
                    gr.DrawString(s, cs.TitleFont(), sb, ptr);
                }

                if (scaleRect.Contains(tl))
                {
                    String s = FormatValue(-counter);
                    var ms = ImageExtensions.MeasureStringSize(s, cs.TitleFont(), 0, 0);
                    PointF ptl = new PointF(tl.X - (ms.Width / 2), topLabel.Y + primaryPenWidth);
                    if (!(cs.ShowBorder()))
                    {
                        ptl = new PointF(ptl.X, Math.Min(ptl.Y, chartRect.Bottom - ms.Height));
                        ptl = new PointF(ptl.X, Math.Max(ptl.Y, chartRect.Y));
                    }
                    lastLabel = ptl;
                    gr.DrawString(s, cs.TitleFont(), sb, ptl);
                }
                run = ((tr.X <= chartRect.Right) || (tl.X >= chartRect.X));
            }

            //главное пояснение
            String common = Strings.cxv();
            var cms = ImageExtensions.MeasureStringSize(common, cs.TitleFont(), 0, 0);
            // Without a border, the Strings.cxv caption sits just left of the anchor and below the
            // axis line, clamped vertically like the tick labels. With a border, it is centred on
            // the anchor below the bottom edge and drawn only when that column lies within the
            // bounds.
            PointF cap = new PointF(center.X - cms.Width - primaryPenWidth - 2, center.Y + primaryPenWidth);
            if (!(cs.ShowBorder()))
            {
                cap = new PointF(cap.X, Math.Min(cap.Y, chartRect.Bottom - cms.Height));
                cap = new PointF(cap.X, Math.Max(cap.Y, chartRect.Y));
                gr.DrawString(common, cs.TitleFont(), sb, cap);
            }
            else
            {
                cap = new PointF(center.X - (cms.Width / 2), topLabel.Y + primaryPenWidth);
                if (scaleRect.Contains(center.X, chartRect.Bottom - primaryPenWidth))
                {
                    gr.DrawString(common, cs.TitleFont(), sb, cap);
                }
            }

            // The axis title starts right-aligned, 16 pixels from the right edge and one text
            // height below the axis line.
            if (!String.IsNullOrEmpty(label))
            {
                var tms = ImageExtensions.MeasureStringSize(label, cs.SubtitleFont(), 0, 0);
                PointF pt = new PointF(chartRect.Right - tms.Width - 16, center.Y + tms.Height);
                if (cs.ShowBorder())
                {
                    // With a border, the title starts at the horizontal middle of the bounds,
                    // below the tick labels and the caption.
                    pt = new PointF(cs.Bounds().X + (cs.Bounds().Width / 2), topLabel.Y + cms.Height + 8);
                }
                else
                {
                    // If the title would run past the bottom, it moves above the higher of the
                    // axis line and the last tick label. If its top would rise above the chart, it
                    // is pushed down to one text height below the top.
                    if (pt.Y + tms.Height > chartRect.Bottom)
                    {
                        Single shift = Math.Min(topLabel.Y, lastLabel.Y) - tms.Height;
                        pt = new PointF(pt.X, shift);
                    }
                    else
                    {
                        if (pt.Y - tms.Height < chartRect.Y)
                        {
                            pt = new PointF(pt.X, chartRect.Y + tms.Height);
                        }
                    }

                }

                gr.DrawString(label, cs.SubtitleFont(), sb, pt);
            }

            sb.Dispose();
        }

        public override float PixelToValue(Single x)
        {
            // Measures the pixel X relative to the anchor. With the anchor at 100 and 50 pixels
            // per unit, X 200 gives 2.
            return ((x - plot.Anchor().X) / GetPixelsPerUnit());
        }

        public override void BindData(NumericRange settings)
        {
            label = settings.GetLabel();
            // Divides the bounds width by the exact step count to get the pixels per major step,
            // never less than one so the drawing loops advance. For example, 400 pixels over 4
            // steps gives 100.
            length = Math.Max(1, plot.Bounds().Width / settings.GetStepCountExact());
            valuePerTick = settings.GetStep();
            // Moves the anchor so the range minimum lands on the left edge: with minimum -2 and 50
            // pixels per unit, value zero sits 100 pixels right of Bounds.X. Only X changes,
            // because the anchor's Y is set by the vertical axis.
            Single shift = plot.Bounds().X - (GetPixelsPerUnit() * settings.GetMin());
            plot.Anchor(new PointF(shift, plot.Anchor().Y));
        }

        /// <summary>
        /// Builds the inverse of BindData, reading the visible range back from the current anchor
        /// and step size.
        /// </summary>
        public override NumericRange GetData()
        {
            // The constructor arguments only seed the object; the label, step, minimum and maximum
            // are all replaced below.
            NumericRange getSettings = new NumericRange(Strings.crv(), -2, 8, 1);
            getSettings.SetLabel(label);
            getSettings.SetStep((Single)Math.Round(valuePerTick, 5));
            // Solves BindData's anchor formula for the minimum, then adds the visible step count
            // times the step. A width of 400 with 100-pixel steps and step 2 spans 8 units.
            // Rounding the ends to 4 decimals and the step to 5 strips single-precision residue
            // from the pixel arithmetic.
            Single start = (plot.Bounds().X - plot.Anchor().X) / GetPixelsPerUnit();
            getSettings.SetMin((Single)Math.Round(start, 4, MidpointRounding.AwayFromZero));
            Single finish = ((plot.Bounds().Width / length) * valuePerTick) + start;
            getSettings.SetMax((Single)Math.Round(finish, 4, MidpointRounding.AwayFromZero));
            return getSettings;
        }

        public override float GetSize()
        {
            // Adds the title-font height of the Strings.cxv text, a 16-pixel gap, and its
            // subtitle-font height plus 2.
            String s = Strings.cxv();
            var ms = ImageExtensions.MeasureStringSize(s, plot.TitleFont(), 0, 0);
            var cap = ImageExtensions.MeasureStringSize(s, plot.SubtitleFont(), 0, 0);
            return ms.Height + 16 + (cap.Height + 2);
        }
    }
}
