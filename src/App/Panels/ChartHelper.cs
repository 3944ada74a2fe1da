using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using NiceViews;

using App.Backup;
using ChartData;
using Charting;
using Support;

namespace App.Panels
{
    /// <summary>
    /// Styles and configures every graph, and opens the charts of a column in a ChartForm.
    /// </summary>
    static class ChartHelper
    {
        /// <summary>
        /// Gives a graph the common colours: plain background, body text, chart lines and muted
        /// grid lines.
        /// </summary>
        public static void ApplyStyle(GraphControl graph)
        {
            graph.BackColor = AppColors.PlainBackColor;
            graph.ForeColor = AppColors.TextForeColor;
            graph.Viewport().LineColor(AppColors.ChartLineColor);
            graph.Viewport().LineWidth(1);
            foreach (ChartElement axis in new ChartElement[] { graph.XAxis(), graph.YAxis() })
            {
                axis.PrimaryColor = AppColors.ChartLineColor;
                axis.SecondaryColor = AppColors.GridLineColor;
                axis.PrimaryPenWidth = 1f;
                axis.SecondaryPenWidth = 1f;
            }
        }

        /// <summary>
        /// The graph settings dialog: title, axis labels, major and minor grid, legend and its
        /// position. Ok applies the values to both axes and repaints; onApply is then called.
        /// </summary>
        public static void ShowSettings(GraphControl graph, Action onApply, Form owner)
        {
            ModalDialog dialog = ControlFactory.CreateModal(ModalSize.SMALL, ModalSize.LARGE);
            dialog.SetTitle(UiStrings.GraphSettingsTitle);
            TextBoxEditor titleField = dialog.AddTextField(UiStrings.TitleLabel, 1f, graph.Caption(), false, Strings.Empty(), null);
            TextBoxEditor xLabelField = dialog.AddTextField(UiStrings.XLabelLabel, 1f, graph.XAxis().Label, false, Strings.Empty(), null);
            TextBoxEditor yLabelField = dialog.AddTextField(UiStrings.YLabelLabel, 1f, graph.YAxis().Label, false, Strings.Empty(), null);
            CheckBox majorGridBox = ControlFactory.CreateCheckBox(UiStrings.ShowMajorGridOption, 300, 0, 0, graph.XAxis().IsEnabled);
            dialog.AddControl(majorGridBox, 1f, false, Strings.Empty());
            CheckBox minorGridBox = ControlFactory.CreateCheckBox(UiStrings.ShowMinorGridOption, 300, 0, 0, graph.XAxis().IsVisible);
            dialog.AddControl(minorGridBox, 1f, false, Strings.Empty());
            CheckBox legendBox = ControlFactory.CreateCheckBox(UiStrings.ShowLegendOption, 300, 0, 0, graph.Annotations().IsVisible());
            dialog.AddControl(legendBox, 1f, false, Strings.Empty());
            List<string> positions = Enum.GetNames(typeof(ContentAlignment)).ToList();
            ComboBoxField positionField = dialog.AddComboField(UiStrings.LegendPositionLabel, positions, 1f, graph.Annotations().Alignment().ToString(), false, Strings.Empty());
            positionField.GetComboBox().SelectedItem = graph.Annotations().Alignment().ToString();
            dialog.SetCloseText(Strings.CancelText());
            dialog.AddButton(UiStrings.UpdateButton, null, delegate (object sender, EventArgs e)
            {
                graph.Caption(titleField.GetFormattedValue());
                graph.XAxis().Label = xLabelField.GetFormattedValue();
                graph.YAxis().Label = yLabelField.GetFormattedValue();
                foreach (ChartElement axis in new ChartElement[] { graph.XAxis(), graph.YAxis() })
                {
                    axis.IsEnabled = majorGridBox.Checked;
                    axis.IsVisible = minorGridBox.Checked;
                }
                graph.Annotations().IsVisible(legendBox.Checked);
                graph.Annotations().Alignment((ContentAlignment)Enum.Parse(typeof(ContentAlignment), positionField.GetFormattedValue()));
                dialog.CloseModal();
                graph.Invalidate();
                onApply?.Invoke();
            }, Strings.Empty(), Strings.Empty());
            if (owner == null)
            {
                dialog.ShowDialog();
            }
            else
            {
                dialog.ShowDialog(owner);
            }
        }

        /// <summary>
        /// Equal-width bars over the column's range, with Sturges' bin count 1 + log2(n), the rule
        /// DescriptiveSummary uses.
        /// </summary>
        public static void ShowHistogram(Column column)
        {
            List<double> values = ReadValues(column, Strings.Histogram());
            if (values == null) return;
            int binCount = 1 + (int)Math.Log(values.Count, 2);
            Histogram histogram = new Histogram(values, binCount);
            histogram.Text(column.Name());
            histogram.BarColor = Color.FromArgb(150, ColorPalette.GetColorAt(1));
            histogram.OutlineColor = ControlPaint.Dark(ColorPalette.GetColorAt(1));

            ChartForm form = CreateForm(Strings.Histogram());
            form.Graph.Series().Add(histogram);
            NumericRange xRange = NumericRange.CreateFromRange(histogram.Minimum, histogram.Maximum, 8f, false);
            xRange.SetLabel(column.Name());
            NumericRange yRange = NumericRange.CreateFromRange(0f, histogram.Counts.Max(), 6f, false);
            yRange.SetMin(0f);
            yRange.SetLabel(Strings.YAxisLabel());
            ShowForm(form, xRange, yRange);
        }

        /// <summary>
        /// A vertical box from the first to the third quartile with the median across it. Whiskers
        /// reach the furthest values within 1.5 interquartile ranges of the box; values beyond
        /// them are drawn as points.
        /// </summary>
        public static void ShowBoxPlot(Column column)
        {
            List<double> values = ReadValues(column, Strings.BoxPlot());
            if (values == null) return;
            DescriptiveSummary summary = new DescriptiveSummary(values);
            float q1 = (float)summary.FirstQuartile();
            float median = (float)summary.Median();
            float q3 = (float)summary.ThirdQuartile();
            double fence = 1.5 * summary.InterquartileRange();
            double lower = values.First(x => x >= summary.FirstQuartile() - fence);
            double upper = values.Last(x => x <= summary.ThirdQuartile() + fence);
            // The box spans 0.6 to 1.4 on the x axis; the whisker caps are half as wide.
            float left = 0.6f, right = 1.4f, center = 1f, cap = 0.2f;

            PointSeries box = new PointSeries(new List<PointF>() { new PointF(left, q1), new PointF(right, q1), new PointF(right, q3), new PointF(left, q3), new PointF(left, q1) });
            PointSeries medianLine = new PointSeries(new List<PointF>() { new PointF(left, median), new PointF(right, median) });
            PointSeries lowerWhisker = new PointSeries(new List<PointF>() { new PointF(center - cap, (float)lower), new PointF(center + cap, (float)lower), new PointF(center, (float)lower), new PointF(center, q1) });
            PointSeries upperWhisker = new PointSeries(new List<PointF>() { new PointF(center - cap, (float)upper), new PointF(center + cap, (float)upper), new PointF(center, (float)upper), new PointF(center, q3) });
            PointSeries outliers = new PointSeries();
            foreach (double value in values)
            {
                if (value < lower || value > upper) outliers.AddPoint(center, (float)value);
            }
            box.Text(column.Name());
            foreach (PointSeries series in new PointSeries[] { box, medianLine, lowerWhisker, upperWhisker })
            {
                series.LineColor = ColorPalette.GetColorAt(0);
                series.LineWidth = 2f;
                series.ShowMarkers = false;
            }
            medianLine.LineColor = ColorPalette.GetColorAt(1);
            outliers.ShowLine = false;
            outliers.MarkerColor = ColorPalette.GetColorAt(3);
            outliers.MarkerBorderWidth = 0f;

            ChartForm form = CreateForm(Strings.BoxPlot());
            form.Graph.Series().AddRange(new TextItem[] { box, medianLine, lowerWhisker, upperWhisker, outliers });
            NumericRange xRange = new NumericRange(Strings.Empty(), 0f, 2f, 0.5f);
            NumericRange yRange = NumericRange.CreateFromRange((float)values.First(), (float)values.Last(), 8f, false);
            yRange.SetLabel(column.Name());
            ShowForm(form, xRange, yRange);
        }

        /// <summary>
        /// The empirical CDF: a step at each sorted value up to i/n.
        /// </summary>
        public static void ShowEmpiricalCdf(Column column)
        {
            List<double> values = ReadValues(column, Strings.EmpiricalCdf());
            if (values == null) return;
            StepLineSeries ecdf = new StepLineSeries(values, QuanoVan.Distribution.BaseDistribution.ECDF(values.Count));
            ecdf.Text(column.Name());
            ecdf.LineColor = ColorPalette.GetColorAt(0);
            ecdf.LineWidth = 2f;
            ecdf.ShowMarkers = false;

            ChartForm form = CreateForm(Strings.EmpiricalCdf());
            form.Graph.Series().Add(ecdf);
            NumericRange xRange = NumericRange.CreateFromRange((float)values.First(), (float)values.Last(), 8f, false);
            xRange.SetLabel(column.Name());
            NumericRange yRange = new NumericRange(UiStrings.CdfLabel, 0f, 1.1f, 0.2f);
            ShowForm(form, xRange, yRange);
        }

        /// <summary>
        /// Returns the column's numbers sorted, or null after a message when they are fewer than
        /// two distinct values, since no chart can be scaled to them.
        /// </summary>
        static List<double> ReadValues(Column column, string title)
        {
            List<double> values = column.ParseNumbers();
            values.Sort();
            if (values.Count == 0 || values.First() == values.Last())
            {
                ControlFactory.ShowMessage(string.Format(Strings.TooFewValues(), 2), title, Strings.Empty());
                return null;
            }
            return values;
        }

        static ChartForm CreateForm(string title)
        {
            ChartForm form = new ChartForm();
            form.Text = title;
            form.Graph.Caption(title);
            return form;
        }

        static void ShowForm(ChartForm form, NumericRange xRange, NumericRange yRange)
        {
            form.Graph.XAxis().BindData(xRange);
            form.Graph.YAxis().BindData(yRange);
            form.Show();
        }
    }
}
