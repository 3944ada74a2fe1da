/*
 * Gumbel distribution for minima, whose long tail is on the left, with location and scale on the
 * whole real line, so CDF and PDF have no bound checks. Moments use closed forms in the
 * Euler–Mascheroni constant and pi. Fitting runs through the inherited maximum-likelihood path: a
 * method-of-moments start from GetInitialParameters, steered by GradientNegativeLogLikelihood.
 * Both arrays use the order location, scale.
 */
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
            return Location;
        }

        public override double GetMean()
        {
            double scale = Scale;
            // The mean lies about 0.577 * Scale below the mode; Scale 3 puts it about 1.73 below
            // Location.
            return Location - scale * MathNet.Numerics.Constants.EulerMascheroni;
        }

        public override double GetMedian()
        {
            double scale = Scale;
            // ln(ln 2) is negative, so this takes about 0.367 * Scale from Location.
            return Location + scale * Math.Log(Math.Log(2.0));
        }

        public override double GetVariance()
        {
            double scale = Scale;
            // Scale 3 gives pi^2 * 9 / 6, about 14.8.
            return Math.PI * Math.PI * scale * scale / 6.0;
        }

        public override double GetSkewness()
        {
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
            double scale = Scale;
            double location = Location;
            double z = (x - location) / scale;
            // At x = Location, z is 0 and the CDF is 1 - e^(-1), about 0.632, so the mode lies
            // above the median.
            return 1.0 - Math.Exp(-Math.Exp(z));
        }

        public override FitResult Fit(double[] data, string method)
        {
            return FitByMaxLikelihood(data);
        }

        protected override double[] GetInitialParameters(double[] data)
        {
            var stat = new DescriptiveStatistics(data);
            // Inverts the variance formula for scale and the mean formula for location. Example:
            // standard deviation 2.565 gives scale 2, and mean 10 then gives location about 11.15.
            double scale = stat.StandardDeviation * Math.Sqrt(6.0) / Math.PI;
            double location = stat.Mean + MathNet.Numerics.Constants.EulerMascheroni * scale;
            return new double[2] { location, scale };
        }

        public override double[] GradientNegativeLogLikelihood(double[] data)
        {
            double location = Location;
            double scale = Scale;
            double sumExp = 0.0;
            double sumNegativeXExp = 0.0;
            int count = data.Count();
            double sum = 0.0;
            // One pass collects the sum of x, of e^(x/Scale) and of -x * e^(x/Scale) at the
            // current Scale, for the residuals below.
            for (int i = 0; i < count; i++)
            {
                double x = data.ElementAt(i);
                sum += x;
                sumExp += Math.Exp(x / scale);
                sumNegativeXExp += -x * Math.Exp(x / scale);
            }

            // Each entry is the parameter less the value its likelihood equation gives it, so it has
            // the sign of the negative log-likelihood's slope: Scale = sum(x e^(x/Scale)) /
            // sum(e^(x/Scale)) - mean, and Location = Scale * ln(mean of e^(x/Scale)).
            double scaleResidual = sum / count + sumNegativeXExp / sumExp + scale;
            double locationResidual = location - scale * Math.Log(sumExp / count);
            return new double[2] { locationResidual, scaleResidual };
        }

        public override double InverseCDF(double p)
        {
            double scale = Scale;
            double location = Location;
            // Solves p = 1 - exp(-exp(z)) for x; p = 0.5 returns the value of GetMedian.
            return scale * Math.Log(0.0 - Math.Log(1.0 - p)) + location;
        }

        public override double PDF(double x)
        {
            double scale = Scale;
            double location = Location;
            double z = (x - location) / scale;
            // The derivative of the CDF: e^z * exp(-e^z) / Scale.
            return Math.Exp(z - Math.Exp(z)) / scale;
        }
    }
}
