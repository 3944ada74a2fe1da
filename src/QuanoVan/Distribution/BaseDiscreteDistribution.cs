/*
 * Finds quantiles for integer-valued distributions using only the subclass's CDF and its minimum
 * and maximum bounds. When the upper bound is open, the search first widens it by factors of ten,
 * then bisects over integers. Subclasses with a closed-form quantile override InverseCDF. All of
 * them report IsContinuous as false, and PMF falls back to PDF unless overridden.
 */
using System;

namespace QuanoVan.Distribution
{
    public abstract class BaseDiscreteDistribution : BaseDistribution
    {
        /// <summary>
        /// Inverse cumulative distribution function is the value returned at each y
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public override double InverseCDF(double p)
        {
            var lower = GetMinimumBound();
            var upper = GetMaximumBound();

            int low;
            int high = 1;
            var isHighTBD = true;
            if (p == 0) return lower;
            if (p == 1) return upper;

            // In case the max/min is not defined
            if (Math.Abs(lower - double.MinValue) > float.Epsilon)
                low = (int)lower;
            else
                low = 0;
            // An upper bound counts as defined only when it differs from the double.MaxValue
            // sentinel. Otherwise high is found by the growth loop below.
            if (Math.Abs(upper - double.MaxValue) > float.Epsilon)
            {
                high = (int)upper;
                isHighTBD = false;
            }

            var maxIteration = 20;
            if (isHighTBD)
            {
                var iter2 = 0;
                // Starts at the larger of 1 and the lower bound, then multiplies by 10 until
                // CDF(high) exceeds p. Low moves up to each point passed, so CDF(low) <= p still
                // holds. The loop stops after 20 tries.
                high = Math.Max(1, low);
                while (isHighTBD)
                {
                    // if p is reached, exit
                    if (CDF(high) > p)
                    {
                        isHighTBD = false;
                    }
                    else
                    {
                        low = high;
                        high *= 10;
                    }

                    iter2 += 1;
                    if (iter2 >= maxIteration) 
                        break;
                }
            }

            // Start bisecting until we find the point
            var iter = 0;
            var isFound = false;
            var previousMid = low;

            // Example: with low = 0, high = 10 and CDF(3) <= p < CDF(4), mid runs 5, 2, 3, 4. That
            // leaves low = 3 and high = 4, so 4 is returned, the smallest integer whose CDF
            // exceeds p.
            while (!isFound)
            {
                // Bisect
                var mid = (high + low) / 2;
                var v = CDF(mid);

                // Did we find it?
                if (Math.Abs(v - p) < double.Epsilon)
                {
                    isFound = true;
                    return mid;
                }

                // If greater, then move up
                if (v > p)
                    high = mid;
                else
                    low = mid;


                // If close enough, we exit
                if (high - low <= 1)
                    return high;
                // A repeated midpoint means the bracket stopped shrinking, so the current mid is
                // returned.
                if (iter > 0)
                    if (Math.Abs(previousMid - mid) == 0) return mid;

                previousMid = mid;
                iter += 1;
            }

            return high;
        }
        

        public override bool IsContinuous()
        {
            return false;
        }

        public virtual double PMF(int x)
        {
            return PDF(x);
        }
    }
}
