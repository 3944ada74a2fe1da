using System;
namespace QuanoVan.Analysis
{
	/// <summary>
	/// This is class rounds the argument to the nearest integer.
	/// </summary>
	internal class RoundTransform : BaseTransform
	{
		public override double Transform(double value)
		{
			// Math.Round uses banker's rounding, so 2.5 becomes 2, and the cast to int limits the
			// range.
			return (int)Math.Round(value);
		}
	}
}
