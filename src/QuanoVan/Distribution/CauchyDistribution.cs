/*
 * Wraps the MathNet Cauchy distribution, with location and scale held in the inherited Parameters
 * collection (defaults 0 and 2). CDF and PDF return 0 at or below the inherited minimum bound; the
 * inverse CDF and sampling apply no bound. Fitting uses the inherited maximum-likelihood routine.
 */
namespace QuanoVan.Distribution {
  using System;
  using App.Backup;
  using ChartData;
  using MathNet.Numerics.Distributions;
  using QuanoVan.UI;

  public class CauchyDistribution : ContinuousDistributionBase {

    #region property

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
    #endregion

    #region method

    /// <summary>
    /// The distribution is symmetric about its location, so mode and median both equal it.
    /// </summary>
    public override double GetMode() {
      return Location;
    }

    public override double GetMedian() {
      return Location;
    }

    public override double CDF(double x) {
      // Uses <=, so the minimum bound itself also gets 0.
      if (x <= GetMinimumBound()) {
        return 0;
      }
      var loc = Location;
      var scale = Scale;

      return Cauchy.CDF(loc, scale, x);
    }

    public override FitResult Fit(double[] data, string method) {
      return FitByMaxLikelihood(data);
    }

    public override double InverseCDF(double p) {
      var loc = Location;
      var scale = Scale;

      // Not clipped to the minimum bound, so it can return quantiles that CDF treats as 0.
      return Cauchy.InvCDF(loc, scale, p);
    }

    public override double PDF(double x) {
      if (x <= GetMinimumBound()) {
        return 0;
      }
      var loc = Location;
      var scale = Scale;
      return Cauchy.PDF(loc, scale, x);
    }

    public override double Sample() {
      var loc = Location;
      var scale = Scale;

      return Cauchy.Sample(Random, loc, scale);
    }
    #endregion
  }
}
