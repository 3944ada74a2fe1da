/*
 * Distribution of a non-negative X whose square is Gamma with shape Shape and rate Rate. CDF,
 * quantile and PDF map x to Rate * x^2 and reuse MathNet's Gamma with rate 1, while moments come
 * from Gamma-function ratios. The fit solves a one-variable score equation for Shape by Newton's
 * method, then gets Rate from it. Both parameters read as NaN when absent from the Parameters map,
 * and that NaN flows into every formula that uses them.
 */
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
            if (Shape > 0.5)
            {
                // The density 2 b^a / Gamma(a) x^(2a-1) exp(-b x^2) peaks where (2a-1)/x = 2bx.
                return Math.Sqrt((2 * Shape - 1) / (2 * Rate));
            }
            return 0.0;
        }

        public override double GetMean()
        {
            // E[X^k] = Gamma(a + k/2) / (Gamma(a) b^(k/2)), since X^2 is Gamma with shape a and rate b.
            return Math.Exp(SpecialFunctions.GammaLn(Shape + 0.5) - SpecialFunctions.GammaLn(Shape)) / Math.Sqrt(Rate);
        }

        public override double GetVariance()
        {
            double shape = Shape;
            double beta = Rate;
            // E[X^2] is Shape / Rate; Shape 1 and Rate 1 give 1 - 0.785, about 0.215.
            return shape / beta - Math.Pow(GetMean(), 2);
        }

        public override double GetSkewness()
        {
            double shape = Shape;
            // Scale-free, so taken with rate 1: E[X^3] = Gamma(a + 3/2) / Gamma(a) = (a + 1/2) * m.
            double m = Math.Exp(SpecialFunctions.GammaLn(shape + 0.5) - SpecialFunctions.GammaLn(shape));
            double v = shape - m * m;
            return ((shape + 0.5) * m - 3 * m * v - Math.Pow(m, 3)) / Math.Pow(v, 1.5);
        }

        public override double GetKurtosis()
        {
            double shape = Shape;
            double m = Math.Exp(SpecialFunctions.GammaLn(shape + 0.5) - SpecialFunctions.GammaLn(shape));
            double v = shape - m * m;
            // Excess kurtosis from E[X^4] = a(a+1) and E[X^3] = (a + 1/2) m, with rate 1.
            return (shape * (shape + 1) - 4 * m * (shape + 0.5) * m + 6 * m * m * shape - 3 * Math.Pow(m, 4)) / (v * v) - 3;
        }

        public override double CDF(double x)
        {
            double shape = Shape;
            double rate = Rate;
            if (x < GetMinimumBound())
            {
                return 0.0;
            }
            // P(X <= x) equals P(X^2 <= x^2), which is the Gamma CDF with rate 1 at Rate * x^2.
            return Gamma.CDF(shape, 1, rate * x * x);
        }

        public override FitResult Fit(double[] data, string method)
        {
            return FitByMaxLikelihood(data);
        }

        public override FitResult FitByMaxLikelihood(double[] data)
        {
            // Every value must be positive, since PointwiseLog of zero or a negative gives
            // infinity or NaN in sumlogx.
            Vector<double> values = DenseVector.OfArray(data.ToArray());
            Vector<double> squares = values.PointwisePower(2);
            double sumSquares = squares.Sum();
            double sumlogx = values.PointwiseLog().Sum();
            int count = data.Count();
            Func<double, Tuple<double, double>> fn = (double shape) =>
            {
                double digamma = MathNet.Numerics.SpecialFunctions.DiGamma(shape);
                // For a fixed shape, the likelihood peaks at rate = count * shape / sumSquares;
                // putting that in gives this score in shape alone. scoreDerivative is its slope,
                // using the approximate trigamma.
                double score = count * Math.Log(count * shape / sumSquares) - count * digamma + 2.0 * sumlogx;
                double trigamma = NumberFormatter.ApproximateTrigamma(shape);
                double scoreDerivative = count / shape - count * trigamma;
                return new Tuple<double, double>(score, scoreDerivative);
            };

            var solver = new NewtonSolver(BaseDistribution.MaximumIteration);
              // Newton iteration starts from 2.0 with at most MaximumIteration steps; the rate
              // then follows from the same relation used inside the score.
              var fittedShape = solver.FindRoot(fn, 2.0);
              var fittedRate = count * fittedShape / sumSquares;
              Shape = fittedShape;
              Rate = fittedRate;

            return new FitResult(true, Strings.FitSucceededMessage(), null);
        }

        public override double InverseCDF(double p)
        {
            double shape = Shape;
            double beta = Rate;
            // The Gamma quantile at p is Rate * X^2, so dividing by Rate and taking the root
            // returns x.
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
            // The density from the GetMode comment; at x = 0 the power term is 0 for Shape above
            // 0.5 and infinite below it.
            return 2 * Math.Pow(beta, shape) / MathNet.Numerics.SpecialFunctions.Gamma(shape) * Math.Pow(x, 2 * shape - 1) * Math.Exp(-beta * x * x);
        }

        public override bool IsConvoluted()
        {
            return true;
        }
    }
}
