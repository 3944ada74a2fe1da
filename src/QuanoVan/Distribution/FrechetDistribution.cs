/*
 * Fréchet distribution with shape, scale and an optional location shift, fitted numerically
 * through the inherited maximum-likelihood machinery. Closed-form moments return positive infinity
 * when Shape is too small for them to exist: at most 1 for the mean, 2 for the variance, 3 for
 * skewness and 4 for kurtosis. GetInitialParameters supplies the start, GetFitParametersUpperBound
 * the caps and GradientNegativeLogLikelihood the slopes; CorrectFitParameters moves the location
 * below the sample minimum. All these arrays use the order location, scale, shape, and drop
 * location when HasLocationParameter is false.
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
using MathNet.Numerics.Statistics;
using System.Collections.Generic;

namespace QuanoVan.Distribution
{
    class FrechetDistribution : ContinuousDistributionBase
    {
        public double Shape {
            get => Parameters.ContainsKey(Strings.ShapeParameterKey()) ? Parameters[Strings.ShapeParameterKey()].Value : 2.0;
            set => Parameters[Strings.ShapeParameterKey()].Value = value;
        }


        public double Scale {
            get => Parameters.ContainsKey(Strings.ScaleParameterKey()) ? Parameters[Strings.ScaleParameterKey()].Value : 3.0;
            set => Parameters[Strings.ScaleParameterKey()].Value = value;
        }


        public double Location {
            get => Parameters.ContainsKey(Strings.LocationParameterKey()) ? Parameters[Strings.LocationParameterKey()].Value : 0.0;
            set => Parameters[Strings.LocationParameterKey()].Value = value;
        }

        public FrechetDistribution()
        {
        }

        public override double GetMinimumBound()
        {
            return Location;
        }

        public override double GetMode()
        {
            double shape = Shape;
            double scale = Scale;
            // Defaults Shape 2 and Scale 3: 3 * sqrt(2/3), about 2.45.
            return Location + scale * Math.Pow(shape / (1 + shape), 1.0 / shape);
        }

        public override double GetMean()
        {
            double shape = Shape;
            double scale = Scale;
            if (shape <= 1)
            {
                return double.PositiveInfinity;
            }
            // Defaults: 3 * Gamma(0.5), about 5.32.
            return Location + scale * SpecialFunctions.Gamma(1 - 1.0 / shape);
        }

        public override double GetMedian()
        {
            double shape = Shape;
            double scale = Scale;
            // Defaults: 3 / sqrt(ln 2), about 3.60; InverseCDF(0.5) gives the same value.
            return Location + scale / Math.Pow(Math.Log(2), 1.0 / shape);
        }

        public override double GetVariance()
        {
            double shape = Shape;
            double scale = Scale;
            if (shape <= 2)
            {
                return double.PositiveInfinity;
            }
            return scale * scale * (SpecialFunctions.Gamma(1 - 2.0 / shape) - Math.Pow(SpecialFunctions.Gamma(1 - 1.0 / shape), 2));
        }

        public override double GetSkewness()
        {
            double shape = Shape;
            // These Gamma values are computed before the range check, and for Shape at most 3 they
            // are discarded.
            double g1 = SpecialFunctions.Gamma(1 - 1.0 / shape);
            double g2 = SpecialFunctions.Gamma(1 - 2.0 / shape);
            double g3 = SpecialFunctions.Gamma(1 - 3.0 / shape);
            if (shape <= 3)
            {
                return double.PositiveInfinity;
            }
            // The third central moment over the variance to the power 1.5; Scale cancels, so it
            // does not appear.
            double nume = g3 - 3 * g2 * g1 + 2 * Math.Pow(g1, 3);
            double deno = Math.Pow(g2 - Math.Pow(g1, 2), 1.5);
            return nume / deno;
        }

        public override double GetKurtosis()
        {
            double shape = Shape;
            double g1 = SpecialFunctions.Gamma(1 - 1.0 / shape);
            double g2 = SpecialFunctions.Gamma(1 - 2.0 / shape);
            double g3 = SpecialFunctions.Gamma(1 - 3.0 / shape);
            double g4 = SpecialFunctions.Gamma(1 - 4.0 / shape);
            if (shape <= 4)
            {
                return double.PositiveInfinity;
            }
            double nume = g4 - 4 * g3 * g1 + 3 * Math.Pow(g2, 2);
            double deno = Math.Pow(g2 - Math.Pow(g1, 2), 2);
            // nume / deno is the kurtosis plus 3, so subtracting 6 gives excess kurtosis, the form
            // the other distributions report.
            return -6 + nume / deno;
        }

        public override double CDF(double x)
        {
            double shape = Shape;
            double scale = Scale;
            // The support is open at Location, which keeps scale / x finite and positive below.
            if (x <= GetMinimumBound())
            {
                return 0.0;
            }
            x -= Location;
            // At x = Location + Scale this is e^(-1), about 0.368.
            return Math.Exp(-Math.Pow(scale / x, shape));
        }

        public override FitResult Fit(double[] data, string method)
        {
            return FitByMaxLikelihood(data);
        }

        public override double[] GradientNegativeLogLikelihood(double[] data)
        {
            double scale = Scale;
            double shape = Shape;
            double location = Location;
            double sumInverse = 0.0;
            double sumPower = 0.0;
            double sumPowerPlusOne = 0.0;
            double sumPowerLog = 0.0;
            double sumLog = 0.0;
            int count = data.Count();
            // Every x must lie strictly above Location; otherwise the reciprocals and logs become
            // infinite or NaN.
            foreach (double x in data)
            {
                double inverse = 1.0 / (x - location);
                sumInverse += inverse;
                double power = Math.Pow(inverse * scale, shape);
                sumPower += power;
                sumPowerPlusOne += Math.Pow(inverse * scale, shape + 1.0);
                sumPowerLog += power * Math.Log(inverse);
                sumLog += Math.Log(x - location);
            }

            double dShape = -count / shape - count * Math.Log(scale) + sumLog + Math.Log(scale) * sumPower + sumPowerLog;
            double dScale = count / scale - count * (shape + 1.0) / scale + shape / scale * sumPower;
            double dLocation = -(shape + 1.0) * sumInverse + shape / scale * sumPowerPlusOne;
            // The order must match GetInitialParameters and the bound arrays, with location first
            // when it is present.
            if (HasLocationParameter())
            {
                return new double[3] { dLocation, dScale, dShape };
            }

            return new double[2] { dScale, dShape };
        }

        protected override void CorrectFitParameters(DescriptiveStatistics stat)
        {
            if (HasLocationParameter())
            {
                // Keeps Location at least 1e-3 below the smallest observation, so every x -
                // Location in the gradient stays positive. Example: minimum 5 and Location 4.9995
                // give 4.999.
                double margin = 1E-3;
                if (stat.Minimum - Location < margin)
                {
                    Location = stat.Minimum - margin;
                }
            }
        }

        protected override double[] GetFitParametersUpperBound(double[] data)
        {
            var stat = new DescriptiveStatistics(data);
            // Scale and shape are capped at 100000; the location cap uses the same 1e-3 margin
            // below the minimum as CorrectFitParameters.
            double limit = 100000.0;
            if (!HasLocationParameter())
            {
                return new double[2] { limit, limit };
            }

            return new double[3]
            {
            stat.Minimum - 1E-3,
            limit,
            limit
            };
        }

        protected override double[] GetInitialParameters(double[] data)
        {
            List<double> list = new List<double>(data);
            list.Sort();
            // Works on a sorted copy, so the caller's array keeps its order.
            DescriptiveSummary summary = new DescriptiveSummary(list.ToArray(), 3);
            double location = 0.0;
            // Starts location below the minimum in each case: minimum 10 gives 5, minimum -4 gives
            // -8, and minimum 0 gives -2.
            if (HasLocationParameter())
            {
                location = summary.Minimum();
                if (location > 0.0)
                {
                    location /= 2.0;
                }
                else if (location == 0.0)
                {
                    location = -2.0;
                }
                else
                {
                    location *= 2.0;
                }
            }

            double shape = 2.0;
            // Example: median 8 and start location 5 give 3 * (ln 2)^2, about 1.44.
            double scale = (summary.Median() - location) * Math.Pow(Math.Log(2.0), shape);
            if (HasLocationParameter())
            {
                return new double[3] { location, scale, shape };
            }

            return new double[2] { scale, shape };
        }

        public override double InverseCDF(double p)
        {
            double shape = Shape;
            // Solves p = exp(-(Scale / y)^Shape) for y = x - Location; 0.0 - Math.Log(p) is -ln p,
            // positive for p in (0, 1).
            return Scale / Math.Pow(0.0 - Math.Log(p), 1.0 / shape) + Location;
        }

        public override double PDF(double x)
        {
            double shape = Shape;
            double scale = Scale;
            if (x <= GetMinimumBound())
            {
                return 0.0;
            }
            x -= Location;
            double ratio = scale / x;
            // The exponent is the log of Shape / Scale * ratio^(Shape + 1) * exp(-ratio^Shape),
            // the derivative of the CDF above.
            return Math.Exp(Math.Log(shape) - Math.Log(scale) + Math.Log(ratio) * (shape + 1.0) - Math.Pow(ratio, shape));
        }
    }
}
