/*
 * Inverse Gaussian distribution with a mean and a shape, optionally shifted by a location that is
 * also the lower end of its support. Moments, CDF and quantile come from MathNet's InverseGaussian
 * on unshifted values. Location is added to position results (mode, mean, median, quantile) and
 * subtracted from x, while spread and shape measures ignore it. Fit ignores the method name and
 * calls the base maximum-likelihood routine. The bound, starting-value and gradient overrides
 * order parameters as location, mean, shape when HasLocationParameter() is true, and as mean,
 * shape otherwise.
 */
using System;
using System.Linq;
using MathNet.Numerics.Optimization;
using MathNet.Numerics.Optimization.ObjectiveFunctions;
using MathNet.Numerics.Statistics;
using App.Backup;
using ChartData;

namespace QuanoVan.Distribution
{
    class InverseGaussianDistribution : ContinuousDistributionBase
    {
        /// <summary>
        /// Falls back to 2 when no Mean entry exists. The setter only writes the Value of an
        /// existing entry.
        /// </summary>
        public double Mean
        {
            get
            {
                if (!Parameters.ContainsKey(ParameterNames.Mean))
                {
                    return 2;
                }
                return Parameters[ParameterNames.Mean].Value;
            }
            set
            {
                Parameters[ParameterNames.Mean].Value = value;
            }
        }
        /// <summary>
        /// Falls back to 1 when no Shape entry exists.
        /// </summary>
        public double Shape
        {
            get
            {
                if (!Parameters.ContainsKey(ParameterNames.Shape))
                {
                    return 1;
                }
                return Parameters[ParameterNames.Shape].Value;
            }
            set
            {
                Parameters[ParameterNames.Shape].Value = value;
            }
        }
        /// <summary>
        /// Falls back to 0, so an absent location leaves the distribution unshifted.
        /// </summary>
        public double Location
        {
            get
            {
                if (!Parameters.ContainsKey(ParameterNames.Location))
                {
                    return 0;
                }
                return Parameters[ParameterNames.Location].Value;
            }
            set
            {
                Parameters[ParameterNames.Location].Value = value;
            }
        }
        
        public InverseGaussianDistribution()
            : base()
        {

        }

        /// <summary>
        /// Support starts at Location, so PDF and CDF return 0 at and below it.
        /// </summary>
        public override double GetMinimumBound()
        {
            return Location;
        }


        public override double GetMode()
        {
            double mu = Mean;
            double shape = Shape;

            MathNet.Numerics.Distributions.InverseGaussian ig = new MathNet.Numerics.Distributions.InverseGaussian(mu, shape);
            // A shift only moves position, so this is the mode of the unshifted distribution plus
            // Location. Mean and median follow the same pattern.
            return ig.Mode + Location;

        }
        public override double GetMean()
        {
            double mu = Mean;
            double shape = Shape;

            MathNet.Numerics.Distributions.InverseGaussian ig = new MathNet.Numerics.Distributions.InverseGaussian(mu, shape);
            return ig.Mean + Location;
        }
        public override double GetMedian()
        {
            double mu = Mean;
            double shape = Shape;

            MathNet.Numerics.Distributions.InverseGaussian ig = new MathNet.Numerics.Distributions.InverseGaussian(mu, shape);

            return ig.Median + Location;
        }
        public override double GetVariance()
        {
            double mu = Mean;
            double shape = Shape;

            MathNet.Numerics.Distributions.InverseGaussian ig = new MathNet.Numerics.Distributions.InverseGaussian(mu, shape);

            // Variance, skewness and kurtosis ignore Location, since a shift changes none of them.
            return ig.Variance;
        }
        public override double GetSkewness()
        {
            double mu = Mean;
            double shape = Shape;

            MathNet.Numerics.Distributions.InverseGaussian ig = new MathNet.Numerics.Distributions.InverseGaussian(mu, shape);

            return ig.Skewness;
        }
        public override double GetKurtosis()
        {
            double mu = Mean;
            double shape = Shape;

            MathNet.Numerics.Distributions.InverseGaussian ig = new MathNet.Numerics.Distributions.InverseGaussian(mu, shape);

            return ig.Kurtosis;
        }

        public override double PDF(double x)
        {
            double shape = Shape;
            double mu = Mean;

            // x equal to the location is excluded as well: x_loc would then be 0, and a divides by
            // x_loc^3.
            if (x <= GetMinimumBound())
            {
                return 0;
            }

            double x_loc = x - Location;
            // With y = x - location, a is the prefactor sqrt(shape/(2*pi*y^3)) and b is the
            // exponent -shape*(y - mean)^2/(2*mean^2*y). At y = mean the exponent is 0.
            double a = Math.Sqrt(shape / (2 * Math.PI * Math.Pow(x_loc, 3)));
            double b = -shape * Math.Pow(x_loc - mu, 2) / (2 * mu * mu * x_loc);

            return a * Math.Exp(b);
        }
        public override double CDF(double x)
        {
            double shape = Shape;
            double mu = Mean;

            if (x <= GetMinimumBound())
            {
                return 0;
            }

            // MathNet receives the shifted value, so the mean and shape act on x - Location.
            return MathNet.Numerics.Distributions.InverseGaussian.CDF(mu, shape, x - Location);
        }
        public override double InverseCDF(double p)
        {
            double shape = Shape;

            // The quantile of the unshifted distribution is moved up by Location.
            return MathNet.Numerics.Distributions.InverseGaussian.ICDF(Mean, shape, p) + Location;
        }

        public override FitResult Fit(double[] data, string method)
        {
            return FitByMaxLikelihood(data);
        }

        /// <summary>
        /// Location search range runs from one data range, at least 0.0001, below the minimum up to
        /// the minimum; other parameter bounds are kept as is.
        /// </summary>
        protected override double[] GetFitParametersLowerBound(double[] data)
        {
            DescriptiveStatistics ds = new DescriptiveStatistics(data);

            // Starts from the general parameter bounds. Only the location entry, index 0, is
            // replaced below; indexes 1 and 2 are copied, so with a location the array holds at
            // least three entries.
            double[] bounds = GetParametersLowerBound();

            if (!HasLocationParameter())
            {
                return bounds;
            }

            double range = ds.Maximum - ds.Minimum;

            // Samples from 5 to 9 give range 4, so the location may go down to 1. Equal samples
            // give range 0, so the floor is 0.0001 below the minimum.
            return new[] { ds.Minimum - Math.Max(range, 0.0001), bounds[1], bounds[2] };

        }
        protected override double[] GetFitParametersUpperBound(double[] data)
        {
            DescriptiveStatistics ds = new DescriptiveStatistics(data);

            double[] bounds = GetParametersUpperBound();

            if (!HasLocationParameter())
            {
                return bounds;
            }

            // The location stays at least 0.0001 under the smallest sample, which keeps every x -
            // location positive in the density and gradient. For samples 5 to 9 the search
            // interval is [1, 4.9999].
            return new[] { ds.Minimum - 0.0001, bounds[1], bounds[2] };
        }

        protected override double[] GetInitialParameters(double[] data)
        {
            DescriptiveStatistics ds = new DescriptiveStatistics(data);

            // Samples 5 to 9 give range 4 and range/100 = 0.04, so the starting location below is
            // 4.96, with mean 2 and shape 3.
            double range = ds.Maximum - ds.Minimum;

            // s is the starting shape.
            double s = 3;

            if (!HasLocationParameter())
            {
                // Without a location, the start is mean 2 and shape 3.
                return new[] { 2.0, s };

            }
            else
            {

                // The starting location sits just below the minimum, at most 0.1 below, or one
                // hundredth of the range for narrow data, but at least 0.0001 below, the upper
                // bound.
                return new[] { ds.Minimum - Math.Max(0.0001, Math.Min(0.1, range / 100)), 2, s };

            }
        }
        public override double[] GradientNegativeLogLikelihood(double[] data)
        {
            // Source: https://www.casact.org/sites/default/files/database/forum_03fforum_03fdutangserfi.pdf (Formel 4.4 4.5 4.6)
            double mean = Mean;
            double shape = Shape;
            double location = Location;

            // n counts the samples. Each sum below uses x_loc = x - location, which must be
            // nonzero for every sample.
            int n = data.Count();

            double sum_x_inverse = 0;
            double sum_x_minus_mean_over_x = 0;
            double sum_square_x_minus_mean_over_x = 0;
            double sum_square_x_minus_mean_over_x_square = 0;

            foreach (var x in data)
            {
                var x_loc = x - location;

                sum_x_inverse += 1 / x_loc;
                sum_x_minus_mean_over_x += (x - location - mean) / x_loc;
                sum_square_x_minus_mean_over_x += Math.Pow(x - location - mean, 2) / x_loc;
                sum_square_x_minus_mean_over_x_square += Math.Pow(((x - location - mean) / x_loc), 2);
            }

            // Slope of the negative log-likelihood in shape: -n/(2*shape) from the log of the
            // normalizing factor, plus the exponent's sum over 2*mean^2.
            double l_shape = -n / (2 * shape) + 1.0 * sum_square_x_minus_mean_over_x / (2 * mean * mean);
            // Slope in mean, from differentiating shape*(y - mean)^2/(2*mean^2*y) for each sample
            // y = x - location.
            double l_mean = -1.0 * shape * sum_square_x_minus_mean_over_x / Math.Pow(mean, 3) - (1.0 * shape * sum_x_minus_mean_over_x) / (mean * mean);
            // Slope in location: the y^(-3/2) factor gives -1.5*sum(1/y). Each exponent term
            // changes by shape*(((y - mean)/y)^2 - 2*(y - mean)/y)/(2*mean^2) as the location
            // grows.
            double l_location = -1.5 * sum_x_inverse + 1.0 * (shape * (-2.0 * sum_x_minus_mean_over_x + sum_square_x_minus_mean_over_x_square)) / (2 * mean * mean);

            // All three slopes are computed. The location slope is dropped when there is no
            // location, matching the two-entry order.
            if (HasLocationParameter())
            {
                return new[] { l_location, l_mean, l_shape };
            }
            else
            {
                return new[] { l_mean, l_shape };
            }
        }
    }
}
