/*
 * Log-normal distribution whose Mean and StandardDeviation are the mean and standard deviation of
 * log(x - Location); Location is an optional shift marking the lower end of the support. Moments,
 * CDF, density and quantile come from MathNet's LogNormal on the unshifted value, with Location
 * added to position results. Excess kurtosis is a closed form in the log deviation. Without a
 * location parameter, Fit takes MathNet's closed-form estimate. With one, FitByMaxLikelihood finds
 * the location by Newton's method on a profiled score, then sets the log-mean and log-deviation at
 * that location.
 */
using System;
using System.Linq;
using MathNet.Numerics.Statistics;
using App.Backup;
using ChartData;

namespace QuanoVan.Distribution
{
    internal class LogNormalDistribution : ContinuousDistributionBase
    {
        /// <summary>
        /// Returns NaN, not a default number, when there is no Mean entry.
        /// </summary>
        public double Mean
        {
            get
            {
                if (!Parameters.ContainsKey(ParameterNames.Mean))
                {
                    return Double.NaN;
                }

                return Parameters[ParameterNames.Mean].Value;
            }
            set
            {
                Parameters[ParameterNames.Mean].Value = value;
            }
        }

        /// <summary>
        /// Likewise NaN when absent. This is the deviation of the logarithms, not of x.
        /// </summary>
        public double StandardDeviation
        {
            get
            {
                if (!Parameters.ContainsKey(ParameterNames.StandardDeviation))
                {
                    return Double.NaN;
                }

                return Parameters[ParameterNames.StandardDeviation].Value;
            }
            set
            {
                Parameters[ParameterNames.StandardDeviation].Value = value;
            }
        }

        /// <summary>
        /// Falls back to 0, leaving the distribution unshifted.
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
        public LogNormalDistribution()
            : base()
        {
        }

        public override double GetMinimumBound()
        {
            return Location;
        }

        public override double GetMode()
        {
            double mean = Mean;
            double std = StandardDeviation;

            MathNet.Numerics.Distributions.LogNormal lg = new MathNet.Numerics.Distributions.LogNormal(mean, std);

            // The mode of the unshifted distribution, exp(mean - std^2), moved up by Location.
            return lg.Mode + Location;
        }
        public override double GetMean()
        {
            double mean = Mean;
            double std = StandardDeviation;

            MathNet.Numerics.Distributions.LogNormal lg = new MathNet.Numerics.Distributions.LogNormal(mean, std);

            return lg.Mean + Location;
        }
        public override double GetMedian()
        {
            double mean = Mean;
            double std = StandardDeviation;

            MathNet.Numerics.Distributions.LogNormal lg = new MathNet.Numerics.Distributions.LogNormal(mean, std);

            return lg.Median + Location;
        }
        public override double GetVariance()
        {
            double mean = Mean;
            double std = StandardDeviation;

            MathNet.Numerics.Distributions.LogNormal lg = new MathNet.Numerics.Distributions.LogNormal(mean, std);

            // Variance and skewness ignore Location, since a shift changes neither.
            return lg.Variance;
        }
        public override double GetSkewness()
        {
            double mean = Mean;
            double std = StandardDeviation;

            MathNet.Numerics.Distributions.LogNormal lg = new MathNet.Numerics.Distributions.LogNormal(mean, std);

            return lg.Skewness;
        }
        public override double GetKurtosis()
        {
            double std = StandardDeviation;

            // Excess kurtosis depends only on the log deviation. std 0 gives 1 + 2 + 3 - 6 = 0, as
            // for a normal distribution.
            return Math.Exp(4 * std * std) + 2 * Math.Exp(3 * std * std) + 3 * Math.Exp(2 * std * std) - 6;
        }

        public override double CDF(double x)
        {
            double mean = Mean;
            double std = StandardDeviation;

            // x at or below Location gets 0, which keeps x - Location positive for MathNet.
            if (x <= GetMinimumBound())
            {
                return 0;
            }

            return MathNet.Numerics.Distributions.LogNormal.CDF(mean, std, x - Location);
        }
        public override FitResult Fit(double[] data, string method)
        {
            if (HasLocationParameter())
            {
                return FitByMaxLikelihood(data);
            }
            else
            {
                // Without a location, MathNet estimates mu and sigma from the logarithms of the
                // samples, so every sample must be positive.
                MathNet.Numerics.Distributions.LogNormal estimate = MathNet.Numerics.Distributions.LogNormal.Estimate(data);

                Mean = estimate.Mu;
                StandardDeviation = estimate.Sigma;

                return new FitResult(true, FitResultMessage.Successful, null);
            }
        }

        public override FitResult FitByMaxLikelihood(double[] data)
        {
            // n is the sample count that divides every sum below.
            int n = data.Length;

            // For a candidate location c, returns the mean of log(x - c) and, as Item2, that
            // mean's slope in c, which is -mean(1/(x - c)).
            Func<double, Tuple<double, double>> logMeanAt = (location) =>
            {
                double sum = 0;
                double sum2 = 0;

                foreach (var x in data)
                {
                    sum += Math.Log(x - location);
                    sum2 += 1.0 / (x - location);
                }

                double mean = sum / n;

                double meanDerivative = sum2 / n;

                return new Tuple<double, double>(mean, -meanDerivative);
            };

            // For a candidate c and log-mean, Item1 is the deviation of log(x - c) divided by n
            // rather than n - 1, as maximum likelihood gives. sdd affects only Item2.
            Func<double, double, double, Tuple<double, double>> logDeviationAt =
                (location, mean, sdd) =>
                {
                    double sum = 0;
                    double sum2 = 0;

                    foreach (var x in data)
                    {
                        double loglocationX = Math.Log(x - location) - mean;
                        sum += Math.Pow(loglocationX, 2);
                        sum2 += loglocationX * (1.0 / (x - location) - sdd);
                    }

                    double std = Math.Sqrt(1.0 * sum / n);

                    double r = sum2 / Math.Sqrt(n);

                    return new Tuple<double, double>(std, r);
                };

            // Maximum-likelihood location c: root of the profile score, the sum of (1 + (log(x-c) -
            // mean)/sigma^2)/(x-c), with its derivative, solved by Newton from just below the
            // smallest sample, as Levy does.
            Func<double, Tuple<double, double>> score = (location) =>
            {
                // v is the maximum-likelihood variance of log(x - c) at this candidate. Passing 0
                // for sdd leaves Item1 unchanged.
                double mean = logMeanAt(location).Item1, v = Math.Pow(logDeviationAt(location, mean, 0).Item1, 2);
                double s1 = 0, s2 = 0, t1 = 0, t2 = 0;
                foreach (var x in data)
                {
                    // w = 1/(x - c) and d is the log deviation. s1, s2, t1 and t2 sum w, w^2, d*w
                    // and d*w^2.
                    double w = 1.0 / (x - location), d = Math.Log(x - location) - mean;
                    s1 += w; s2 += w * w; t1 += d * w; t2 += d * w * w;
                }
                // Item2 is the exact slope of the score in c. The log-mean's slope s1/n yields the
                // s1*s1/n term. The variance's slope is -2*t1/n, because the deviations d sum to
                // zero, and it yields the last term.
                return new Tuple<double, double>(s1 + t1 / v, s2 + (t2 - s2 + s1 * s1 / n) / v + 2 * t1 * t1 / (n * v * v));
            };
            // With smallest sample 10 and median 30, the start is 10 - 20/1000 = 9.98.
            var fittedLocation = new App.Panels.NewtonSolver(MaximumIteration).FindRoot(score, data.Min() - (data.Median() - data.Min()) / 1000);
            // The log-mean and its slope are recomputed at the fitted location.
            var logMean = logMeanAt(fittedLocation);
            var logDeviation = logDeviationAt(fittedLocation, logMean.Item1, logMean.Item2);

            Location = fittedLocation;
            // Mean receives the log-mean at the fitted location.
            Mean = logMean.Item1;
            // Only the first item of logDeviation is used.
            StandardDeviation = logDeviation.Item1;
            
            return new FitResult(true, FitResultMessage.Successful, null);
        }
        public override double InverseCDF(double p)
        {
            double mean = Mean;
            double std = StandardDeviation;

            // The quantile of the unshifted distribution, moved up by Location.
            return MathNet.Numerics.Distributions.LogNormal.InvCDF(mean, std, p) + Location;
        }
        public override double PDF(double x)
        {
            double mean = Mean;
            double std = StandardDeviation;

            if (x <= GetMinimumBound())
            {
                return 0;
            }

            // The same shift as the CDF: MathNet sees x - Location.
            return MathNet.Numerics.Distributions.LogNormal.PDF(mean, std, x - Location);
        }
    }
}
