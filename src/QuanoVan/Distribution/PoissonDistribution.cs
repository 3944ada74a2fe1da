using System;
using System.Linq;
using Support;
using App.Backup;

namespace QuanoVan.Distribution {
    /// <summary>
    /// The Poisson distribution is a discrete probability distribution that expresses the probability of a given number
    /// of events occurring in a fixed interval of time and/or space if these events occur with a known constant rate
    /// and independently of the time since the last event.
    /// </summary>
    class PoissonDistribution : BaseDiscreteDistribution {

        public double Rate {
            get {
                // The rate defaults to 4 when the parameter is absent.
                return Parameters.ContainsKey(Strings.RATE_PARAMETER) ? Parameters[Strings.RATE_PARAMETER].Value : 4;
            }
            set {
                Parameters[Strings.RATE_PARAMETER].Value = value;
            }
        }

        public PoissonDistribution() {
            MinimumValue = 0;
		} 
        public override double GetMode() {
            return Math.Floor(Rate);
        }
        public override double GetMean( ) {
            return Rate;
        }
        public override double GetMedian() {
            double lambda = Rate;
            // Approximate median floor(lambda + 1/3 - 1/(50 lambda)); lambda = 4 gives 4.
            return Math.Floor(lambda + 1.0 / 3 - 1.0 / (50 * lambda));
        }
        public override double GetVariance() {
            return Rate;
        }
        public override double GetSkewness() {
            double lambda = Rate;
            return 1.0 / Math.Sqrt(lambda);
        }
        public override double GetKurtosis() {
            double lambda = Rate;
            // Excess kurtosis: returns 1/lambda, with no added 3.
            return 1.0 / lambda;
        }
        public override double CDF(double x) {
            double lambda = Rate;
            if (x < GetMinimumBound()) return 0;
            return MathNet.Numerics.Distributions.Poisson.CDF(lambda, (int)x);
        }     
        public override FitResult Fit(double[] data, string method) {
            int count = data.Count();
            // For the Poisson, the maximum likelihood estimate of the rate is the sample mean, so
            // no iteration is needed and the method argument is ignored; empty data gives NaN.
            Rate = data.Sum() / count;
            return new FitResult(true, Strings.RESULT_OK, null);
        }
        public override double PDF(double x) {
            double lambda = Rate;
            if (x < GetMinimumBound()) return 0;
            return MathNet.Numerics.Distributions.Poisson.PMF(lambda, (int)x);
        }
    }
}
