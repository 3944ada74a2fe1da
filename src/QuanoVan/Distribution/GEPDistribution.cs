using System;
using ChartData;
using App.Backup;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using QuanoVan;
using MathNet.Numerics.Optimization;
using MathNet.Numerics.LinearRegression;

namespace QuanoVan.Distribution
{
	/// <summary>
	/// Implements the GEP distribution with three shape parameters, a scale and a rate parameter.
	/// </summary>
	/// <module>Statistics</module>
	internal class GEPDistribution : ContinuousDistributionBase
	{
		#region GEPDistribution Members

		/// <summary>
		/// Gets or sets the alpha (first shape) parameter.
		/// </summary>
		public double Shape1
		{
			get
			{
				if (!Parameters.ContainsKey(Support.Strings.dqp()))
                {
					// The shape, scale and rate parameters all default to 3 when absent.
					return 3;
				}
				return Parameters[Support.Strings.dqp()].Value;
			}
			set
			{
				Parameters[Support.Strings.dqp()].Value = value;
			}
		}

		/// <summary>
		/// Gets or sets the beta (second shape) parameter
		/// </summary>
		public double Shape2
		{
			get
			{
				if (!Parameters.ContainsKey(Support.Strings.dqq()))
                {
					return 3;
				}
				return Parameters[Support.Strings.dqq()].Value;
			}
			set
			{
				Parameters[Support.Strings.dqq()].Value = value;
			}
		}

		/// <summary>
		/// Gets or sets the gamma (third shape) parameter.
		/// </summary>
		public double Shape3
		{
			get
			{
				if (!Parameters.ContainsKey(Support.Strings.dqr()))
                {
					return 3;
				}
				return Parameters[Support.Strings.dqr()].Value;
			}
			set
			{
				Parameters[Support.Strings.dqr()].Value = value;
			}
		}

		/// <summary>
		/// Gets or sets the b (scale) parameter
		/// </summary>
		public double Scale
		{
			get
			{
				if (!Parameters.ContainsKey(Support.Strings.dqo()))
                {
					return 3;
				}
				return Parameters[Support.Strings.dqo()].Value;
			}
			set
			{
				Parameters[Support.Strings.dqo()].Value = value;
			}
		}

		/// <summary>
		/// Gets or sets the l (rate) parameter.
		/// </summary>
		public double Rate
		{
			get
			{
				if (!Parameters.ContainsKey(Support.Strings.dqs()))
                {
					return 3;
				}
				return Parameters[Support.Strings.dqs()].Value;
			}
			set
			{
				Parameters[Support.Strings.dqs()].Value = value;
			}
		}

		#endregion

		#region ContinuousDistribution Members
		/// <summary>
		/// This returns the mode of the GEP Distribution, the peak of its density found numerically.
		/// </summary>
		/// <returns>
		/// The mode of the distribution; 1 when Shape3 is below one, where the density is unbounded at zero
		/// </returns>
		public override double GetMode()
		{
			// With u = b·beta·(x/l)^gamma the density's slope has the sign of (gamma - 1) + gamma·u·(1 -
			// alpha/beta·e^u), which is concave in u and starts at gamma - 1, so for gamma of one or more
			// it changes sign at most once and the density has a single peak. Below one there is no
			// finite peak; 1 stays there, as the explorer sizes its plot from the mode and this
			// distribution has no mean or median to fall back on.
			if (Shape3 < 1) return 1;
			return MathNet.Numerics.FindMinimum.OfScalarFunctionConstrained(x => -PDF(x), GetMinimumBound(), InverseCDF(0.999));
		}

		/// <summary>
		/// This returns the cumulative probability of the GEP distribution at x (a random variable), using the formula from:
		/// https://www.youtube.com/watch?v=WqqvuMArh-c - the formula here is different to that specified at this link.
		/// </summary>
		/// <param name="x">Sampled variable from data set</param>
		/// <returns>
		/// The CDF value at x
		/// </returns>
		public override double CDF(double x)
		{
			var alpha = Shape1;
			var beta = Shape2;
			var gamma = Shape3;
			var b = Scale;
			var l = Rate;

			// The CDF is zero at or below the lower bound; there is no upper clamp.
			if (x <= GetMinimumBound()) return 0;

			var innerExp = Math.Exp(b * beta * Math.Pow(x / l, gamma));
			// F(x) = 1 - exp((alpha/beta)(1 - e^(b·beta·(x/l)^gamma))). It is 0 at x = 0 and tends
			// to 1 as x grows when alpha/beta is positive.
			return 1 - Math.Exp(alpha / beta * (1 - innerExp));
		}

		/// <summary>
		/// This returns the inverse cdf given a target probability of the GEP distribution at p (percentile), 
		/// using the formula from:
		/// https://www.youtube.com/watch?v=WqqvuMArh-c - the formula here is different to that specified at this link.
		/// </summary>
		/// <param name="p">Percentile to be calculated</param>
		/// <returns>
		/// The InverseCDF value
		/// </returns>
		public override double InverseCDF(double p)
		{
			var alpha = Shape1;
			var beta = Shape2;
			var gamma = Shape3;
			var b = Scale;
			var l = Rate;

			// This inverts the CDF step by step: ln(1-p) is undone, then the inner exponential,
			// then the power. p = 1 gives infinity.
			var innerExp = 1 - beta * Math.Log(1 - p) / alpha;
			var scaledPower = Math.Log(innerExp) / (b * beta);
			return Math.Pow(scaledPower, 1 / gamma) * l;
		}

		/// <summary>
		/// This fits the data to a GEP distribution. The method currently assumes maximum likelihood,
		/// but can be changed at a later point to use different fitting approaches.
		/// </summary>
		/// <remarks>
		/// The maximum likelihood estimation function works well for sets generated by this
		/// distribution. It may be that others that are not generated by this distribution do not
		/// have a best fit with this method.
		/// </remarks>
		/// <param name="data">The list of values in a sample.</param>
		/// <param name="method">The method used for fitting the data. If this is not valid or wasn't supplied, the default fitting method is maximum likelihood.</param>
		/// <returns>
		/// A fit meta class providing information about the fit
		/// </returns>
		public override FitResult Fit(double[] data, string method)
		{
			// The method argument is ignored and maximum likelihood is always used.
			return FitByMaxLikelihood(data);
		}


		/// <summary>
		/// This returns the probability density of the GEP distribution at x (a random variable), using the formula from:
		/// https://www.youtube.com/watch?v=WqqvuMArh-c - the formula here is different to that specified at this link.
		/// </summary>
		/// <remarks>Symbolically, this is:
		/// alpha * b * gamma / l * (x / l) ^ (gamma - 1) * Exp(b * beta(x / l) ^ gamma) * Exp(alpha * (1 - Exp(b * beta(x / l) ^gamma)) / beta).
		/// </remarks>
		/// <param name="x">Sampled variable from data set</param>
		/// <returns>
		/// The PDF value at x
		/// </returns>
		public override double PDF(double x)
		{
			var shape1 = Shape1;
			var shape2 = Shape2;
			var shape3 = Shape3;
			var scale = Scale;
			var rate = Rate;
			if (x <= GetMinimumBound()) return 0;
			// The density follows the remark above, split into the constant factor, the power term
			// and the inner exponential.
			var factor = shape1 * scale * shape3 / rate;
			var power = Math.Pow(x / rate, shape3 - 1);
			// innerExp is reused both as a factor and inside the outer exponential.
			var innerExp = Math.Exp(scale * shape2 * Math.Pow(x / rate, shape3));
			return factor * power * innerExp * Math.Exp(shape1 / shape2 * (1 - innerExp));
		}

		public override bool IsConvoluted()
		{
			return true;
		}

		#endregion
	}
}
