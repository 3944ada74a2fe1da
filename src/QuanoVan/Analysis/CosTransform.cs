using System;
namespace QuanoVan.Analysis
{
	/// <summary>
	/// This is class calculates the cosine of the argument.
	/// </summary>
	internal class CosTransform : BaseTransform
	{
		public override double Transform(double value)
		{
			// The argument is in radians.
			return Math.Cos(value);
		}
	}
}
