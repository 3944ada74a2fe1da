using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MathNet.Numerics.Statistics;

namespace QuanoVan.Analysis
{
	/// <summary>
	/// This base class for math functions that transform values. E.g., log or exp. The functions
	/// can be called by making an instance of the function or by using the static facilities to
	/// create a transform from a string name.
	/// </summary>
	/// <module>Core</module>
	internal abstract class BaseTransform
	{
		/// <summary>
		/// Called to calculate a transform on the input value. The inherited class must define this.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public abstract double Transform(double value);

        /// <summary>
        /// Sets the descriptive statistics of the data.
        /// </summary>
		public DescriptiveStatistics Statistics
		{ get; set; }

		/// <summary>
		/// This function takes an input array of double values and then transforms each one of
		/// them by forwarding the values passed in to the inherited class' transform function and
		/// then storing the result.
		/// </summary>
		/// <param name="values">The list of values in a sample.</param>
		/// <returns>A list of the transformed values in the same order as the array input.</returns>
		public double[] Transform(double[] values)
		{
			// Applies the scalar overload element by element, so the output keeps the input order
			// and length.
			int l = values.Length;
			double[] ret = new double[l];
			for(int i = 0; i < l; i++)
			{
				ret[i] = this.Transform(values[i]);
			}
			return ret;
		}

		/// <summary>
		/// This function takes an input array of double values and then transforms each one of
		/// them by forwarding the values passed in to the inherited class' transform function and
		/// then storing the result.
		/// </summary>
		/// <param name="values">The list of values in a sample.</param>
		/// <returns>A list of the transformed values in the same order as the array input.</returns>
		public List<double> Transform(List<double> values)
		{
			// The list overload behaves like the array overload and returns a new list.
			int l = values.Count;
			var ret = new List<double>();
			for (int i = 0; i < l; i++)
			{
				ret.Add(this.Transform(values[i]));
			}
			return ret;
		}

		/// <summary>
		/// This static method returns a transform class given the string name of the class.
		/// </summary>
		/// <param name="classBaseName">The name of the transform. E.g. "Log" for a log transform.</param>
		/// <returns>A BaseTransform instance of the desired transformation class.</returns>
		public static BaseTransform InstantiateFromString(string classBaseName)
		{
			// The full type name is this namespace plus the input with spaces removed plus
			// "Transform", e.g. "Square Root" becomes SquareRootTransform.
			string className = typeof(Analysis.BaseTransform).Namespace + ".";
			className = className + classBaseName.Replace(" ", "");
			className = className + "Transform";

			// The lookup ignores case and does not throw; an unknown name gives null.
			Type type = Assembly.GetExecutingAssembly().GetType(
				className,
				false,
				true);
			if (type != null)
			{
				// Only types deriving from BaseTransform are created, using their parameterless
				// constructor; otherwise null is returned.
				if (typeof(Analysis.BaseTransform).IsAssignableFrom(type))
				{
					BaseTransform newRef = Activator.CreateInstance(type) as BaseTransform;
					if (newRef != null)
					{
						return newRef;
					}
					return null;
				}
				return null;
			}
			return null;
		}
	}
}
