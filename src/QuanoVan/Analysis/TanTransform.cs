using System;
namespace QuanoVan.Analysis
{
	/// <summary>
	/// This is class calculates the tangent of the argument.
	/// </summary>
	internal class TanTransform : BaseTransform
	{
		public override double Transform(double value)
		{
			// The argument is in radians, and the result grows very large near odd multiples of
			// pi/2.
			return Math.Tan(value);
		}
	}
}
