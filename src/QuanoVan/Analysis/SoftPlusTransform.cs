using System;
namespace QuanoVan.Analysis
{
	/// <summary>
	/// This is class calculates the softplus value of the argument.
	/// </summary>
	internal class SoftPlusTransform : BaseTransform
	{
		public override double Transform(double value)
		{
			// Math.Exp overflows for large inputs, so the result becomes infinity.
			return Math.Log(1 + Math.Exp(value));
		}
	}
}
