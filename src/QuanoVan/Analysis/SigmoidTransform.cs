using System;
namespace QuanoVan.Analysis
{
	/// <summary>
	/// This is class calculates the sigmoid value of the argument.
	/// </summary>
	internal class SigmoidTransform : BaseTransform
	{
		public override double Transform(double value)
		{
			// The output lies in the interval (0, 1), and zero maps to 0.5.
			return 1 / (1 + Math.Exp(-value));
		}
	}
}
