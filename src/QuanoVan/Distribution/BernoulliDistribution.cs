/*
 * Models a single 0/1 trial whose success chance is Probability, read from Parameters with a
 * default of 0.5 when its key is absent. The moments, CDF, PDF and quantile are closed forms in
 * that one value, and Fit sets it to the sample mean.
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
    internal class BernoulliDistribution : BaseDiscreteDistribution
    {
        public double Probability
        {
            get => Parameters.ContainsKey(Strings.drd()) ? Parameters[Strings.drd()].Value : 0.5;
            set => Parameters[Strings.drd()].Value = value;
        }
        public BernoulliDistribution()
        {
            MinimumValue = 0;
            MaximumValue = 1;
        }
        public override double GetMode()
        {
            var p = Probability;
            // At exactly 0.5 the value 1 is chosen, and GetMedian makes the same choice.
            if (p < 0.5) return 0;
            return 1;
        }
        public override double GetMean()
        {
            return Probability;
        }
        public override double GetMedian()
        {
            var p = Probability;
            if (p < 0.5) return 0;
            return 1;
        }
        public override double GetVariance()
        {
            var p = Probability;
            var q = 1 - p;
            return p * q;
        }
        public override double GetSkewness()
        {
            var p = Probability;
            var q = 1 - p;
            return (q - p) / Math.Sqrt(q * p);
        }
        public override double GetKurtosis()
        {
            var p = Probability;
            var q = 1 - p;
            return (1 - 6 * p * q) / (p * q);
        }

        public override double CDF(double x)
        {
            // Safety checks
            var p = Probability;
            if (x < GetMinimumBound()) return 0;
            if (x > GetMaximumBound()) return 1;

            // x is truncated, so any x in [0, 1) gives the mass at 0, which is 1 - p.
            var k = (int)(x);
            if (k < 0) return 0;
            if (k == 0) return (1 - p);
            return 1;
        }

        public override FitResult Fit(double[] data, string method)
        {
            var n = data.Count();
            // Data {1, 0, 1, 1} gives 0.75. With no data n is 0, and 0.0/0 makes Probability NaN.
            Probability = data.Sum() / n;
            return new FitResult(true, Strings.djd(), null);
        }
        /// <summary>
        /// With Probability 0.3, p = 0.8 returns 1 and p = 0.7 returns 0, since the boundary value
        /// itself belongs to 0.
        /// </summary>
        public override double InverseCDF(double p)
        {
            var p1 = Probability;
            // 0 holds the first 1 - Probability of the probability, 1 the rest.
            if (p > 1 - p1) return 1;
            return 0;
        }
        public override double PDF(double x)
        {
            // Safety checks
            var p = Probability;
            if (x < GetMinimumBound() || x > GetMaximumBound()) return 0;

            var k = (int)(x);
            if (k < 0) return 0;
            if (k == 0) return (1 - p);
            return p;
        }
    }
}
