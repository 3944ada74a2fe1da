/*
 * Logistic distribution with a location and a positive scale. Mean, median and mode are the
 * location, the CDF is a logistic sigmoid of the standardized value, and its inverse is the logit.
 * Fitting uses the method of moments, so the method argument is not consulted.
 */
using System;
using MathNet.Numerics;
using MathNet.Numerics.Statistics;
using App.Backup;
using ChartData;

namespace QuanoVan.Distribution
{
    internal class LogisticDistribution : ContinuousDistributionBase
    {
        /// <summary>
        /// Falls back to 0 when no Location entry exists. The setter only writes the Value of an
        /// existing entry.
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

        /// <summary>
        /// Falls back to 2 when no Scale entry exists.
        /// </summary>
        public double Scale
        {
            get
            {
                if (!Parameters.ContainsKey(ParameterNames.Scale))
                {
                    return 2;
                }

                return Parameters[ParameterNames.Scale].Value;
            }
            set
            {
                Parameters[ParameterNames.Scale].Value = value;
            }
        }
        public override double GetMode()
        {
            double location = Location;

            return location;
        }

        public override double GetMean()
        {
            double location = Location;

            return location;
        }

        public override double GetMedian()
        {
            double location = Location;

            return location;
        }

        public override double GetVariance()
        {
            double scale = Scale;

            // Variance is scale^2*pi^2/3, so scale 2 gives about 13.16.
            return Math.Pow(scale, 2) * Math.PI * Math.PI / 3;
        }

        public override double GetSkewness()
        {
            return 0;
        }

        public override double GetKurtosis()
        {
            // Excess kurtosis, 6/5 for every parameter choice.
            return 1.2;
        }

        public override double CDF(double x)
        {
            double scale = Scale;
            double location = Location;

            double a = -(x - location) / scale;
            // At x = location, a is 0 and the CDF is 1/2.
            return 1 / (1 + Math.Exp(a));
        }

        public override FitResult Fit(double[] data, string method)
        {
            DescriptiveStatistics ds = new DescriptiveStatistics(data);

            Location = ds.Mean;
            // Moment fit inverting the variance formula: a sample standard deviation of
            // pi/sqrt(3), about 1.814, gives scale 1. The location is the sample mean.
            Scale = Math.Sqrt(3) * ds.StandardDeviation / Math.PI;

            return new FitResult(true, FitResultMessage.Successful, null);
        }

        public override double InverseCDF(double p)
        {
            double scale = Scale;
            double location = Location;
            // Logit of p: p = 0.75 gives location + scale*log 3, about location + 1.0986*scale.
            return location + scale * Math.Log(p / (1 - p));
        }

        public override double PDF(double x)
        {
            double scale = Scale;
            double location = Location;

            double a = -(x - location) / scale;

            double b = Math.Exp(a);
            double c = scale * Math.Pow(1 + Math.Exp(a), 2);

            // The density exp(a)/(scale*(1 + exp(a))^2) peaks at 1/(4*scale) when a = 0.
            return b / c;
        }
    }
}
