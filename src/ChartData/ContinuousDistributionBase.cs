using QuanoVan.Distribution;
using System;
using System.Linq;
using MathNet.Numerics.Optimization;
using MathNet.Numerics.Statistics;
using MathNet.Numerics.LinearAlgebra;
using QuanoVan;
using MathNet.Numerics.LinearRegression;

namespace ChartData
{
	/// <summary>
    /// This class is the base class for continuous probability distributions. Most derive from
    /// BaseMomentContinuousDistribution which is derived from this one. Some don't so we don't use that
    /// base class.
	/// </summary>
    public abstract class ContinuousDistributionBase : BaseDistribution
    {
		#region Protected Reused ContinuousDistribution Functions
        /// <summary>
		/// This is a generic inverse cdf function that will work for any distribution and uses a
		/// binary search.
		/// </summary>
		/// <remarks>
		/// This operation will be costly as it performs a binary search on the CDF of the distribution
		/// to find the input that generates a result that is closest to the desired p.
		/// </remarks>
		/// <param name="p">The target probability we are looking an x to achieve</param>
		/// <returns>The x value for which the CDF of the distribution is closest to the required 
		/// probability (p)</returns>
		public override double InverseCDF(double p)
        {
            // set min and max limits
            var min = GetMinimumBound();
            // Bounds equal to double.MinValue or double.MaxValue mean the support is unbounded on
            // that side.
            var max = GetMaximumBound();
            // The end probabilities map directly onto the support bounds.
            if (p == 0) return min;
            else if (p == 1) return max;

            // Set mins and maxes and starting points.
            double x1 = 0;
            double x2 = 1;
            bool isLow = true;
            bool isHigh = true;
            // At most 20 tenfold expansion steps are taken on each side.
            var limit = 20;
            
            if (min != double.MinValue)
            {
                x1 = min;
                isLow = false;
            }

            if (max != double.MaxValue)
            {
                x2 = max;
                isHigh = false;
            }

            var tolerance = 1e-7;
            int count = 0;

            // Search for distribution values around this range
            if (isLow)
            {
                // Starting at -1, each step multiplies by 10 until the CDF falls below p, which
                // brackets the target from below.
                x1 = -1;
                var lowlimit = 0;
                while (isLow)
                {
                    var c = CDF(x1);
                    var err = Math.Abs(c - p);
                    if (c < p)
                    {
                        isLow = false;
                        break;
                    }
                    if (err < tolerance)
                    {
						return x1;
                    }
                    x2 = x1;
                    x1 = x1 * 10;
                    isHigh = false;
					lowlimit++;
                    if (lowlimit >= limit)
                    {
                        break;
                    }
                }
            }

            if (isHigh)
            {
                // now check for the high range
                var highlimit = 0;
                // The upper search starts at 1 or higher and also grows tenfold each step until
                // the CDF exceeds p.
                x2 = Math.Max(1, x1);
                while (isHigh)
                {
                    var c = CDF(x2);
                    var err = Math.Abs(c - p);
                    if (c > p)
                    {
                        isHigh = false;
                    }
                    else
                    {
                        if (err < tolerance)
                        {
                            return x2;
                        }
                        else
                        {
                            x1 = x2;
                            x2 = x2 * 10;
                        }
                    }
                    highlimit++;
                    if (highlimit >= limit)
                    {
                        break;
                    }
                }
            }

            // now we have a range of values so let's augment this with a search
            count = 0;
            // Bisection inside [x1, x2]; it relies on the CDF being non-decreasing.
            var result = false;
            var old = (x2 + x1) / 2;
            while (!result)
            {
                // Find mid-point
                var mid = (x2 + x1) / 2.0;

                // Find CDF of that mid
                var cdf = CDF(mid);

                // if the CDF of mid is close enough to our target p then we are done
                if (Math.Abs(cdf - p) < tolerance)
                {
                    result = true;
                    return mid;
                }

                // otherwise we bracket with our bounds on mid to try to zero in on the mid point
                if (cdf > p)
                {
                    x2 = mid;
                }
                else
                {
                    x1 = mid;
                }

                // if the value of x1 and x2 is too close, then we exit
                if (x2 - x1 <= tolerance)
                {
                    // The loop ends once the bracket is narrower than the tolerance.
                    return x2;
                }

                // Haven't been able to find a value, so quit)
                if (count > 0 && Math.Abs(old - mid) <= tolerance) return mid;

                old = mid;
                count++;
            }
            return x2;
        }

        /// <summary>
        /// Indicates that this distribution is continuous.
        /// </summary>
        /// <returns>Always true</returns>
        public override bool IsContinuous()
        {
            return true;
        }

        #endregion
    }
}
