using System;
namespace QuanoVan.Analysis
{
	/// <summary>
	/// This is class calculates the hyperbolic sine of the argument.
	/// </summary>
	internal class SinhTransform : BaseTransform
	{
		public override double Transform(double value)
		{
			// Large magnitudes overflow to infinity.
			return Math.Sinh(value);
		}
	}
}
