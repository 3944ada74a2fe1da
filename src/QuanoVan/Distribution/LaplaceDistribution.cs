/*
 * Laplace distribution with a location and a positive scale. Mean, median and mode are the
 * location, the CDF and density come from MathNet's Laplace, and the quantile is the closed-form
 * piecewise inverse. Fit is a closed-form maximum-likelihood estimate for every method name: the
 * sample median becomes the location, then the mean absolute deviation from that median becomes
 * the scale.
 */
using System;
using System.Linq;
using MathNet.Numerics.Integration;
using MathNet.Numerics.Optimization;
using MathNet.Numerics.Optimization.ObjectiveFunctions;
using MathNet.Numerics.Statistics;
using MathNet.Numerics;
using App.Backup;
using ChartData;

namespace QuanoVan.Distribution
{
    class LaplaceDistribution : ContinuousDistributionBase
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

            // Variance is 2*scale^2, so scale 2 gives 8.
            return 2 * scale * scale;
        }
        public override double GetSkewness()
        {
            return 0;
        }
        public override double GetKurtosis()
        {
            // Excess kurtosis, 3 for every parameter choice.
            return 3;
        }

        public override double CDF(double x)
        {
            double scale = Scale;
            double location = Location;


            return MathNet.Numerics.Distributions.Laplace.CDF(location, scale, x);
        }

        public override FitResult Fit(double[] data, string method)
        {

            double l = Statistics.Median(data);

            // Location is written first. The deviations below are taken from the same median l.
            Location = l;

            double s = 0;
            foreach (var d in data)
            {
                s += Math.Abs(d - l);
            }
            // Samples {1, 2, 6} give median 2 and deviations 1, 0 and 4, so the scale is 5/3.
            Scale = s / data.Count();

            return new FitResult(true, FitResultMessage.Successful, null);
        }    

        public override double InverseCDF(double p)
        {
            double location = Location;
            double scale = Scale;

            // The lower half inverts CDF = exp((x - location)/scale)/2. Location 0, scale 2 and p
            // = 0.25 give 2*log 0.5, about -1.386. The upper half mirrors it, and p = 0.5 gives
            // the location from either branch.
            if (p < 0.5)
            {
                return location + scale * Math.Log(2 * p);
            }
            return location - scale * Math.Log(2 - 2 * p);
        }
        public override double PDF(double x)
        {
            double location = Location;
            double scale = Scale;

            return MathNet.Numerics.Distributions.Laplace.PDF(location, scale, x);
        }
    }
}
