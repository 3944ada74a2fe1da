using System;
namespace QuanoVan.Analysis
{
	/// <summary>
	/// This is class calculates the natural logarithm of the argument.
	/// </summary>
	internal class LogTransform : BaseTransform
	{
		public override double Transform(double value)
		{
			// Zero gives negative infinity and negative inputs give NaN.
			return Math.Log(value);
		}
	}
}
