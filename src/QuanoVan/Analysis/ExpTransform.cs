using System;
namespace QuanoVan.Analysis
{
	/// <summary>
	/// This is class calculates the exponential of the argument.
	/// </summary>
	internal class ExpTransform : BaseTransform
	{
		public override double Transform(double value)
		{
			// Large inputs overflow to positive infinity.
			return Math.Exp(value);
		}
	}
}
