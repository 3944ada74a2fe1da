/*
 * Birnbaum–Saunders distribution with shape, scale and location: closed-form moments, plus a CDF
 * and PDF that turn x into a standardised z for the standard normal. Each property reads the
 * inherited Parameters map and falls back to a fixed default when its key is absent, but its
 * setter needs the key to be there. Fit ignores the method string and calls FitByMaxLikelihood.
 * That routine sets Shape and Scale so the model mean and variance match the sample's, then resets
 * any location parameter to 0.
 */
using System;
using App.Backup;
using App.Panels;
using ChartData;
using Support;
using MathNet.Numerics.Distributions;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.Statistics;

namespace QuanoVan.Distribution
{
    class BirnbaumSaundersDistribution : ContinuousDistributionBase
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


        public BirnbaumSaundersDistribution()
        {
        }

        public override double GetMinimumBound()
        {
            return Location;
        }

        /// <summary>
        /// Returns the same value as GetMedian: Scale shifted by Location.
        /// </summary>
        public override double GetMode()
        {
            double scale = Scale;
            return scale + Location;
        }

        /// <summary>
        /// Example: Shape 2, Scale 3 and Location 0 give 3 * (1 + 2) = 9.
        /// </summary>
        public override double GetMean()
        {
            double k = Shape;
            return Scale * (1 + k * k / 2.0) + Location;
        }

        public override double GetMedian()
        {
            double scale = Scale;
            return scale + Location;
        }

        /// <summary>
        /// Location does not enter, since a shift leaves the spread unchanged; Shape 2 and Scale 3
        /// give 36 * 6 = 216.
        /// </summary>
        public override double GetVariance()
        {
            double k = Shape;
            double scale = Scale;
            return Math.Pow(k * scale, 2) * (1 + 5 * k * k / 4);
        }

        /// <summary>
        /// Depends on Shape alone, so changing scale or location leaves it unchanged.
        /// </summary>
        public override double GetSkewness()
        {
            double k = Shape;
            return 4 * k * (11 * k * k + 6) / Math.Pow(5 * k * k + 4, 1.5);
        }

        public override double GetKurtosis()
        {
            double k = Shape;
            // Excess kurtosis, as the other distributions report it.
            return 6 * k * k * (93 * k * k + 40) / Math.Pow(5 * k * k + 4, 2);
        }

        public override double CDF(double x)
        {
            double shape = Shape;
            double scale = Scale;
            // The support is open at Location, so x equal to it also gets 0; this keeps x / scale
            // positive for the square roots below.
            if (x <= GetMinimumBound())
            {
                return 0.0;
            }
            x -= Location;
            double sqrtRatio = Math.Sqrt(x / scale);
            double sqrtInverseRatio = Math.Sqrt(scale / x);
            // z is 0 when the shifted x equals Scale, so CDF(Scale + Location) is 0.5, which
            // agrees with GetMedian.
            double z = (sqrtRatio - sqrtInverseRatio) / shape;
            return Normal.CDF(0.0, 1.0, z);
        }

        public override FitResult Fit(double[] data, string method)
        {
            return FitByMaxLikelihood(data);
        }

        public override FitResult FitByMaxLikelihood(double[] data)
        {
            var stat = new DescriptiveStatistics(data);
            double mean = stat.Mean;
            double variance = stat.Variance;
            Func<double, Tuple<double, double>> fn = (double shape) =>
            {
                // theta is the scale that GetMean's formula, with location 0, gives for this shape
                // and the sample mean.
                double theta = mean / (1 + shape * shape / 2.0);
                var dtheta = -shape * theta / (1 + shape * shape / 2.0);
                // v is four times the model variance from GetVariance minus the sample variance,
                // so its root is the shape that matches both moments. dv is its total derivative,
                // with dtheta carrying theta's change through the chain rule.
                var v = 4 * Math.Pow(shape * theta, 2) + 5 * Math.Pow(shape, 4) * Math.Pow(theta, 2) - 4 * variance;
                var dv = 8 * shape * Math.Pow(theta, 2) + 8 * Math.Pow(shape, 2) * theta * dtheta +
                         20 * Math.Pow(shape, 3) * Math.Pow(theta, 2) + 10 * Math.Pow(shape, 4) * theta * dtheta;
                return new Tuple<double, double>(v, dv);
            };

            var solver = new NewtonSolver(BaseDistribution.MaximumIteration);
              // Newton iteration starts from shape 2.0 and is capped at
              // BaseDistribution.MaximumIteration steps.
              var shape = solver.FindRoot(fn, 2.0);
              var scale = mean / (1 + shape * shape / 2.0);
              Shape = shape;
              Scale = scale;
              // The moment equations assume no shift, so any location parameter is set to 0 to
              // stay consistent with the fitted scale.
              if (HasLocationParameter())
              {
                  Location = 0;
              }

            return new FitResult(true, Strings.FitSucceededMessage(), null);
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
            double sqrtRatio = Math.Sqrt(x / scale);
            double sqrtInverseRatio = Math.Sqrt(scale / x);
            double z = (sqrtRatio - sqrtInverseRatio) / shape;
            // The normal density at z times dz/dx, which is (sqrtRatio + sqrtInverseRatio) / (2 *
            // shape * x) with x already shifted.
            return (sqrtRatio + sqrtInverseRatio) * Normal.PDF(0, 1, z) / (2 * shape * x);
        }
    }
}
