/*
 * Lévy distribution with a location and a positive scale, supported strictly above the location.
 * Its mean and variance are infinite, and skewness and kurtosis are reported as NaN. The CDF and
 * quantile go through the standard normal distribution, and the median through the inverse
 * complementary error function. Maximum likelihood is done here. With a location parameter,
 * Newton's method solves a one-variable equation in the location with the scale replaced by its
 * closed form, then recomputes the scale. Without one, only the scale is fitted, in closed form at
 * the current Location.
 */
using MathNet.Numerics;
using MathNet.Numerics.Optimization;
using MathNet.Numerics.Optimization.ObjectiveFunctions;
using MathNet.Numerics.Statistics;
using System;
using System.Linq;
using App.Backup;
using App.Panels;
using ChartData;

namespace QuanoVan.Distribution
{
    class LevyDistribution : ContinuousDistributionBase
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
        
        /// <summary>
        /// Location is the support's open lower end, so PDF and CDF return 0 at or below it.
        /// </summary>
        public override double GetMinimumBound()
        {
            return Location;
        }

        public override double GetMode()
        {
            double scale = Scale;
            double location = Location;

            // Mode is location + scale/3, so scale 2 gives location + 0.667.
            return location + scale / 3;
        }
        public override double GetMean()
        {
            return Double.PositiveInfinity;
        }
        public override double GetMedian()
        {
            double scale = Scale;
            double location = Location;

            // erfcinv(0.5) is about 0.4769, so the median is location + scale/0.4549, about
            // location + 2.198*scale.
            return location + scale / (2 * Math.Pow(SpecialFunctions.ErfcInv(0.5), 2));
        }
        public override double GetVariance()
        {
            return Double.PositiveInfinity;
        }
        public override double GetSkewness()
        {
            return Double.NaN;
        }
        public override double GetKurtosis()
        {
            return Double.NaN;
        }

        public override double CDF(double x)
        {
            double scale = Scale;
            double location = Location;

            if (x <= GetMinimumBound())
            {
                return 0;
            }

            // a = sqrt(scale/(x - location)), and the CDF is 2*(1 - Phi(a)). As x grows, a goes to
            // 0, Phi(0) = 0.5, and the CDF nears 1.
            double a = Math.Sqrt(scale / (x - location));

            return 2 - 2 * MathNet.Numerics.Distributions.Normal.CDF(0, 1, a);
        }
        public override FitResult Fit(double[] data, string method)
        {
            return FitByMaxLikelihood(data);
        }

        public override FitResult FitByMaxLikelihood(double[] data)
        {
            if (HasLocationParameter())
            {
                // With a location parameter both values are fitted. Otherwise only the scale is
                // fitted, keeping the current Location.
                return FitTwoParameter(data);
            }
            else
            {
                return FitOneParameter(data);
            }
        }

        /// <summary>
        /// Closed-form scale for a fixed location. Every sample must lie above Location, since 1/(x
        /// - location) enters the sum.
        /// </summary>
        private FitResult FitOneParameter(double[] data)
        {
            /*
             * Scale = nSamples / Sum(1 / (x_i - location))
             */
            int count = data.Count();

            double summ = 0;


            double location = Location;
            // nCount/2 * log(scale/2/pi) - 3/2 * Sum(Log(xi)) - scale/2* Sum(i,1/(x_i - m)));

            foreach (var x in data)
            {
                summ += 1 / (x - location);
            }

            // Location 0 and samples {1, 2, 4} give summ 1.75, so the scale is 3/1.75, about
            // 1.714.
            Scale = count / summ;

            return new FitResult(true, FitResultMessage.Successful, null);
        }
       
        /// <summary>
        /// Fits both values: the location by Newton on the profiled equation, then the scale by the
        /// same closed form FitOneParameter uses.
        /// </summary>
        private FitResult FitTwoParameter(double[] data)
        {
            /*
             * Scale = nSamples / Sum(1 / (x_i - location))
             */
            
            int count = data.Count();

            Func<double, Tuple<double, double>> derivative = (a) =>
            {
                double sum1 = 0;
                double sum2 = 0;
                double sum2Drv = 0;

                foreach (var x in data)
                {
                    // For a candidate a, sum1, sum2 and sum2Drv are the sums of the -1st, -2nd and
                    // -3rd powers of x - a.
                    sum1 += 1 / (x - a);
                    sum2 += 1 / Math.Pow(x - a, 2);
                    sum2Drv += 1 / Math.Pow(x - a, 3);
                }

                // The scale is profiled out with its closed form for the candidate location a,
                // leaving one equation in a; ssc is that scale's derivative in a.
                double sc = count / sum1;
                double ssc = -sc * sc * sum2 / count;

                // This is the slope in a of the negative log-likelihood 1.5*sum(log(x - a)) +
                // 0.5*scale*sum(1/(x - a)) - (n/2)*log(scale), at the profiled scale. The scale's
                // own slope drops out because that scale already maximizes the likelihood for this
                // a.
                double firstDerivative = 0.5 * sc * sum2 - 1.5 * sum1;
                // Slope of firstDerivative in a: ssc times 0.5*sum2, plus sc*sum2Drv because sum2
                // grows by 2*sum2Drv, less 1.5*sum2 because sum1 grows by sum2.
                double secondDerivative = 0.5 * ssc * sum2 + sc * sum2Drv - 1.5 * sum2;

                return new Tuple<double, double>(firstDerivative, secondDerivative);
            };
            // Newton starts just below the smallest sample, a thousandth of its distance to the
            // median, whatever the data's unit: there the equation is steep and concave, so the
            // steps move down to the root without passing it or the smallest sample.
            double startLocation = data.Min() - (data.Median() - data.Min()) / 1000;

            // With smallest sample 10 and median 30, Newton starts at 10 - 20/1000 = 9.98.
            NewtonSolver solver = new NewtonSolver(BaseDistribution.MaximumIteration);

            double newLocation = solver.FindRoot(derivative, startLocation);

            Location = newLocation;

            double v = 0;

            foreach (var x in data)
            {
                v += 1 / (x - newLocation);
            }

            // The scale is recomputed at the fitted location, so both properties end up
            // consistent.
            Scale = count/ v;

            return new FitResult(true, FitResultMessage.Successful, null);
        }
        

        public override double InverseCDF(double p)
        {
            double scale = Scale;
            double loc = Location;

            // Inverse of the CDF, using Phi(a) = 1 - p/2. p = 0.5 gives a of about 0.6745, so the
            // result is location + scale/0.4549, the median.
            double a = Math.Pow(MathNet.Numerics.Distributions.Normal.InvCDF(0, 1, (2 - p) / 2), 2);

            return loc + scale / a;
        }
        public override double PDF(double x){

            double scale = Scale;
            double location = Location;

            if (x <= GetMinimumBound())
            {
                return 0;
            }

            // With y = x - location, which is positive past the check above, the density is
            // sqrt(scale/(2*pi))*exp(-scale/(2*y))/y^1.5.
            double a = Math.Sqrt(scale / 2 / Math.PI);
            double b = Math.Exp(-scale * 0.5 / (x - location));
            double c = Math.Pow(x - location, 3.0 / 2);

            return a * b / c;
        }
    }
}
