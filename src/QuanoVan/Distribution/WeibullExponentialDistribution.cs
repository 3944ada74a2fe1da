/*
 * Models a positive variable with CDF 1 - exp(-Scale*(e^(Shape2*x) - 1)^Shape1), with three
 * parameters read from Parameters, each defaulting to 2. CDF, PDF and quantile are closed forms.
 * Raw moments come from numerically integrating powers of the quantile, and Fit defers to
 * FitByMaxLikelihood.
 */
using System;
using MathNet.Numerics;
using QuanoVan.Distribution;
using App.Backup;
using Support;

namespace QuanoVan.Distribution
{
    internal class WeibullExponentialDistribution : BaseMomentContinuousDistribution
    {
        public double Shape1
        {
            get => Parameters.ContainsKey(Strings.dqp()) ? Parameters[Strings.dqp()].Value : 2;
            set => Parameters[Strings.dqp()].Value = value;
        }
        public double Shape2
        {
            get => Parameters.ContainsKey(Strings.dqq()) ? Parameters[Strings.dqq()].Value : 2;
            set => Parameters[Strings.dqq()].Value = value;
        }
        public double Scale
        {
            get => Parameters.ContainsKey(Strings.dqo()) ? Parameters[Strings.dqo()].Value : 2;
            set => Parameters[Strings.dqo()].Value = value;
        }
        public override double GetMoment(int m)
        {
            // No closed form: E[X^m] is the integral over p in (0, 1) of InverseCDF(p)^m, whose
            // only singularity, at p = 1, is logarithmic.
            return Integrate.OnClosedInterval(p => Math.Pow(InverseCDF(p), m), 0, 1);
        }
        public override double CDF(double x)
        {
            // Safety checks
            if (x <= GetMinimumBound()) return 0;
            if (x >= GetMaximumBound()) return 1;

            var shape1 = Shape1;
            var shape2 = Shape2;
            var scale = Scale;

            var x1 = scale*Math.Pow(Math.Exp(shape2*x) - 1, shape1);
            return 1 - Math.Exp(-x1);
        }
        public override double InverseCDF(double p)
        {
            var shape1 = Shape1;
            var shape2 = Shape2;
            var scale = Scale;

            var x1 = Math.Pow(-Math.Log(1-p)/scale, 1 / shape1);
            // Solves the CDF for x: (e^(Shape2*x) - 1)^Shape1 = -log(1 - p)/Scale, so e^(Shape2*x)
            // = 1 + x1 and x = log(1 + x1)/Shape2.
            return Math.Log(1 + x1) / shape2;

        }
        public override FitResult Fit(double[] data, string method)
        {
            return FitByMaxLikelihood(data);
        }
        public override double PDF(double x)
        {
            // Safety checks
            if (x <= GetMinimumBound() || x >= GetMaximumBound()) return 0;
            var shape1 = Shape1;
            var shape2 = Shape2;
            var scale = Scale;

            // The CDF's derivative is Scale*Shape1*Shape2*(e^(Shape2*x) -
            // 1)^(Shape1-1)*e^(Shape2*x). Here it is rewritten as (1 - e^(-Shape2*x))^(Shape1-1) *
            // e^(Shape1*Shape2*x), so the growing factor moves into the exponent in x2 rather than
            // multiplying outside it.
            var x1 = scale*shape1*shape2*Math.Pow(1 - Math.Exp(-shape2 * x) , shape1-1);
            var x2 = shape2*shape1*x - scale*Math.Pow(Math.Exp(shape2 * x) - 1, shape1);

            return x1*Math.Exp(x2);
        }
        public override bool IsConvoluted()
        {
            return true;
        }
    }
}
