/*
 * Models the count of failures before the first success, with support from 0 upward and no upper
 * bound set. Probability is read from Parameters with a default of 0.5. The mean, variance, CDF
 * and PDF are closed forms in it, and InverseCDF inverts the CDF directly.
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
    internal class GeometricDistribution : BaseDiscreteDistribution
    {
        public double Probability
        {
            get => Parameters.ContainsKey(Strings.drd()) ? Parameters[Strings.drd()].Value : 0.5;
            set => Parameters[Strings.drd()].Value = value;
        }
        public GeometricDistribution()
        {
            // Nmber of failures before the first success (excludes the success)
            MinimumValue = 0;
        }
        public override double GetMode()
        {
            return 0;
        }
        public override double GetMean()
        {
            var p = Probability;
            return (1 - p) / p;
        }
        public override double GetMedian()
        {
            var p = Probability;
            var q = 1 - p;
            // ceil(-1/log2(q)) - 1, a whole count. With p = 0.5 this is 1 - 1 = 0; with p = 0.3
            // it is 2 - 1 = 1.
            return Math.Ceiling(-1 / Math.Log(q, 2)) - 1;
        }
        public override double GetVariance()
        {
            var p = Probability;
            return (1 - p) / p / p;

        }
        public override double GetSkewness()
        {
            var p = Probability;
            var q = 1 - p;
            return (2 - p) / Math.Sqrt(q);
        }
        public override double GetKurtosis()
        {
            var p = Probability;
            var q = 1 - p;
            return 6.0 + (p * p / q);
        }
        public override double CDF(double x)
        {
            // Safety checks
            var p = Probability;
            var k = (int)x;
            if (x < MinimumValue) return 0;
            // Since k = (int)x, the mass up to k is 1 - (1-p)^(k+1). With p = 0.5 and x = 2 this
            // is 1 - 0.125 = 0.875.
            return 1 - Math.Pow(1 - p, k + 1);
        }
        public override FitResult Fit(double[] data, string method)
        {
            var n = (float)data.Count();
            // Probability becomes count over count plus sum, the estimate for failures counted
            // before the first success.
            Probability = n / (n + data.Sum());
            return new FitResult(true, Strings.djd(), null);
        }
        public override double InverseCDF(double p)
        {
            var p1 = Probability;
            var q = 1 - p1;
            // Gives the smallest k with 1 - q^(k+1) >= p. With Probability 0.5 and p = 0.875,
            // log(0.125)/log(0.5) = 3, so the result is 2, matching CDF(2). p = 0.8 gives
            // ceil(2.32) - 1 = 2 as well.
            return (Math.Ceiling(Math.Log(1 - p) / Math.Log(q)) - 1);
        }
        public override double PDF(double x)
        {
            // Safety checks
            var p = Probability;
            var k = (int)x;
            if (x < MinimumValue) return 0;
            // The mass at k is p(1-p)^k. With p = 0.5, PDF(0) = 0.5 and PDF(2) = 0.125.
            return p * Math.Pow(1 - p, k);
        }
    }

}
