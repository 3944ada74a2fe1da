using App.Backup;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace App.Panels
{

    /// <summary>
    /// Represents the column-based histogram curve.
    /// </summary>
    class Histogram : TextItem
    {
        /// <summary>
        /// Get the bins count.
        /// </summary>
        public Int32 BinCount
        {
            get;
            set;
        }

        /// <summary>
        /// Get the bin width.
        /// </summary>
        public Single BinWidth
        {
            get;
            set;
        }

        /// <summary>
        /// Get the bin counts.
        /// </summary>
        public Int32[] Counts
        {
            get;
            set;
        }

        /// <summary>
        /// Get the bin labels array.
        /// </summary>
        public List<String> Labels
        {
            get;
            set;
        }

        /// <summary>
        /// Get the minimal value for the Bins.
        /// </summary>
        public Single Minimum
        {
            get;
            set;
        }

        /// <summary>
        /// Get the maximum value for the Bins.
        /// </summary>
        public Single Maximum
        {
            get;
            set;
        }

        /// <summary>
        /// Get the height of a bar per counted value.
        /// </summary>
        public Single ValueScale
        {
            get;
            set;
        }

        /// <summary>
        /// Get the fill color.
        /// </summary>
        public Color BarColor
        {
            get;
            set;
        }

        /// <summary>
        /// Get the border color.
        /// </summary>
        public Color OutlineColor
        {
            get;
            set;
        }

        /// <summary>
        /// Get the border line width.
        /// </summary>
        public Single OutlineWidth
        {
            get;
            set;
        }

        /// <summary>
        /// Create a new instance of a histogram.
        /// </summary>
        public Histogram()
        {
            BinCount = 10;
            BinWidth = 1;
            Counts = new Int32[0];
            Labels = new List<String>();
            Maximum = 1;
            ValueScale = 1;
            BarColor = Color.GreenYellow;
            OutlineColor = Color.Black;
            OutlineWidth = 1;
        }

        /// <summary>
        /// Create a new instance of a histogram.
        /// </summary>
        /// <param name="SomeData">Some data to generate histogram from.</param>
        /// <param name="BinsCount">Bins count.</param>
        public Histogram(IEnumerable<Double> SomeData,Int32 BinsCount)
        {
            BinCount = 10;
            BinWidth = 1;
            Counts = new Int32[0];
            Labels = new List<String>();
            Maximum = 1;
            ValueScale = 1;
            BarColor = Color.GreenYellow;
            OutlineColor = Color.Black;
            OutlineWidth = 1;
            BuildHistogram(SomeData, BinsCount);
        }

        /// <summary>
        /// Calculates a histogram using some data.
        /// </summary>
        /// <param name="SomeData">Some data to generate histogram from.</param>
        /// <param name="BinsCount">Bins count.</param>
        public void BuildHistogram(IEnumerable<Double> SomeData, Int32 BinsCount)
        {
            // Empty data leaves every property unchanged, including the previous Counts.
            if (SomeData.Count() == 0) return;
            Minimum = (Single)SomeData.Min();
            Maximum = (Single)SomeData.Max();
            this.BinCount = BinsCount;
            // Bins have equal width over [Minimum, Maximum]. Example: the values 0 to 10 in 5 bins
            // give a width of 2. A BinsCount of 0 or less would make the array allocation below
            // fail or the bins unusable.
            BinWidth = ((Maximum - Minimum) / this.BinCount);

            Counts = new int[this.BinCount];
            Labels.Clear();

            foreach (Double DataPoint in SomeData)
            {
                // The maximum itself would compute bin index BinCount, so it is clamped into the
                // last bin. When all values are equal the width is 0 and every value goes into bin
                // 0.
                Int32 bin = (BinWidth > 0) ? Math.Min(this.BinCount - 1, (int)((DataPoint - Minimum) / BinWidth)) : 0;
                Counts[bin]++;
            }
        }

        /// <summary>
        /// Returns null when no border should be drawn; callers must check for null and dispose of
        /// the pen otherwise.
        /// </summary>
        private Pen GetBorderPen()
        {
            if ((OutlineColor.IsEmpty) || (OutlineWidth <= 0))
            {
                return null;
            }
            else
            {
                Pen p = new Pen(OutlineColor);
                p.Width = OutlineWidth;
                return p;
            }

        }

        /// <summary>
        /// Bars are converted from values to pixels with the chart's Scale and Anchor. Bar height
        /// is count times ValueScale, drawn upward from the anchor row.
        /// </summary>
        protected override void DrawItem(Graphics gr, RenderContext cs, HorizontalAxis HA, VerticalAxis VA)
        {
            if (Counts.Length == 0) return;
            SolidBrush sb = new SolidBrush(BarColor);
            Single barwidth = BinWidth * cs.Scale().X;
            Pen borderpen = GetBorderPen();
            // The loop runs to BinCount, so Counts must hold at least BinCount entries when the
            // properties are set directly.
            for (Int32 i = 0; i < BinCount; i++)
            {
                Single stl = (Minimum + (i * BinWidth));
                Single barheight = Counts[i] * ValueScale;
                Single barleft = stl * cs.Scale().X + cs.Anchor().X;
                Single bartop = cs.Anchor().Y - barheight * cs.Scale().Y;
                RectangleF barrect = new RectangleF(barleft, bartop, barwidth, barheight * cs.Scale().Y);
                gr.FillRectangle(sb, barrect);
                if (borderpen != null)
                {
                    gr.DrawRectangle(borderpen, barrect.X, barrect.Y, barrect.Width, barrect.Height);
                }
            }
            sb.Dispose();
            if (borderpen != null) borderpen.Dispose();
        }

        /// <summary>
        /// Draw the curve.
        /// </summary>
        public override void Render(Graphics gr, RectangleF chartRect)
        {
            // Fills the whole given rectangle with the bar style. Nothing is drawn before a
            // histogram has been built.
            if (Counts.Length == 0)
            {
                return;
            }
            SolidBrush sb = new SolidBrush(BarColor);
            Pen borderpen = GetBorderPen();
            gr.FillRectangle(sb, chartRect);
            if (borderpen != null)
            {
                gr.DrawRectangle(borderpen, chartRect.X, chartRect.Y, chartRect.Width, chartRect.Height);
            }
            sb.Dispose();
            if (borderpen != null) borderpen.Dispose();
        }

        public override PointF GetOffset(NumericRange ss)
        {
            if (Counts.Length == 0) return new PointF(Minimum, 0);
            // The Y extent is the count range times ValueScale, and the X extent is the data
            // range.
            Single min = Counts.Min() * ValueScale;
            return new PointF(Minimum, min);
        }

        public override PointF GetPosition(NumericRange ss)
        {
            if (Counts.Length == 0) return new PointF(Maximum, 0);
            Single max = Counts.Max() * ValueScale;
            return new PointF(Maximum, max);
        }

    }
}
