using System;
namespace QuanoVan.Analysis
{
	/// <summary>
	/// This is class calculates the hyperbolic tangent of the argument.
	/// </summary>
	internal class TanhTransform : BaseTransform
	{
		public override double Transform(double value)
		{
			// The output lies in the interval [-1, 1].
			return Math.Tanh(value);
		}
	}
}
