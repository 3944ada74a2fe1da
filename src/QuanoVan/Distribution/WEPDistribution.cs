/*
 * Models a positive variable with CDF 1 - exp(-(Rate*(x/Scale)^Shape2)^Shape1), with four
 * parameters read from Parameters, each defaulting to 3. The exponent equals Rate^Shape1 *
 * (x/Scale)^(Shape1*Shape2), so X is Weibull with shape Shape1*Shape2. That gives closed-form raw
 * moments in GetMoment, from which the variance, skewness and kurtosis are built. The quantile
 * inverts the CDF directly. The mode and median are reported as NaN, and Fit defers to
 * FitByMaxLikelihood.
 */
using System;
using MathNet.Numerics;
using QuanoVan.Distribution;
using App.Backup;
using ChartData;
using Support;

namespace QuanoVan.Distribution
{
    internal class WEPDistribution : ContinuousDistributionBase
    {
        public double Shape1
        {
            get => Parameters.ContainsKey(Strings.dqp()) ? Parameters[Strings.dqp()].Value : 3;
            set => Parameters[Strings.dqp()].Value = value;
        }
        public double Shape2
        {
            get => Parameters.ContainsKey(Strings.dqq()) ? Parameters[Strings.dqq()].Value : 3;
            set => Parameters[Strings.dqq()].Value = value;
        }
        public double Scale
        {
            get => Parameters.ContainsKey(Strings.dqo()) ? Parameters[Strings.dqo()].Value : 3;
            set => Parameters[Strings.dqo()].Value = value;
        }
        public double Rate
        {
            get => Parameters.ContainsKey(Strings.dqs()) ? Parameters[Strings.dqs()].Value : 3;
            set => Parameters[Strings.dqs()].Value = value;
        }
        public override double GetMode()
        {
            // Not currently possible to calculate this directly

            return double.NaN;
        }
        private double GetMoment(int m)
        {
            var shape1 = Shape1;
            var shape2 = Shape2;
            var scale = Scale;
            var rate = Rate;
           

            // E[X^m] = Scale^m * Rate^(-m/Shape2) * Gamma(1 + m/(Shape1*Shape2)). With every
            // parameter 1 this is m!, the unit exponential, with mean 1 and variance 2 - 1 = 1.
            return Math.Pow(scale, m)*Math.Pow(1 / rate, m / shape2) * SpecialFunctions.Gamma(m / (shape1 * shape2) + 1);
        }
        public override double GetMean()
        {
            return GetMoment(1);
        }
        public override double GetMedian()
        {
            return double.NaN;
        }
        public override double GetVariance()
        {
            return GetMoment(2) - Math.Pow(GetMoment(1), 2);
        }
        public override double GetSkewness()
        {
            var mean = GetMean();
            var std = Math.Sqrt(GetVariance());
            
            // This is the third central moment, E[X^3] - 3*mean*E[X^2] + 2*mean^3, over sigma^3.
            // In the unit exponential case it gives (6 - 6 + 2)/1 = 2.
            return (GetMoment(3) - 3 * mean * GetMoment(2) + 2 * Math.Pow(mean, 3)) / Math.Pow(std, 3);
        }

        public override double GetKurtosis()
        {
            var mean = GetMean();
            var std = Math.Sqrt(GetVariance());
            var m2 = GetMoment(2);
            var m3 = GetMoment(3);
            // Fourth central moment over sigma^4, less 3: the excess form the other distributions
            // report.
            return (GetMoment(4) - 4 * mean * m3 + 6 * Math.Pow(mean, 2) * m2 - 3 * Math.Pow(mean, 4)) / Math.Pow(std, 4) - 3;
        }
        public override double CDF(double x)
        {
            // Safety checks
            var shape1 = Shape1;
            var shape2 = Shape2;
            var scale = Scale;
            var rate = Rate;
            if (x <= GetMinimumBound()) return 0;

            return 1 - Math.Exp(-Math.Pow(rate * Math.Pow(x/scale, shape2), shape1));
        }
        public override double InverseCDF(double p)
        {
            var shape1 = Shape1;
            var shape2 = Shape2;
            var scale = Scale;
            var rate = Rate;

            // Solves the CDF for x. The exponent equals -log(1 - p), so Rate*(x/Scale)^Shape2 =
            // (-log(1 - p))^(1/Shape1), and x follows from the 1/Shape2 root. At p = 1 the log and
            // so the result are infinite.
            return scale*Math.Pow(Math.Pow(-Math.Log(1 - p), 1 / shape1) / rate, 1 / shape2);
        }
        public override FitResult Fit(double[] data, string method)
        {
            return FitByMaxLikelihood(data);
        }
        public override double PDF(double x)
        {
            // Safety checks
            var shape1 = Shape1;
            var shape2 = Shape2;
            var scale = Scale;
            var rate = Rate;
            if (x <= GetMinimumBound()) return 0;

            // scaledPower and innerPower are the same powers that appear in the exponent, so each is
            // computed once.
            var scaledPower = Math.Pow(x / scale, shape2);
            var scaledPowerLess1 = Math.Pow(x / scale, shape2 - 1);
            var innerPower = Math.Pow(rate * scaledPower, shape1 - 1);

            // This is the CDF's derivative by the chain rule: Shape1 * u^(Shape1-1) * du/dx, with
            // u = Rate*(x/Scale)^Shape2 and du/dx = Rate*Shape2*(x/Scale)^(Shape2-1)/Scale.
            return shape1 * rate * shape2 * scaledPowerLess1 * innerPower / scale * Math.Exp(- Math.Pow(rate * scaledPower, shape1));
        }
        public override bool IsConvoluted()
        {
            return true;
        }
    }
}
