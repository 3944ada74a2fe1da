using System;
using System.Linq;
using App.Backup;
using App.Panels;
using ChartData;
using Support;
using MathNet.Numerics;
using MathNet.Numerics.Distributions;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

namespace QuanoVan.Distribution
{
    /// <summary>
    /// Gamma-Rayleigh: X^2 follows a Gamma distribution with the given Shape and Rate. Without
    /// parameter keys every getter returns NaN.
    /// </summary>
    class GammaRayleighDistribution : ContinuousDistributionBase
    {
        public double Shape {
            get => Parameters.ContainsKey(Strings.ShapeParameterKey()) ? Parameters[Strings.ShapeParameterKey()].Value : double.NaN;
            set => Parameters[Strings.ShapeParameterKey()].Value = value;
        }


        public double Rate {
            get => Parameters.ContainsKey(Strings.RateParameterKey()) ? Parameters[Strings.RateParameterKey()].Value : double.NaN;
            set => Parameters[Strings.RateParameterKey()].Value = value;
        }

        public GammaRayleighDistribution()
        {
            MinimumValue = 0.0;
        }

        public override double GetMode()
        {
            if (Shape >= 1)
            {
                // The mode, mean and moments below use the Gamma formulas of X^2, not of X itself.
                return (Shape - 1) / Rate;
            }
            return 0.0;
        }

        public override double GetMean()
        {
            return Shape / Rate;
        }

        public override double GetVariance()
        {
            double shape = Shape;
            double beta = Rate;
            return shape / Math.Pow(beta, 2);
        }

        public override double GetSkewness()
        {
            double num = Shape;
            return 2 / Math.Sqrt(num);
        }

        public override double GetKurtosis()
        {
            double num = Shape;
            return 6 / num;
        }

        public override double CDF(double x)
        {
            double N = Shape;
            double B = Rate;
            if (x < GetMinimumBound())
            {
                return 0.0;
            }
            // Uses the Gamma CDF with unit scale at Rate * x^2.
            return Gamma.CDF(N, 1, B * x * x);
        }

        public override FitResult Fit(double[] data, string method)
        {
            return FitByMaxLikelihood(data);
        }

        public override FitResult FitByMaxLikelihood(double[] data)
        {
            Vector<double> vector = DenseVector.OfArray(data.ToArray());
            Vector<double> vector2 = vector.PointwisePower(2);
            double sumx = vector2.Sum();
            double sumlogx = vector.PointwiseLog().Sum();
            int num = data.Count();
            Func<double, Tuple<double, double>> fn = (double shape) =>
            {
                double num2 = MathNet.Numerics.SpecialFunctions.DiGamma(shape);
                // Score equation in Shape after Rate is replaced by n * Shape / sum(x^2). Every
                // sample must be positive, or the log sum becomes NaN or -infinity.
                double num3 = (double)num * Math.Log((double)num * shape / sumx) - (double)num * num2 + 2.0 * sumlogx;
                // Derivative term for Newton's method, standing in for the trigamma of Shape.
                double num4 = NumberFormatter.ComputeApproximation(shape);
                double num5 = (double)num / shape - (double)num * num4;
                return new Tuple<double, double>(num3, num5);
            };

            var solver = new NewtonSolver(BaseDistribution.MaximumIteration);
              var N = solver.FindRoot(fn, 2.0);
              // Closed-form Rate once Shape is known: n * Shape / sum(x^2).
              var B = num * N / sumx;
              Shape = N;
              Rate = B;

            return new FitResult(true, Strings.FitSucceededMessage(), null);
        }

        public override double InverseCDF(double p)
        {
            double shape = Shape;
            double beta = Rate;
            return Math.Sqrt(Gamma.InvCDF(shape, 1, p) / beta);
        }

        public override double PDF(double x)
        {
            double shape = Shape;
            double beta = Rate;
            if (x < GetMinimumBound())
            {
                return 0.0;
            }
            // Density 2 * b^a / Gamma(a) * x^(2a-1) * exp(-b x^2), with a = Shape and b = Rate.
            return 2 * Math.Pow(beta, shape) / MathNet.Numerics.SpecialFunctions.Gamma(shape) * Math.Pow(x, 2 * shape - 1) * Math.Exp(-beta * x * x);
        }

        public override bool IsConvoluted()
        {
            return true;
        }
    }
}
