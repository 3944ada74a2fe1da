/*
 * Models a Rayleigh distribution shifted by an optional Location. It subtracts Location from x
 * before calling MathNet's Rayleigh for the CDF and PDF, and adds it back after the inverse. Fit
 * goes to FitByMaxLikelihood, which uses a closed form when there is no Location parameter and
 * otherwise defers to the base class. For that base-class path this class provides
 * GetInitialParameters and GradientNegativeLogLikelihood.
 */
using System;
using System.Linq;
using MathNet.Numerics;
using App.Backup;
using ChartData;

namespace QuanoVan.Distribution
{
    public class RayleighDistribution : ContinuousDistributionBase
    {
        public double Scale
        {
            get
            {
                if (!Parameters.ContainsKey("Scale")) { return double.NaN; }
                return Parameters["Scale"].Value;
            }
            set
            {
                Parameters["Scale"].Value = value;
            }
        }

        public double Location
        {
            get
            {
                // A missing Location reads as 0, so a one-parameter definition gives the unshifted
                // distribution.
                if (!Parameters.ContainsKey("Location")) { return 0.0; }
                return Parameters["Location"].Value;
            }
            set
            {
                Parameters["Location"].Value = value;
            }
        }

        public override double GetMinimumBound()
        {
            return Location;
        }

        public override double GetMode()
        {
            return Scale + Location;
        }

        public override double GetMean()
        {
            return Scale * Math.Sqrt(Math.PI / 2) + Location;
        }

        public override double GetMedian()
        {
            return Scale * Math.Sqrt(2 * Math.Log(2)) + Location;
        }

        public override double GetVariance()
        {
            // Shifting by Location does not change the variance, and the skewness and kurtosis
            // below are the same constants for every Scale.
            return ((4 - Math.PI) / 2) * Scale * Scale;
        }

        public override double GetSkewness()
        {
            return (2 * Math.Sqrt(Math.PI) * (Math.PI - 3)) / Math.Pow((4 - Math.PI), 1.5);
        }

        public override double GetKurtosis()
        {
            return (-6*Math.PI*Math.PI+24*Math.PI-16) / Math.Pow((4 - Math.PI), 2);
        }

        public override double CDF(double x)
        {
            if(x < GetMinimumBound())
            {
                return 0;
            }
            return MathNet.Numerics.Distributions.Rayleigh.CDF(Scale, x - Location);
        }

        public override FitResult Fit(double[] data, string method)
        {
            return FitByMaxLikelihood(data);
        }

        /// <summary>
        /// Closed-form estimate of the Scale when there is no Location parameter
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override FitResult FitByMaxLikelihood(double[] data)
        {
            if (HasLocationParameter())
            {
                return base.FitByMaxLikelihood(data);
            }

            // Computes sigma = sqrt(sum of x² / 2n); for data 1, 2, 3 this is sqrt(14 / 6) ≈
            // 1.528.
            double sumOfSquares = 0;
            double n = data.Count();
            foreach (var d in data)
            {
                sumOfSquares += d*d;
            }
            Scale = Math.Sqrt(sumOfSquares / (2 * n));
           
            return new FitResult(true, "OK", null);
        }

        protected override double[] GetInitialParameters(double[] data) //here is where you calculate your initial Parameter values
        {
            double minVal = data.Min();
            double maxVal = data.Max();
            // Starts the location just below the smallest value, by a hundredth of the range
            // capped at 100; for min 2 and max 12 that gives 2 − 0.1 = 1.9.
            double loc = minVal - Math.Min((maxVal - minVal) / 100, 100);
            // this is the MM estimated σ
            double sumOfSquares = 0;
            double n = data.Count();
            foreach (var d in data)
            {
                 sumOfSquares += d * d;
            }

            // The scale starts from the closed-form estimate on the unshifted values. The returned
            // order, location then scale, matches the order of the gradient.
            double sigma = Math.Sqrt(sumOfSquares / (2 * n));
            return new double[] { loc, sigma};
        }

        public override double[] GradientNegativeLogLikelihood(double[] data)
        {
            int N = data.Count();
            double loc = Location;
            double sigma = Scale;
            double Xsum = 0;
            double Xsum2 = 0;
            double Xsum1 = 0;

            foreach (double x in data)
            {
                Xsum += (x - loc);
                Xsum2 += Math.Pow((x - loc), 2);
                Xsum1 += 1 / (x - loc);
            }        
            // These are the partial derivatives of the negative log-likelihood, built from ln(x −
            // loc) − 2 ln σ − (x − loc)² / (2σ²) for each point. The 1 / (x − loc) term grows
            // without limit as loc approaches a data point, so every value must lie above loc.
            double gradloc = Xsum1 - Xsum / (sigma * sigma);
            double gradsigma = 2 * N / sigma - Xsum2 / Math.Pow(sigma, 3);
            return new double[] { gradloc, gradsigma };
        }
        
        public override double InverseCDF(double p)
        {
            return MathNet.Numerics.Distributions.Rayleigh.InvCDF(Scale, p) + Location;
        }

        public override double PDF(double x)
        {
            if (x < GetMinimumBound())
            {
                return 0;
            }
            return MathNet.Numerics.Distributions.Rayleigh.PDF(Scale, x - Location);
        }
    }
}
