/*
 * Models equal mass on each integer from Lower to Upper, both read from Parameters with defaults 0
 * and 10. The moments use n = Upper - Lower + 1 values, and CDF and InverseCDF are closed forms.
 * Fit takes the sample range and widens its top end. AreParametersValid adds Lower < Upper to the
 * base checks.
 */
using System;
using System.Linq;
using MathNet.Numerics;
using QuanoVan.Distribution;
using App.Backup;
using Support;

namespace QuanoVan.Distribution
{
    public class DiscreteUniformDistribution : BaseDiscreteDistribution
    {
        public int Lower
        {
            get => Parameters.ContainsKey(Strings.dqt()) ? (int) Parameters[Strings.dqt()].Value : 0;
            set => Parameters[Strings.dqt()].Value = value;
        }
        public int Upper
        {
            get => Parameters.ContainsKey(Strings.dqu()) ? (int) Parameters[Strings.dqu()].Value : 10;
            set => Parameters[Strings.dqu()].Value = value;
        }
        public override double GetMode()
        {
            // Every value is a mode, and the lowest one is reported.
            return Lower;
        }
        public override double GetMean()
        {
            var a = Lower;
            var b = Upper;
            return (a + b) / 2.0;
        }
        public override double GetMedian()
        {
            var a = Lower;
            var b = Upper;
            return (a + b) / 2.0;
        }
        public override double GetVariance()
        {
            var a = Lower;
            var b = Upper;
            // With a = 0 and b = 9 this is (100 - 1)/12 = 8.25.
            return (Math.Pow(b-a+1, 2) - 1)/12.0;
        }
        public override double GetSkewness()
        {
            return 0;
        }
        public override double GetKurtosis()
        {
            var a = Lower;
            var b = Upper;
            var n = b - a + 1;
            // This is excess kurtosis. Whenever AreParametersValid holds, n >= 2, so n*n - 1 is
            // never zero. With n = 10 the value is -606/495, about -1.22.
            return -6.0 * (n * n + 1) / (5.0 * (n * n - 1));
        }

        public override FitResult Fit(double[] data, string method)
        {
            var min = (int) data.Min();
            var max = (int) data.Max();
            var count = data.Count();
            Lower = min;
            // Integer arithmetic throughout: the maximum plus the mean gap between draws over the
            // observed range. With min = 0, max = 20 and count = 10, Upper = 20 + 2 = 22; with more
            // draws than values, Upper stays at the maximum.
            Upper = max + (max - min)/count;
            return new FitResult(true, Strings.djd(), null);
        }
        public override double CDF(double x)
        {
            var a = Lower;
            var b = Upper;
            if (x < a) return 0;
            if (x > b) return 1;
            // With a = 0, b = 9 and x = 4 this gives 5/10 = 0.5. Fractional x is floored, so
            // CDF(4.5) is CDF(4), as for the other discrete distributions.
            return (Math.Floor(x) - a + 1) / (float)(b - a + 1);
        }
        public override double InverseCDF(double p)
        {
            var a = Lower;
            var b = Upper;
            var n = b - a + 1;
            // Gives the smallest integer whose CDF reaches p. With a = 0, b = 9 and p = 0.5,
            // ceil(5) + 0 - 1 = 4, and CDF(4) = 0.5. With p = 0.55 the result is 5, where the CDF
            // is 0.6.
            return (int)Math.Ceiling(p * n) + a - 1;
        }
        public override double PDF(double x)
        {
            // Safety checks
            var a = Lower;
            var b = Upper;
            if (x < a || x > b) return 0;
            // The mass is computed in single precision and then widened to double.
            return 1.0f / (b - a + 1);
        }
        public override bool AreParametersValid()
        {
            return base.AreParametersValid() && Lower < Upper;
        }
    }
}
