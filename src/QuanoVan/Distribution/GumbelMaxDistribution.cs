using System;
using System.Linq;
using MathNet.Numerics.Integration;
using MathNet.Numerics.Statistics;
using App.Backup;
using ChartData;

namespace QuanoVan.Distribution
{
    class GumbelMaxDistribution : ContinuousDistributionBase
    {
        /// <summary>
        /// Falls back to 0 when the collection has no Location entry. The setter only writes the
        /// Value of an existing entry.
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
        /// Falls back to 3. Scale divides every standardized value, so it must be positive.
        /// </summary>
        public double Scale
        {
            get
            {
                if (!Parameters.ContainsKey(ParameterNames.Scale))
                {
                    return 3;
                }
                return Parameters[ParameterNames.Scale].Value;
            }
            set
            {
                Parameters[ParameterNames.Scale].Value = value;
            }
        }

        public GumbelMaxDistribution()
        {
            

        }

        public override double GetMode()
        {
            double location = Location;

            return location;
        }
        public override double GetMean()
        {
            double scale = Scale;
            double location = Location;

            // The mean sits Euler–Mascheroni (about 0.5772) scales above the mode. Location 0 and
            // scale 2 give about 1.154.
            return location + scale * MathNet.Numerics.Constants.EulerMascheroni;
        }
        public override double GetMedian()
        {
            double scale = Scale;
            double location = Location;

            // Math.Log(Math.Log(2)) is about -0.3665, so the median is location + 0.3665*scale,
            // between the mode and the mean.
            return location - scale * (Math.Log(Math.Log(2)));
        }
        public override double GetVariance()
        {
            double scale = Scale;

            // Variance is pi^2*scale^2/6, so scale 3 gives about 14.80. Location has no effect on
            // it.
            return Math.Pow(Math.PI, 2) * Math.Pow(scale, 2) / 6;
        }
        public override double GetSkewness()
        {
            // Skewness is the same for every Gumbel-max distribution, so a rounded constant (about
            // 1.1395) is returned whatever the parameters.
            return 1.14;
        }
        public override double GetKurtosis()
        {
            // Excess kurtosis, 12/5 for every parameter choice (0 for a normal distribution).
            return 2.4;
        }

        public override double CDF(double x)
        {
            double scale = Scale;
            double location = Location;

            // At x = location the inner exponential is 1, so the CDF is exp(-1), about 0.368.
            return Math.Exp(-Math.Exp(-(x - location) / scale));
        }
        public override FitResult Fit(double[] data, string method)
        {
            return FitByMaxLikelihood(data);
        }

        protected override double[] GetInitialParameters(double[] data)
        {
            DescriptiveStatistics ds = new DescriptiveStatistics(data);

            // Moment estimates invert variance = pi^2*s^2/6 and mean = m + gamma*s. A sample
            // standard deviation of pi/sqrt(6) (about 1.2825) gives s = 1, and a sample mean of 5
            // then gives m of about 4.4228.
            double s = ds.StandardDeviation * Math.Sqrt(6) / Math.PI;
            double m = ds.Mean - MathNet.Numerics.Constants.EulerMascheroni * s;

            // Order is location then scale, the same order the gradient returns.
            return new double[] { m, s };
        }
        public override double[] GradientNegativeLogLikelihood(double[] data)
        {
            double location = Location;
            double scale = Scale;

            double sum1 = 0;
            double sum2 = 0;

            int count = data.Count();
            double sum = 0;
            for (int i = 0; i < count; i++)
            {
                double x = data.ElementAt(i);

                sum += x;
                // The sums use x itself, not x - location. With location eliminated, the
                // likelihood equation depends only on scale, and the location entry below is then
                // recovered from sum1.
                sum1 += Math.Exp(-x / scale);
                sum2 += x * Math.Exp(-x / scale);
            }
            // Both entries are residuals of the fixed-point likelihood equations, which reach zero
            // at the maximum-likelihood estimate, not raw partial derivatives: each is the parameter
            // less the value its equation gives, so it has the sign of the negative log-likelihood's
            // slope.
            double l_scale = scale - (sum / count - (sum2 / sum1));
            double l_location = location + scale * Math.Log(sum1 / count);

            return new[] { l_location, l_scale };
        }
        public override double InverseCDF(double p)
        {
            double scale = Scale;
            double location = Location;

            // Inverse of the CDF: p = exp(-1) gives back the location. p must lie strictly between
            // 0 and 1 for both logarithms to be finite.
            return location - scale * Math.Log(-Math.Log(p));
        }
        public override double PDF(double x)
        {
            double scale = Scale;
            double location = Location;

            // m is the standardized value. The density exp(-m - exp(-m))/scale peaks at m = 0 with
            // value 1/(e*scale).
            double m = (x - location) / scale;

            return Math.Exp(-m - Math.Exp(-m)) / scale;
        }
    }
}
