/*
 * Draws the vertical value axis of a chart: horizontal dashed minor lines, major grid lines with
 * tick marks at the left and right edges, a solid vertical line through the anchor, numeric labels
 * and a rotated axis title. It mirrors HorizontalAxis along Y. Because screen Y grows downward,
 * positive values lie above the anchor, at the anchor's Y minus the shift. BindData sets the
 * anchor's Y so the range minimum lands on the bottom edge, and GetData and PixelToValue invert
 * that mapping. Each loop walks up and down from the anchor together until both sides leave the
 * bounds, capped at 10000 iterations.
 */
using App.Backup;
using Support;

using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace App.Panels
{

    /// <summary>
    /// Represents the vertical value axis of a chart.
    /// </summary>
    class VerticalAxis : ChartElement
    {
        /// <summary>
        /// Create a new instance.
        /// </summary>
        public VerticalAxis(RenderContext chartSpace) : base(chartSpace)
        {
        }

        protected override void DrawBody(Graphics gr)
        {
            RenderContext cs = plot;
            PointF center = cs.Anchor();
            RectangleF chartRect = cs.Bounds();
            // The axis line runs from the top to the bottom of the bounds at the anchor's X, where
            // the horizontal axis has value zero.
            PointF top = new PointF(center.X, chartRect.Y);
            PointF bottom = new PointF(center.X, chartRect.Bottom);
            Pen pSolid = CreatePrimaryPen();
            Pen minLines = CreateDashedPen();
            Pen majLines = CreateSecondaryPen();

            Boolean run = true;
            Int32 counter = 0;

            // Minor lines skip every tickCount-th counter, so with tickCount 4 the dashed lines
            // fall at counters 1–3, 5–7 and so on.
            if ((isVisible) && (tickCount > 1))
            {
                Single minStep = GetTickSpacing();
                run = true;
                counter = 0;
                // The 10000 cap ends the loop if the spacing is zero or tiny, because run could
                // otherwise stay true.
                while ((run) && (counter < 10000))
                {
                    counter++;
                    if ((counter % tickCount) != 0)
                    {
                        Single yShift = counter * minStep;
                        PointF lt = new PointF(chartRect.X, center.Y - yShift);
                        PointF rt = new PointF(chartRect.Right, center.Y - yShift);
                        PointF lb = new PointF(chartRect.X, center.Y + yShift);
                        PointF rb = new PointF(chartRect.Right, center.Y + yShift);

                        if (chartRect.Contains(lt))
                        {
                            gr.DrawLine(minLines, lt, rt);
                        }

                        if (chartRect.Contains(lb))
                        {
                            gr.DrawLine(minLines, lb, rb);
                        }
                        // The loop continues while the upper line is still below the top or the
                        // lower one is still above the bottom; run changes only on counters that
                        // are not skipped.
                        run = ((lt.Y >= chartRect.Y) || (lb.Y <= chartRect.Bottom));
                    }
                }
            }

            // Starting at -1 makes the first pass use counter 0, the line through the anchor. That
            // line is drawn only with a border; otherwise the horizontal axis's solid line can
            // occupy that height.
            counter = -1;
            run = true;
            while ((run) && (counter < 10000))
            {
                counter++;
                if ((counter != 0) || (cs.ShowBorder()))
                {
                    // A vertical offset of one major step length per counter.
                    Single yShift = counter * length;
                    PointF lt = new PointF(chartRect.X, center.Y - yShift);
                    PointF rt = new PointF(chartRect.Right, center.Y - yShift);
                    PointF lb = new PointF(chartRect.X, center.Y + yShift);
                    PointF rb = new PointF(chartRect.Right, center.Y + yShift);

                    // Grid lines need IsEnabled, but the short marks of length Width at the left
                    // and right edges are drawn regardless.
                    if (chartRect.Contains(lt))
                    {
                        //left
                        if (IsEnabled)
                        {
                            gr.DrawLine(majLines, lt, rt);
                        }
                        gr.DrawLine(majLines, lt.X, lt.Y, lt.X + Width, lt.Y);
                        gr.DrawLine(majLines, rt.X, rt.Y, rt.X - Width, rt.Y);
                    }

                    // At counter 0 the upper and lower points coincide, so the lower one is
                    // skipped and run is left true.
                    if (counter != 0)
                    {
                        if (chartRect.Contains(lb))
                        {
                            if (IsEnabled)
                            {
                                gr.DrawLine(majLines, lb, rb);
                            }
                            gr.DrawLine(majLines, lb.X, lb.Y, lb.X + Width, lb.Y);
                            gr.DrawLine(majLines, rb.X, rb.Y, rb.X - Width, rb.Y);
                        }
                        run = ((lt.Y >= chartRect.Y) || (lb.Y <= chartRect.Bottom));
                    }
                }
            }

            // Without a border, the solid central line is drawn at the anchor's X, and only when
            // its top point lies inside the bounds.
            if (!(cs.ShowBorder()))
            {
                if (IsEnabled)
                {
                    if (chartRect.Contains(top))
                    {
                        gr.DrawLine(pSolid, top, bottom); //central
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
            // still labels a tick lying exactly on an edge.
            RectangleF scaleRect = new RectangleF(chartRect.X - 1, chartRect.Y - 1, chartRect.Width + 2, chartRect.Height + 2);
            // Labels sit left of the anchor's X, or left of the bounds when a border is shown.
            PointF leftLabel = new PointF(center.X, chartRect.Y);
            if (cs.ShowBorder()) leftLabel = new PointF(chartRect.Left, chartRect.Y);
            // maxwidthlabel ends up holding the last drawn label's position and the widest label
            // width seen, which keeps the axis title clear of the labels.
            RectangleF maxwidthlabel = new RectangleF(leftLabel, new SizeF(0, 0));
            SolidBrush sb = cs.CreateTextBrush();

            Boolean run = true;
            Int32 counter = 0;
            while ((run) && (counter < 10000))
            {
                counter++;
                Single yShift = counter * length;
                PointF rl = new PointF(chartRect.X, center.Y - yShift);
                PointF ll = new PointF(chartRect.X, center.Y + yShift);

                if (scaleRect.Contains(rl))
                {
                    String s = FormatValue(counter);
                    var ms = ImageExtensions.MeasureStringSize(s, cs.TitleFont(), 2, 0);
                    // Each label is right-aligned primaryPenWidth + 2 pixels left of that X and
                    // centred vertically on its line.
                    PointF lrl = new PointF(leftLabel.X - ms.Width - primaryPenWidth - 2, rl.Y - ms.Height / 2);
                    // Without a border, X is clamped so the label stays inside the bounds. With
                    // the bounds starting at 0, an anchor at X 10, a 40-pixel label and a pen
                    // width of 1, X would be -33 and becomes 0.
                    if (!(cs.ShowBorder()))
                    {
                        lrl = new PointF(Math.Min(lrl.X, chartRect.Right - ms.Width - primaryPenWidth), lrl.Y);
                        lrl = new PointF(Math.Max(lrl.X, chartRect.X), lrl.Y);
                    }
                    maxwidthlabel = new RectangleF(lrl, new SizeF(Math.Max(ms.Width, maxwidthlabel.Width), ms.Height));
                    gr.DrawString(s, cs.TitleFont(), sb, lrl);
                }

                if (scaleRect.Contains(ll))
                {
                    String s = FormatValue(-counter);
                    var ms = ImageExtensions.MeasureStringSize(s, cs.TitleFont(), 2, 0);
                    PointF lll = new PointF(leftLabel.X - ms.Width - primaryPenWidth - 2, ll.Y - ms.Height / 2);
                    if (!(cs.ShowBorder()))
                    {
                        lll = new PointF(Math.Min(lll.X, chartRect.Right - ms.Width - primaryPenWidth), lll.Y);
                        lll = new PointF(Math.Max(lll.X, chartRect.X), lll.Y);
                    }
                    maxwidthlabel = new RectangleF(lll, new SizeF(Math.Max(ms.Width, maxwidthlabel.Width), ms.Height));
                    gr.DrawString(s, cs.TitleFont(), sb, lll);
                }
                run = ((rl.Y >= chartRect.Y) || (ll.Y <= chartRect.Bottom));
            }

            //главное пояснение
            String common = Strings.cxv();
            var cms = ImageExtensions.MeasureStringSize(common, cs.TitleFont(), 0, 0);
            // The Strings.cxv caption is drawn only with a border, left of the bounds and centred
            // on value zero, and only when that height lies inside the bounds.
            if (cs.ShowBorder())
            {
                PointF cap = new PointF(cs.Bounds().X - primaryPenWidth - cms.Width - 2, center.Y - (cms.Height / 2));
                if (chartRect.Contains(new PointF(leftLabel.X, cap.Y)))
                {
                    gr.DrawString(common, cs.TitleFont(), sb, cap);
                }
            }

            // GetSize is reused below to set the title's X when a border is shown.
            Single valueCaption = GetSize(); //подпись значений

            if (!String.IsNullOrEmpty(label))
            {
                var tms = ImageExtensions.MeasureStringSize(label, cs.SubtitleFont(), 0, 0);
                // pt is the centre of the title after rotation, so its horizontal extent is the
                // text height and its vertical extent is the text width. By default it sits left
                // of the widest label, with its upper end 16 pixels below the top.
                PointF pt = new PointF(center.X - (maxwidthlabel.Width) - (tms.Height * 0.5f), chartRect.Y + tms.Width / 2 + 16);
                if (cs.ShowBorder())
                {
                    // With a border, the title is centred vertically and set GetSize pixels left
                    // of the bounds, then moved right by half the text height plus 8.
                    pt = new PointF(cs.Bounds().X - valueCaption + (tms.Height / 2) + 8, cs.Bounds().Y + (cs.Bounds().Height / 2));
                }
                else
                {
                    // Without a border, a title crossing the left edge moves right of the anchor
                    // and labels, and one crossing the right edge is pulled in to 1.5 text heights
                    // from it.
                    if (pt.X - (tms.Height / 2) < chartRect.X)
                    {
                        Single bgn = Math.Max(leftLabel.X, maxwidthlabel.Right) + (tms.Height * 0.5f);
                        pt = new PointF(bgn, pt.Y);
                    }
                    else
                    {
                        if (pt.X + (tms.Height / 2) > chartRect.Right)
                        {
                            pt = new PointF(chartRect.Right - (tms.Height * 1.5f), pt.Y);
                        }
                    }

                }

                // ptr offsets pt by half the measured size, so the unrotated text is centred on pt
                // before RotateAt turns it -90 degrees about that point to read from bottom to
                // top.
                PointF ptr = new PointF(pt.X - (tms.Width / 2), pt.Y - (tms.Height / 2));

                Matrix mtx = new Matrix();
                mtx.RotateAt(-90, pt);

                // Saving and restoring the graphics state keeps the rotation from affecting
                // anything drawn after the title.
                GraphicsState state = gr.Save();
                gr.MultiplyTransform(mtx);

                gr.DrawString(label, cs.SubtitleFont(), sb, ptr);
                gr.Restore(state);

                mtx.Dispose();
            }
            sb.Dispose();
        }

        public override float PixelToValue(Single y)
        {
            // Screen Y grows downward, so the value is the anchor minus y. With the anchor at 300
            // and 50 pixels per unit, y 200 gives 2.
            return ((plot.Anchor().Y - y) / GetPixelsPerUnit());
        }

        public override void BindData(NumericRange settings)
        {
            label = settings.GetLabel();
            // Divides the bounds height by the exact step count to get the pixels per major step,
            // at least one so the loops advance. For example, 300 pixels over 6 steps gives 50.
            length = Math.Max(1, plot.Bounds().Height / settings.GetStepCountExact());
            valuePerTick = settings.GetStep();
            // Puts the range minimum on the bottom edge: with minimum -2 and 50 pixels per unit,
            // the anchor sits 100 pixels above Bottom. Only Y changes.
            Single shift = plot.Bounds().Bottom + (GetPixelsPerUnit() * settings.GetMin());
            plot.Anchor(new PointF(plot.Anchor().X, shift));
        }

        public override NumericRange GetData()
        {
            NumericRange getSettings = new NumericRange(Strings.crv(), -2, 8, 1);
            getSettings.SetLabel(label);
            // Inverts BindData's anchor formula to get the minimum. The maximum adds the visible
            // step count times the step, and rounding strips single-precision residue.
            Single start = (plot.Anchor().Y - plot.Bounds().Bottom) / GetPixelsPerUnit();
            getSettings.SetMin((Single)Math.Round(start, 4, MidpointRounding.AwayFromZero));
            Single finish = ((plot.Bounds().Height / length) * valuePerTick) + start;
            getSettings.SetMax((Single)Math.Round(finish, 4, MidpointRounding.AwayFromZero));
            getSettings.SetStep((Single)Math.Round(valuePerTick, 5));
            return getSettings;
        }

        public override float GetSize()
        {
            String s = Strings.cxv();
            // Adds the title-font width of the Strings.dpk text, a 16-pixel gap and the
            // subtitle-font height, which is the horizontal extent of the rotated title.
            var ms = ImageExtensions.MeasureStringSize(Strings.dpk(), plot.TitleFont(), 0, 0);
            var cap = ImageExtensions.MeasureStringSize(s, plot.SubtitleFont(), 0, 0);
            return ms.Width + 16 + cap.Height;
        }
    }
}
