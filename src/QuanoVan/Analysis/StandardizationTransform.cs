namespace QuanoVan.Analysis
{
	/// <summary>
	/// This is class calculates the standard score (or z-score) of a given value with respect to 
	/// the sample that was passed in.
	/// </summary>
	internal class StandardizationTransform : BaseTransform
	{
		public override double Transform(double value)
		{
			// Statistics must be set first; a zero standard deviation divides by zero.
			return (value - Statistics.Mean) / Statistics.StandardDeviation;
		}
	}
}
