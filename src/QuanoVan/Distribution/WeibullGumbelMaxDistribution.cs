/*
 * Models a variable with CDF 1 - exp(-Scale * x^Shape), with both parameters read from Parameters
 * and defaulting to 1. Raw moments, CDF, PDF and quantile are closed forms. Fit defers to
 * FitByMaxLikelihood, and GradientNegativeLogLikelihood supplies the gradient of the negative
 * log-likelihood at the current parameters.
 */
using System;
using System.Linq;
using MathNet.Numerics;
using QuanoVan.Distribution;
using App.Backup;
using Support;

namespace QuanoVan.Distribution
{
    internal class WeibullGumbelMaxDistribution : BaseMomentContinuousDistribution
    {
        public double Shape
        {
            get => Parameters.ContainsKey(Strings.dqn()) ? Parameters[Strings.dqn()].Value : 1;
            set => Parameters[Strings.dqn()].Value = value;
        }
        public double Scale
        {
            get => Parameters.ContainsKey(Strings.dqo()) ? Parameters[Strings.dqo()].Value : 1;
            set => Parameters[Strings.dqo()].Value = value;
        }
        public override double GetMoment(int m)
        {
            var theta = Shape;
            var beta = Scale;
            

            // E[X^m] = Scale^(-m/Shape) * Gamma(1 + m/Shape). With both parameters 1 this is m!.
            return 1 / Math.Pow(beta, m / theta) * SpecialFunctions.Gamma(m / theta + 1);
        }
        public override double CDF(double x)
        {
            // Safety checks
            if (x <= GetMinimumBound()) return 0;
            if (x >= GetMaximumBound()) return 1;

            var alpha = Shape;
            var beta = Scale;

            return 1 - Math.Exp(-beta*Math.Pow(x, alpha));
        }
        public override double InverseCDF(double p)
        {
            var alpha = Shape;
            var beta = Scale;

            // Solves the CDF for x. With both parameters 1, p = 0.5 gives log 2, about 0.693.
            return Math.Pow(-Math.Log(1 - p)/beta, 1/alpha);
        }
        public override FitResult Fit(double[] data, string method)
        {
            return FitByMaxLikelihood(data);
        }

        public override double[] GradientNegativeLogLikelihood(double[] data)
        {
            var alpha = Shape;
            var beta = Scale;
            var n = data.Count();

            var s = 0.0;
            var ls = 0.0;
            var sls = 0.0;
            foreach (var x in data)
            {
                
                s += Math.Pow(x, alpha);
                ls += Math.Log(x);
                sls += Math.Pow(x, alpha) * Math.Log(x);
            }

            // From -log L = -n log(beta) - n log(alpha) - (alpha - 1)*sum log x + beta*sum
            // x^alpha. The beta derivative is -n/beta + s, and the alpha derivative is -n/alpha -
            // ls + beta*sls.
            var dScale = -n / beta + s;
            var dShape = -n / alpha - ls + beta * sls;
            
            // The gradient is ordered scale first, then shape.
            return new[] { dScale , dShape };
        }
        public override double PDF(double x)
        {
            // Safety checks
            if (x <= GetMinimumBound() || x >= GetMaximumBound()) return 0;

            var alpha = Shape;
            var beta = Scale;

            return beta * alpha * Math.Pow(x, alpha - 1) * Math.Exp(-beta * Math.Pow(x, alpha));
        }
        public override bool IsConvoluted()
        {
            return true;
        }
    }
}
