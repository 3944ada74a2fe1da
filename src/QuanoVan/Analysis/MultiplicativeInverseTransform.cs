namespace QuanoVan.Analysis
{
	/// <summary>
	/// This is class calculates the multiplicative inverse of the argument.
	/// </summary>
	internal class MultiplicativeInverseTransform : BaseTransform
	{
		public override double Transform(double value)
		{
			// Zero gives an infinite result.
			return 1 / value;
		}
	}
}
