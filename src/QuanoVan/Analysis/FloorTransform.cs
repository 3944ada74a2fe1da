using System;
namespace QuanoVan.Analysis
{
	/// <summary>
	/// This is class calculates the floor of the argument.
	/// </summary>
	internal class FloorTransform : BaseTransform
	{
		public override double Transform(double value)
		{
			// The floor is cast to int, so values outside the int range do not survive.
			return (int)Math.Floor(value);
		}
	}
}
