using System;

namespace QuanoVan.Distribution
{
	/// <summary>
	/// This class is the base class for all continuous distributions that have calculatable 
	/// moments supported. It defines the abstract function GetMoment() and defines defaults
	/// for calculating the mean, variance, skewness, and kurtosis from these moments.
	/// If possible, a distribution should provide faster, exact functions for these moments.
	/// </summary>
    public abstract class BaseMomentContinuousDistribution : ChartData.ContinuousDistributionBase
    {

		/// <summary>
		/// This returns the mth moment of the ContinuousDistribution.
		/// </summary>
		/// <remarks>
		/// Derived classes implement this function. This function is used in the default
		/// implementations of the four basic moments (mean, variance, skewness, and kurtosis)
		/// </remarks>
		/// <param name="m">Moment required</param>
		/// <returns>Moment Value</returns>
		public abstract double GetMoment(int m);

		/// <summary>
		/// This returns the mean of the ContinuousDistribution using its moments.
		/// </summary>
		/// <remarks>
		/// Some distributions provide an easy way of retrieving the mean. For those that don't
		/// this method is provided. Deriving classes are expected to override this function with
		/// their own implementation insofar as one is available
		/// </remarks>
		/// <returns>The mean x-value at the center of the distribution</returns>
		public override double GetMean()
		{
			return GetMoment(1);
		}

		/// <summary>
		/// This returns the variance of the ContinuousDistribution using its moments.
		/// </summary>
		/// <remarks>
		/// Some distributions provide an easy way of retrieving the variance. For those that don't
		/// this method is provided. Deriving classes are expected to override this function with
		/// their own implementation insofar as one is available
		/// </remarks>
		/// <returns>The variance about the mean of the distribution</returns>
		public override double GetVariance()
		{
			// Variance as E[X²] - (E[X])², using raw moments about zero.
			return GetMoment(2) - Math.Pow(GetMoment(1), 2);
		}

		/// <summary>
		/// This returns the skewness of the ContinuousDistribution using its moments.
		/// </summary>
		/// <remarks>
		/// Retrieves the 3rd moment about the mean, i.e. the skew, of the distribution. A positive skew
		/// is one that has a lump to the right and a negative skew is one that has a lump to
		/// the left. Deriving classes are expected to override this function with their own 
		/// implementation insofar as one is available
		/// </remarks>
		/// <returns>The skew, i.e. the 3rd moment about the mean, of the distribution</returns>
		public override double GetSkewness()
		{
			// secondMoment is the raw moment E[X²], not the variance.
			double mean = GetMoment(1);
			double secondMoment = GetMoment(2);

			// The numerator expands E[(X-μ)³] from raw moments; the denominator is the variance,
			// E[X²] - μ², to the power 1.5.
			return (GetMoment(3) - 3 * mean * secondMoment + 2 * Math.Pow(mean, 3))/
				Math.Pow(secondMoment - mean * mean, 1.5);
		}

		/// <summary>
		/// This returns the kurtosis of the ContinuousDistribution using its moments.
		/// </summary>
		/// <remarks>
		/// Retrieves the 4th moment about the mean, i.e. the kurtosis, of the distribution. A large
		/// kurtosis is one that has more stuff at the tails. One that has a low kurtosis has most
		/// of the stuff in the middle.
		/// Deriving classes are expected to override this function with their own 
		/// implementation insofar as one is available
		/// </remarks>
		/// <returns>The excess kurtosis, i.e. the 4th moment about the mean over the squared variance, less 3</returns>
		public override double GetKurtosis()
		{
			double mean = GetMoment(1);
			double secondMoment = GetMoment(2);
            double thirdMoment = GetMoment(3);

			// Central fourth moment expanded from raw moments, divided by the squared variance,
			// less 3: excess kurtosis, as the other distributions report it.
			return (GetMoment(4) - 4*mean*thirdMoment +
				6*Math.Pow(mean,2)*secondMoment - 3*Math.Pow(mean,4)) / Math.Pow(secondMoment - mean * mean,2) - 3;
		}
	}
}
