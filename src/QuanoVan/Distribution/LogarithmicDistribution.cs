/*
 * Implements the logarithmic series distribution on k ≥ 1 with one shape parameter p. It gives the
 * PMF −p^k/(k·ln(1−p)), a CDF summed term by term, closed-form mean and variance, and a
 * maximum-likelihood fit that solves for p with a Newton root finder.
 */
using System;
using System.Linq;
using Support;
using App.Backup;
using App.Panels;

namespace QuanoVan.Distribution {
    /// <summary>
    /// The logarithmic distribution is widely used, either on its own or as the zero-truncated form of a negative
    /// binomial distribution. The logarithmic distribution is univariate, discrete, skewed and leptokurtic; and has no
    /// thick tails. It allows at least 1 as a possible outcome.
    /// </summary>
    class LogarithmicDistribution : BaseDiscreteDistribution {
        
        /// <summary>
        /// Reads fall back to 0.4 when no shape entry exists; writes go straight to the dictionary
        /// entry.
        /// </summary>
        public double Shape {
            get {
                return Parameters.ContainsKey(Strings.SHAPE_PARAMETER) ? Parameters[Strings.SHAPE_PARAMETER].Value : 0.4;
            }
            set {
                Parameters[Strings.SHAPE_PARAMETER].Value = value;
            }
        }
        public LogarithmicDistribution() {
            // Setting the minimum to 1 makes the base bounds start at 1, so PDF and CDF return 0
            // below it.
            MinimumValue = 1.0;
        }
        public override double GetMode() {
            return 1.0;
        }
        public override double GetMean() {
            double p = Shape;
            return - p / Math.Log(1 - p) / (1 - p);
        }
        public override double GetMedian() {
            return double.NaN;
        }
        public override double GetVariance() {
            double p = Shape;
            double q = 1 - p;
            double lnq = Math.Log( q );
            return - (p * p + p * lnq) / Math.Pow(q * lnq, 2);
        }
        public override double GetSkewness() {
            return double.NaN;
        }
        public override double GetKurtosis() {
            return double.NaN;
        }
        public override double CDF(double x) {
            if (x < MinimumValue) return 0;
            double p = Shape;
            double sum = 0;
            int k = (int)x;
            // Sums p^i/i up to x truncated to an integer. Example p = 0.5, x = 2: 0.5 + 0.125 =
            // 0.625, divided by −ln 0.5 ≈ 0.693, gives about 0.902.
            for ( int i = 1; i <= k; i++ ) {
                sum += Math.Pow(p, i) / i;
            }
            return -1.0 * sum / Math.Log(1 - p);
        }
        public override FitResult Fit(double[] data, string method) {
            return FitByMaxLikelihood(data);
        }
        public override FitResult FitByMaxLikelihood(double[] data) {
            int count = data.Count();
            double avg = data.Sum() / count;
            // Returns the pair (value, derivative) for the Newton solver. The root of θ +
            // mean·(1−θ)·ln(1−θ) is the maximum-likelihood θ, since it makes the distribution's
            // mean equal the sample mean.
            Func<double, Tuple<double, double>> likeliHoodDelegate = delegate (double theta) {
                double q = 1 - theta, lnq = Math.Log(q);
                double y = theta + avg * q * lnq;
                double z = 1 - avg * lnq - avg;
                return new Tuple<double, double>(y, z);
            };
            NewtonSolver seeker = new NewtonSolver(MaximumIteration);
            seeker.Tolerance = 1e-8;
            // Starts the search at 0.999, near the upper end of the shape's range.
            Shape = seeker.FindRoot(likeliHoodDelegate, 0.999);
            return new FitResult(true, Strings.RESULT_OK, null);
        }
        public override double PDF(double x) {
            double p = Shape;
            int k = (int)x;
            if (x < GetMinimumBound()) return 0;
            return -Math.Pow(p, k) / (k * Math.Log(1 - p));
        }
    }
}
