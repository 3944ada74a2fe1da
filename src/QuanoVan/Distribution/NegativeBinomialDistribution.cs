/*
 * Models the failures counted before the SuccessCount-th success, where each trial succeeds with
 * Probability. Both are read from Parameters, with defaults 2 and 0.6. CDF and PDF clip below the
 * lower bound, then call MathNet's negative binomial functions with x truncated. Fit goes through
 * FitByMaxLikelihood, which runs a Newton search over whole values of the success count and then
 * sets Probability from it in closed form.
 */
using System;
using System.Linq;
using MathNet.Numerics;
using MathNet.Numerics.Statistics;
using QuanoVan.Distribution;
using App.Backup;
using App.Panels;
using Support;

namespace QuanoVan.Distribution
{
    internal class NegativeBinomialDistribution : BaseDiscreteDistribution
    {
        public double Probability
        {
            get => Parameters.ContainsKey(Strings.drd()) ? Parameters[Strings.drd()].Value : 0.6;
            set => Parameters[Strings.drd()].Value = value;
        }
        public int SuccessCount
        {
            get => Parameters.ContainsKey(Strings.dre()) ? (int) Parameters[Strings.dre()].Value : 2;
            set => Parameters[Strings.dre()].Value = value;
        }
        public NegativeBinomialDistribution()
        {
            // k failures, until get r successes
            // value of k is RANDOM VARIABLE greater or equal to zero

            MinimumValue = 0;
        }
        public override double GetMode()
        {
            var p = Probability;
            var r = SuccessCount;
            if (r <= 1) return 0;
            // The floor of (r - 1)(1 - p)/p: with r = 3 and p = 0.5 the mode is 2, with r = 2 and
            // p = 0.6 it is 0. For r <= 1 it is 0.
            return Math.Floor((r - 1) * (1 - p) / p);
        }
        public override double GetMean()
        {
            var p = Probability;
            var r = SuccessCount;
            return r * (1 - p) / p;
        }
        public override double GetMedian()
        {
            return double.NaN;
        }
        public override double GetVariance()
        {
            var p = Probability;
            var r = SuccessCount;
            return r * (1 - p) / (p * p);
        }
        public override double GetSkewness()
        {
            var p = Probability;
            var r = SuccessCount;
            return (2 - p) / Math.Sqrt((1 - p) * r);
        }

        public override double GetKurtosis()
        {
            var p = Probability;
            var r = SuccessCount;
            return 6.0 / r + (p*p/((1 - p) * r));
        }
        public override double CDF(double x)
        {
            // Safety checks
            var p = Probability;
            var r = SuccessCount;
            if (x < GetMinimumBound()) return 0;

            return MathNet.Numerics.Distributions.NegativeBinomial.CDF(r, p, (int)x);
        }
        public override FitResult Fit(double[] data, string method)
        {
            return FitByMaxLikelihood(data);
        }
        public override FitResult FitByMaxLikelihood(double[] data)
        {
            var n = data.Count();
            var sumData = data.Sum();
            var xbar = sumData / n;

            // For a candidate r, p is first replaced by its best value r/(r + xbar). eq1 is then
            // the derivative of the log-likelihood in r, and eq2 is the derivative of eq1.
            // Together they form the value-and-slope pair handed to the Newton solver. The
            // candidate is rounded first, so every evaluation uses a whole r.
            Func<double, Tuple<double, double>> score = (candidate) =>
            {
                var r = (int) Math.Round(candidate);
                var sumDigamma = 0.0;
                var sumTrigamma = 0.0;
                foreach (var xi in data)
                {
                    sumDigamma += MathNet.Numerics.SpecialFunctions.DiGamma(xi + r);
                    sumTrigamma += NumberFormatter.ApproximateTrigamma(xi + r);
                }
                var eq1 = sumDigamma - n * SpecialFunctions.DiGamma(r) + n * Math.Log(r / (r + xbar));
                // n*xbar/(r(r + xbar)) is the derivative of n*log(r/(r + xbar)) in r.
                // ApproximateTrigamma supplies the derivative of each DiGamma term.
                var eq2 = sumTrigamma - n * NumberFormatter.ApproximateTrigamma(r) + n * xbar / (r * (r + xbar));
                return new Tuple<double, double>(eq1, eq2);
            };

            var solver = new NewtonSolver(MaximumIteration) { Tolerance = 1E-7 };
            // The search starts at r = 2 and is kept on whole numbers, matching the integer
            // SuccessCount it feeds.
            solver.RoundToInteger = true;
            var successCount = (int)Math.Round(solver.FindRoot(score, 2));
            // For a fixed r this equals r/(r + xbar), the p that maximizes the likelihood.
            // Example: r = 2 and a sample mean of 3 give 2/5 = 0.4. data.Sum() is a double, so
            // this is not integer division.
            var probability = n * successCount / (n * successCount + data.Sum());

            Probability = probability;
            SuccessCount = successCount;

            return new FitResult(true, Strings.djd(), null);
        }
        public override double PDF(double x)
        {
            // Safety checks
            var p = Probability;
            var r = SuccessCount;
            if (x < GetMinimumBound()) return 0;
                
            return MathNet.Numerics.Distributions.NegativeBinomial.PMF(r, p, (int)x);

        }
    }
}
