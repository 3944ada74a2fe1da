namespace QuanoVan.Analysis
{
	/// <summary>
	/// This is class calculates the binary step of the argument: 1 for non-negative values, otherwise 0.
	/// </summary>
	internal class BinaryStepTransform : BaseTransform
	{
		public override double Transform(double value)
		{
			// Zero counts as non-negative, so it maps to 1.
			if (value >= 0) return 1;
			return 0;
		}
	}
}
