using System;
using MathNet.Numerics.Distributions;
using MathNet.Numerics.Optimization;
using MathNet.Numerics.Statistics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using System.Linq;
using ChartData;
using App.Backup;
using App.Panels;
using MathNet.Numerics.LinearRegression;
using MathNet.Numerics;
using QuanoVan;

namespace QuanoVan.Distribution
{
	/// <summary>
	/// Implements the Generalized Extreme Value Distribution estimationn
	/// </summary>
	internal class GenExtremeValueDistribution : ContinuousDistributionBase // https://en.wikipedia.org/wiki/Generalized_extreme_value_distribution
	{
		/// <summary>
		/// Gets or sets the k parameter, it controls the shape of the distribution. If it is < 0 then the distribution is bounded above,
		/// if it is > 0 then it is bounded below. If it is == 0 then the distribution has neither bound.
		/// </summary>
		public double Shape
		{
			get
			{
				// When the parameter is absent, the shape defaults to 2, the scale to 1 and the
				// location to 0.
				if (!Parameters.ContainsKey(Support.Strings.dqn()))
				{
					return 2;
				}
				return Parameters[Support.Strings.dqn()].Value;
			}
			set
			{
				Parameters[Support.Strings.dqn()].Value = value;
			}
		}

		/// <summary>
		/// Gets or sets the sigma parameter
		/// </summary>
		public double Scale
		{
			get
			{
				if (!Parameters.ContainsKey(Support.Strings.dqo())) return 1;
				return Parameters[Support.Strings.dqo()].Value;
			}
			set
			{
				Parameters[Support.Strings.dqo()].Value = value;
			}
		}

		/// <summary>
		/// Gets or sets the mu parameter.
		/// </summary>
		public double Location
		{
			get
			{
				if (!Parameters.ContainsKey(Support.Strings.djb())) return 0;
				return Parameters[Support.Strings.djb()].Value;
			}
			set
			{
				Parameters[Support.Strings.djb()].Value = value;
			}
		}

		#region ContinuousDistribution Members

		/// <summary>
		/// Gets the minimum valid value of the GEV distribution.
		/// </summary>
		public override double GetMinimumBound()
		{
			var gamma = Shape;
			// For gamma of zero or below, the lower bound is MinimumValue; only a positive gamma
			// gives the finite bound mu - sigma/gamma.
			if (gamma == 0) return MinimumValue;
			if (gamma < 0) return MinimumValue;

			var sigma = Scale;
			var mu = Location;
			return -sigma / gamma + mu;
		}

		/// <summary>
		/// Gets the maximum valid value of the GEV distribution.
		/// </summary>
		public override double GetMaximumBound()
		{
			var gamma = Shape;
			if (gamma == 0) return MaximumValue;
			// For gamma of zero or above, the upper bound is MaximumValue; only a negative gamma
			// gives the finite bound mu - sigma/gamma.
			if (gamma > 0) return MaximumValue;

			var sigma = Scale;
			var mu = Location;
			return -sigma / gamma + mu;
		}

		/// <summary>
		/// This returns the mode of the GEV distribution, using the formula from:
		/// https://en.wikipedia.org/wiki/Generalized_extreme_value_distribution
		/// </summary>
		/// <returns>
		/// The mode of the distribution
		/// </returns>
		public override double GetMode()
		{//https://en.wikipedia.org/wiki/Generalized_extreme_value_distribution
			var gamma = Shape;
			var sigma = Scale;
			var mu = Location;
			if (gamma == 0) return mu;
			return sigma * (Math.Pow(1 + gamma, -gamma) - 1) / gamma + mu;
		}

		/// <summary>
		/// This returns the mean of the GEV distribution, using the formula from:
		/// https://en.wikipedia.org/wiki/Generalized_extreme_value_distribution
		/// </summary>
		/// <returns>
		/// The mean of the distribution
		/// </returns>
		public override double GetMean()
		{//https://en.wikipedia.org/wiki/Generalized_extreme_value_distribution
			var gamma = Shape;
			var sigma = Scale;
			var mu = Location;
			if (gamma == 0) return mu + sigma * MathNet.Numerics.Constants.EulerMascheroni;
			// The mean is infinite for gamma of 1 or more, since Gamma(1 - gamma) is not finite
			// there.
			if (gamma >= 1) return Double.PositiveInfinity;
			return mu + sigma * (MathNet.Numerics.SpecialFunctions.Gamma(1 - gamma) - 1) / gamma;
		}

		/// <summary>
		/// This returns the median of the GEV distribution, using the formula from:
		/// https://en.wikipedia.org/wiki/Generalized_extreme_value_distribution
		/// </summary>
		/// <returns>
		/// The median of the distribution
		/// </returns>
		public override double GetMedian()
		{//https://en.wikipedia.org/wiki/Generalized_extreme_value_distribution
			var gamma = Shape;
			var sigma = Scale;
			var mu = Location;
			if (gamma == 0) return mu - sigma * Math.Log(Math.Log(2));
			return mu + sigma * (Math.Pow(Math.Log(2), -gamma) - 1) / gamma;
		}

		/// <summary>
		/// This returns the variance of the GEV distribution using the formula from:
		/// https://en.wikipedia.org/wiki/Generalized_extreme_value_distribution
		/// </summary>
		/// <returns>
		/// The variance of the distribution
		/// </returns>
		public override double GetVariance()
		{//https://en.wikipedia.org/wiki/Generalized_extreme_value_distribution
			var gamma = Shape;
			var sigma = Scale;
			if (gamma == 0) return Math.Pow(Math.PI * sigma, 2) / 6;
			// The variance is infinite for gamma of 0.5 or more.
			if (gamma >= 0.5) return double.PositiveInfinity;
			return Math.Pow(sigma / gamma, 2) * (MathNet.Numerics.SpecialFunctions.Gamma(1 - 2 * gamma) - Math.Pow(MathNet.Numerics.SpecialFunctions.Gamma(1 - gamma), 2));
		}

		/// <summary>
		/// This returns the skewness of the GEV distribution, using the formula from:
		/// https://en.wikipedia.org/wiki/Generalized_extreme_value_distribution
		/// </summary>
		/// <returns>
		/// The skewness; negative skewness means data is left skewed, i.e. higher average values and longer left tails and positive is right skewed
		/// </returns>
		public override double GetSkewness()
		{//https://en.wikipedia.org/wiki/Generalized_extreme_value_distribution
			var gamma = Shape;
			if (gamma == 0) return 12 * Math.Sqrt(6) * 1.2020569 / Math.Pow(Math.PI, 3);
			// Skewness needs Gamma(1 - 3·gamma), so it is defined only for gamma below 1/3.
			if (gamma >= 1.0 / 3) return Double.NaN;
			double g1 = MathNet.Numerics.SpecialFunctions.Gamma(1 - gamma), g2 = MathNet.Numerics.SpecialFunctions.Gamma(1 - 2 * gamma), g3 = MathNet.Numerics.SpecialFunctions.Gamma(1 - 3 * gamma);
			return Math.Sign(gamma) * (g3 - 3 * g2 * g1 + 2 * Math.Pow(g1, 3)) / Math.Pow(g2 - g1 * g1, 1.5);
		}

		/// <summary>
		/// This returns the kurtosis of the GEV distribution, using the formula from:
		/// https://en.wikipedia.org/wiki/Generalized_extreme_value_distribution
		/// </summary>
		/// <returns>
		/// The kurtosis; if kurtosis is large then data contains outliers
		/// </returns>
		public override double GetKurtosis()
		{//https://en.wikipedia.org/wiki/Generalized_extreme_value_distribution
			var gamma = Shape;
			if (gamma == 0) return 12.0 / 5;
			// Kurtosis needs Gamma(1 - 4·gamma), so it is defined only for gamma below 1/4.
			if (gamma >= 1.0 / 4) return Double.NaN;
			double g1 = MathNet.Numerics.SpecialFunctions.Gamma(1 - gamma), g2 = MathNet.Numerics.SpecialFunctions.Gamma(1 - 2 * gamma), g3 = MathNet.Numerics.SpecialFunctions.Gamma(1 - 3 * gamma), g4 = MathNet.Numerics.SpecialFunctions.Gamma(1 - 4 * gamma);
			// Excess kurtosis, as the gamma = 0 case above.
			return (g4 - 4 * g3 * g1 + 6 * g1 * g1 * g2 - 3 * Math.Pow(g1, 4)) / Math.Pow(g2 - g1 * g1, 2) - 3;
		}

		/// <summary>
		/// This returns the cumulative probability of the GEV distribution at x (a random variable), using the formula from:
		/// https://en.wikipedia.org/wiki/Generalized_extreme_value_distribution
		/// </summary>
		/// <param name="x">Sampled variable from data set</param>
		/// <returns>
		/// The CDF value at x
		/// </returns>
		public override double CDF(double x)
		{//https://en.wikipedia.org/wiki/Generalized_extreme_value_distribution
			var gamma = Shape;
			var sigma = Scale;
			var mu = Location;
			// Outside the support the CDF is clamped to 0 or 1 before the power, which prevents a
			// negative base.
			if (x <= GetMinimumBound()) return 0;
			if (x >= GetMaximumBound()) return 1;

			var t = (x - mu) / sigma;
			if (gamma == 0)
				return Math.Exp(-Math.Exp(-t));
			else
				return Math.Exp(-Math.Pow(1 + gamma * t, -1 / gamma));
		}

		/// <summary>
		/// This returns the inverse cdf given a target probability of the GEV distribution at x (a random variable), 
		/// using the formula from:
		/// https://en.wikipedia.org/wiki/Generalized_extreme_value_distribution
		/// </summary>
		/// <param name="p">Percentile to be found</param>
		/// <returns>
		/// The InverseCDF value
		/// </returns>
		public override double InverseCDF(double p)
		{//https://en.wikipedia.org/wiki/Generalized_extreme_value_distribution
			var gamma = Shape;
			var sigma = Scale;
			var mu = Location;

			// p = exp(-[1+gamma*z]^(-1/gamma)) ==> z = [(-ln(p))^(-gamma) - 1] / gamma
			var z = 0.0;
			// The closed form also inverts gamma = 0 as the Gumbel limit -ln(-ln p). p = 0 and p =
			// 1 produce infinities.
			if (gamma == 0)
				z = -Math.Log(-Math.Log(p));
			else
				z = (Math.Pow(-Math.Log(p), -gamma) - 1) / gamma;
			return z * sigma + mu;
		}

		/// <summary>
		/// This fits the data to the distribution using a maximum likelihood method
		/// FOR INTERNAL USE ONLY - THIS OVERWRITES THE FIT METHOD SO THE PARAMETER "METHOD" IS USED AS A DUMMY VARIABLE
		/// </summary>
		/// <remarks>
		/// The maximum likelihood estimation function works well for sets generated by this
		/// distribution. It may be that others that are not generated by this distribution do not
		/// have a best fit with this method.
		/// </remarks>
		/// <param name="data">The list of values in a sample.</param>
		/// <param name="method">The method used for fitting the data. This implementation of fit has no valid method parameter so this serves no purpose other than to overwrite the Fit function.</param>
		/// <returns>
		/// A fit meta class providing information about the fit
		/// </returns>
		public override FitResult Fit(double[] data, string method)
		{
			// The method argument is ignored and maximum likelihood is always used.
			return FitByMaxLikelihood(data);
		}

		/// <summary>
		/// GEV specific initial guess
		/// </summary>
		/// <param name="data">Data set</param>
		/// <returns>
		/// Values for the initial guess
		/// </returns>
		protected override double[] GetInitialParameters(double[] data)
		{
			var sortedData = data.ToList();
			sortedData.Sort();

			var stats = new DescriptiveSummary(sortedData.ToArray(), 3);

			var count = data.Count();
			var positions = new double[count];
			for (var i = 0; i < count; i++)
			{
				// Plotting positions (i + 0.5)/n; for n = 4 these are 0.125, 0.375, 0.625 and
				// 0.875.
				positions[i] = (i + 0.5) / count;
			}

			// Works on a copy with location 0 and scale 1 so the fitted instance is left unchanged
			// during the shape search.
			var copyDist = Copy() as GenExtremeValueDistribution;
			copyDist.Location = 0;
			copyDist.Scale = 1;

			// The shape is chosen to maximise the Pearson correlation between the sorted data and
			// the standard quantiles, by minimising 1 - r.
			Func<Vector<double>, double> f = parameters =>
			{
				var shape = parameters[0];
				copyDist.Shape = shape;
				var p = copyDist.InverseCDF(positions);
				var cor = Correlation.Pearson(sortedData, p);
				return 1 - cor;
			};

			var initialGuess = DenseVector.OfArray(new[] { 0.0 }); //asume initial guess = 0
			var minimum = NelderMeadSimplex.Minimum(ObjectiveFunction.Value(f), initialGuess, 1e-8, 500);
			double shapeHat = minimum.MinimizingPoint[0];

			copyDist.Shape = shapeHat;
			// A regression of the data on the quantiles gives the location as intercept and the
			// scale as slope.
			var t = SimpleRegression.Fit(copyDist.InverseCDF(positions).ToArray(), sortedData.ToArray());

			var muHat = t.Item1;
			// The scale is kept strictly positive.
			var sigmaHat = Math.Max(1e-6, t.Item2);

			// When the intercept lands far from the median and negative, the location is pinned to
			// the median and only the slope is refitted through the origin.
			if (Math.Abs(muHat - stats.Median()) > 20 && muHat < 0) // Bad fitting - 20 is arbitrary 
			{
				muHat = stats.Median();
				copyDist.Location = muHat;
				sigmaHat = SimpleRegression.FitThroughOrigin(copyDist.InverseCDF(positions).ToArray(), sortedData.ToArray());
			}

			// The order is location, scale, shape.
			return new[] { muHat, sigmaHat, shapeHat };
		}

		/// <summary>
		/// This returns the probability density of the GEV distribution at x (a random variable), using the formula from:
		/// https://en.wikipedia.org/wiki/Generalized_extreme_value_distribution
		/// </summary>
		/// <param name="x">Sampled variable from data set</param>
		/// <returns>
		/// The PDF value at x
		/// </returns>
		public override double PDF(double x)
		{//https://en.wikipedia.org/wiki/Generalized_extreme_value_distribution
			var gamma = Shape;
			var sigma = Scale;
			var mu = Location;
			// The density is zero on the support bounds and beyond them.
			if (x <= GetMinimumBound() || x >= GetMaximumBound()) return 0;
			var t = (x - mu) / sigma;
			if (gamma == 0) return Math.Exp(-t - Math.Exp(-t)) / sigma;

			// i is 1 + gamma·t, which stays positive inside the support.
			var i = 1 + gamma * t;
			var j = 1 / gamma;
			return Math.Exp(-Math.Pow(i, -j)) * Math.Pow(i, -1 - j) / sigma;
		}
		#endregion
	}
}
