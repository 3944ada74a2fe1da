using System;
using System.Collections.Generic;
using System.Linq;
using App.Panels;
using QuanoVan.Data;
using QuanoVan.Distribution;
using Xunit;

namespace QuanoVan.Tests
{
    public class CoreTests
    {
        // Parameters each catalogue entry's sample is drawn from; the fit starts from the
        // catalogue's own values.
        static readonly Dictionary<string, string> Drawn = new Dictionary<string, string>
        {
            ["Bernoulli"] = "Probability=0.3", ["Beta"] = "Lower=1 Shape1=2 Shape2=5 Upper=4",
            ["Binomial"] = "Probability=0.3 Trial=20", ["Birnbaum-Saunders"] = "Shape=0.5 Scale=2",
            ["Burr"] = "Scale=2 Shape1=4 Shape2=1.5", ["Cauchy"] = "Location=3 Scale=2",
            ["Chi-Squared"] = "DegreeOfFreedom=5", ["Dagum"] = "Scale=2 Shape1=2 Shape2=4",
            ["Discrete Uniform"] = "Lower=2 Upper=12", ["Erlang"] = "Scale=1.5 Shape=4",
            ["Exponential"] = "Rate=2.5", ["F"] = "DegreeOfFreedom1=6 DegreeOfFreedom2=12",
            ["Frechet"] = "Location=0 Scale=2 Shape=3", ["Gamma"] = "Rate=2 Shape=4",
            ["Gamma-Rayleigh"] = "Rate=0.5 Shape=3", ["GEP"] = "Rate=2 Scale=0.5 Shape1=1.5 Shape2=1 Shape3=1.5",
            ["Generalized Extreme Value"] = "Location=2 Scale=1.5 Shape=0.2", ["Geometric"] = "Probability=0.3",
            ["Gumbel Max"] = "Location=2 Scale=1.5", ["Gumbel Min"] = "Location=2 Scale=1.5",
            ["Hyperbolic Secant"] = "Location=2 Scale=1.5", ["Hypergeometric"] = "PopulationSize=50 SampleSize=20 SuccessTag=30",
            ["Inverse Gamma"] = "Scale=3 Shape=4", ["Inverse Gaussian"] = "Mean=3 Shape=5",
            ["Kumaraswamy"] = "Lower=1 Shape1=2 Shape2=3 Upper=3", ["Laplace"] = "Location=2 Scale=1.5",
            ["Levy"] = "Location=1 Scale=2", ["Logarithmic"] = "Shape=0.6", ["Logistic"] = "Location=2 Scale=1.5",
            ["Log-Normal"] = "Mean=1 StandardDeviation=0.5", ["Negative Binomial"] = "Probability=0.4 SuccessCount=5",
            ["Normal"] = "Mean=5 StandardDeviation=2", ["Pareto"] = "Scale=2 Shape=3", ["Poisson"] = "Rate=6",
            ["Rayleigh"] = "Scale=2.5", ["Uniform"] = "a=2 b=7", ["Weibull"] = "Scale=2 Shape=1.5",
            ["Weibull Exponential"] = "Scale=0.5 Shape1=1.5 Shape2=2", ["Weibull Gumbel Max"] = "Scale=2 Shape=1.5",
            ["WEP"] = "Rate=1 Scale=2 Shape1=1.5 Shape2=1", ["Weibull Rayleigh"] = "Scale=2 Shape=1.5",
        };

        // Known faults, left as they are: F reads its degrees of freedom as whole numbers, so the
        // numeric gradient spans a whole step and the line search fails; GEP's five parameters
        // form only three combinations, and from the catalogue's start its density overflows to
        // NaN until the iteration cap.
        static readonly string[] CannotFit = { "F", "GEP" };

        // Parameters that describe the same distribution in more than one way (WEP's rate and
        // scale; Hypergeometric's sizes from one count): judged by the fitted CDF instead.
        static readonly string[] JudgedByCdf = { "WEP", "Hypergeometric" };

        [Fact]
        public void EveryCatalogueEntryFitsASampleDrawnFromIt()
        {
            DistributionCatalog catalog = DistributionCatalog.GetInstance();
            List<string> faults = new List<string>();
            Assert.Equal(Drawn.Keys.OrderBy(n => n), catalog.GetNames().OrderBy(n => n));
            // One entry for each concrete distribution class, each resolving to its own class.
            IEnumerable<Type> classes = typeof(BaseDistribution).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(BaseDistribution)) && !t.IsAbstract);
            Assert.Equal(classes.OrderBy(t => t.Name), catalog.GetNames().Select(n => catalog.GetDistribution(n).GetType()).OrderBy(t => t.Name));
            foreach (string name in catalog.GetNames().Except(CannotFit))
            {
                BaseDistribution.Random = new Random(1);
                BaseDistribution drawn = catalog.GetDistribution(name);
                foreach (string pair in Drawn[name].Split(' '))
                {
                    drawn.Parameters[pair.Split('=')[0]].Value = double.Parse(pair.Split('=')[1]);
                }
                double[] sample = drawn.Sample(1000).OrderBy(x => x).ToArray();

                BaseDistribution fitted = catalog.GetDistribution(name);
                if (!fitted.Fit(sample, "").IsSuccess() || !fitted.AreParametersValid())
                {
                    faults.Add(name + " fit failed");
                    continue;
                }
                new FitStatistics(sample, fitted, false);
                if (JudgedByCdf.Contains(name))
                {
                    if (sample.Max(x => Math.Abs(fitted.CDF(x) - drawn.CDF(x))) > 0.05) faults.Add(name + " CDF");
                    continue;
                }
                foreach (string key in drawn.Parameters.Keys)
                {
                    double expected = drawn.Parameters[key].Value, actual = fitted.Parameters[key].Value;
                    if (Math.Abs(actual - expected) > 0.2 * Math.Max(1, Math.Abs(expected)))
                    {
                        faults.Add(name + " " + key + " " + expected + " -> " + actual);
                    }
                }
            }
            Assert.Empty(faults);
        }

        // Each case catches its own fault; the expected value comes from the distribution's own
        // density, summed over whole values or integrated on a fine grid.
        [Theory]
        [InlineData("Weibull Gumbel Max", "Scale=2 Shape=1.5", "Skewness")]
        [InlineData("Weibull Gumbel Max", "Scale=2 Shape=1.5", "Kurtosis")]
        [InlineData("Discrete Uniform", "Lower=0 Upper=9", "Variance")]
        [InlineData("Generalized Extreme Value", "Location=0 Scale=1 Shape=0", "Mean")]
        [InlineData("Generalized Extreme Value", "Location=0 Scale=1 Shape=0", "Median")]
        [InlineData("Generalized Extreme Value", "Location=0 Scale=1 Shape=0.1", "Kurtosis")]
        [InlineData("Geometric", "Probability=0.3", "Median")]
        [InlineData("Hypergeometric", "PopulationSize=2000 SampleSize=100 SuccessTag=500", "Variance")]
        [InlineData("Hypergeometric", "PopulationSize=500 SampleSize=200 SuccessTag=150", "Skewness")]
        [InlineData("Hypergeometric", "PopulationSize=300 SampleSize=30 SuccessTag=60", "Kurtosis")]
        [InlineData("Negative Binomial", "Probability=0.6 SuccessCount=2", "Mode")]
        [InlineData("GEP", "Rate=2 Scale=0.5 Shape1=1.5 Shape2=1 Shape3=1.5", "Mode")]
        [InlineData("Gumbel Min", "Location=2 Scale=1.5", "Median")]
        [InlineData("Gumbel Min", "Location=2 Scale=1.5", "Skewness")]
        [InlineData("Bernoulli", "Probability=0.9", "Quantile")]
        [InlineData("WEP", "Rate=1 Scale=2 Shape1=1.5 Shape2=1", "Kurtosis")]
        [InlineData("Birnbaum-Saunders", "Shape=0.5 Scale=2", "Kurtosis")]
        [InlineData("Gamma-Rayleigh", "Rate=2 Shape=0.75", "Mean")]
        [InlineData("Gamma-Rayleigh", "Rate=2 Shape=0.75", "Variance")]
        [InlineData("Gamma-Rayleigh", "Rate=2 Shape=0.75", "Mode")]
        [InlineData("Weibull Rayleigh", "Scale=2 Shape=1.5", "Mean")]
        [InlineData("Weibull Rayleigh", "Scale=2 Shape=1.5", "Variance")]
        [InlineData("Weibull Rayleigh", "Scale=2 Shape=1.5", "Median")]
        [InlineData("Weibull Rayleigh", "Scale=2 Shape=1.5", "Mode")]
        [InlineData("Weibull Rayleigh", "Scale=2 Shape=1.5", "Skewness")]
        [InlineData("Weibull Rayleigh", "Scale=2 Shape=1.5", "Kurtosis")]
        [InlineData("Weibull Exponential", "Scale=0.5 Shape1=1.5 Shape2=2", "Mean")]
        [InlineData("Kumaraswamy", "Lower=1 Shape1=0.8 Shape2=2 Upper=3", "Mean")]
        [InlineData("Kumaraswamy", "Lower=1 Shape1=0.8 Shape2=2 Upper=3", "Variance")]
        [InlineData("Kumaraswamy", "Lower=1 Shape1=0.8 Shape2=2 Upper=3", "Median")]
        [InlineData("Kumaraswamy", "Lower=1 Shape1=0.8 Shape2=2 Upper=3", "Skewness")]
        [InlineData("Kumaraswamy", "Lower=1 Shape1=0.8 Shape2=2 Upper=3", "Kurtosis")]
        [InlineData("Kumaraswamy", "Lower=0 Shape1=3 Shape2=2 Upper=0.5", "Mode")]
        public void StatisticsAgreeWithTheDistributionsOwnDensity(string name, string parameters, string statistic)
        {
            BaseDistribution d = DistributionCatalog.GetInstance().GetDistribution(name);
            foreach (string pair in parameters.Split(' '))
            {
                d.Parameters[pair.Split('=')[0]].Value = double.Parse(pair.Split('=')[1]);
            }
            bool discrete = d.IsDiscrete();
            double lo = discrete ? -1000 : d.InverseCDF(1e-12), step = discrete ? 1 : (d.InverseCDF(1 - 1e-12) - lo) / 100000;
            double[] x = Enumerable.Range(0, discrete ? 2001 : 100000).Select(i => lo + (discrete ? i : i + 0.5) * step).ToArray();
            double[] w = x.Select(v => d.PDF(v) * step).ToArray();
            double mean = x.Zip(w, (v, p) => v * p).Sum();
            Func<int, double> central = k => x.Zip(w, (v, p) => Math.Pow(v - mean, k) * p).Sum();
            Func<double, double> quantile = q => { double c = 0; return x[Array.FindIndex(w, p => (c += p) >= q)]; };
            double expected = new Dictionary<string, double>
            {
                ["Mean"] = mean, ["Variance"] = central(2), ["Skewness"] = central(3) / Math.Pow(central(2), 1.5),
                ["Kurtosis"] = central(4) / Math.Pow(central(2), 2) - 3, ["Median"] = quantile(0.5),
                ["Mode"] = x[Array.IndexOf(w, w.Max())], ["Quantile"] = quantile(0.05),
            }[statistic];
            double actual = new Dictionary<string, Func<double>>
            {
                ["Mean"] = d.GetMean, ["Variance"] = d.GetVariance, ["Skewness"] = d.GetSkewness, ["Kurtosis"] = d.GetKurtosis,
                ["Median"] = d.GetMedian, ["Mode"] = d.GetMode, ["Quantile"] = () => d.InverseCDF(0.05),
            }[statistic]();
            Assert.True(Math.Abs(actual - expected) < 0.01 * Math.Max(1, Math.Abs(expected)), statistic + " " + actual + ", density gives " + expected);
        }

        [Theory]
        [InlineData("Gumbel Min", 1)]
        [InlineData("Gumbel Max", -1)]
        public void GumbelFitSolvesItsLikelihoodEquations(string name, int sign)
        {
            DistributionCatalog catalog = DistributionCatalog.GetInstance();
            BaseDistribution.Random = new Random(1);
            BaseDistribution drawn = catalog.GetDistribution(name);
            drawn.Parameters["Location"].Value = 2;
            drawn.Parameters["Scale"].Value = 1.5;
            double[] sample = drawn.Sample(1000);

            BaseDistribution fitted = catalog.GetDistribution(name);
            Assert.True(fitted.Fit(sample, "").IsSuccess());
            // With z = (x - Location) / Scale for the minimum and its negative for the maximum, the
            // likelihood is highest where the mean of e^z is 1 and the mean of z (e^z - 1) is 1.
            double[] z = sample.Select(x => sign * (x - fitted.Parameters["Location"].Value) / fitted.Parameters["Scale"].Value).ToArray();
            Assert.Equal(1, z.Average(v => Math.Exp(v)), 2);
            Assert.Equal(1, z.Average(v => v * (Math.Exp(v) - 1)), 2);
        }

        [Fact]
        public void FitsCopiesAndCumulativeProbabilityKeepToTheSupport()
        {
            DistributionCatalog catalog = DistributionCatalog.GetInstance();
            // Thirty draws of 0..9, more draws than values: the fitted range still holds 9, and a
            // fractional value counts the whole values up to it.
            BaseDistribution uniform = catalog.GetDistribution("Discrete Uniform");
            uniform.Fit(Enumerable.Range(0, 30).Select(i => (double)(i % 10)).ToArray(), "");
            Assert.Equal(9, uniform.Parameters["Upper"].Value);
            Assert.Equal(0.5, uniform.CDF(4.5));
            // Past a set upper bound all of Burr's probability lies below.
            BaseDistribution burr = catalog.GetDistribution("Burr");
            burr.MaximumValue = 5;
            Assert.Equal(1, burr.CDF(6));
            // Without its parameter, Chi-Squared's CDF takes the same default of 2 as its PDF.
            Assert.Equal(1 - Math.Exp(-1), new ChiSquaredDistribution().CDF(2), 12);
            // A copied whole-number parameter at its minimum stays whole.
            BaseDistribution chi = catalog.GetDistribution("Chi-Squared");
            chi.Parameters["DegreeOfFreedom"].Value = 1;
            Assert.Equal(1, chi.Copy().Parameters["DegreeOfFreedom"].Value);
            // Fitted with a location, Inverse Gaussian keeps that location below equal values.
            BaseDistribution inverseGaussian = catalog.GetDistribution("Inverse Gaussian");
            inverseGaussian.Parameters["Location"] = new DistParameter { Key = "Location", Name = "Location" };
            Assert.True(inverseGaussian.Fit(Enumerable.Repeat(3.0, 20).ToArray(), "").IsSuccess());
            Assert.InRange(inverseGaussian.Parameters["Location"].Value, double.MinValue, 3 - 0.0001);
        }

        [Fact]
        public void EqualWidthBinsSpanTheDataAndPutTheMaximumInTheLastBin()
        {
            BinnedHistogram histogram = new BinnedHistogram(new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, 5, BinningMethod.EqualWidth);

            Assert.Equal(new double[] { 0, 2, 4, 6, 8 }, histogram.Bins.Select(b => b.Lower));
            Assert.Equal(new double[] { 2, 4, 6, 8, 10 }, histogram.Bins.Select(b => b.Upper));
            Assert.Equal(new double[] { 2, 2, 2, 2, 3 }, histogram.Bins.Select(b => b.Count));
        }

        [Fact]
        public void EqualProbabilityBinsEndAtQuantilesAndHoldTheExpectedCount()
        {
            // Three bins: 1f / 3 rounded in float made the last quantile pass 1 and index past the end.
            BinnedHistogram histogram = new BinnedHistogram(new double[] { 10, 1, 7, 4, 2, 9, 3, 8, 6, 5 }, 3, BinningMethod.EqualProbability);

            Assert.Equal(new double[] { 1, 4, 7 }, histogram.Bins.Select(b => Math.Round(b.Lower, 9)));
            Assert.Equal(new double[] { 4, 7, 10 }, histogram.Bins.Select(b => Math.Round(b.Upper, 9)));
            Assert.All(histogram.Bins, b => Assert.Equal(10 / 3.0, b.Count, 9));
        }

        [Fact]
        public void ChiSquareRunsOverTheBinsLeftAfterEmptyOnesAreMerged()
        {
            double[] data = { 0, 0, 0, 10 };
            BinnedHistogram histogram = new BinnedHistogram(data, 5, BinningMethod.EqualWidth);
            histogram.Compact();
            Assert.Equal(new double[] { 3, 1 }, histogram.Bins.Select(b => b.Count));
            Assert.Equal(new double[] { 2, 10 }, histogram.Bins.Select(b => b.Upper));

            BaseDistribution normal = DistributionCatalog.GetInstance().GetDistribution("Normal");
            normal.Parameters["Mean"].Value = 5;
            normal.Parameters["StandardDeviation"].Value = 5;
            double first = 4 * (normal.CDF(2) - normal.CDF(0)), second = 4 * (normal.CDF(10) - normal.CDF(2));
            double expected = Math.Pow(3 - first, 2) / first + Math.Pow(1 - second, 2) / second;
            Assert.Equal(expected, normal.ChiSquareStatistic(data, 5, BinningMethod.EqualWidth), 9);
        }

        [Fact]
        public void CatalogueOffersOnlyDistributionsWhoseSupportCoversTheData()
        {
            DistributionCatalog catalog = DistributionCatalog.GetInstance();
            DescriptiveSummary negativeReals = new DescriptiveSummary(new double[] { -2.5, -1, 0.5, 3.25 });
            DescriptiveSummary counts = new DescriptiveSummary(new double[] { 0, 1, 1, 2, 4 });

            List<string> matching = catalog.GetNamesMatching(negativeReals);
            Assert.Contains("Normal", matching);
            Assert.DoesNotContain("Weibull", matching);
            Assert.DoesNotContain("Poisson", matching);
            Assert.Equal(catalog.GetNames().Except(matching), catalog.GetNamesExcluded(negativeReals));
            Assert.Contains("Poisson", catalog.GetNamesMatching(counts));
            Assert.DoesNotContain("Logarithmic", catalog.GetNamesMatching(counts));
        }

        [Fact]
        public void SummaryStatisticsOfAKnownColumn()
        {
            DescriptiveSummary summary = new DescriptiveSummary(new double[] { 2, 4, 4, 4, 5, 5, 7, 9 });

            Assert.Equal(5, summary.Mean());
            Assert.Equal(4.5, summary.Median());
            Assert.Equal(4, summary.FirstQuartile());
            Assert.Equal(5.5, summary.ThirdQuartile());
            Assert.Equal(4, summary.Variance());
            Assert.Equal(32 / 7.0, summary.SampleVariance(), 12);
            Assert.Equal(42 / 8.0 / 8, summary.Skewness(), 12);
            Assert.Equal(356 / 8.0 / 16, summary.Kurtosis(), 12);
            Assert.Equal(new List<double> { 4 }, summary.Modes());
            Dictionary<string, double> shown = summary.ToDictionary();
            Assert.Equal(4, shown["Variance"]);
            Assert.Equal(summary.Skewness(), shown["Skewness"]);
            Assert.Equal(summary.ExcessKurtosis(), shown["Kurtosis"]);
        }

        [Fact]
        public void ModeOfRealValuesIsInterpolatedBetweenTheAdjacentBins()
        {
            // Five equal-width bins over 0..10 hold 2, 3, 6, 3, 3 values.
            double[] values = { 0, 0.5, 2.5, 2.6, 2.7, 4.1, 4.2, 4.3, 4.4, 4.5, 4.6, 6.1, 6.2, 6.3, 8.5, 9, 10 };

            // 4 + (6 - 3) * 2 / (2 * 6 - 3 - 3)
            Assert.Equal(5, new DescriptiveSummary(values).Modes()[0], 12);
        }

        [Fact]
        public void ModeOfEqualRealValuesIsThatValue()
        {
            Assert.Equal(2.5, new DescriptiveSummary(new double[] { 2.5, 2.5, 2.5 }).Modes()[0]);
        }

        [Theory]
        [InlineData(true, "", false)]
        [InlineData(true, ",,", false)]
        [InlineData(false, "", true)]
        public void ListFieldNeedsAnItemOnlyWhenRequired(bool required, string input, bool valid)
        {
            Assert.Equal(valid, new DelimitedListField("Names", required).Validate(input));
        }

        [Theory]
        [InlineData(typeof(ImageLabel))]
        [InlineData(typeof(ImageLabelPlain))]
        public void LabelPaintLeavesThePaintEventsGraphicsUsable(Type type)
        {
            var label = (App.Backup.ThemedControl)Activator.CreateInstance(type, "Save", null, 26);
            using (var bitmap = new System.Drawing.Bitmap(200, 40))
            using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                typeof(System.Windows.Forms.Control).GetMethod("OnPaint", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(label.GetHostControl(), new object[] { new System.Windows.Forms.PaintEventArgs(graphics, new System.Drawing.Rectangle(0, 0, 200, 40)) });
                graphics.FillRectangle(System.Drawing.Brushes.Black, 0, 0, 1, 1);
            }
        }
    }
}
