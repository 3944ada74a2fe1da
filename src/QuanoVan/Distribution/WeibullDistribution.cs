/*
 * Models the two-parameter Weibull distribution with shape k and scale λ. Its moments come in
 * closed form through the Gamma function, and CDF, PDF and fitting are delegated to MathNet's
 * Weibull. The skewness builds on the mean and variance, and the kurtosis builds on all three.
 */
using System;
using App.Backup;
using ChartData;

namespace QuanoVan.Distribution
{
    public class WeibullDistribution : ContinuousDistributionBase
    {
        /// <summary>
        /// Shape Parameter
        /// </summary>
        public double Shape
        {
            get
            {
                // The defaults of 2 and 3 apply only when the parameter is absent.
                if (!Parameters.ContainsKey("Shape")) { return 2; }
                return Parameters["Shape"].Value;
            }
            set
            {
                Parameters["Shape"].Value = value;
            }
        }
        public double Scale
        {
            get
            {
                if (!Parameters.ContainsKey("Scale")) { return 3; }
                return Parameters["Scale"].Value;
            }
            set
            {
                Parameters["Scale"].Value = value;
            }
        }

        public WeibullDistribution() : base()
        {
            // Supported values start at zero. The catalog's GetDistribution overwrites this only
            // when a definition has minimum_supported_value.
            MinimumValue = 0.0;
        }

        public override double GetMode()
        {
            double k = Shape;
            double lam = Scale;

            // For k = 2 and λ = 3 the mode is sqrt(1/2) · 3 ≈ 2.121; for k ≤ 1 the density is
            // highest at zero.
            if (k > 1)
            {
                return Math.Pow((k - 1) / k, 1d / k) * lam;
            }
            else
            {
                return 0;
            }
        }

        public override double GetMean()
        {
            // Computes λ · Γ(1 + 1/k); with k = 2 and λ = 3 that is 3 · 0.886 ≈ 2.659.
            return Scale * MathNet.Numerics.SpecialFunctions.Gamma(1 + 1 / Shape);
        }

        public override double GetMedian()
        {
            return Scale * Math.Pow(Math.Log(2), 1.0 / Shape);
        }

        public override double GetVariance()
        {
            double lam = Scale;
            double k = Shape;

            double g1 = MathNet.Numerics.SpecialFunctions.Gamma(1 + 2.0 / k);
            double g2 = MathNet.Numerics.SpecialFunctions.Gamma(1 + 1.0 / k);

            return lam * lam * (g1 - g2 * g2);
        }

        public override double GetSkewness()
        {
            double lam = Scale;
            double k = Shape;

            double m = GetMean();
            double s2 = GetVariance();
            double s = Math.Sqrt(s2);

            return (MathNet.Numerics.SpecialFunctions.Gamma(1 + 3 / k) * Math.Pow(lam, 3) - 3 * m * s2 - Math.Pow(m, 3)) / Math.Pow(s, 3);
        }

        public override double GetKurtosis()
        {
            double lam = Scale;
            double k = Shape;
            double m = GetMean();
            double s2 = GetVariance();
            double s = Math.Sqrt(s2);
            double g4 = MathNet.Numerics.SpecialFunctions.Gamma(1 + 4 / k);
            double skew = GetSkewness();

            // Subtracting 3 gives excess kurtosis, as the other distributions return.
            return (g4 * Math.Pow(lam, 4) - 4 * skew * Math.Pow(s, 3) * m - 6 * m * m * s2 - Math.Pow(m, 4)) / Math.Pow(s2, 2) - 3;
        }

        public override FitResult Fit(double[] data, string method)
        {

            var stats = new MathNet.Numerics.Statistics.DescriptiveStatistics(data, false);
            var shapeParameter = Parameters["Shape"];
            var scaleParameter = Parameters["Scale"];

            // The estimated shape and scale each pass through the DistParameter setter, which
            // adjusts values at or below the parameter's Minimum.
            var myWeibull = MathNet.Numerics.Distributions.Weibull.Estimate(data);

            shapeParameter.Value = myWeibull.Shape;
            scaleParameter.Value = myWeibull.Scale;
            return new FitResult(true, "OK", null);
        }

        public override double CDF(double x)
        {
            double k = Shape; //Shape
            double l = Scale; //Scale

            if (x < GetMinimumBound())
            {
                return 0.0;
            }
            return MathNet.Numerics.Distributions.Weibull.CDF(k, l, x);
        }

        public override double InverseCDF(double p)
        {

            double k = Shape;
            double l = Scale;

            // Closed form λ(−ln(1 − p))^(1/k). p = 0 gives 0 and p = 1 gives infinity. For k = 2,
            // λ = 3 and p = 0.5 it gives 3 · sqrt(ln 2) ≈ 2.498, which is the median.
            return l * Math.Pow(-Math.Log(1 - p), 1 / k);
        }

        public override double PDF(double x)
        {
            double k = Shape;
            double l = Scale;


            if (x < GetMinimumBound())
            {
                return 0.0;
            }
            return MathNet.Numerics.Distributions.Weibull.PDF(k, l, x);
        }

   
    }
}
