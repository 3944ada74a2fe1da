using System;
namespace QuanoVan.Analysis
{
	/// <summary>
	/// This is class calculates the squar root of the argument.
	/// </summary>
	internal class SquareRootTransform : BaseTransform
	{
		public override double Transform(double value)
		{
			// Negative inputs yield NaN.
			return Math.Sqrt(value);
		}
	}
}
