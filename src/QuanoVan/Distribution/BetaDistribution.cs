/*
 * Implements a beta distribution stretched from the unit interval onto a [Lower, Upper] range.
 * Four entries in the inherited Parameters collection hold its state: two shapes and the two
 * bounds, and each has a default when absent. Closed-form moments, CDF, PDF and inverse CDF
 * rescale x or the result through (x − Lower) / (Upper − Lower). Fitting takes one of two routes.
 * If a lower bound is registered, the inherited four-parameter likelihood fit runs, steered by the
 * bound, start-value and gradient overrides here. Otherwise the shapes come from a quick moment
 * estimate.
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
  using System.Linq;
  using System.Runtime.CompilerServices;

  public class BetaDistribution : ContinuousDistributionBase {

    #region properties

    /// <summary>
    /// Defaults to 2 when no first-shape entry is registered, as does Shape2, so an unconfigured
    /// instance has the symmetric α = β = 2 shape.
    /// </summary>
    public double Shape1 {
      get {
        if (!Parameters.ContainsKey(Constants.SHAPE1_DIRECTIVE)) {
          return 2;
        }

        return Parameters[Constants.SHAPE1_DIRECTIVE].Value;
      }
      set {
        Parameters[Constants.SHAPE1_DIRECTIVE].Value = value;
      }
    }

    public double Shape2 {
      get {
        if (!Parameters.ContainsKey(Constants.SHAPE2_DIRECTIVE)) {
          return 2;
        }

        return Parameters[Constants.SHAPE2_DIRECTIVE].Value;
      }
      set {
        Parameters[Constants.SHAPE2_DIRECTIVE].Value = value;
      }
    }

    /// <summary>
    /// Lower defaults to 0 and Upper to 1, which gives the standard beta on the unit interval.
    /// </summary>
    public double Lower {
      get {
        if (!Parameters.ContainsKey(Constants.LOWER_DIRECTIVE)) {
          return 0;
        }

        return Parameters[Constants.LOWER_DIRECTIVE].Value;
      }
      set {
        Parameters[Constants.LOWER_DIRECTIVE].Value = value;
      }
    }

    public double Upper {
      get {
        if (!Parameters.ContainsKey(Constants.UPPER_DIRECTIVE)) {
          return 1;
        }

        return Parameters[Constants.UPPER_DIRECTIVE].Value;
      }
      set {
        Parameters[Constants.UPPER_DIRECTIVE].Value = value;
      }
    }

    #endregion

    #region constructor

    public BetaDistribution() {
    }

    #endregion

    #region Methods

    public override double GetMinimumBound() {
      return Lower;
    }

    public override double GetMaximumBound() {
      return Upper;
    }

    /// <summary>
    /// Fit uses this to choose between the likelihood fit and the moment estimate.
    /// </summary>
    public bool HasLower() {
      return Parameters.ContainsKey(Constants.LOWER_DIRECTIVE);
    }

    public bool HasUpper() {
      return Parameters.ContainsKey(Constants.UPPER_DIRECTIVE);
    }

    public override double GetMode() {

      double alpha = Shape1;
      double beta = Shape2;
      double lower = Lower;
      double upper = Upper;

      if (alpha <= 1 || beta <= 1) {
        return 0;
      }

      // Standard beta mode scaled onto the range, e.g. α = 2, β = 3 on [0, 10] gives (1 / 3) · 10
      // ≈ 3.33.
      return (alpha - 1) / (alpha + beta - 2) * (upper - lower) + lower;
    }

    public override double GetMean() {
      double a = Shape1;
      double b = Shape2;
      double lower = Lower;
      double upper = Upper;

      return (a / (a + b)) * (upper - lower) + lower;
    }

    /// <summary>
    /// Exact medians for equal shapes and for a shape of 1, an approximation when both shapes
    /// exceed 1, and NaN for the remaining cases (one shape below 1 with the shapes unequal).
    /// </summary>
    public override double GetMedian() {
      double alpha = Shape1;
      double beta = Shape2;
      double lower = Lower;
      double upper = Upper;

      if (alpha == beta) {
        return 0.5 * (upper - lower) + lower;
      } else if (alpha == 1) {
        return (1 - Math.Pow(2, -1 / beta)) * (upper - lower) + lower;
      } else if (beta == 1) {
        return Math.Pow(2, -1 / alpha) * (upper - lower) + lower;
      } else if (alpha > 1 && beta > 1) {
        // Approximation (α − 1/3) / (α + β − 2/3); e.g. α = 3, β = 2 gives (8/3) / (13/3) ≈ 0.615
        // of the range.
        return ((alpha - 1d / 3) / (alpha + beta - 2d / 3)) * (upper - lower) + lower;
      } else {
        return double.NaN;
      }
    }

    public override double GetVariance() {
      double a = Shape1;
      double b = Shape2;
      double min = Lower;
      // The standard beta variance multiplied by the squared range width, because the range acts
      // as a linear scale.
      return (Math.Pow(Upper - min, 2) * (a * b)) / (Math.Pow((a + b), 2) * (a + b + 1));
    }

    /// <summary>
    /// Skewness and the excess kurtosis below use only the shapes, because shifting and scaling
    /// leave them unchanged.
    /// </summary>
    public override double GetSkewness() {
      double a = Shape1;
      double b = Shape2;
      return 2 * (b - a) * Math.Sqrt(a + b + 1) / ((a + b + 2) * Math.Sqrt(a * b));
    }

    public override double GetKurtosis() {
      double a = Shape1;
      double b = Shape2;
      double k = 6 * (Math.Pow((a - b), 2) * (a + b + 1) - a * b * (a + b + 2));

      double kDiv = (a * b * (a + b + 2) * (a + b + 3));

      return (k / kDiv);
    }

    public override double CDF(double x) {
      if (x < GetMinimumBound()) {
        return 0;
      } else if (x > GetMaximumBound()) {
        return 1;
      }

      double alpha = Shape1;
      double beta = Shape2;

      // Maps x onto [0, 1] for the regularized incomplete beta; e.g. Lower 0, Upper 10, x = 5 and
      // α = β = 2 gives 0.5.
      double transformedX = (x - Lower) / (Upper - Lower);
      return SpecialFunctions.BetaRegularized(alpha, beta, transformedX);
    }

    /// <summary>
    /// The method argument is not read. With a registered lower bound, the base class's likelihood
    /// fit runs rather than this class's override.
    /// </summary>
    public override FitResult Fit(double[] data, string method) {
      if (HasLower()) {
        return base.FitByMaxLikelihood(data);
      } else {
        // Fitting by maximum likelihood is costly and
        // fitting by moment estimator does not work when
        // the lower(shift) parameter is fitted

        // Lets move to fast but not so accurate method

        DescriptiveStatistics ds = new DescriptiveStatistics(data);
        double mean = ds.Mean;
        double variance = ds.Variance;

        // Moment estimates that treat the raw data as lying on [0, 1]. For mean 0.4 and variance
        // 0.02, 0.24 / 0.02 − 1 = 11, so Shape1 = 4.4 and Shape2 = 6.6.
        Shape1 = ((mean * (1 - mean)) / variance - 1) * mean;
        Shape2 = ((mean * (1 - mean)) / variance - 1) * (1 - mean);

        return new FitResult(true, Constants.I18N_CALCULATION_CONVERGED_MSG);
      }
    }

    /// <summary>
    /// Fixes the range from the data, then optimises only the two shapes.
    /// </summary>
    public override FitResult FitByMaxLikelihood(double[] data) {
      // For positive data, 0.8 · min sits below the smallest value (min 10 gives Lower 8). Upper
      // equals the maximum.
      Lower = data.Min() * 0.8;
      Upper = data.Max();
      double sum1 = 0.0;
      double sum2 = 0.0;

      int cntx = data.Count();

      double eps = 1e-12;

      double oldDist = (Upper - Lower);
      double oldLower = Lower;

      foreach (double x in data) {
        double y = (x - oldLower) / oldDist;

        // Clamping keeps the maximum point (y = 1) and any boundary point away from log(0).
        y = Math.Min(1.0 - eps, Math.Max(eps, y));

        sum1 += Math.Log(y);
        sum2 += Math.Log(1 - y);
      }

      // Each evaluation writes the trial shapes into the properties so that the inherited
      // SumLogLikelihood sees them. It returns the negative log-likelihood with gradient n·ψ(α) −
      // n·ψ(α+β) − Σ log y, and likewise for β with Σ log(1 − y).
      Func<Vector<double>, Tuple<double, Vector<double>>> objFunc = (parameters) => {
        double newAlpha = parameters[0];
        double newBeta = parameters[1];
        
        Shape1 = newAlpha;
        Shape2 = newBeta;

        double llh = -SumLogLikelihood(data);

        double di1 = SpecialFunctions.DiGamma(newAlpha);
        double di2 = SpecialFunctions.DiGamma(newBeta);
        double di3 = SpecialFunctions.DiGamma(newAlpha + newBeta);

        double grad1 = cntx * di1 - cntx * di3 - sum1;
        double grad2 = cntx * di2 - cntx * di3 - sum2;

        return new Tuple<double, Vector<double>>(llh, DenseVector.OfArray(new double[] { grad1, grad2 }));
      };
            
      GradientDescent optimizer = new GradientDescent(0.001, MaximumIteration);
      // The lower bound keeps both shapes positive so the digamma calls stay defined. The search
      // starts from (2, 3).
      optimizer.LowerBound = DenseVector.OfArray(new double[] { 1e-6, 1e-6 });

      FitResult fitRes = optimizer.Minimize(objFunc, DenseVector.OfArray(new double[] { 2, 3}));

      // The shapes are copied back from the solution because the objective leaves the properties
      // at whatever point was evaluated last.
      Vector<Double> newParams = optimizer.Solution;
      Shape1 = newParams[0];
      Shape2 = newParams[1];

      return fitRes;
    }

    /// <summary>
    /// Parameter order is {lower, shape1, shape2, upper}. Only upper is tightened, to just above
    /// the data maximum. With min 2 and max 12, the half-range is 5, 5 / 1000 = 0.005, so epsilon =
    /// 1e-4.
    /// </summary>
    protected override double[] GetFitParametersLowerBound(double[] data) {
      double[] defaultBounds = GetParametersLowerBound();

      DescriptiveStatistics stats = new DescriptiveStatistics(data);
      double dataRange = (stats.Maximum - stats.Minimum) / 2;
      double epsilon = Math.Min(1e-4, dataRange / 1000);

      // {this._lower, shape1, shape2, this._upper}
      return new double[] {
        defaultBounds[0], 
        defaultBounds[1], 
        defaultBounds[2], 
        stats.Maximum + epsilon,
      };
    }

    /// <summary>
    /// Caps lower just below the data minimum so the support covers every point. Upper may reach
    /// max plus the half-range, e.g. 12 + 5 = 17.
    /// </summary>
    protected override double[] GetFitParametersUpperBound(double[] data) {
      double[] defaultBounds = GetParametersUpperBound();

      DescriptiveStatistics stats = new DescriptiveStatistics(data);
      double dataRange = (stats.Maximum - stats.Minimum) / 2;
      double epsilon = Math.Min(1e-4, dataRange / 1000);

      // {this._lower, shape1, shape2, this._upper}
      return new double[] {
        stats.Minimum - epsilon,
        defaultBounds[1], 
        defaultBounds[2], 
        stats.Maximum + dataRange
      };
    }

    /// <summary>
    /// For min 2 and max 12 this starts at {0, 4, 5, 14}, and 14 lies within the upper bounds
    /// [12.0001, 17].
    /// </summary>
    protected override double[] GetInitialParameters(double[] data) {
      DescriptiveStatistics stats = new DescriptiveStatistics(data);


      // {this._lower, shape1, shape2, this._upper}; the upper start stays inside its fit bounds
      return new double[] { stats.Minimum - 2,  4,  5, stats.Maximum + Math.Min(2, (stats.Maximum - stats.Minimum) / 2) };
    }

    /// <summary>
    /// When all the data has the same value, then most of the distribution might result in an error when computing the CDF for example. Cause there the lower and upper bound
    /// will be the same.
    /// </summary>
    protected override void CorrectFitParameters(DescriptiveStatistics stat) {
      // Pushes each bound at least epsilon outside the data, so no point falls on a bound.
      double epsilon = 1e-5;

      if ((stat.Minimum - Lower) <= epsilon) {
        Lower = (stat.Minimum - epsilon);
      }

      if ((Upper - stat.Maximum) <= epsilon) {
        Upper = (stat.Maximum + epsilon);
      }

    }

    /// <summary>
    /// Gradient of the negative log-likelihood of the shifted and scaled density. It is returned in
    /// the {lower, shape1, shape2, upper} order used by the bound arrays.
    /// </summary>
    public override double[] GradientNegativeLogLikelihood(double[] data) {
      DescriptiveStatistics stat = new DescriptiveStatistics(data);
      double sum1 = 0.0;
      double sum2 = 0.0;
      double sumL = 0.0;
      double sumU = 0.0;

      int cntx = data.Count();

      double epsilon = 0.00001;
  
      // Widening the bounds past the data keeps every log and reciprocal below finite.
      double lower = Math.Min(Lower, stat.Minimum - epsilon);
      double upper = Math.Max(Upper, stat.Maximum + epsilon);
      double dist = upper - lower;

      foreach (double x in data) {
        sum1 += Math.Log(x - lower);
        sum2 += Math.Log(upper - x);

        sumL += 1.0 / (x - lower);
        sumU += 1.0 / (upper - x);
      }

      double logShift = Math.Log(dist);
      double a = Shape1;
      double b = Shape2;
      double dig1 = SpecialFunctions.DiGamma(a);
      double dig2 = SpecialFunctions.DiGamma(b);
      double dig3 = SpecialFunctions.DiGamma(a + b);

      // The n·log(dist) terms come from the density's division by dist^(α+β−1).
      double d1 = cntx * dig1 - cntx * dig3 - sum1 + cntx * logShift;
      double d2 = cntx * dig2 - cntx * dig3 - sum2 + cntx * logShift;
      // Derivatives with respect to lower and upper: (α−1)·Σ 1/(x−l) − n(α+β−1)/d and −(β−1)·Σ
      // 1/(u−x) + n(α+β−1)/d.
      double d3 = (a - 1) * sumL - cntx * (a + b - 1) / dist;
      double d4 = -(b - 1) * sumU + cntx * (a + b - 1) / dist;

      return new double[] { d3, d1, d2, d4 };
    }

    public override double InverseCDF(double p) {
      double alpha = Shape1;
      double beta = Shape2;

      // Inverts on the unit interval, then maps the quantile back onto the range.
      return Beta.InvCDF(alpha, beta, p) * (Upper - Lower) + Lower;
    }

    public override double PDF(double x) {
      // Zero outside [Lower, Upper); Upper itself is treated as outside.
      if (x < GetMinimumBound() || x >= GetMaximumBound()) {
        return 0;
      }

      double alpha = Shape1;
      double beta = Shape2;
      double lower = Lower;
      double upper = Upper;

      // log form is faster
      double logBeta = -SpecialFunctions.BetaLn(alpha, beta);

      double logX1 = Math.Log(x - lower) * (alpha - 1);
      double logX2 = Math.Log(upper - x) * (beta - 1);

      double logUpperLower = Math.Log(upper - lower) * (alpha + beta - 1);

      // log density = −ln B(α,β) + (α−1)ln(x−l) + (β−1)ln(u−x) − (α+β−1)ln(u−l). For α = β = 2 on
      // [0, 1] at x = 0.5 this gives 6 · 0.25 = 1.5.
      double res = logBeta + logX1 + logX2 - logUpperLower;

      return Math.Exp(res);
    }

    public override bool AreParametersValid() {
      // Also requires a positive range width, which every rescaling divides by.
      return base.AreParametersValid() && Lower < Upper;
    }

    #endregion
  }
}
