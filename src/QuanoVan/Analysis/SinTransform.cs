using System;
namespace QuanoVan.Analysis
{
	/// <summary>
	/// This is class calculates the sine of the argument.
	/// </summary>
	internal class SinTransform : BaseTransform
	{
		public override double Transform(double value)
		{
			// The argument is in radians.
			return Math.Sin(value);
		}
	}
}
