/*
 * Models the number of successes in Trial independent trials, each with chance Probability. Both
 * are read from Parameters, with defaults 2 and 0.5 when their keys are absent. The upper bound
 * follows Trial. CDF and PDF clip to the bounds, then call MathNet's binomial functions with x
 * truncated toward zero. Fit sets both parameters from the sample mean and variance.
 */
using System;
using System.Linq;
using MathNet.Numerics;
using MathNet.Numerics.Statistics;
using QuanoVan.Distribution;
using App.Backup;
using Support;

namespace QuanoVan.Distribution
{
    internal class BinomialDistribution : BaseDiscreteDistribution
    {
        public double Probability
        {
            get => Parameters.ContainsKey(Strings.drd()) ? Parameters[Strings.drd()].Value : 0.5;
            set => Parameters[Strings.drd()].Value = value;
        }

        public int Trial
        {
            get => Parameters.ContainsKey(Strings.drf()) ? (int) Parameters[Strings.drf()].Value : 2;
            set => Parameters[Strings.drf()].Value = value;
        }
        public BinomialDistribution()
        {
            MinimumValue = 0;
        }
        /// <summary>
        /// The upper bound tracks Trial rather than a fixed MaximumValue, so the bound checks in
        /// CDF and PDF move whenever Trial is set or refitted.
        /// </summary>
        public override double GetMaximumBound()
        {
            return Trial;
        }
        public override double GetMode()
        {
            var p = Probability;
            return Math.Floor((Trial + 1) * p);
        }
        public override double GetMean()
        {
            var p = Probability;
            return Trial * p;
        }
        public override double GetMedian()
        {
            var p = Probability;
            return Math.Floor(Trial * p);
        }
        public override double GetVariance()
        {
            var p = Probability;
            var q = 1 - p;
            return Trial * p * q;
        }
        public override double GetSkewness()
        {
            var p = Probability;
            var q = 1 - p;

            return (q - p) / Math.Sqrt(Trial * p * q);
        }
        public override double GetKurtosis()
        {
            var p = Probability;
            var q = 1 - p;

            return (1 - 6 * p * q) / (Trial * p * q);
        }

        public override double CDF(double x)
        {
            // Safety checks
            var p = Probability;
            var n = Trial;
            if (x < GetMinimumBound()) return 0;
            if (x > GetMaximumBound()) return 1;

            return MathNet.Numerics.Distributions.Binomial.CDF(p, n, (int)x);
        }
        public override FitResult Fit(double[] data, string method)
        {

            var stat = new DescriptiveStatistics(data);
            // Method of moments: mean np and variance np(1-p) give p = 1 - variance/mean. Example:
            // mean 4 and variance 2 give p = 0.5, and Trial = max(4/0.5, maximum) = 8 when no
            // value exceeds 8. Taking the maximum keeps every observed count inside the support.
            var probNew = 1 - stat.Variance/stat.Mean;
            // A variance above the mean makes probNew negative. The clamp lifts it to 0.0001, so
            // Trial becomes the larger of 10000 times the mean and the maximum.
            var p = Math.Min(1, Math.Max(0.0001, probNew));
            Probability = p;
            Trial = (int) Math.Max(stat.Mean/p, stat.Maximum);
            return new FitResult(true, Strings.djd(), null);
        }

        public override double PDF(double x)
        {
            // Safety checks
            var p = Probability;
            var n = Trial;
            if (x < GetMinimumBound() || x > GetMaximumBound()) return 0;

            return MathNet.Numerics.Distributions.Binomial.PMF(p, n, (int)x);
        }
    }
}
