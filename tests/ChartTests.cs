using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.Backup;
using App.Panels;
using ChartData;
using Charting;
using Xunit;

namespace QuanoVan.Tests
{
    public class ChartTests
    {
        static Column ColumnOf(params double[] values)
        {
            var column = new Table("t").AddColumn("c", "c");
            foreach (var v in values) column.Values().Add(v.ToString());
            return column;
        }

        // Runs the chart job and returns the graph of the ChartForm it opened.
        static GraphControl Chart(Action<Column> show, Column column)
        {
            int before = Application.OpenForms.OfType<ChartForm>().Count();
            show(column);
            var forms = Application.OpenForms.OfType<ChartForm>().ToList();
            Assert.Equal(before + 1, forms.Count);
            var form = forms.Last();
            var graph = form.Graph;
            form.Close();
            return graph;
        }

        [Fact]
        public void HistogramHasSturgesBinsAndCounts()
        {
            // 16 values give 1 + log2(16) = 5 bins of width 3 over 1..16.
            var graph = Chart(ChartHelper.ShowHistogram, ColumnOf(Enumerable.Range(1, 16).Select(i => (double)i).ToArray()));
            var histogram = (Histogram)graph.Series().Single();
            Assert.Equal(5, histogram.BinCount);
            Assert.Equal(3f, histogram.BinWidth);
            Assert.Equal(new[] { 3, 3, 3, 3, 4 }, histogram.Counts);
        }

        [Fact]
        public void BoxPlotQuartilesAndWhiskersMatchDescriptiveSummary()
        {
            double[] values = { 0.9, 0.2, 0.7, 0.1, 10, 0.4, 0.3, 0.6, 0.5, 0.8 };
            var summary = new DescriptiveSummary(values.OrderBy(v => v).ToArray());
            var series = Chart(ChartHelper.ShowBoxPlot, ColumnOf(values)).Series().Cast<PointSeries>().ToList();
            Assert.Equal(new[] { summary.FirstQuartile(), summary.ThirdQuartile() }.Select(v => (float)v), series[0].GetYValues().Distinct());
            Assert.Equal((float)summary.Median(), series[1].GetYValues().Distinct().Single());
            // Whiskers end at the furthest values inside 1.5 IQR of the box; 10 is an outlier.
            Assert.Equal(0.1f, series[2].Points[0].Y);
            Assert.Equal(0.9f, series[3].Points[0].Y);
            Assert.Equal(new[] { 10f }, series[4].GetYValues());
        }

        [Fact]
        public void EmpiricalCdfStepsAreSortedValuesAtIOverN()
        {
            var steps = (StepLineSeries)Chart(ChartHelper.ShowEmpiricalCdf, ColumnOf(3, 1, 4, 2)).Series().Single();
            Assert.Equal(new[] { 1f, 2f, 3f, 4f }, steps.GetXValues());
            Assert.Equal(new[] { 0.25f, 0.5f, 0.75f, 1f }, steps.GetYValues());
        }

        [Fact]
        public void RiserPenDrawsTheVerticalJoinsOfTheSteps()
        {
            var graph = Chart(ChartHelper.ShowEmpiricalCdf, ColumnOf(3, 1, 4, 2));
            ((StepLineSeries)graph.Series().Single()).RiserColor(Color.Red);
            using (var bitmap = new Bitmap(graph.ClientSize.Width, graph.ClientSize.Height))
            {
                using (var g = Graphics.FromImage(bitmap))
                    typeof(GraphControl).GetMethod("DrawGraph", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(graph, new object[] { g, false });
                // The longest run of red pixels down one column is a riser, a quarter of the y range.
                int longest = Enumerable.Range(0, bitmap.Width).Max(x => Enumerable.Range(0, bitmap.Height)
                    .Aggregate(new[] { 0, 0 }, (run, y) => bitmap.GetPixel(x, y).ToArgb() == Color.Red.ToArgb()
                        ? new[] { run[0] + 1, Math.Max(run[1], run[0] + 1) } : new[] { 0, run[1] })[1]);
                Assert.True(longest > 20, longest.ToString());
            }
        }

        [Fact]
        public void FunctionWithZeroStepIsSampledAtThreeIntervalsOfTheRange()
        {
            var series = new FunctionSeries(x => x);
            series.SetStep(0f);
            var points = (List<PointF>)typeof(FunctionSeries).GetMethod("GetPoints", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(series, new object[] { new NumericRange("x", 0f, 3f, 1f) });
            Assert.Equal(new[] { 0f, 1f, 2f, 3f }, points.Select(p => p.X));
        }

        [Theory]
        [InlineData(new double[0])]
        [InlineData(new double[] { 5, 5, 5 })]
        public void EmptyOrConstantColumnShowsAMessage(double[] values)
        {
            int charts = Application.OpenForms.OfType<ChartForm>().Count();
            var messages = new List<string>();
            var timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                foreach (var dialog in Application.OpenForms.OfType<ModalDialog>().ToList())
                {
                    messages.Add(dialog.Text);
                    dialog.Close();
                }
            };
            timer.Start();
            ChartHelper.ShowHistogram(ColumnOf(values));
            timer.Dispose();
            Assert.Single(messages);
            Assert.Equal(charts, Application.OpenForms.OfType<ChartForm>().Count());
        }
    }
}
