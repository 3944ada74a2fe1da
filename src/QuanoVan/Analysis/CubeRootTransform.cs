using System;
namespace QuanoVan.Analysis
{
	/// <summary>
	/// This is class calculates the cube root of the argument.
	/// </summary>
	internal class CubeRootTransform : BaseTransform
	{
		public override double Transform(double value)
		{
			// Math.Pow with a fractional exponent gives NaN for negative inputs.
			return Math.Pow(value, 1 / 3.0);
		}
	}
}
