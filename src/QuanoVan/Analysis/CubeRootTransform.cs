using System;
namespace QuanoVan.Analysis
{
	/// <summary>
	/// This is class calculates the cube root of the argument.
	/// </summary>
	internal class CubeRootTransform : BaseTransform
	{
		public override double Transform(double value)
		{
			return Math.Sign(value) * Math.Pow(Math.Abs(value), 1 / 3.0);
		}
	}
}
