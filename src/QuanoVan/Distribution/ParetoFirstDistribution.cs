using System;
using System.Linq;
using MathNet.Numerics.Statistics;
using App.Backup;
using ChartData;

namespace QuanoVan.Distribution
{
    class ParetoFirstDistribution : ContinuousDistributionBase
    {
        /// <summary>
        /// Falls back to 2 when no Shape entry exists. The setter only writes the Value of an
        /// existing entry.
        /// </summary>
        public double Shape
        {
            get
            {
                if (!Parameters.ContainsKey(ParameterNames.Shape))
                {
                    return 2;
                }
                return Parameters[ParameterNames.Shape].Value;
            }
            set
            {
                Parameters[ParameterNames.Shape].Value = value;
            }
        }
        /// <summary>
        /// Falls back to 3. This value is also the lower end of the support.
        /// </summary>
        public double Scale
        {
            get
            {
                if (!Parameters.ContainsKey(ParameterNames.Scale))
                {
                    return 3;
                }
                return Parameters[ParameterNames.Scale].Value;
            }
            set
            {
                Parameters[ParameterNames.Scale].Value = value;
            }
        }

        public ParetoFirstDistribution()
        {
            
            // MinimumValue is set to 0, while GetMinimumBound below returns Scale.
            MinimumValue = 0;
            
        }

        public override double GetMinimumBound()
        {
            return Scale;
        }

        public override double GetMode()
        {
            double scale = Scale;

            // The density is largest at the lower end of the support, so the mode equals the
            // scale.
            return scale;
        }
        public override double GetMean()
        {
            double scale = Scale;
            double shape = Shape;

            // The mean is infinite for shape at or below 1. Shape 2 and scale 3 give 2*3/1 = 6.
            if (shape <= 1)
            {
                return double.PositiveInfinity;
            }
            else
            {
                return shape * scale / (shape - 1);
            }
        }
        public override double GetMedian()
        {
            double scale = Scale;
            double shape = Shape;

            // Median is scale*2^(1/shape). Shape 2 and scale 3 give about 4.243, the same value
            // InverseCDF gives at p = 0.5.
            return scale * Math.Pow(2, 1/shape);
        }
        public override double GetVariance()
        {
            double scale = Scale;
            double shape = Shape;

            if (shape <= 2)
            {
                // Variance is infinite at or below shape 2. Shape 3 and scale 3 give 9*3/(4*1) =
                // 6.75.
                return Double.PositiveInfinity;
            }
            else
            {
                return Math.Pow(scale, 2) * shape / (Math.Pow(shape - 1, 2) * (shape - 2));
            }
        }
        public override double GetSkewness()
        {
            double shape = Shape;
            
            // Skewness needs shape above 3, and kurtosis needs shape above 4. Below those, NaN is
            // returned, unlike the infinities for mean and variance.
            if (shape <= 3)
            {
                return double.NaN;
            }
            else
            {
                var a = 2 * (1 + shape) / (shape - 3);
                var b = Math.Sqrt((shape - 2) / shape);

                return a * b;
            }
        }
        public override double GetKurtosis()
        {
            double shape = Shape;

            if (shape <= 4)
            {
                return double.NaN;
            }
            else
            {
                // Excess kurtosis numerator. Shape 5 gives 6*(125 + 25 - 30 - 2) = 708, over 5*2*1
                // = 10, so 70.8.
                var a = 6 * (Math.Pow(shape, 3) + Math.Pow(shape, 2) - 6 * shape - 2);
                var b = shape * (shape - 3) * (shape - 4);

                return a / b;
            }
        }

        public override double CDF(double x)
        {
            double shape = Shape;
            double scale = Scale;
            
            if (x < GetMinimumBound())
            {
                return 0;
            }
            // Shape 2, scale 3 and x = 6 give 1 - 0.25 = 0.75. x exactly at the scale gives 0.
            return 1 - Math.Pow(scale / x, shape);
        }
        public override FitResult Fit(double[] data, string method)
        {
            return FitByMaxLikelihood(data);
        }
        public override FitResult FitByMaxLikelihood(double[] data)
        {
            // Source: https://onlinecourses.science.psu.edu/stat414/node/199
            // Scale = Min(obs) and Shape = n / (Sum(Log(Obs/Scale)))

            double scale = Math.Max(1e-10, data.Min());
            // The scale is the smallest sample, floored at 1e-10 so the log ratios stay finite.
            Scale = scale;
            
            double summ = 0;
            int count = data.Count();
            foreach(var d in data)
            {
                summ += Math.Log(d/scale);
            }
            // Samples {1, 2, 4} give scale 1 and a log sum of about 2.079, so the shape is
            // 3/2.079, about 1.443.
            Shape = count / summ;

            return new FitResult(true, FitResultMessage.Successful, null);
        }
        public override double InverseCDF(double p)
        {
            double scale = Scale;
            double shape = Shape;

            // p = 0 gives the scale, and as p nears 1 the value grows without bound.
            return scale / Math.Pow(1 - p, 1 /shape);
        }
        public override double PDF(double x)
        {
            double shape = Shape;// alpha
            double scale = Scale;// lambda
            
            if (x < GetMinimumBound())
            {
                return 0;
            }
            // Shape 2 and scale 3 at x = 3 give 2*9/27, about 0.667.
            return shape * Math.Pow(scale, shape) / Math.Pow(x, (shape + 1));
        }
    }

    
}
