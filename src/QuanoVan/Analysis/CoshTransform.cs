using System;
namespace QuanoVan.Analysis
{
	/// <summary>
	/// This is class calculates the hyperbolic cosine of the argument.
	/// </summary>
	internal class CoshTransform : BaseTransform
	{
		/// <summary>
		/// Large magnitudes overflow to infinity.
		/// </summary>
		public override double Transform(double value)
		{
			return Math.Cosh(value);
		}
	}
}
