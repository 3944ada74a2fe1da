using System;
namespace QuanoVan.Analysis
{
	/// <summary>
	/// This is class calculates the squared values of the argument.
	/// </summary>
	internal class SquareTransform : BaseTransform
	{
		public override double Transform(double value)
		{
			// Squares the value, so the sign is lost.
			return Math.Pow(value, 2);
		}
	}
}
