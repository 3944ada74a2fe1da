/*
 * Shape and Scale are read from Parameters, with defaults 2 and 3. The summary statistics are
 * closed forms in lambda = 2*Shape and b = sqrt(Scale), and CDF, PDF and quantile are also closed
 * forms. Fit uses a profile maximum-likelihood search: for any trial shape the best scale is
 * solved exactly, and a Newton solver finds the shape.
 */
using System;
using System.Linq;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra.Double;
using QuanoVan.Distribution;
using App.Backup;
using App.Panels;
using ChartData;
using Support;

namespace QuanoVan.Distribution
{
    /// <summary>
    /// CDF is 1 - exp(-(x^2/Scale)^Shape), so X is Weibull with shape 2 * Shape and scale
    /// sqrt(Scale). It is built directly on ContinuousDistributionBase, so every moment is
    /// overridden here with those Weibull formulas.
    /// </summary>
    internal class WeibullRayleighDistribution : ContinuousDistributionBase
    {
        public double Shape
        {
            get => Parameters.ContainsKey(Strings.dqn()) ? Parameters[Strings.dqn()].Value : 2;
            set => Parameters[Strings.dqn()].Value = value;
        }
        public double Scale
        {
            get => Parameters.ContainsKey(Strings.dqo()) ? Parameters[Strings.dqo()].Value : 3;
            set => Parameters[Strings.dqo()].Value = value;
        }

        public WeibullRayleighDistribution()
        {
            MinimumValue = 0;
        }
        public override double GetMode()
        {
            var lambda = 2 * Shape;
            var b = Math.Sqrt(Scale);

            // For Shape <= 1/2 the mode is taken as 0.
            if (lambda > 1) return Math.Pow((lambda - 1) / lambda, 1 / lambda) * b;
            return 0;
        }
        public override double GetMean()
        {
            var b = Math.Sqrt(Scale);

            // With Shape = 1/2 (lambda = 1) this is sqrt(Scale), the exponential mean.
            return b * SpecialFunctions.Gamma(1 + 1 / (2 * Shape));
        }
        public override double GetMedian()
        {
            var b = Math.Sqrt(Scale);
            var lambda = 2 * Shape;

            return b * Math.Pow(Math.Log(2), 1 / lambda);
        }
        public override double GetVariance()
        {
            var b = Math.Sqrt(Scale);
            var lambda = 2 * Shape;

            var v1 = SpecialFunctions.Gamma(1 + 2 / lambda);
            var v2 = SpecialFunctions.Gamma(1 + 1 / lambda);
            // With lambda = 1 and Scale = 1 this is 1 * (2 - 1) = 1.
            return b * b * (v1 - v2 * v2);
        }
        public override double GetSkewness()
        {
            var beta = Math.Sqrt(Scale);
            var lambda = 2 * Shape;
            var mean = GetMean();
            var variance = GetVariance();
            var stdev = Math.Sqrt(variance);

            // Third central moment from the raw one: E[X^3] - 3*mean*variance - mean^3, with
            // E[X^3] = b^3 * Gamma(1 + 3/lambda).
            var m3 = SpecialFunctions.Gamma(1 + 3 / lambda) * Math.Pow(beta, 3) -
                     3 * mean * variance - Math.Pow(mean, 3);

            return m3 / Math.Pow(stdev, 3);
        }

        public override double GetKurtosis()
        {
            var beta = Math.Sqrt(Scale);
            var lambda = 2 * Shape;
            var mean = GetMean();
            var variance = GetVariance();
            var stdev = Math.Sqrt(variance);

            var g1 = SpecialFunctions.Gamma(1 + 4 / lambda);
            var skew = GetSkewness();

            // This is the fourth central moment over variance squared, less 3. skew*stdev^3
            // recovers the third central moment, so this result depends on GetSkewness.
            return (g1 * Math.Pow(beta, 4) - 4*skew*Math.Pow(stdev, 3)*mean - 6*mean*mean*variance - Math.Pow(mean, 4))/Math.Pow(variance, 2) - 3;
        }
        public override double CDF(double x)
        {
            // Safety checks
            var shape = Shape;
            var scale = Scale;
            if (x < GetMinimumBound())
                return 0;

            // With Shape = 1 and Scale = 4, x = 2 gives 1 - e^(-1), about 0.632.
            return 1 - Math.Exp(-Math.Pow(x*x / scale, shape));
        }
        public override FitResult Fit(double[] data, string method)
        {
            return FitByMaxLikelihood(data);
        }
        public override FitResult FitByMaxLikelihood(double[] data)
        {
            var vdata = DenseVector.OfArray(data.ToArray());
            var sqd = vdata.PointwisePower(2);

            var n = data.Count();
            // For a fixed shape, setting the scale derivative of the log-likelihood to zero gives
            // Scale^shape = mean of x^(2*shape). So scalefcn returns the exact best scale, and
            // only the shape needs searching.
            Func<double, double> scalefcn =
                (shape) => Math.Pow(vdata.PointwisePower(2 * shape).Sum() / n, 1 / shape);

            // With y = x^2 and the scale from scalefcn, eq1 is the shape derivative of the
            // log-likelihood: n/shape + sum log(y/scale) - sum (y/scale)^shape * log(y/scale).
            // deriv differentiates eq1 in shape with the scale held fixed, giving the slope the
            // Newton solver uses.
            Func<double, Tuple<double, double>> derivfcn = (shape) =>
            {
                // Get scale measured for this shape
                var scale = scalefcn(shape);

                // Calculate the (special) MLE equation
                var e1 = (n / shape) + sqd.Divide(scale).PointwiseLog().Sum();
                var e2 = sqd.Divide(scale).PointwisePower(shape).PointwiseMultiply(sqd.Divide(scale).PointwiseLog()).Sum();
                var eq1 = e1 - e2;

                // Turn that into the first derivative
                var e3 = -n / (shape * shape);
                var e4 = ((sqd / scale).PointwisePower(shape).PointwiseMultiply((sqd / scale).PointwiseLog().PointwisePower(2))).Sum();
                var deriv = e3 - e4;
                return new Tuple<double, double>(eq1, deriv);
            };

            var solver = new NewtonSolver(MaximumIteration);
            // The search starts at shape 2. The scale is then recomputed from the final shape so
            // the two fitted values agree.
            var fittedShape = solver.FindRoot(derivfcn, 2);
            var fittedScale = scalefcn(fittedShape);

            Shape = fittedShape;
            Scale = fittedScale;

            return new FitResult(true, Strings.djd(), null);
        }

        public override double InverseCDF(double p)
        {
            var shape = Shape;
            // Solves the CDF: (x^2/Scale)^Shape = -log(1 - p), so x = sqrt(Scale) * (-log(1 -
            // p))^(1/(2*Shape)).
            return Math.Pow(Scale, 0.5) * Math.Pow(-Math.Log(1 - p), 1 / (2 * shape));
        }
        public override double PDF(double x)
        {
            var shape = Shape;
            var scale = Scale;

            if (x < GetMinimumBound())
                return 0;

            // The CDF's derivative: 2*Shape*x^(2*Shape-1)/Scale^Shape times the survival factor
            // exp(-(x^2/Scale)^Shape).
            return 2 * shape / Math.Pow(scale, shape) * Math.Pow(x, 2 * shape - 1) * Math.Exp(-Math.Pow(Math.Pow(x, 2) / scale, shape));
        }
        public override bool IsConvoluted()
        {
            return true;
        }
    }
}
