/*
 * Models the continuous uniform distribution on [a, b]. It reads its bounds from the parameters
 * keyed "a" and "b" and delegates CDF, PDF and the inverse to MathNet's ContinuousUniform. Fit
 * sets the bounds to the sample's minimum and maximum, and AreParametersValid additionally
 * requires a to be strictly below b.
 */
using System;
using System.Linq;
using App.Backup;
using ChartData;

namespace QuanoVan.Distribution
{
    public class ContinuousUniformDistribution : ContinuousDistributionBase
    {
        public double Lower
        {
            get
            {
                // Falls back to 0 when no "a" parameter exists, so an unconfigured instance,
                // together with Upper's default of 1, behaves as the uniform distribution on [0,
                // 1].
                if (!Parameters.ContainsKey("a")) { return 0; }
                return Parameters["a"].Value;
            }
            set
            {
                Parameters["a"].Value = value;
            }
        }

        public double Upper
        {
            get
            {
                if (!Parameters.ContainsKey("b")) { return 1; }
                return Parameters["b"].Value;
            }
            set
            {
                Parameters["b"].Value = value;
            }
        }

        public override double GetMinimumBound()
        {
            return Lower;
        }

        public override double GetMaximumBound()
        {
            return Upper;
        }

        public override double GetMode()
        {
            // Every point in [a, b] is equally likely, so the lower bound is returned as one
            // representative mode.
            return Lower;
        }

        public override double GetMean()
        {
            return (Lower + Upper) / 2;
        }

        public override double GetMedian()
        {
            return (Lower + Upper) / 2;
        }

        public override double GetVariance()
        {
            // For a = 0 and b = 6 this gives 36 / 12 = 3.
            return Math.Pow(Upper - Lower, 2) / 12;
        }

        public override double GetSkewness()
        {
            return 0;
        }

        public override double GetKurtosis()
        {
            // Excess kurtosis, which is the same constant for every a and b.
            return -6.0 / 5.0;
        }

        public override double CDF(double x)
        {
            double lw = Lower;
            double up = Upper;
            // Values outside [a, b] are clamped to 0 or 1 here rather than passed to MathNet.
            if(x < GetMinimumBound())
            {
                return 0;
            }
            if(x > GetMaximumBound())
            {
                return 1;
            }
            return MathNet.Numerics.Distributions.ContinuousUniform.CDF(lw,up,x);
        }

        public override FitResult Fit(double[] data, string method) //here is where you calculate your initial Parameter values
        {
            // Each value passes through the DistParameter setter, which adjusts a value at or
            // below the parameter's Minimum. A sample whose values are all equal leaves a equal to
            // b, which AreParametersValid rejects.
            Lower = data.Min();
            Upper = data.Max();
            return new FitResult(true, "OK", null);
        }

        public override double InverseCDF(double p)
        {
            double min = Lower;
            double max = Upper;
            return MathNet.Numerics.Distributions.ContinuousUniform.InvCDF(min, max, p);
        }

        
        public override double PDF(double x)
        {
            double lw = Lower;
            double up = Upper;
            if (x < GetMinimumBound() || x > GetMaximumBound())
            {
                return 0.0;
            }
            return MathNet.Numerics.Distributions.ContinuousUniform.PDF(lw, up, x);
        }
        public override bool AreParametersValid()
        {
            return base.AreParametersValid() && Lower < Upper;
        }
        
    }
}
