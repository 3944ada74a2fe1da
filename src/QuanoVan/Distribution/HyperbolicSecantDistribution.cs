/*
 * Hyperbolic secant distribution with a location and a scale, standardized so that the variance
 * equals scale squared. Mean, median and mode all equal the location. The CDF, its inverse and the
 * density are closed forms in z = pi*(x - location)/(2*scale). Fit ignores the method name and
 * calls the base maximum-likelihood routine; GradientNegativeLogLikelihood supplies the partial
 * derivatives for it, ordered location then scale.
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
    class HyperbolicSecantDistribution : ContinuousDistributionBase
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
        /// Falls back to 3 when no Scale entry exists.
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
        
        public HyperbolicSecantDistribution()
        {
            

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

            // With this standardization the unit distribution has variance 1, so the variance is
            // scale squared and does not depend on location.
            return Math.Pow(scale, 2);
        }
        public override double GetSkewness()
        {
            return 0;
        }
        public override double GetKurtosis()
        {
            // Excess kurtosis, the constant 2 for every parameter choice.
            return 2;
        }

        public override double CDF(double x)
        {
            double scale = Scale;
            double location = Location;

            // At x = location the exponential is 1 and atan(1) = pi/4, so the CDF is 0.5.
            return Math.Atan(Math.Exp(Math.PI * ((x - location) / (2 * scale)))) * 2 / Math.PI;
        }
        public override FitResult Fit(double[] data, string method)
        {
            return FitByMaxLikelihood(data);
        }
        

        public override double[] GradientNegativeLogLikelihood(double[] data)
        {
            // Source: https://arxiv.org/pdf/2103.17132.pdf

            double l_m = 0;
            double l_s = 0;

            int count = data.Count();
            
            double location = Location;
            double scale = Scale;

            foreach (var x in data)
            {
                // z is the standardized value. Each sample adds tanh(z) to the location sum and
                // z*tanh(z) to the scale sum.
                double z = Math.PI * (x - location) / (2 * scale);
                double tanh = Math.Tanh(z);

                l_m += tanh;
                l_s += tanh * z;
            }
            // Per sample, the negative log-likelihood is log(2*scale) - log(sech z). Its slope in
            // location is -tanh(z)*pi/(2*scale), summed here.
            l_m = -l_m * Math.PI / (2 * scale);
            // Slope in scale: n/scale from log(2*scale), less the sum of z*tanh(z)/scale, since
            // dz/dscale = -z/scale.
            l_s = count / scale - (l_s / scale);

            return new[] { l_m, l_s };
        }
        public override double InverseCDF(double p)
        {
            //Source: https://www.itl.nist.gov/div898/software/dataplot/refman1/auxillar/hypsecan.htm
            double scale = Scale;
            double location = Location;

            // Inverse of the CDF: p = 0.5 gives tan(pi/4) = 1 and log 1 = 0, so the result is the
            // location. p = 0 or p = 1 gives infinities.
            return Math.Log(Math.Tan(Math.PI * p / 2)) / Math.PI * 2 * scale + location;
        }
        public override double PDF(double x)
        {
            double scale = Scale;
            double location = Location;
            double z = Math.PI * ((x - location) / (2 * scale));

            // sech(0) = 1, so the peak density at x = location is 1/(2*scale).
            return Trig.Sech(z) / (2 * scale);
        }
    }
}
