using System;
namespace QuanoVan.Analysis
{
	/// <summary>
	/// This is class calculates the ceiling of the argument.
	/// </summary>
	internal class CeilTransform : BaseTransform
	{
		public override double Transform(double value)
		{
			// The ceiling is cast to int, so values outside the int range do not survive.
			return (int)Math.Ceiling(value);
		}
	}
}
