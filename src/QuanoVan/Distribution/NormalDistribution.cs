/*
 * Models the normal distribution from the "Mean" and "StandardDeviation" parameters. It delegates
 * CDF, PDF and the inverse CDF to MathNet's Normal and fits from the sample's descriptive
 * statistics.
 */
using System;
using App.Backup;
using ChartData;

namespace QuanoVan.Distribution
{
    public class NormalDistribution : ContinuousDistributionBase
    {
        public double Mean
        {
            get
            {
                // Returns NaN when no "Mean" parameter exists, so moments computed from it come
                // out as NaN rather than as a silent default.
                if (!Parameters.ContainsKey("Mean")) { return double.NaN; }
                return Parameters["Mean"].Value;
            }
            set
            {
                Parameters["Mean"].Value = value;
            }
        }

        public double StandardDeviation
        {
            get
            {
                if (!Parameters.ContainsKey("StandardDeviation")) { return double.NaN; }
                return Parameters["StandardDeviation"].Value;
            }
            set
            {
                Parameters["StandardDeviation"].Value = value;
            }
        }

        public override double GetMode()
        {
            return Mean;
        }

        public override double GetMean()
        {
            return Mean;
        }

        public override double GetMedian()
        {
            return Mean;
        }

        public override double GetVariance()
        {
            return Math.Pow(StandardDeviation, 2);
        }

        public override double GetSkewness()
        {
            return 0;
        }

        public override double GetKurtosis()
        {
            // Excess kurtosis, which is zero for the normal distribution.
            return 0;
        }

        public override FitResult Fit(double[] data, string method)
        {
            // Moment estimates: the sample mean and MathNet's sample standard deviation, which
            // divides by n − 1; for data 2, 4, 6 these are mean 4 and standard deviation 2. Both
            // values pass through the DistParameter setter, which adjusts a standard deviation at
            // or below that parameter's Minimum.
            var stats = new MathNet.Numerics.Statistics.DescriptiveStatistics(data);
            var meanParameter = Parameters["Mean"];
            var stdParameter = Parameters["StandardDeviation"];

            meanParameter.Value = stats.Mean;
            stdParameter.Value = stats.StandardDeviation;
            return new FitResult(true, "OK", null);
        }

        public override double CDF(double x)
        {
            // Reads the parameters directly rather than through the properties, so a missing
            // parameter is not turned into NaN here.
            double s = Parameters["StandardDeviation"].Value;
            return MathNet.Numerics.Distributions.Normal.CDF(Parameters["Mean"].Value, s, x);
        }

        public override double InverseCDF(double p)
        {
            double s = Parameters["StandardDeviation"].Value;
            return MathNet.Numerics.Distributions.Normal.InvCDF(Parameters["Mean"].Value, s, p);
        }

        public override double PDF(double x)
        {
            double s = Parameters["StandardDeviation"].Value;
            return MathNet.Numerics.Distributions.Normal.PDF(Parameters["Mean"].Value, s, x);
        }
    }
}
