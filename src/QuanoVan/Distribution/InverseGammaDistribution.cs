/*
 * Inverse gamma distribution with a shape and a scale on positive values. Each moment is a closed
 * form that returns NaN when the shape is too small for it to be finite; the CDF and density come
 * from MathNet's InverseGamma. Maximum likelihood is done here rather than in the base class.
 * Given the shape, the scale has a closed form, so substituting it leaves one equation in the
 * shape, which NewtonSolver solves; both properties are then written.
 */
using System;
using System.Linq;
using MathNet.Numerics;
using MathNet.Numerics.Integration;
using MathNet.Numerics.Optimization;
using MathNet.Numerics.Optimization.ObjectiveFunctions;
using MathNet.Numerics.Statistics;
using MathNet.Numerics.Distributions;
using App.Backup;
using App.Panels;
using ChartData;

namespace QuanoVan.Distribution
{
    class InverseGammaDistribution : ContinuousDistributionBase
    {
        /// <summary>
        /// Falls back to 2 when no Shape entry exists. The setter only writes the Value of an
        /// existing entry.
        /// </summary>
        public double Shape
        {
            get
            {
                if (!Parameters.ContainsKey(ParameterNames.Shape))
                {
                    return 2;
                }
                return Parameters[ParameterNames.Shape].Value;
            }
            set
            {
                Parameters[ParameterNames.Shape].Value = value;
            }
        }
        /// <summary>
        /// Falls back to 1 when no Scale entry exists.
        /// </summary>
        public double Scale
        {
            get
            {
                if (!Parameters.ContainsKey(ParameterNames.Scale))
                {
                    return 1;
                }
                return Parameters[ParameterNames.Scale].Value;
            }
            set
            {
                Parameters[ParameterNames.Scale].Value = value;
            }
        }

        public InverseGammaDistribution()
            : base()
        {
            // Sets MinimumValue to 0. The CDF and PDF below return 0 for x under
            // GetMinimumBound().
            MinimumValue = 0;

        
        }
        
        public override double GetMode()
        {
            double shape = Shape;
            double scale = Scale;

            // Mode is scale/(shape + 1), so shape 2 and scale 1 give 1/3.
            return scale / (shape + 1);
        }
        public override double GetMean()
        {
            double shape = Shape;
            double scale = Scale;

            // The mean is finite only for shape above 1; otherwise NaN is returned rather than
            // infinity.
            if (shape <= 1)
            {
                return Double.NaN;
            }
            else
            {
                return scale / (shape - 1);
            }
        }
        public override double GetMedian()
        {
            // Returns NaN for every parameter choice.
            return Double.NaN;
        }
        public override double GetVariance()
        {
            double shape = Shape;
            double scale = Scale;

            // Variance needs shape above 2. Shape 3 and scale 1 give 1/(4*1) = 0.25.
            if (shape <= 2)
            {
                return Double.NaN;
            }
            else
            {
                return Math.Pow(scale, 2) / (Math.Pow(shape - 1, 2) * (shape - 2));
            }
        }
        public override double GetSkewness()
        {
            double shape = Shape;

            // Skewness needs shape above 3. Shape 4 gives 4*sqrt(2)/1, about 5.657.
            if (shape <= 3)
            {
                return Double.NaN;
            }
            else
            {
                return 4 * Math.Sqrt(shape - 2) / (shape - 3);
            }
        }
        public override double GetKurtosis()
        {
            double shape = Shape;

            // Excess kurtosis needs shape above 4. Shape 5 gives 6*14/(2*1) = 42.
            if (shape <= 4)
            {
                return Double.NaN;
            }
            else
            {
                return 6 * (5 * shape - 11) / (shape - 3) / (shape - 4);
            }
        }

        public override double CDF(double x)
        {
            double shape = Shape;
            double scale = Scale;

            // Values under the minimum bound get 0 before MathNet is called.
            if (x < GetMinimumBound())
            {
                return 0;
            }
            return MathNet.Numerics.Distributions.InverseGamma.CDF(shape, scale, x);
        }
        public override FitResult Fit(double[] data, string method)
        {
            return FitByMaxLikelihood(data);
        }

        public override FitResult FitByMaxLikelihood(double[] data)
        {
            /* Source: https://arc.umn.edu/static/MATLAB/help/stats/inverse-gamma-distribution.html
             * Scale = Shape' * Samples / Shape
             * => Shape = Shape' * Samples / Scale
             * 
             * Shape = n / (n * log(Scale/(Shape * Sum(1/Samples))) + n * diGamma(Shape) + Sum(log(Samples)))
             */
            
            double invSum = 0;
            double logsum = 0;
            int count = data.Count();
            foreach (var d in data)
            {
                // Every sample must be positive, since 1/d and log(d) are taken of it. The sums
                // are collected once because the Newton function needs only these two sums and the
                // count.
                invSum += 1.0 / d;
                logsum += Math.Log(d);
            }

            Func<double, Tuple<double, double>> derivative = (shape) =>
            {
                // This is the negative of the shape likelihood equation after substituting scale =
                // shape*n/invSum. It is zero where n*log(scale) - n*digamma(shape) - sum(log x) =
                // 0.
                double firstDerivative = -count * Math.Log(shape * count / invSum) + count * MathNet.Numerics.SpecialFunctions.DiGamma(shape) + logsum;
                // Slope in shape: -n/shape from the logarithm, plus n times the trigamma
                // approximation from the digamma term.
                double secondDerivative = -count / shape + count * NumberFormatter.ApproximateTrigamma(shape);

                return new Tuple<double, double>(firstDerivative, secondDerivative);
            };

            NewtonSolver solver = new NewtonSolver(BaseDistribution.MaximumIteration);
            // Newton iteration starts at the current shape; the equation is concave and increasing,
            // so a start below the root converges.
            double newShape = solver.FindRoot(derivative, Shape);

            // Scale is the closed-form maximum-likelihood value for the new shape. Samples {1, 2,
            // 4} give invSum 1.75, so shape 2 would give scale 2*3/1.75, about 3.43.
            Scale = newShape * count / invSum;
            Shape = newShape;

            return new FitResult(true, FitResultMessage.Successful, null);
        }

        public override double InverseCDF(double p)
        {
            // The quantile is left to the base class's InverseCDF.
            return base.InverseCDF(p);
        }
        public override double PDF(double x)
        {
            double shape = Shape;
            double scale = Scale;

            if (x < GetMinimumBound())
            {
                return 0;
            }
            // MathNet's InverseGamma takes shape first, then scale, then x.
            return MathNet.Numerics.Distributions.InverseGamma.PDF(shape, scale, x);
        }
    }
}
