using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.Statistics;
using QuanoVan;

namespace App.Panels
{
    /// <summary>
    /// Descriptive analysis class, can be used as the base class for specific analysis tasks.
    /// </summary>
    internal class DescriptiveSummary
    {
        protected int SampleSize;
        protected double MinimumValue;
        protected double MaximumValue;
        protected double TotalSum;
        protected double MeanValue;
        protected double VarianceValue;
        protected double StdDevValue;
        protected double SampleVarianceValue;
        protected double CoefficientValue;
        protected double SkewnessValue;
        protected double KurtosisValue;
        protected double ExcessKurtosisValue;
        protected double RangeValue;
        protected double AbsDeviationSum;
        protected int ModeFrequencyValue;
        protected double MedianValue;
        protected double Q1Value;
        protected double Q2Value;
        protected double Q3Value;
        protected double IqrValue;

        /// <summary>
        /// Gets a value indicating whether this instance representing an integer measurement variable.
        /// </summary>
        public bool IsAllIntegers()
        {
            return this.AllIntegers;
        }

        /// <summary>
        /// Gets the sample size (number of measurements).
        /// </summary>
        /// <value>The size.</value>
        public int Count()
        {
            return this.SampleSize;
        }

        /// <summary>
        /// Gets the minimum value.
        /// </summary>
        public double Minimum()
        {
            return this.MinimumValue;
        }

        /// <summary>
        /// Gets the maximum value.
        /// </summary>
        public double Maximum()
        {
            return this.MaximumValue;
        }

        /// <summary>
        /// Gets the sum of all values.
        /// </summary>
        public double Sum()
        {
            return this.TotalSum;
        }

        /// <summary>
        /// Gets the mean (average value).
        /// </summary>
        public double Mean()
        {
            return this.MeanValue;
        }

        /// <summary>
        /// Gets the biased estimator of the variance. The unbiased estimator is <see cref="SampleVariance"/>.
        /// </summary>
        public double Variance()
        {
            return this.VarianceValue;
        }

        /// <summary>
        /// Gets the standard deviation.
        /// </summary>
        public double StandardDeviation()
        {
            return this.StdDevValue;
        }

        /// <summary>
        /// Gets the unbiased estimator of the variance.
        /// </summary>
        /// <remarks>
        /// The unbiased estimator was introduced to cope with the bias of the "overall estimator", adopted for finite samples.
        /// However, if the population consists of values that are independent random variables, the unbiased estimator also comes with a larger mean squared error, 
		/// so the right estimator to choose depends on what you want to do with this variance later. 
        /// 
        /// For large enough samples, the overall estimator becomes unbiased as well. 
        /// 
        /// Refer to the link below for more information on this unbiased and overall variance. 
        /// <see cref="https://de.wikipedia.org/wiki/Varianz_(Stochastik)#Erwartungstreue_Sch%C3%A4tzfunktion"/>
        /// </remarks>
        /// <value>The sample variance.</value>
        public double SampleVariance()
        {
            return this.SampleVarianceValue;
        }

        /// <summary>
        /// Gets the coefficient of variation in percent.
        /// </summary>
        public double CoefficientOfVariation()
        {
            return this.CoefficientValue;
        }

        /// <summary>
        /// Gets the skewness which measures the asymmetry of the distribution around the population mean. 
        /// </summary>
        /// <remarks>
        /// For symmetrical distributions the skewness is 0.
        /// </remarks>
        public double Skewness()
        {
            return this.SkewnessValue;
        }

        /// <summary>
        /// Gets the kurtosis.
        /// </summary>
        public double Kurtosis()
        {
            return this.KurtosisValue;
        }

        /// <summary>
        /// Gets the excess kurtosis which measures the relative frequency of values in the tails including outliers. 
        /// </summary>
        /// <remarks>
        /// A large kurtosis usually indicates outliers, while a small one (closer to 0) points more to the bulk of the dataset.
        /// </remarks>
        public double ExcessKurtosis()
        {
            return this.ExcessKurtosisValue;
        }

        /// <summary>
        /// Gets the range between the maximum and the minimum value.
        /// </summary>
        public double Range()
        {
            return this.RangeValue;
        }

        /// <summary>
        /// Gets the mean absolute deviation from the mean.
        /// </summary>
        public double MeanAbsoluteDeviation()
        {
            return this.AbsDeviationSum;
        }

        /// <summary>
        /// Gets the list of modal values.
        /// </summary>
        public List<double> Modes()
        {
            return this.ModeList;
        }

        /// <summary>
        /// The number of times the modal values occurred.
        /// </summary>
        protected int ModeFrequency()
        {
            return this.ModeFrequencyValue;
        }

        /// <summary>
        /// Gets the median.
        /// </summary>
        public double Median()
        {
            return this.MedianValue;
        }

        /// <summary>
        /// Gets the first quartile. Same as OrderStatistic(0.25)
        /// </summary>
        public double FirstQuartile()
        {
            return this.Q1Value;
        }

        /// <summary>
        /// Gets the second quartile, which equals the median.
        /// </summary>
        public double SecondQuartile()
        {
            return this.Q2Value;
        }

        /// <summary>
        /// Gets the third quartile. Same as OrderStatistic(0.75)
        /// </summary>
        public double ThirdQuartile()
        {
            return this.Q3Value;
        }

        /// <summary>
        /// Gets the interquartile range between the 3rd and the 1st quantiles.
        /// </summary>
        public double InterquartileRange()
        {
            return this.IqrValue;
        }

        /// <summary>
        /// Gets a value indicating whether this instance representing an integer measurement variable.
        /// </summary>
        protected bool AllIntegers = true;

        /// <summary>
        /// The modal values.
        /// </summary>
        protected List<double> ModeList = new List<double>();

        /// <summary>
        /// Initializes a new instance of the <see cref="DescriptiveSummary"/> class.
        /// </summary>
        /// <param name="values">The list of values in a sample.</param>
        /// <param name="modeCount">
        /// The number of modal values to return if no unique modal value is found. 
        /// This happens when for example uniform distributions are observed.
        /// </param>
        public DescriptiveSummary(double[] values, int modeCount = 3)
        {
            this.Initialize(values, modeCount);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DescriptiveSummary"/> class.
        /// </summary>
        /// <param name="values">The list of values in a sample.</param>
        /// <param name="modeCount">The number of modal values to return if no unique modal value is found.</param>
        public DescriptiveSummary(List<double> values, int modeCount = 3)
        {
            this.Initialize(values.ToArray(), modeCount);
        }

        /// <summary>
        /// This method initializes the instance members by calculating the needed descriptive
        /// statistical values.
        /// </summary>
        private void Initialize(double[] values, int modeCount = 3)
        {
            // Get the Sample size
            this.SampleSize = values.Length;
            // An empty sample returns here, leaving every statistic at zero and the mode list
            // empty.
            if (this.SampleSize == 0)
            {
                return;
            }
            // The values are expected to be sorted ascending, so the first and last elements are
            // the minimum and maximum.
            this.MinimumValue = values[0];
            this.MaximumValue = values[this.SampleSize - 1];
            this.RangeValue = this.MaximumValue - this.MinimumValue;
            // Calculating the LQ and UQ
            this.MedianValue = DescriptiveSummary.Quantile(values, 0.5);
            this.Q1Value = DescriptiveSummary.Quantile(values, 0.25);
            this.Q2Value = this.MedianValue;
            this.Q3Value = DescriptiveSummary.Quantile(values, 0.75);
            this.IqrValue = this.Q3Value - this.Q1Value;
            
            // Frequency of each distinct value, filled in one pass by counting runs of equal
            // neighbours in the sorted array.
            Dictionary<double, int> dictionary = new Dictionary<double, int>();
            double previous = double.MinValue;
            double thirdMomentSum = 0.0;
            double fourthMomentSum = 0.0;

            for (int i = 0; i < this.SampleSize; i++)
            {
                double value = values[i];
                if ((this.AllIntegers) && (!App.Backup.NumberFormatter.IsWholeNumber(value)))
                {
                    this.AllIntegers = false;
                }
                this.TotalSum += value;
                // A new run starts at the first element or when the value changes; equal values
                // are adjacent only because the input is sorted.
                if ((i == 0) || (value != previous))
                {
                    dictionary[value] = 1;
                }
                else
                {
                    dictionary[value] += 1;
                }
                previous = value;
            }

            List<KeyValuePair<double, int>> list = dictionary.ToList<KeyValuePair<double, int>>();
            // Sorted by descending frequency, so the head of the list holds the highest count.
            list.Sort((first, second) => second.Value.CompareTo(first.Value));

            this.ModeFrequencyValue = list[0].Value;
            // Collects every value sharing the top frequency, stopping after modeCount values.
            // With all values distinct, each has count 1 and the first modeCount values found are
            // taken.
            foreach (KeyValuePair<double, int> mu in list)
            {
                if (mu.Value != this.ModeFrequencyValue)
                {
                    break;
                }
                if (this.ModeList.Count >= modeCount)
                {
                    break;
                }
                this.ModeList.Add(mu.Key);
            }

            // The mean must be known before the second pass, which sums powers of the deviations
            // from it.
            this.MeanValue = this.TotalSum / this.SampleSize;
            this.VarianceValue = 0.0;
            this.AbsDeviationSum = 0.0;
            for (int j = 0; j < this.SampleSize; j++)
            {
                double x = values[j];
                thirdMomentSum += System.Math.Pow((x - this.MeanValue), 3);
                fourthMomentSum += System.Math.Pow((x - this.MeanValue), 4);
                this.VarianceValue += System.Math.Pow(x - this.MeanValue, 2);
                this.AbsDeviationSum += System.Math.Abs(x - this.MeanValue);
            }
            thirdMomentSum /= this.SampleSize;
            fourthMomentSum /= this.SampleSize;
            // Divides the raw sum of squared deviations by n - 1 before the line below overwrites
            // it with the division by n. For a single value this divides by zero.
            this.SampleVarianceValue = this.VarianceValue / (this.SampleSize - 1);
            this.VarianceValue /= this.SampleSize;
            this.StdDevValue = System.Math.Sqrt(this.VarianceValue);
            this.AbsDeviationSum /= this.SampleSize;
            // Expressed in percent; a zero mean yields an infinite or NaN result.
            this.CoefficientValue = (this.StdDevValue * 100.0) / this.MeanValue;
            // Skewness and kurtosis use the population moments divided by powers of the biased
            // standard deviation.
            this.SkewnessValue = thirdMomentSum / (System.Math.Pow(this.StdDevValue, 3));
            this.KurtosisValue = fourthMomentSum / (System.Math.Pow(this.StdDevValue, 4));
            this.ExcessKurtosisValue = (this.KurtosisValue - 3.0);

            // If not integer, do the sturges thing
            if (!this.AllIntegers)
            {
                this.ModeList.Clear();
                int k = 1 + (int)Math.Log(values.Count(), 2);
                Tuple<double, int> ret = EstimateHistogramMode(new BinnedHistogram(values, k, QuanoVan.Data.BinningMethod.EqualWidth));
                this.ModeList.Add(ret.Item1);
                this.ModeFrequencyValue = ret.Item2;

            }
        }

        /// <summary>
        /// Estimates the quantile using the Excel Method R7/C=1
        /// </summary>
        public static double Quantile(double[] values, double probability)
        {
            // Position in the sorted array at rank p·(n-1). For n = 5 and p = 0.25 the position is
            // 1.0, so values[1] is returned; for n = 4 it is 0.75, giving values[0] +
            // 0.75·(values[1] - values[0]).
            double position = probability * (values.Length - 1);
            int lower = (int)System.Math.Floor(position);
            int upper = (int)System.Math.Ceiling(position);
            double lowerValue = values[lower];
            double upperValue = values[upper];
            return lowerValue + ((upperValue - lowerValue) * (position - lower));
        }

        /// <summary>
        /// Template values for simulation properties
        /// </summary>
        public Dictionary<string, double> ToDictionary()
        {
            // Requires at least one mode, so an empty sample throws when indexing Modes().
            return new Dictionary<string, double>()
            {
                { "Mean", this.Mean()},
                { "Median", this.Median()},
                { "Mode", this.Modes()[0]},
                { "Variance", this.Variance()},
                { "Skewness", this.Skewness()},
                { "Kurtosis", this.ExcessKurtosis()},
            };
        }

        /// <summary>
        /// Returns the estimated mode and the count of the modal bin when a distribution is binned
        /// </summary>
        public static Tuple<double, int> EstimateHistogramMode(BinnedHistogram histogram)
        {
            // Bins are ranked by count, so the modal bin is always at index 0 after sorting.
            List<HistogramBin> list = histogram.Bins.ToList<HistogramBin>();
            list.Sort((first, second) => second.Count.CompareTo(first.Count));

            HistogramBin max = list[0];
            // The neighbours are the bins adjacent to the modal bin, so they are read in bin order.
            list = histogram.Bins.ToList<HistogramBin>();
            int idx = list.IndexOf(max);

            double x = max.Count;
            double y = 0;
            double z = 0;

            if (idx > 0)
            {
                y = list[idx - 1].Count;
            }

            if (idx < list.Count - 1)
            {
                z = list[idx + 1].Count;
            }

            // Interpolated mode: lower edge + (x - y)·width / (2x - y - z). For x = 10, y = 6, z =
            // 4 and width 2, the offset is 4·2/10 = 0.8.
            return new Tuple<double, int>(max.Lower + (x - y) * max.Width / (2 * x - y - z), (int)max.Count);
        }
    }
}
