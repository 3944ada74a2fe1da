/*
 * F distribution on non-negative values that hands every quantity to MathNet's FisherSnedecor,
 * building a new instance from the two degrees of freedom on each call where one is needed. The
 * degrees of freedom are read back from the Parameters map through an int cast, so fractional
 * values are truncated. Mode and mean check by hand the ranges where they exist. Median, variance
 * and skewness instead catch any exception from the library and return NaN. Kurtosis is not
 * computed.
 */
using App.Backup;
using ChartData;
using Support;
using MathNet.Numerics.Distributions;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.Statistics;

namespace QuanoVan.Distribution
{
    class FDistribution : ContinuousDistributionBase
    {
        public int DegreeOfFreedom1 {
            // The cast truncates toward zero, so a stored 4.7 reads as 4; the default of 4 applies
            // only when the key is absent.
            get => Parameters.ContainsKey(Strings.DegreeOfFreedom1ParameterKey()) ? (int)Parameters[Strings.DegreeOfFreedom1ParameterKey()].Value : 4;
            set => Parameters[Strings.DegreeOfFreedom1ParameterKey()].Value = value;
        }


        public int DegreeOfFreedom2 {
            get => Parameters.ContainsKey(Strings.DegreeOfFreedom2ParameterKey()) ? (int)Parameters[Strings.DegreeOfFreedom2ParameterKey()].Value : 5;
            set => Parameters[Strings.DegreeOfFreedom2ParameterKey()].Value = value;
        }

        public FDistribution()
        {
            MinimumValue = 0.0;
        }

        public override double GetMode()
        {
            double v = DegreeOfFreedom1;
            double v2 = DegreeOfFreedom2;
            // With at most 2 numerator degrees of freedom the density peaks at the origin, so 0 is
            // returned without calling the library.
            if (v > 2.0)
            {
                FisherSnedecor fisherSnedecor = new FisherSnedecor(v, v2);
                return fisherSnedecor.Mode;
            }
            return 0.0;
        }

        public override double GetMean()
        {
            double v = DegreeOfFreedom1;
            double v2 = DegreeOfFreedom2;
            // The mean needs more than 2 denominator degrees of freedom; otherwise NaN.
            if (v2 > 2.0)
            {
                FisherSnedecor fisherSnedecor = new FisherSnedecor(v, v2);
                return fisherSnedecor.Mean;
            }
            return double.NaN;
        }

        public override double GetMedian()
        {
            double v = DegreeOfFreedom1;
            double v2 = DegreeOfFreedom2;
            // Any exception thrown while building the distribution or reading the value becomes
            // NaN.
            try
            {
                FisherSnedecor fisherSnedecor = new FisherSnedecor(v, v2);
                return fisherSnedecor.Median;
            }
            catch
            {
                return double.NaN;
            }
        }

        public override double GetVariance()
        {
            double v = DegreeOfFreedom1;
            double v2 = DegreeOfFreedom2;
            try
            {
                FisherSnedecor fisherSnedecor = new FisherSnedecor(v, v2);
                return fisherSnedecor.Variance;
            }
            catch
            {
                return double.NaN;
            }
        }

        public override double GetSkewness()
        {
            double v = DegreeOfFreedom1;
            double v2 = DegreeOfFreedom2;
            try
            {
                FisherSnedecor fisherSnedecor = new FisherSnedecor(v, v2);
                return fisherSnedecor.Skewness;
            }
            catch
            {
                return double.NaN;
            }
        }

        public override double GetKurtosis()
        {
            return double.NaN;
        }

        public override double CDF(double x)
        {
            double v = DegreeOfFreedom1;
            double v2 = DegreeOfFreedom2;
            if (x < GetMinimumBound())
            {
                return 0.0;
            }

            // The static MathNet call builds no instance; only values below the minimum bound are
            // cut off first.
            return FisherSnedecor.CDF(v, v2, x);
        }

        public override FitResult Fit(double[] data, string method)
        {
            return FitByMaxLikelihood(data);
        }

        public override double InverseCDF(double p)
        {
            double v = DegreeOfFreedom1;
            double v2 = DegreeOfFreedom2;
            // p is passed to MathNet unchecked.
            return FisherSnedecor.InvCDF(v, v2, p);
        }

        public override double PDF(double x)
        {
            double v = DegreeOfFreedom1;
            double v2 = DegreeOfFreedom2;
            if (x < GetMinimumBound())
            {
                return 0.0;
            }

            return FisherSnedecor.PDF(v, v2, x);
        }
    }
}
