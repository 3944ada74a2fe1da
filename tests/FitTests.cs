using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using App.Backup;
using App.Panels;
using QuanoVan.Distribution;
using Support;
using Xunit;

namespace QuanoVan.Tests
{
    public class FitTests
    {
        class ToleranceComparer : IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-4;
            public int GetHashCode(double a) => 0;
        }

        static T Get<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        static object Call(object o, string name, params object[] args) =>
            o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance, null,
                args.Select(a => a.GetType()).ToArray(), null).Invoke(o, args);

        static BaseDistribution FitOne(double[] values, string name) =>
            ((Task<BaseDistribution>)typeof(DistributionFitter).GetMethod("FitOneAsync", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { values, name })).Result;

        static double[] NormalSample() =>
            new MathNet.Numerics.Distributions.Normal(10, 3, new Random(7)).Samples().Take(400).OrderBy(x => x).ToArray();

        static Column ColumnOf(params double[] values)
        {
            Column column = new Table("Fit").AddColumn("X", "");
            column.Values(values.Select(v => v.ToString()).ToList());
            return column;
        }

        // Shows a fit dialog; the first ModalDialog that opens is read, then its action button
        // is clicked (or the dialog closed), and the message loop runs until a result window opens.
        static (string text, FitResultsForm form) RunFitDialog(Column column, string actionText)
        {
            string text = null;
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                ModalDialog dialog = Application.OpenForms.OfType<ModalDialog>().FirstOrDefault();
                if (dialog == null) return;
                timer.Stop();
                var controls = new List<Control>();
                void Walk(Control c) { controls.Add(c); foreach (Control child in c.Controls) Walk(child); }
                Walk(dialog);
                text = string.Join("\n", controls.OfType<Label>().Select(l => l.Text));
                Button action = controls.OfType<Button>().FirstOrDefault(b => actionText != null && b.Text == actionText);
                if (action != null) action.PerformClick(); else dialog.Close();
            };
            timer.Start();
            DistributionFitter.ShowFitDialog(column);
            var clock = Stopwatch.StartNew();
            FitResultsForm form = null;
            while (actionText != null && form == null && clock.ElapsedMilliseconds < 30000)
            {
                Application.DoEvents();
                form = Application.OpenForms.OfType<FitResultsForm>().FirstOrDefault();
            }
            return (text, form);
        }

        [Fact]
        public void FittingNormalToANormalSampleGivesItsParametersAndStatistics()
        {
            double[] values = NormalSample();
            BaseDistribution normal = FitOne(values, AppConstants.NormalDistributionName);
            Assert.InRange(normal.Parameters["Mean"].Value, 9.6, 10.4);
            Assert.InRange(normal.Parameters["StandardDeviation"].Value, 2.7, 3.3);
            var statistics = new FitStatistics(values, normal, false).ToDictionary();
            Assert.Equal(new[] { FitStatistics.KolmogorovSmirnovLabel, FitStatistics.AndersonDarlingLabel, FitStatistics.ChiSquareLabel,
                FitStatistics.AicLabel, FitStatistics.BicLabel, FitStatistics.NegLogLikelihoodLabel }, statistics.Keys);
            Assert.All(statistics.Values, v => Assert.True(!double.IsNaN(v) && !double.IsInfinity(v)));
            Assert.InRange(statistics[FitStatistics.KolmogorovSmirnovLabel], 0, 0.08);
        }

        // Inverse Gaussian and Log-Normal take the location that the catalogue leaves out.
        static BaseDistribution Catalogued(string name, string parameters)
        {
            BaseDistribution distribution = DistributionCatalog.GetInstance().GetDistribution(name);
            if (parameters.Contains("Location=") && !distribution.HasLocationParameter())
                distribution.Parameters["Location"] = new DistParameter { Key = "Location", Name = "Location" };
            foreach (string pair in parameters.Split(' '))
                distribution.Parameters[pair.Split('=')[0]].Value = double.Parse(pair.Split('=')[1]);
            return distribution;
        }

        // A location below the smallest sample, and a likelihood at least that of the parameters
        // drawn, as a maximum-likelihood fit must have; the narrow Inverse Gaussian sample spans
        // less than 0.01.
        [Theory]
        [InlineData("Levy", "Location=10 Scale=0.05", 200)]
        [InlineData("Levy", "Location=1000 Scale=5000", 200)]
        [InlineData("Inverse Gaussian", "Location=5 Mean=3 Shape=5", 1000)]
        [InlineData("Inverse Gaussian", "Location=1 Mean=0.002 Shape=0.008", 100)]
        [InlineData("Log-Normal", "Location=5 Mean=1 StandardDeviation=0.5", 1000)]
        public void FittingWithALocationFindsTheDistributionSampled(string name, string parameters, int count)
        {
            BaseDistribution drawn = Catalogued(name, parameters);
            BaseDistribution fitted = Catalogued(name, "Location=0");
            BaseDistribution.Random = new Random(1);
            double[] sample = drawn.Sample(count);
            Assert.True(fitted.Fit(sample, "").IsSuccess());
            Assert.True(fitted.Parameters["Location"].Value < sample.Min());
            Assert.InRange(fitted.SumLogLikelihood(sample), drawn.SumLogLikelihood(sample), double.MaxValue);
        }

        [Fact]
        public void WithoutLicenceOnlyTheFreeDistributionIsFitted()
        {
            Assert.False(LicenseManager.HasValidLicense());
            var (text, form) = RunFitDialog(ColumnOf(NormalSample()), Strings.dgp());
            Assert.Contains(Strings.dgo(), text);
            using (form)
            {
                Assert.NotNull(form);
                Assert.Equal(new[] { Strings.dca() }, Get<Dictionary<string, BaseDistribution>>(form, "distributions").Keys);
                Assert.Equal(new[] { Strings.dca() }, Get<Dictionary<string, FitStatistics>>(form, "summaries").Keys);
            }
        }

        [Fact]
        public void AColumnOfFourNumbersIsRefusedWithTheCountMessage()
        {
            var (text, form) = RunFitDialog(ColumnOf(1, 2, 3, 4), null);
            Assert.Contains(string.Format(Strings.dgm(), DistributionFitter.MinSampleCount), text);
            Assert.Empty(Application.OpenForms.OfType<FitResultsForm>());
        }

        [Fact]
        public void ResultsExportHoldsEachDistributionsParametersAndStatistics()
        {
            double[] values = NormalSample();
            var names = new[] { AppConstants.NormalDistributionName, "Logistic" };
            var fitted = names.ToDictionary(n => n, n => FitOne(values, n));
            var statistics = names.ToDictionary(n => n, n => new FitStatistics(values, fitted[n], false));
            string path = Path.GetTempFileName() + Strings.GetResourceString("ExportResultsFilterCSV");
            using (var form = new FitResultsForm())
            {
                form.LoadResults(fitted, statistics, values, "X");
                var rows = (List<Dictionary<string, object>>)Call(form, "GetOutputData", Strings.GetResourceString("ExportHeadingSeparator"));
                Assert.True(ExcelExporter.TryExportWorkbook(path, rows, Strings.GetResourceString("ExportSheetName")));
            }
            string[] lines = File.ReadAllLines(path);
            File.Delete(path);
            Assert.Equal(names.Length + 1, lines.Length);
            foreach (string name in names)
            {
                string line = lines.Single(l => l.StartsWith(name + ","));
                foreach (DistParameter parameter in fitted[name].Parameters.Values)
                    Assert.Contains(parameter.SymbolValuePair(), line);
                foreach (var statistic in statistics[name].ToDictionary())
                {
                    Assert.Contains(statistic.Key, lines[0]);
                    Assert.Contains(statistic.Value.ToString(), line);
                }
            }
        }

        // Debian's Mono has no WebBrowser engine, so the page is taken from the form's builder.
        static DescriptiveStatsForm StatsOfTwoColumns(out Dictionary<string, List<string>> statistics, out string html)
        {
            Workspace workspace = Workspace.GetInstance();
            Table table = workspace.AddTable("Stats");
            table.AddColumn("A", "").Values(new[] { "2", "4", "4", "4", "5", "5", "7", "9" }.ToList());
            table.AddColumn("Text", "").Values(new[] { "a", "b" }.ToList());
            table.AddColumn("B", "").Values(new[] { "1.5", "3", "8", "-2", "6.25" }.ToList());
            workspace.SetActiveIndex(workspace.TableCount() - 1);
            var form = new DescriptiveStatsForm();
            form.SetSelectedNames(new List<string> { "A", "B" });
            html = (string)Call(form, "ctl_BuildReport");
            statistics = table.ComputeStatistics(new List<string> { "A", "B" });
            workspace.RemoveTable(workspace.TableCount() - 1);
            return form;
        }

        [Fact]
        public void DescriptiveReportHoldsEachStatisticOfEachChosenColumn()
        {
            using (StatsOfTwoColumns(out var statistics, out string html))
            {
                // Column A by hand: mean 5, median 4.5, quartiles (R7) 4 and 5.5, variance 32/8,
                // sample variance 32/7, skewness 5.25/2^3, kurtosis 44.5/2^4.
                double[] hand = { 8, 2, 9, 5, 4.5, 4, 4, 5.5, 1.5, 4, 2, 32 / 7.0, 40, 0.65625, 2.78125, -0.21875 };
                List<string> keys = new Table("T").StatisticNames();
                Assert.Equal(hand, statistics.Keys.Select(k => double.Parse(statistics[k][0])), new ToleranceComparer());
                Assert.Contains("<th>A</th><th>B</th>", html);
                foreach (string key in keys)
                    Assert.Contains(Strings.cyv() + key + Strings.cyw() + string.Concat(statistics[key].Select(v => Strings.cyv() + v + Strings.cyw())), html);
                Assert.DoesNotContain("<th>Text</th>", html);
            }
        }

        [Fact]
        public void DescriptiveReportShowsAColumnNameWithMarkupCharactersAsText()
        {
            Workspace workspace = Workspace.GetInstance();
            workspace.AddTable("Stats").AddColumn("Cost <5 & tax", "").Values(new[] { "2", "4" }.ToList());
            workspace.SetActiveIndex(workspace.TableCount() - 1);
            using (var form = new DescriptiveStatsForm())
            {
                form.SetSelectedNames(new List<string> { "Cost <5 & tax" });
                string html = (string)Call(form, "ctl_BuildReport");
                workspace.RemoveTable(workspace.TableCount() - 1);
                Assert.Contains("<th>Cost &lt;5 &amp; tax</th>", html);
            }
        }

        [Fact]
        public void DescriptiveCsvExportHoldsTheSameNumbers()
        {
            string path = Path.GetTempFileName() + Strings.cyl();
            var form = StatsOfTwoColumns(out var statistics, out _);
            Assert.True(ExcelExporter.TryExportWorkbook(path, Get<List<Dictionary<string, object>>>(form, "exportRows"), Strings.cym()));
            form.Dispose();
            string[] lines = File.ReadAllLines(path);
            File.Delete(path);
            Assert.Equal(new Table("T").StatisticNames().Select(k => k + "," + string.Join(",", statistics[k])), lines.Skip(1).Select(l => l.Replace("\"", "")));
        }
    }
}
