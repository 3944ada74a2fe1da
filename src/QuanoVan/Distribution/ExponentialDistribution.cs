/*
 * Exponential distribution with a rate and an optional shift, stored in the inherited Parameters
 * collection. Moments, CDF, PDF and inverse CDF add or subtract Location around the MathNet
 * exponential calls. Fit estimates the rate from the sample variance and, when a location is
 * registered, the shift from the mean.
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

  public class ExponentialDistribution : ContinuousDistributionBase {

    #region property

    public double Rate {
      get {
        if (!Parameters.ContainsKey(Constants.RATE_DIRECTIVE)) {
          // The default is NaN, not a number, so an unfitted instance yields NaN moments and
          // probabilities.
          return double.NaN;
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

    public ExponentialDistribution() {
    }

    #endregion

    #region method

    public override double GetMinimumBound() {
      return Location;
    }

    public override double GetMode() {
      return Location;
    }

    public override double GetMean() {
      return 1 / Rate + Location;
    }

    public override double GetMedian() {
      // Median ln 2 / rate; rate 0.5 gives about 1.386 above the shift.
      return Math.Log(2) / Rate + Location;
    }

    public override double GetVariance() {
      double a = Rate;

      return 1 / Math.Pow(a, 2);
    }

    public override double GetSkewness() {
      return 2.0;
    }

    public override double GetKurtosis() {
      // Excess kurtosis, constant for every rate, as is the skewness of 2.
      return 6.0;
    }

    public override double CDF(double x) {
      double a = Rate;
      if (x < GetMinimumBound()) {
        return 0;
      }

      return Exponential.CDF(a, x - Location);
    }

    public override FitResult Fit(double[] data, string method) {
      DescriptiveStatistics stats = new DescriptiveStatistics(data);

      // Variance is 1/rate², so rate = 1 / standard deviation. Mean 5 and variance 4 give rate
      // 0.5.
      double rate = Math.Sqrt(1 / stats.Variance);
      Rate = rate;

      if (HasLocationParameter()) {
        // The mean is 1/rate above the shift, so the example gives location 5 − 2 = 3.
        Location = stats.Mean - (1 / rate);
      }

      return new FitResult(true, Constants.I18N_CALCULATION_CONVERGED_MSG);
    }

    public override double InverseCDF(double p) {
      return Exponential.InvCDF(Rate, p) + Location;
    }

    public override double PDF(double x) {
      double a = Rate;
      if (x < GetMinimumBound()) {
        return 0;
      }

      return Exponential.PDF(a, x - Location);
    }

    #endregion
  }
}
