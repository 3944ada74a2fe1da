using System;
using System.Linq;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Optimization;
using MathNet.Numerics.Statistics;
using Support;
using App.Backup;

namespace QuanoVan.Distribution {
    /// <summary>
    /// The hypergeometric is a discrete probability distribution that describes the probability of k
    /// successes(random draws for which the object drawn has a specified feature) in n draws, without replacement,
    /// from a finite population of size N that contains exactly K objects with that feature, wherein each draw
    /// is either a success or a failure.
    /// In contrast, the binomial distribution describes the probability of k successes in n draws with replacement.
    /// </summary>
    class HypergeometricDistribution : BaseDiscreteDistribution {

        public int SampleSize {
            get {
                // Parameters missing from the dictionary read as 1, so a fresh instance reports n
                // = N = K = 1 until parameters are set; the setter throws instead if the key is
                // absent.
                return Parameters.ContainsKey(Strings.SAMPLE_SIZE_PARAMETER) ? (int)Parameters[Strings.SAMPLE_SIZE_PARAMETER].Value : 1;
            }
            set {
                Parameters[Strings.SAMPLE_SIZE_PARAMETER].Value = value;
            }
        }
        public int PopulationSize {
            get {
                return Parameters.ContainsKey(Strings.POPULATION_SIZE_PARAMETER) ? (int)Parameters[Strings.POPULATION_SIZE_PARAMETER].Value : 1;
            }
            set {
                Parameters[Strings.POPULATION_SIZE_PARAMETER].Value = value;
            }
        }
        public int SuccessTag {
            get {
                return Parameters.ContainsKey(Strings.SUCCESS_TAG_PARAMETER) ? (int)Parameters[Strings.SUCCESS_TAG_PARAMETER].Value : 1;
            }
            set {
                Parameters[Strings.SUCCESS_TAG_PARAMETER].Value = value;
            }
        }
        public override double GetMinimumBound() {
            int n = SampleSize, N = PopulationSize, k = SuccessTag;
            // Smallest feasible success count: with n = 10, K = 15, N = 20, at least 5 draws must
            // be successes, since only 5 failures exist.
            return Math.Max(0, n + k - N);
        }
        public override double GetMaximumBound() {
            int n = SampleSize, k = SuccessTag;
            // A sample cannot hold more successes than were drawn or than exist in the population.
            return Math.Min(n, k);
        }
        public override double GetMode() {
            int n = SampleSize, N = PopulationSize, k = SuccessTag;
            // All operands are int, so the division truncates before the result is widened to
            // double: n = 10, K = 15, N = 20 gives 176 / 22 = 8.
            return (n + 1) * (k + 1) / (N + 2);
        }
        public override double GetMean() {
            int n = SampleSize, N = PopulationSize, k = SuccessTag;
            // The cast to double comes first so n * K is not truncated by integer division; n =
            // 10, K = 15, N = 20 gives 7.5.
            return (double)n * k / N;
        }
        public override double GetMedian( ) {
            return double.NaN;
        }
        public override double GetVariance() {
            int n = SampleSize, N = PopulationSize, k = SuccessTag;
            // The denominator is taken in double, as the numerator is, so large populations do not
            // overflow int.
            return ((double)n * k * (N - k) * (N - n) / ((double)N * N * ( N - 1 )));
        }
        public override double GetSkewness() {
            int n = SampleSize, N = PopulationSize, k = SuccessTag;
            double s = (N - 2 * k) * Math.Pow(N - 1, 0.5) * (N - 2 * n);
            // The product inside the square root is taken in double, so moderate N do not overflow.
            double t = Math.Sqrt((double)n * k * (N - k) * (N - n)) * (N - 2);
            return s / t;
        }
        public override double GetKurtosis() {
            int n = SampleSize, N = PopulationSize, k = SuccessTag;
            // The products are taken in double so they do not overflow int; any zero factor (for
            // example N = 3, n = 0 or K = N) makes s infinite.
            double s = 1.0 / ((double)n * k * (N - k) * (N -n) * (N - 2) * (N - 3));
            double t = (N - 1.0) * N * N * ((double)N * (N + 1) - 6.0 * k * (N - k) - 6.0 * n * (N - n));
            double u = 6.0 * n * k * (N - k) * (N - n) * (5 * N - 6);
            return s * (t + u);
        }
        public override double CDF(double x) {
            int N = PopulationSize, m = SampleSize, k = SuccessTag;
            if (x < GetMinimumBound()) return 0;
            if (x > GetMaximumBound()) return 1;
            // Math.NET orders the arguments as population, success count, draws, then k; x is
            // truncated toward zero.
            return MathNet.Numerics.Distributions.Hypergeometric.CDF(N, k, m, (int)x);
        }
        public override FitResult Fit(double[] data, string method) {
            return FitByMaxLikelihood(data);
        }
        public override FitResult FitByMaxLikelihood(double[] data) {
            DescriptiveStatistics stat = new DescriptiveStatistics(data);
            HypergeometricDistribution copyDist = Copy() as HypergeometricDistribution;
            /// Using Method of Moments as an estimate of parameters
            Func<Vector<double>, double> objectiveFunction = delegate(Vector<double> parameters) {
                int N = (int)Math.Round(parameters[0]);
                int k = (int)Math.Round(parameters[1]);
                // The draw count comes from matching the sample mean, n = mean * N / K; K = 0
                // divides by zero before rounding.
                int n = (int)Math.Round(stat.Mean * N / k);
                copyDist.PopulationSize = N;
                copyDist.SampleSize = n;
                copyDist.SuccessTag = k;
                // Writes into the copy so that trial points never change this instance's
                // parameters before the search ends.
                return -copyDist.SumLogLikelihood(data);
            };
            // The search starts at N = 200, K = 195 whatever the data; tolerance 1e-8, at most 300
            // iterations.
            var startingPoint = DenseVector.OfArray(new double[] { 200, 195 });
            var result = NelderMeadSimplex.Minimum(
              ObjectiveFunction.Value(objectiveFunction), startingPoint, 1e-8, 300);
            int estimatedN = (int)Math.Round(result.MinimizingPoint[0]);
            int estimatedSuccessTag = (int)Math.Round(result.MinimizingPoint[1]);
            // Recomputes n with the same moment rule used inside the objective, so the stored
            // triple matches the best evaluated point.
            int estimatedSampleSize = (int)Math.Round(stat.Mean * estimatedN / estimatedSuccessTag);
            SampleSize = estimatedSampleSize;
            SuccessTag = estimatedSuccessTag;
            PopulationSize = estimatedN;
            // Always reports success; the optimizer's exit condition is not checked.
            return new FitResult(true, Strings.RESULT_OK, null);
        }
        public override double PDF(double x) {
            int N = PopulationSize, m = SampleSize, k = SuccessTag;
            if (x < GetMinimumBound() || x > GetMaximumBound()) return 0.0;
            // Values outside the support return 0 before Math.NET is called, so LogLikelihood
            // falls back to MIN_PROBABILITY there.
            return MathNet.Numerics.Distributions.Hypergeometric.PMF(N, k, m, (int)x);
        }

        public override bool AreParametersValid() {
            // Adds the cross-parameter rules that single-parameter checks cannot express: n <= N
            // and K <= N.
            return base.AreParametersValid() && (SampleSize <= PopulationSize) && (SuccessTag <= PopulationSize);
        }
    }
}
