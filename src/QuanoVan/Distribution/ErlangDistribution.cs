/*
 * Erlang distribution, a gamma distribution with an integer shape, plus a scale and an optional
 * shift. Its three values are held in the inherited Parameters collection. The density, CDF and
 * sampling convert scale to rate for MathNet's Erlang and shift by Location. Fitting solves the
 * profile likelihood equation for the shape with an integer-rounding Newton solver, then derives
 * the scale from the rounded shape.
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
  using Constants = QuanoVan.UI.Constants;
  using System;
  using System.Collections.Generic;
  using System.Linq;

  public class ErlangDistribution : ContinuousDistributionBase {

    #region properties

    public int Shape {
      get {
        if (!Parameters.ContainsKey(Constants.SHAPE_DIRECTIVE)) {
          return 2;
        }

        // The stored value is cast to int, truncating fractions.
        return (int)Parameters[Constants.SHAPE_DIRECTIVE].Value;
      }
      set {
        Parameters[Constants.SHAPE_DIRECTIVE].Value = value;
      }
    }

    public double Scale {
      get {
        if (!Parameters.ContainsKey(Constants.SCALE_DIRECTIVE)) {
          return 2;
        }

        return Parameters[Constants.SCALE_DIRECTIVE].Value;
      }
      set {
        Parameters[Constants.SCALE_DIRECTIVE].Value = value;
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

    #region constructors

    public ErlangDistribution() {
    }

    #endregion

    #region Methods

    public override double GetMinimumBound() {
      return Location;
    }

    public override double GetMode() {
      int k = Shape;
      double beta = Scale;

      // Mode scale · (k − 1) + Location; k = 1 puts the mode at the shift.
      return beta * (k - 1) + Location;
    }

    public override double GetMean() {
      int k = Shape;
      double beta = Scale;
      double location = Location;

      return beta * k + location;
    }

    public override double GetVariance() {
      int k = Shape;
      double beta = Scale;

      return beta * beta * k;
    }

    public override double GetSkewness() {
      return 2 / Math.Sqrt(Shape);
    }

    public override double GetKurtosis() {
      return 6d / Shape;
    }

    public override double CDF(double x) {
      int k = Shape;
      double scale = Scale;
      // MathNet's Erlang functions take a rate, the reciprocal of this class's scale.
      double rate = 1 / scale;

      if (x < GetMinimumBound()) {
        return 0;
      }

      return MathNet.Numerics.Distributions.Erlang.CDF(k, rate, x - Location);
    }

    public override FitResult Fit(double[] data, string method) {
      return FitByMaxLikelihood(data);
    }

    public override FitResult FitByMaxLikelihood(double[] data) {
      // The location branch keeps Location at 0 rather than estimating it.
      if (HasLocationParameter()) {
        return FitThreeParameters(data);
      } else {
        return FitTwoParameters(data);
      }
    }

    private FitResult FitTwoParameters(IEnumerable<double> data) {
      // Sum and log-sum of the shifted data. Each x must exceed Location for the logarithm to be
      // finite.
      double sum = 0;
      double logSum = 0;
      foreach (var x in data) {
        sum += x - Location;
        logSum += Math.Log(x - Location);
      }

      int dataLength = data.Count();

      // For a fixed shape k, the likelihood-best scale is mean(x − loc) / k. Substituting it gives
      // the score n·ln(scale) + n·ψ(k) − Σ ln(x − loc), whose derivative simplifies to n·ψ'(k) −
      // n/k.
      Func<double, Tuple<double, double>> sumFunc = (shape) => {

        double scale = sum / shape / dataLength;
        double sumLogLike = dataLength * Math.Log(scale) + dataLength * SpecialFunctions.DiGamma(shape) - logSum;
        double sumLogLikeDerivative = dataLength * NumberFormatter.ApproximateTrigamma(shape) - (sum / scale / Math.Pow(shape, 2));

        return new Tuple<double, double>(sumLogLike, sumLogLikeDerivative);
      };

      NewtonSolver solver = new NewtonSolver(MaximumIteration);
      solver.RoundToInteger = true;
      // The search starts from the current Shape. The root is rounded again so the scale matches
      // the integer shape.
      int shape = (int)Math.Round(solver.FindRoot(sumFunc, Shape));
      Scale = sum / shape / dataLength;
      Shape = shape;

      return new FitResult(true, Constants.I18N_CALCULATION_CONVERGED_MSG);
    }

    private FitResult FitThreeParameters(IEnumerable<double> data) {
      Location = 0;
      return FitTwoParameters(data);
    }

    public override double PDF(double x) {
      if (x < GetMinimumBound()) {
        return 0;
      }

      int shape = Shape;
      double scale = Scale;
      double rate = 1 / scale;

      return MathNet.Numerics.Distributions.Erlang.PDF(shape, rate, x - Location);
    }

    public override double Sample() {
      var k = Shape;
      var scale = Scale;
      var rate = 1 / scale;

      // MathNet samples from the unshifted distribution, so Location is added afterwards.
      return MathNet.Numerics.Distributions.Erlang.Sample(Random, k, rate) + Location;
    }

    #endregion
  }
}
