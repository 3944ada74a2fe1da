using System;
using App.Backup;
using ChartData;
using Support;
using MathNet.Numerics;
using MathNet.Numerics.Distributions;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

namespace QuanoVan.Distribution
{
    /// <summary>
    /// Dagum with two shape parameters and a scale; support starts at 0, which the constructor
    /// sets.
    /// </summary>
    class DagumDistribution : ContinuousDistributionBase
    {
        public double Shape1 {
            // The defaults 3, 3 and 1 apply only when a key is absent.
            get => Parameters.ContainsKey(Strings.Shape1ParameterKey()) ? Parameters[Strings.Shape1ParameterKey()].Value : 3;
            set => Parameters[Strings.Shape1ParameterKey()].Value = value;
        }

        public double Shape2 {
            get => Parameters.ContainsKey(Strings.Shape2ParameterKey()) ? Parameters[Strings.Shape2ParameterKey()].Value : 3;
            set => Parameters[Strings.Shape2ParameterKey()].Value = value;
        }

        public double Scale {
            get => Parameters.ContainsKey(Strings.ScaleParameterKey()) ? Parameters[Strings.ScaleParameterKey()].Value : 1;
            set => Parameters[Strings.ScaleParameterKey()].Value = value;
        }

        public DagumDistribution()
        {
            MinimumValue = 0.0;
        }

        public override double GetMode()
        {
            double num = Shape1;
            double num2 = Shape2;
            double num3 = Scale;
            // The mode is positive only when Shape2 * Shape1 > 1; below that the base is negative
            // and Math.Pow returns NaN.
            return num3 * Math.Pow((num2 * num - 1.0) / (num2 + 1.0), 1.0 / num2);
        }

        public override double GetMean()
        {
            double num = Shape1;
            double num2 = Shape2;
            double num3 = Scale;
            // The mean exists only for Shape2 > 1, where Gamma(1 - 1/Shape2) is finite.
            if (num2 <= 1.0)
            {
                return double.NaN;
            }

            double num4 = SpecialFunctions.Gamma(1.0 - 1.0 / num2) * SpecialFunctions.Gamma(num + 1.0 / num2);
            return num3 * num4 / SpecialFunctions.Gamma(num);
        }

        public override double GetMedian()
        {
            double num = Shape1;
            double num2 = Shape2;
            return Scale * Math.Pow(-1.0 + Math.Pow(2.0, 1.0 / num), -1.0 / num2);
        }

        public override double GetVariance()
        {
            double num = Shape1;
            double num2 = Shape2;
            double num3 = Scale;
            // The variance needs Shape2 > 2 so that Gamma(1 - 2/Shape2) is finite.
            if (num2 <= 2.0)
            {
                return double.NaN;
            }

            // Variance is Scale^2 * (G(1-2/b)G(a+2/b)/G(a) - (G(1-1/b)G(a+1/b)/G(a))^2), with a =
            // Shape1 and b = Shape2.
            double num4 = SpecialFunctions.Gamma(1.0 - 2.0 / num2);
            double num5 = SpecialFunctions.Gamma(num + 2.0 / num2);
            double num6 = SpecialFunctions.Gamma(1.0 - 1.0 / num2);
            double num7 = SpecialFunctions.Gamma(num + 1.0 / num2);
            double num8 = SpecialFunctions.Gamma(num);
            return num3 * num3 * (num4 * num5 / num8 - Math.Pow(num6 * num7 / num8, 2.0));
        }

        public override double GetSkewness()
        {
            _ = Shape1;
            _ = Shape2;
            _ = Scale;
            // Skewness and kurtosis are not computed and always return NaN.
            return double.NaN;
        }

        public override double GetKurtosis()
        {
            _ = Shape1;
            _ = Shape2;
            _ = Scale;
            return double.NaN;
        }

        public override double CDF(double x)
        {
            double num = Shape1;
            double num2 = Shape2;
            double num3 = Scale;
            if (x < GetMinimumBound())
            {
                return 0.0;
            }

            double num4 = x / num3;
            // F(x) = (1 + (x/Scale)^-Shape2)^-Shape1. At x = 0 the inner power is infinite, so the
            // result is 0.
            return Math.Pow(1.0 + Math.Pow(num4, 0.0 - num2), 0.0 - num);
        }

        public override FitResult Fit(double[] data, string method)
        {
            return FitByMaxLikelihood(data);
        }

        public override double InverseCDF(double p)
        {
            double num = Shape1;
            double num2 = Shape2;
            // Closed-form inverse. Example: p = 0.5 with shapes 3 and 3 and Scale 1 gives (2^(1/3)
            // - 1)^(-1/3), about 1.61.
            return Scale * Math.Pow(Math.Pow(p, -1.0 / num) - 1.0, -1.0 / num2);
        }

        public override double PDF(double x)
        {
            double num = Shape1;
            double num2 = Shape2;
            double num3 = Scale;
            if (x < GetMinimumBound())
            {
                return 0.0;
            }

            double num4 = x / num3;
            // Denominator Scale * (1 + (x/Scale)^Shape2)^(Shape1 + 1).
            double num5 = num3 * Math.Pow(1.0 + Math.Pow(num4, num2), num + 1.0);
            return num * num2 * Math.Pow(num4, num * num2 - 1.0) / num5;
        }
    }
}
