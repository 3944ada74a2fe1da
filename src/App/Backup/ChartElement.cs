/*
 * Supplies a fixed color palette and an abstract base for chart elements that carry size, tick and
 * pen settings. Subclasses provide body and label drawing, pixel-to-value conversion, data binding
 * and size, and Render and RenderLabels only forward to those hooks, so the caller decides the
 * layering order. Each element keeps the RenderContext passed to its constructor and exposes it
 * read-only through Plot. Helper methods turn the stored style into new pens and derive tick
 * spacing, scale and tick label text from length, tickCount and valuePerTick.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Support;

namespace App.Backup {
    internal class ColorPalette {
        public static string[] BaseHtmlColors = new string[] { Strings.cxa(), Strings.cxb(), Strings.cxc(), Strings.cxd(), Strings.crv() };
        public static string[] PaletteHtmlColors = new string[] { Strings.cxe(), Strings.cxf(), Strings.cxg(), Strings.cxh(), Strings.cxi(),
                                                                                                        Strings.cxj(), Strings.cxk(), Strings.cxl(), Strings.cxm(), Strings.cxn() };
        /// <summary>
        /// Wraps the index with a modulo so any non-negative i maps into the ten-entry palette, for
        /// example i = 12 picks entry 2. A negative i leaves a negative remainder, and the array
        /// access then throws.
        /// </summary>
        public static Color GetColorAt(int i) {
            return ColorTranslator.FromHtml(PaletteHtmlColors[i % PaletteHtmlColors.Length]);
        }
    }

    /// <summary>
    /// 图表元素的基类
    /// </summary>
    internal abstract class ChartElement {
        public const int DefaultSize = 16;

        protected const int MaxPrecision = 10000;

        /// <summary>
        /// Set only by the constructor; subclasses read it directly and Plot exposes it without a
        /// setter.
        /// </summary>
        protected RenderContext plot;

        protected abstract void DrawBody(Graphics graphics);

        protected abstract void DrawLabels(Graphics graphics);

        public abstract float PixelToValue(float pixel);

        public abstract void BindData(NumericRange range);

        public abstract NumericRange GetData();

        public abstract float GetSize();

        public float Width {
            get { return this.width; }
            set { this.width = value; }
        }

        public float PrimaryPenWidth {
            get { return this.primaryPenWidth; }
            set { this.primaryPenWidth = value; }
        }

        public float SecondaryPenWidth {
            get { return this.secondaryPenWidth; }
            set { this.secondaryPenWidth = value; }
        }

        public float DashedPenWidth {
            get { return this.dashedPenWidth; }
            set { this.dashedPenWidth = value; }
        }

        public Color PrimaryColor {
            get { return this.primaryColor; }
            set { this.primaryColor = value; }
        }

        public Color SecondaryColor {
            get { return this.secondaryColor; }
            set { this.secondaryColor = value; }
        }

        public Color DashedColor {
            get { return this.dashedColor; }
            set { this.dashedColor = value; }
        }

        public float Length {
            get { return this.length; }
            set { this.length = value; }
        }

        public int TickCount {
            get { return this.tickCount; }
            set { this.tickCount = value; }
        }

        public bool IsVisible {
            get { return this.isVisible; }
            set { this.isVisible = value; }
        }

        public bool IsEnabled {
            get { return this.isEnabled; }
            set { this.isEnabled = value; }
        }

        public float ValuePerTick {
            get { return this.valuePerTick; }
            set { this.valuePerTick = value; }
        }

        public string Label {
            get { return this.label; }
            set { this.label = value; }
        }

        public RenderContext Plot {
            get { return this.plot; }
        }

        protected float primaryPenWidth = 3f;

        private float width = 6f;

        protected float secondaryPenWidth = 1.5f;

        protected float dashedPenWidth = 1f;

        protected Color primaryColor = Color.White;

        protected Color secondaryColor = ColorTranslator.FromHtml(Strings.cxo());

        protected Color dashedColor = ColorTranslator.FromHtml(Strings.cxp());

        protected float length = 100f;

        protected int tickCount = 5;

        protected bool isVisible = true;

        private bool isEnabled = true;

        protected float valuePerTick = 10f;

        protected string label = Strings.crv();

        public ChartElement(RenderContext context) {
            this.plot = context;
        }

        /// <summary>
        /// Forwards to DrawBody. Labels are drawn separately through RenderLabels, so body and
        /// labels land in whichever order the caller invokes the two.
        /// </summary>
        public void Render(Graphics g) {
            this.DrawBody(g);
        }

        public void RenderLabels(Graphics g) {
            this.DrawLabels(g);
        }

        /// <summary>
        /// Each of the three pen helpers returns a new Pen built from the current color and width,
        /// so property changes take effect on the next pen. The caller owns the returned pen and
        /// has to dispose it.
        /// </summary>
        protected Pen CreatePrimaryPen() {
            return new Pen(this.primaryColor, this.primaryPenWidth) { Alignment = PenAlignment.Center };
        }

        protected Pen CreateSecondaryPen() {
            return new Pen(this.secondaryColor, this.secondaryPenWidth) { Alignment = PenAlignment.Center };
        }

        protected Pen CreateDashedPen() {
            // Same as the other pens, but dashed, using the dashed color and width.
            return new Pen(this.dashedColor, this.dashedPenWidth) { DashStyle = DashStyle.Dash, Alignment = PenAlignment.Center };
        }

        /// <summary>
        /// Gives the pixels between adjacent ticks; the defaults give 100 / 5 = 20. Because this is
        /// float division, a tickCount of zero yields infinity rather than throwing.
        /// </summary>
        protected float GetTickSpacing() {
            return this.length / this.tickCount;
        }

        /// <summary>
        /// Divides length by valuePerTick, not by the value span of all ticks; the defaults give
        /// 100 / 10 = 10.
        /// </summary>
        public float GetPixelsPerUnit() {
            return this.length / this.valuePerTick;
        }

        public string FormatValue(int i) {
            // The label value for tick i is valuePerTick * i, for example 10 * 3 = 30 with the
            // defaults.
            double coord = this.valuePerTick * i;
            // prec caps how many digits are shown, and the branches below split that budget
            // between integer and decimal digits.
            int prec = 5;

            // Magnitudes below 1, including zero, take this path, which also keeps Log10 away from
            // zero. Five '0' placeholders follow the prefix, and then trailing zeros and any
            // trailing dot are trimmed.
            if (Math.Abs(coord) < 1) return coord.ToString(Strings.NumberFormatPrefix() + "".PadLeft(prec, '0')).TrimEnd('0').TrimEnd('.');

            // Counts the digits before the point: for coord = 250, Log10 is about 2.4, which
            // floors to 2, and adding one gives 3.
            int intDigits = (int)Math.Floor(Math.Log10(Math.Abs(coord))) + 1;
            // More than five integer digits, for example 123456, switches to the scientific
            // format.
            if (intDigits > prec) return coord.ToString(Strings.ScientificFormat());
            // The leftover budget goes to decimals: 250 gets 5 - 3 = 2 '#' placeholders, and
            // 12.345 gets 3. In .NET custom formats a '#' prints a digit only when it is
            // significant.
            int decDigits = Math.Max(0, prec - intDigits);
            return coord.ToString(Strings.NumberFormatPrefix() + "".PadLeft(decDigits, '#'));
        }
    }
}
