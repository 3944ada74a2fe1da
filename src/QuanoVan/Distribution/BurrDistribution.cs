/*
 * Wraps the MathNet Burr distribution with a scale and two shape parameters. The parameters live
 * in the inherited Parameters collection. The constructor sets the inherited minimum to 0, and CDF
 * and PDF clamp to the inherited bounds before delegating. Fitting is the inherited
 * maximum-likelihood routine.
 */
namespace QuanoVan.Distribution {
  using System;
  using App.Backup;
  using ChartData;
  using MathNet.Numerics.Distributions;
  using QuanoVan.UI;
  using MathNet.Numerics.LinearAlgebra;
  using MathNet.Numerics.LinearAlgebra.Double;
  using MathNet.Numerics.Optimization;
  using MathNet.Numerics.Statistics;

  public class BurrDistribution : ContinuousDistributionBase {

    #region property

    public double Scale {
      get {
        if (!Parameters.ContainsKey(Constants.SCALE_DIRECTIVE)) {
          return 1;
        }

        return Parameters[Constants.SCALE_DIRECTIVE].Value;
      }
      set {
        Parameters[Constants.SCALE_DIRECTIVE].Value = value;
      }
    }

    public double Shape1 {
      get {
        if (!Parameters.ContainsKey(Constants.SHAPE1_DIRECTIVE)) {
          return 3;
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

    #endregion

    #region constructor

    public BurrDistribution() {
      // Sets the inherited MinimumValue to 0.
      MinimumValue = 0;
    }

    #endregion

    #region method

    public override double GetMode() {
      double alpha = Shape1;
      double beta = Shape2;
      double scale = Scale;

      // Mode λ·((α−1)/(βα+1))^(1/α). For α = 3, β = 2 and scale 1 this is (2/7)^(1/3) ≈ 0.659. For
      // α < 1 the base is negative, so Math.Pow returns NaN.
      return Math.Pow(((alpha - 1) / (beta * alpha + 1)), 1 / alpha) * scale;
    }

    public override double CDF(double x) {
      double alpha, beta, scale;
      scale = Scale;
      alpha = Shape1;
      beta = Shape2;

      // Returns 1 above the maximum bound and 0 below the minimum, without calling MathNet.
      if (x < GetMinimumBound() || x > GetMaximumBound()) {
        // 0 below the minimum bound, 1 above the maximum.
        return x > GetMaximumBound() ? 1 : 0;
      }

      return MathNet.Numerics.Distributions.Burr.CDF(scale, alpha, beta, x);
    }

    public override FitResult Fit(double[] data, string method) {
      return FitByMaxLikelihood(data);
    }

    public override double PDF(double x) {
      if (x < this.GetMinimumBound() || x > this.GetMaximumBound()) {
        return 0;
      }

      // Unlike the properties, this reads the entries directly, so no defaults apply here or in
      // Sample.
      var c = Parameters[Constants.SCALE_DIRECTIVE].Value;
      var alpha = Parameters[Constants.SHAPE1_DIRECTIVE].Value;
      var beta = Parameters[Constants.SHAPE2_DIRECTIVE].Value;

      return Burr.PDF(c, alpha, beta, x);
    }

    public override double Sample() {
      var c = Parameters[Constants.SCALE_DIRECTIVE].Value;
      var k = Parameters[Constants.SHAPE1_DIRECTIVE].Value;
      var sigma = Parameters[Constants.SHAPE2_DIRECTIVE].Value;

      // Passes the same three values, in the same order, as PDF.
      return Burr.Sample(Random, c, k, sigma);
    }

    #endregion

    
  }
}
