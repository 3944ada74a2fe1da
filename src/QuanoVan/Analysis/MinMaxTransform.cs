namespace QuanoVan.Analysis
{
	/// <summary>
	/// This is class scales the argument to the range between the minimum and the maximum of the sample.
	/// </summary>
	internal class MinMaxTransform : BaseTransform
	{
		public override double Transform(double value)
		{
			// Statistics must be set before use; if minimum equals maximum this divides by zero.
			return (value - this.Statistics.Minimum) / (this.Statistics.Maximum - this.Statistics.Minimum);
		}
	}
}
