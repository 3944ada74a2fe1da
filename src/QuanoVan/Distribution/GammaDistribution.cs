/*
 * Gamma distribution in shape-rate form with an optional shift, stored in the inherited Parameters
 * collection. The moment formulas add Location where it applies, and CDF, PDF and inverse CDF
 * shift x by it around the MathNet gamma calls. Fit uses a moment estimate. A separate
 * maximum-likelihood override solves the shape equation with a Newton solver.
 */
namespace QuanoVan.Distribution {
  using App.Backup;
  using App.Panels;
  using ChartData;
  using MathNet.Numerics;
  using MathNet.Numerics.Distributions;
  using MathNet.Numerics.LinearAlgebra;
  using MathNet.Numerics.LinearAlgebra.Double;
  using MathNet.Numerics.Optimization;
  using MathNet.Numerics.Statistics;
  using Constants = QuanoVan.UI.Constants;
  using System;
  using System.Collections.Generic;
  using System.Linq;

  public class GammaDistribution : ContinuousDistributionBase {

    #region properties

    public double Shape {
      get {
        if (!Parameters.ContainsKey(Constants.SHAPE_DIRECTIVE)) {
          return 3;
        }

        return Parameters[Constants.SHAPE_DIRECTIVE].Value;
      }
      set {
        Parameters[Constants.SHAPE_DIRECTIVE].Value = value;
      }
    }

    public double Rate {
      get {
        if (!Parameters.ContainsKey(Constants.RATE_DIRECTIVE)) {
          // A rate of 0.5 means a default mean of 3 / 0.5 = 6 with the default shape of 3.
          return 0.5;
        }

        return Parameters[Constants.RATE_DIRECTIVE].Value;
      }
      set {
        Parameters[Constants.RATE_DIRECTIVE].Value = value;
      }
    }

    public double Location {
      get {
        if (!Parameters.ContainsKey(Constants.LOCATION_DIRECTIVE)) {
          return 0;
        }

        return Parameters[Constants.LOCATION_DIRECTIVE].Value;
      }
      set {
        Parameters[Constants.LOCATION_DIRECTIVE].Value = value;
      }
    }

    #endregion

    #region constructor

    public GammaDistribution() {
    }

    #endregion constructor

    #region methods

    public override double GetMinimumBound() {
      return Location;
    }

    public override double GetMode() {
      double k = Shape;
      double B = Rate;
      if (k >= 1) {
        return (k - 1) / B + Location;
      } else {
        // For shape below 1 the density peaks at the shift itself, and this returns NaN.
        return double.NaN;
      }
    }

    public override double GetMean() {
      double k = Shape;
      double B = Rate;

      return k / B + Location;
    }

    public override double GetVariance() {
      double k = Shape;
      double B = Rate;

      return k / Math.Pow(B, 2);
    }

    public override double GetSkewness() {
      return 2 / (Math.Sqrt(Shape));
    }

    public override double GetKurtosis() {
      // Excess kurtosis 6 / k.
      return 6 / (Shape);
    }

    public override double CDF(double x) {
      double k = Shape;
      double B = Rate;

      if (x < GetMinimumBound()) {
        return 0;
      }

      return Gamma.CDF(k, B, x - Location);
    }

    public override FitResult Fit(double[] data, string method) {
      return FitByMoment(data);
    }

    private FitResult FitByMoment(IEnumerable<double> data) {
      DescriptiveStatistics stats = new DescriptiveStatistics(data);

      if (HasLocationParameter()) {
        // Places the shift at the data minimum, so the smallest point lies on the lower bound.
        Location = stats.Minimum;
      }

      double mean = stats.Mean - Location;
      double variance = stats.Variance;
      // Mean k/rate and variance k/rate² give rate = mean / variance. Shifted mean 6 and variance
      // 12 give rate 0.5 and shape 3.
      double rate = mean / variance;
      double shape = rate * mean;

      Rate = rate;
      Shape = shape;

      return new FitResult(true, Constants.I18N_CALCULATION_CONVERGED_MSG);
    }

    /// <summary>
    /// Uses the raw data without a shift, so each x must be positive for the logarithms.
    /// </summary>
    public override FitResult FitByMaxLikelihood(double[] data) {
      double sumX = 0.0;
      double logSum = 0.0;
      int n = data.Count();

      foreach (var x in data) {
        logSum += Math.Log(x);
        sumX += x;
      }

      double mean = sumX / n;

      // ln of the arithmetic mean minus the mean of logs, scaled by n. The likelihood-best shape
      // solves ln k − ψ(k) = C / n.
      double C = n * Math.Log(mean) - logSum;

      Func<double, Tuple<double, double>> sumFunc = (shape) => {
        // f(k) = −n·ln k + n·ψ(k) + C, with derivative −n/k + n·ψ'(k), for the Newton iteration.
        double sumLogFunc = -n * Math.Log(shape) + n * SpecialFunctions.DiGamma(shape) + C;
        double sumLogFuncD = -n / shape + n * NumberFormatter.ApproximateTrigamma(shape);

        return new Tuple<double, double>(sumLogFunc, sumLogFuncD);
      };


      double startFraction = 0.5;
      NewtonSolver solver = new NewtonSolver(MaximumIteration);
      // Starts at half the mean, capped so that means above 50 start at 25.
      double shape = solver.FindRoot(sumFunc, Math.Min(mean, 50) * startFraction);

      // For a given shape, the likelihood-best rate is shape / mean.
      Rate = shape / mean;
      Shape = shape;
      
      if (HasLocationParameter()) {
        // The fit assumed no shift, so any registered location is reset to match.
        Location = 0;
      }

      return new FitResult(true, Constants.I18N_CALCULATION_CONVERGED_MSG);
    }

    public override double InverseCDF(double p) {
      double k = Shape;
      double B = Rate;

      return Gamma.InvCDF(k, B, p) + Location;
    }

    public override double PDF(double x) {
      double k = Shape;
      double B = Rate;
      if (x < GetMinimumBound()) {
        return 0;
      }

      return Gamma.PDF(k, B, x - Location);
    }

    #endregion
  }
}
