/*
 * Kumaraswamy distribution on [Lower, Upper] with two shapes, worked on the unit interval and then
 * stretched by the width and shifted by Lower. Lower and Upper are optional Parameters entries
 * that default to 0 and 1, and HasLower and HasUpper report whether they exist. Moments are built
 * from GetMoment, the raw moment on the unit interval, and are NaN when the interval has zero
 * width. When Lower exists, Fit seeds the interval from the data before the inherited
 * maximum-likelihood fit. The bound and start overrides keep the first entry of each array below
 * the data, the last entry above it, and take the two middle entries from the general bounds.
 */
using System;
using System.Linq;
using App.Backup;
using ChartData;
using Support;
using MathNet.Numerics;
using MathNet.Numerics.Distributions;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.Statistics;

namespace QuanoVan.Distribution
{
    public class KumaraswamyDistribution : ContinuousDistributionBase
    {
        public double Shape1 {
            get => Parameters.ContainsKey(Strings.Shape1ParameterKey()) ? Parameters[Strings.Shape1ParameterKey()].Value : 2d;
            set => Parameters[Strings.Shape1ParameterKey()].Value = value;
        }

        public double Shape2 {
            get => Parameters.ContainsKey(Strings.Shape2ParameterKey()) ? Parameters[Strings.Shape2ParameterKey()].Value : 2d;
            set => Parameters[Strings.Shape2ParameterKey()].Value = value;
        }

        public double Lower {
            get => Parameters.ContainsKey(Strings.LowerParameterKey()) ? Parameters[Strings.LowerParameterKey()].Value : 0d;
            set => Parameters[Strings.LowerParameterKey()].Value = value;
        }

        public double Upper {
            get => Parameters.ContainsKey(Strings.UpperParameterKey()) ? Parameters[Strings.UpperParameterKey()].Value : 1d;
            set => Parameters[Strings.UpperParameterKey()].Value = value;
        }

        public KumaraswamyDistribution()
        {
        }

        public override double GetMinimumBound()
        {
            return Lower;
        }

        public override double GetMaximumBound()
        {
            return Upper;
        }

        public bool HasLower()
        {
            return Parameters.ContainsKey(Strings.LowerParameterKey());
        }

        public bool HasUpper()
        {
            return Parameters.ContainsKey(Strings.UpperParameterKey());
        }

        public override double GetMode()
        {
            double shape1 = Shape1;
            double shape2 = Shape2;
            double lower = Lower;
            double upper = Upper;
            // Returns NaN unless both shapes are at least 1 and the interval is not empty.
            if (shape1 < 1.0 || shape2 < 1.0 || lower == upper)
            {
                return double.NaN;
            }
            // The mode on the unit interval, rescaled to [Lower, Upper].
            // Example: Shape1 = 2, Shape2 = 2 on [0, 1] gives sqrt(1/3), about 0.577.
            return Math.Pow((shape1 - 1) / (shape1 * shape2 - 1), 1.0 / shape1) * (upper - lower) + lower;
        }

        /// <summary>
        /// Raw moment E[U^x] on [0, 1]. Both shapes 2 with x = 1 give 2 * B(1.5, 2) = 8/15, about
        /// 0.533.
        /// </summary>
        private double GetMoment(double x)
        {
            double shape1 = Shape1;
            double shape2 = Shape2;
            return shape2 * SpecialFunctions.Beta(1.0 + (x / shape1), shape2);
        }

        public override double GetMean()
        {
            double shape1 = Shape1;
            double shape2 = Shape2;
            double lower = Lower;
            double upper = Upper;
            if (lower != upper)
            {
                // Unit-interval mean shape2 * Gamma(1+1/shape1) * Gamma(shape2) / Gamma(1+1/shape1+shape2),
                // stretched by the width and shifted by Lower.
                return (shape2 * SpecialFunctions.Gamma(1.0 + (1.0 / shape1)) * SpecialFunctions.Gamma(shape2)) / SpecialFunctions.Gamma(1.0 + (1.0 / shape1) + shape2) * (upper - lower) + lower;
            }
            return double.NaN;
        }

        public override double GetMedian()
        {
            double shape2 = Shape2;
            // Median on the unit interval, rescaled to [Lower, Upper]. Example: both shapes 2 on
            // [0, 1] gives sqrt(1 - 1/sqrt 2), about 0.541.
            return Math.Pow(1.0 - Math.Pow(2.0, -1.0 / shape2), 1.0 / Shape1) * (Upper - Lower) + Lower;
        }

        public override double GetVariance()
        {
            double lower = Lower;
            double upper = Upper;
            if (lower != upper)
            {
                // Unit-interval variance m2 - m1^2, multiplied by the squared width.
                return (this.GetMoment(2.0) - Math.Pow(GetMoment(1), 2)) * Math.Pow(upper - lower, 2);
            }
            return double.NaN;
        }

        public override double GetSkewness()
        {
            double lower = Lower;
            double upper = Upper;
            if (lower != upper)
            {
                // Skewness does not change with shift and scale, so all is taken on the unit
                // interval.
                double mean = GetMoment(1);
                double stdDev = Math.Sqrt(GetMoment(2) - mean * mean);
                return (this.GetMoment(3.0) - 3 * mean * GetMoment(2) + 2 * Math.Pow(mean, 3)) / Math.Pow(stdDev, 3);
            }
            return double.NaN;
        }

        public override double GetKurtosis()
        {
            double lower = Lower;
            double upper = Upper;
            if (lower != upper)
            {
                // On the unit interval, as for the skewness; excess kurtosis, as the other
                // distributions report it.
                double mean = GetMoment(1);
                double stdDev = Math.Sqrt(GetMoment(2) - mean * mean);
                double moment2 = GetMoment(2.0);
                double moment3 = GetMoment(3);
                return (GetMoment(4) - 4 * mean * moment3 + 6 * Math.Pow(mean, 2) * moment2 - 3 * Math.Pow(mean, 4)) / Math.Pow(stdDev, 4) - 3;
            }
            return double.NaN;
        }

        public override double CDF(double x)
        {
            // Below Lower the CDF is 0 and above Upper it is 1, so u below stays within [0, 1].
            if (x < GetMinimumBound())
            {
                return 0.0;
            }
            if (x > GetMaximumBound())
            {
                return 1.0;
            }
            double shape1 = Shape1;
            double shape2 = Shape2;
            double x2 = (x - Lower) / (Upper - Lower);
            // Example: both shapes 2 at u = 0.5 give 1 - 0.75^2 = 0.4375.
            return 1.0 - Math.Pow(1.0 - Math.Pow(x2, shape1), shape2);
        }

        public override FitResult Fit(double[] data, string method)
        {
            if (HasLower())
            {
                // Example: data from 5 to 10 start the fit with Lower 4 and Upper 10.
                Lower = data.Min() * 0.8;
                Upper = data.Max();
            }
            return FitByMaxLikelihood(data);
        }

        protected override double[] GetFitParametersLowerBound(double[] data)
        {
            double[] lowerBounds = GetParametersLowerBound();
            if (!HasLower())
            {
                return lowerBounds;
            }

            var stat = new DescriptiveStatistics(data);
            // Only the last entry changes: it must exceed the maximum by epsilon, the smaller of
            // 1e-4 and a thousandth of half the range. Data from 1 to 3 give 1e-4, so the bound is
            // 3.0001.
            double range = (stat.Maximum - stat.Minimum) / 2;
            double epsilon = Math.Min(1e-4, range / 1000);

            return new[]
            {
                lowerBounds[0],
                lowerBounds[1],
                lowerBounds[2],
                stat.Maximum + epsilon
            };
        }

        protected override double[] GetFitParametersUpperBound(double[] data)
        {
            double[] upperBounds = GetParametersUpperBound();
            if (!HasLower())
            {
                return upperBounds;
            }

            var stat = new DescriptiveStatistics(data);
            // Data from 1 to 3 cap the first entry at 0.9999 and the last at 5; with zero range,
            // epsilon is 0 and the caps equal the minimum and maximum.
            double range = stat.Maximum - stat.Minimum;
            double epsilon = Math.Min(1e-4, range / 1000);

            return new[]
            {
                stat.Minimum - epsilon,
                upperBounds[1],
                upperBounds[2],
                stat.Maximum + range
            };
        }

        protected override double[] GetInitialParameters(double[] data)
        {
            var stat = new DescriptiveStatistics(data);
            // Starts below the data, at shapes 4 and 5, and above the data by at most 2. Data from
            // 1 to 3 give -1, 4, 5, 5.
            return new[]
            {
                stat.Minimum - 2,
                4d,
                5d,
                stat.Maximum + Math.Min(2, stat.Maximum - stat.Minimum)
            };
        }

        public override double InverseCDF(double p)
        {
            double shape1 = Shape1;
            double shape2 = Shape2;
            double lower = Lower;
            double upper = Upper;
            // Solves the CDF for x: p = 0 gives Lower, p = 1 gives Upper, and p = 0.5 gives
            // GetMedian's value.
            return Math.Pow(1.0 - Math.Pow(1.0 - p, 1.0 / shape2), 1.0 / shape1) * (upper - lower) + lower;
        }

        public override double PDF(double x)
        {
            // The interval is half-open here, so the density at Upper itself is 0.
            if (x < GetMinimumBound() || x >= GetMaximumBound())
            {
                return 0.0;
            }
            double shape1 = Shape1;
            double shape2 = Shape2;
            double lower = Lower;
            double upper = Upper;
            double x2 = (x - Lower) / (Upper - Lower);
            // The unit-interval density divided by the width. Both shapes 2 at u = 0.5 on [0, 1]
            // give 2 * 2 * 0.5 * 0.75 = 1.5.
            return Shape1 * shape2 * Math.Pow(x2, shape1 - 1.0) * Math.Pow(1.0 - Math.Pow(x2, shape1), shape2 - 1.0) / (upper - lower);
        }

        public override bool AreParametersValid()
        {
            // Adds Lower < Upper to the base checks, which excludes the zero-width case where the
            // moment methods return NaN.
            return base.AreParametersValid() && Lower < Upper;
        }
    }
}
