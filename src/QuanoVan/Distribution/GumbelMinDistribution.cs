using System;
using System.Linq;
using App.Backup;
using ChartData;
using Support;
using MathNet.Numerics.Distributions;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.Statistics;

namespace QuanoVan.Distribution
{
    /// <summary>
    /// Gumbel for minima (left-skewed); parameter arrays follow the order Location, Scale.
    /// </summary>
    class GumbelMinDistribution : ContinuousDistributionBase
    {
        public double Location {
            get => Parameters.ContainsKey(Strings.LocationParameterKey()) ? Parameters[Strings.LocationParameterKey()].Value : 0.0;
            set => Parameters[Strings.LocationParameterKey()].Value = value;
        }


        public double Scale {
            get => Parameters.ContainsKey(Strings.ScaleParameterKey()) ? Parameters[Strings.ScaleParameterKey()].Value : 3.0;
            set => Parameters[Strings.ScaleParameterKey()].Value = value;
        }

        public GumbelMinDistribution()
        {
        }

        public override double GetMode()
        {
            _ = Scale;
            return Location;
        }

        public override double GetMean()
        {
            double num = Scale;
            // 0.5772156649015329 is the Euler-Mascheroni constant.
            return Location - num * 0.5772156649015329;
        }

        public override double GetMedian()
        {
            double num = Scale;
            // ln(ln 2) is negative, so this takes about 0.367 * Scale from Location.
            return Location + num * Math.Log(Math.Log(2.0));
        }

        public override double GetVariance()
        {
            double num = Scale;
            _ = Location;
            return Math.PI * Math.PI * num * num / 6.0;
        }

        public override double GetSkewness()
        {
            _ = Scale;
            _ = Location;
            // Constants are returned regardless of parameters: -1.14 for skewness (the long tail is
            // on the left) and 2.4 for kurtosis.
            return -1.14;
        }

        public override double GetKurtosis()
        {
            return 2.4;
        }

        public override double CDF(double x)
        {
            double num = Scale;
            double num2 = Location;
            double num3 = (x - num2) / num;
            return 1.0 - Math.Exp(0.0 - Math.Exp(num3));
        }

        public override FitResult Fit(double[] data, string method)
        {
            return FitByMaxLikelihood(data);
        }

        protected override double[] GetInitialParameters(double[] data)
        {
            var stat = new DescriptiveStatistics(data);
            double num = stat.StandardDeviation * Math.Sqrt(6.0) / Math.PI;
            // Moment start: Scale = sd * sqrt(6) / pi, and Location is the mean plus gamma *
            // Scale.
            double item = stat.Mean + 0.5772156649015329 * num;
            return new double[2] { item, num };
        }

        public override double[] GradientNegativeLogLikelihood(double[] data)
        {
            // The local names are swapped: the variable called scale holds Location, and the one
            // called shape holds Scale.
            double scale = Location;
            double shape = Scale;
            double num = 0.0;
            double num2 = 0.0;
            int num3 = data.Count();
            double num4 = 0.0;
            // Sums the data, sum(exp(x/Scale)) and -sum(x * exp(x/Scale)); large x/Scale can
            // overflow exp.
            for (int i = 0; i < num3; i++)
            {
                double num5 = data.ElementAt(i);
                num4 += num5;
                num += Math.Exp(num5 / shape);
                num2 += (0.0 - num5) * Math.Exp(num5 / shape);
            }

            // Each entry is the parameter less the value its likelihood equation gives it, so it has
            // the sign of the negative log-likelihood's slope: Scale = sum(x e^(x/Scale)) /
            // sum(e^(x/Scale)) - mean, and Location = Scale * ln(mean of e^(x/Scale)).
            double item = num4 / (double)num3 + num2 / num + shape;
            double item2 = scale - shape * Math.Log(num / (double)num3);
            // The result follows the order (Location, Scale) used by the initial parameters.
            return new double[2] { item2, item };
        }

        public override double InverseCDF(double p)
        {
            double num = Scale;
            double num2 = Location;
            // Example: p = 1 - 1/e gives Location exactly, since ln(-ln(1/e)) = 0.
            return num * Math.Log(0.0 - Math.Log(1.0 - p)) + num2;
        }

        public override double PDF(double x)
        {
            double num = Scale;
            double num2 = Location;
            double num3 = (x - num2) / num;
            return Math.Exp(num3 - Math.Exp(num3)) / num;
        }
    }
}
