using QuanoVan.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Panels
{
    /// <summary>
    /// Histogram built with either equal-width or equal-frequency bins; Compact merges empty bins
    /// for chi-square.
    /// </summary>
    class BinnedHistogram
    {
        /// <summary>
        /// Method used to create the Buckets
        /// </summary>
        public BinningMethod Method { get; private set; }

            /// <summary>
            /// Min value over all samples, which may be lower than the smallest element
            /// </summary>
            public double LowerBound { get; private set; }

        /// <summary>
        /// Max value over all samples, which may be higher than the largest element in the set
        /// </summary>
        public double UpperBound { get; private set; }

        /// <summary>
        /// Number of Buckets that were generated
        /// </summary>
        public int BinCount { get { return Bins.Length; } }

        /// <summary>
        /// Histogram Buckets, that contain the count in the bucket
        /// </summary>
        public HistogramBin[] Bins { get; private set; } = new HistogramBin[]{};

        public BinnedHistogram() {
        }


        /// <summary>
        /// Creates a new Histogram from the input sample
        /// </summary>
        /// <param name="data"></param>
        /// <param name="numberOfBuckets"></param>
        /// <param name="method">Binningmethod to use</param>
        public BinnedHistogram(IEnumerable<double> data, int numberOfBuckets, BinningMethod method = BinningMethod.EqualWidth) {
            Fill(data, numberOfBuckets,method);
        }


        /// <summary>
        /// Creates a new Histogram using the given method for an input array
        /// </summary>
        /// <param name="data"></param>
        /// <param name="numberOfBuckets"></param>
        /// <param name="method"></param>
        public void Fill(IEnumerable<double> data, int numberOfBuckets, BinningMethod method)
        {
            this.Method = method;
            if (method.Equals(BinningMethod.EqualWidth))
            {
                CreateEqualWidthBuckets(data, numberOfBuckets);
            }
            else
            {
                CreateEqualFrequenceBuckets(data, numberOfBuckets);
            }
        }


        /// <summary>
        /// Creates Equal Width Buckets with a min of data.min and a max of data.max
        /// The max element is put into the last bucket to avoid overflow issues because of floating point precision
        /// </summary>
        /// <param name="data"></param>
        /// <param name="numberOfBuckets"></param>
        private void CreateEqualWidthBuckets(IEnumerable<double> data, int numberOfBuckets) 
        {
            double min = data.Min();
            double max = data.Max();
            // If all values are equal the width is 0, and every value goes in the first bin.
            double range = (max - min) / numberOfBuckets;

            int[] counts = new int[numberOfBuckets];

            foreach(double d in data) {
                // Without the clamp the maximum value would compute to index numberOfBuckets and
                // fall outside the array.
                int index = range > 0 ? Math.Min(numberOfBuckets - 1, (int)((d - min) / range)) : 0;
                counts[index]++;
            }

            Bins = new HistogramBin[numberOfBuckets];

            for (int i=0; i < numberOfBuckets; i++)
            {
                Bins[i] = new HistogramBin(min + range*i, min + range * (i + 1), counts[i]);
            }
            LowerBound = min;
            UpperBound = max;

        }

        /// <summary>
        /// Creates Buckets with an equal number of elements
        /// Every bucket has a min, max value, the outer buckets have the min and max of the dataset
        /// </summary>
        /// <param name="data"></param>
        /// <param name="numberOfBuckets"></param>
        /// <returns></returns>
        private void CreateEqualFrequenceBuckets(IEnumerable<double> data, int numberOfBuckets)
        {
            var sortList = data.ToList();
            //n := size of the data set we operate on
            sortList.Sort();
            var sortedData = sortList.ToArray();
            int n = sortList.Count;
            LowerBound = sortList[0];
            UpperBound = sortList[n - 1];
            // Every bin is given the expected count n / k instead of a counted number; with 10
            // values and 4 bins each bin holds 2.5.
            double bucketSize = (double)n / numberOfBuckets;


            double p = 1.0 / numberOfBuckets;
            Bins = new HistogramBin[numberOfBuckets];

            double min = DescriptiveSummary.Quantile(sortedData, 0);
            for (int i = 0; i < numberOfBuckets; i++)
            {
                // Bin edges are quantiles at i/k, so the first bin starts at the sample minimum
                // and the last ends at the maximum.
                double max = DescriptiveSummary.Quantile(sortedData, p*(i+1));
                Bins[i] = new HistogramBin(min, max, bucketSize);
                min = max;
            }
        }

        /// <summary>
        /// Merges Buckets with a count of 0 into their neighbour
        /// This is needed to prevent ChiSquare Statisitcs from crashing
        /// </summary>
        public void Compact()
        {
            List<HistogramBin> newBuckets = new List<HistogramBin>();
            double min = 0;
            double max = 0;
            double count = 0;
            // Consecutive bins are merged until their combined count is positive; the merged bin
            // runs from the first edge to the last.
            int index = 0;
            foreach (var bucket in Bins)
            {
                //Store min on first iteration
                if (index == 0) {
                    min = bucket.Lower;
                }
                max = bucket.Upper;
                count += bucket.Count;

                //If count is > 0 we need to store the bucket and set count and min to 0
                if (count > 0)
                {
                    newBuckets.Add(new HistogramBin(min, max, count));
                    count = 0;
                    // Empty bins at the end are dropped because no positive count ever closes
                    // them, so the upper edge can shrink.
                    min = max;
                }
                index++;
            }
            Bins = newBuckets.ToArray();
        }
    }

    /// <summary>
    /// Immutable bin; Count is a double because equal-frequency bins hold fractional expected
    /// counts.
    /// </summary>
    class HistogramBin
    {
        /// <summary>
        /// Minimum of the Bucket
        /// </summary>
        public double Lower { get; private set; }

            /// <summary>
            /// Maximum of the Bucket
            /// </summary>
            public double Upper { get; private set; }

            /// <summary>
            /// Count how many data points are in this bucket
            /// </summary>
            public double Count { get; private set; }

            /// <summary>
            /// difference of min and max values
            /// </summary>
            public double Width { get { return Upper - Lower;  }  }

        /// <summary>
        /// Create an HistogramBin with a min, max and count, can not be altered afterwards
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="count"></param>
        public HistogramBin(double min, double max, double count)
        {
            Lower = min;
            Upper = max;
            Count = count;
        }

    }


}
