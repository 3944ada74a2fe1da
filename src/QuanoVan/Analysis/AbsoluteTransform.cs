using System;
namespace QuanoVan.Analysis
{
	/// <summary>
	/// This is class calculates the absolute value of the argument.
	/// </summary>
	internal class AbsoluteTransform : BaseTransform
	{
		public override double Transform(double value)
		{
			// Absolute value, which maps negative inputs onto their positive counterpart.
			return Math.Abs(value);
		}
	}
}
