/*
 * Dagum distribution on non-negative values with two shapes and a scale, with moments, quantiles
 * and densities in closed form. The mean exists only when Shape2 exceeds 1 and the variance only
 * when it exceeds 2; otherwise they return NaN, and skewness and kurtosis always do. CDF and
 * InverseCDF invert each other, and GetMedian is the quantile at 0.5. Fit ignores the method
 * string and defers to the inherited maximum-likelihood fit.
 */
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
    class DagumDistribution : ContinuousDistributionBase
    {
        public double Shape1 {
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
            // Sets the inherited MinimumValue to 0 for the non-negative support.
            MinimumValue = 0.0;
        }

        public override double GetMode()
        {
            double shape1 = Shape1;
            double shape2 = Shape2;
            double scale = Scale;
            // Example with the defaults 3, 3 and 1: ((9 - 1) / 4)^(1/3) = 2^(1/3), about 1.26.
            return scale * Math.Pow((shape2 * shape1 - 1.0) / (shape2 + 1.0), 1.0 / shape2);
        }

        public override double GetMean()
        {
            double shape1 = Shape1;
            double shape2 = Shape2;
            double scale = Scale;
            // Gamma(1 - 1/Shape2) needs a positive argument, which holds only for Shape2 > 1.
            if (shape2 <= 1.0)
            {
                return double.NaN;
            }

            double gammaProduct = SpecialFunctions.Gamma(1.0 - 1.0 / shape2) * SpecialFunctions.Gamma(shape1 + 1.0 / shape2);
            return scale * gammaProduct / SpecialFunctions.Gamma(shape1);
        }

        public override double GetMedian()
        {
            double shape1 = Shape1;
            double shape2 = Shape2;
            // With the defaults: (2^(1/3) - 1)^(-1/3), about 1.567. CDF at that point gives (1 +
            // 0.26)^(-3), about 0.5.
            return Scale * Math.Pow(-1.0 + Math.Pow(2.0, 1.0 / shape1), -1.0 / shape2);
        }

        public override double GetVariance()
        {
            double shape1 = Shape1;
            double shape2 = Shape2;
            double scale = Scale;
            if (shape2 <= 2.0)
            {
                return double.NaN;
            }

            double gammaMinus2 = SpecialFunctions.Gamma(1.0 - 2.0 / shape2);
            double gammaPlus2 = SpecialFunctions.Gamma(shape1 + 2.0 / shape2);
            double gammaMinus1 = SpecialFunctions.Gamma(1.0 - 1.0 / shape2);
            double gammaPlus1 = SpecialFunctions.Gamma(shape1 + 1.0 / shape2);
            double gammaShape1 = SpecialFunctions.Gamma(shape1);
            // The second raw moment minus the squared mean, both as Gamma ratios over
            // Gamma(Shape1), times Scale squared.
            return scale * scale * (gammaMinus2 * gammaPlus2 / gammaShape1 - Math.Pow(gammaMinus1 * gammaPlus1 / gammaShape1, 2.0));
        }

        public override double GetSkewness()
        {
            return double.NaN;
        }

        public override double GetKurtosis()
        {
            return double.NaN;
        }

        public override double CDF(double x)
        {
            double shape1 = Shape1;
            double shape2 = Shape2;
            double scale = Scale;
            // x = 0 passes this check, but Math.Pow(0, -Shape2) is infinity, so the expression
            // below still yields 0.
            if (x < GetMinimumBound())
            {
                return 0.0;
            }

            double ratio = x / scale;
            return Math.Pow(1.0 + Math.Pow(ratio, -shape2), -shape1);
        }

        public override FitResult Fit(double[] data, string method)
        {
            return FitByMaxLikelihood(data);
        }

        public override double InverseCDF(double p)
        {
            double shape1 = Shape1;
            double shape2 = Shape2;
            // Solves p = (1 + r^(-Shape2))^(-Shape1) for r = x / Scale. p = 0 yields 0 and p = 1
            // yields infinity.
            return Scale * Math.Pow(Math.Pow(p, -1.0 / shape1) - 1.0, -1.0 / shape2);
        }

        public override double PDF(double x)
        {
            double shape1 = Shape1;
            double shape2 = Shape2;
            double scale = Scale;
            if (x < GetMinimumBound())
            {
                return 0.0;
            }

            double ratio = x / scale;
            // ratio^(s1*s2 - 1) / scale equals x^(s1*s2 - 1) / Scale^(s1*s2), so the two Scale
            // factors together give the correct units.
            double denominator = scale * Math.Pow(1.0 + Math.Pow(ratio, shape2), shape1 + 1.0);
            return shape1 * shape2 * Math.Pow(ratio, shape1 * shape2 - 1.0) / denominator;
        }
    }
}
