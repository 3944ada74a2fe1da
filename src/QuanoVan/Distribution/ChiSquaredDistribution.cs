/*
 * Chi-squared distribution with an integer degree of freedom and a shift, both kept in the
 * inherited Parameters collection. The moment formulas add Location to mean, mode and median,
 * while spread and shape measures ignore it. CDF, PDF and inverse CDF shift x by Location around
 * the MathNet chi-squared calls. Fit uses moment estimates only.
 */
namespace QuanoVan.Distribution {
  using App.Backup;
  using ChartData;
  using MathNet.Numerics.Distributions;
  using MathNet.Numerics.Statistics;
  using QuanoVan.UI;
  using System;
  using System.Linq;

  public class ChiSquaredDistribution : ContinuousDistributionBase {

    #region property

    public int DegreeOfFreedom {
      get {
        if (!Parameters.ContainsKey(Constants.DEGREE_FREEDOM_DIRECTIVE)) {
          return 2;
        }

        // The stored value is cast to int, which truncates any fractional degree of freedom.
        return (int)Parameters[Constants.DEGREE_FREEDOM_DIRECTIVE].Value;
      }
      set {
        Parameters[Constants.DEGREE_FREEDOM_DIRECTIVE].Value = value;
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

    public ChiSquaredDistribution() {
    }

    #endregion

    #region method

    public override double GetMinimumBound() {
      return Location;
    }

    public override double GetMode() {
      // The mode is 0 for one or two degrees of freedom.
      return Math.Max(DegreeOfFreedom - 2, 0) + Location;
    }

    public override double GetMean() {
      return DegreeOfFreedom + Location;
    }

    public override double GetMedian() {

      double v = DegreeOfFreedom;

      // Cube-shaped median approximation; v = 2 gives 2 · (8/9)^3 ≈ 1.405.
      return v * Math.Pow(1 - 2 / (9 * v), 3) + Location;
    }

    public override double GetVariance() {
      return 2 * DegreeOfFreedom;
    }

    public override double GetSkewness() {
      return Math.Sqrt(8d / DegreeOfFreedom);
    }

    public override double GetKurtosis() {
      return 12d / DegreeOfFreedom;
    }

    public override double CDF(double x) {
      if (x < GetMinimumBound()) {
        return 0;
      }

      return ChiSquared.CDF(DegreeOfFreedom, x - Location);
    }

    public override FitResult Fit(double[] data, string method) {
      DescriptiveStatistics ds = new DescriptiveStatistics(data);

      if (!HasLocationParameter()) {
        // Without a shift, the mean of a chi-squared equals its degrees of freedom.
        DegreeOfFreedom = (int)Math.Round(ds.Mean);
      } else {
        // Variance is 2k, so k ≈ variance / 2, and the unrounded k sets the shift. Mean 10 and
        // variance 8 give 4 degrees of freedom and location 6.
        double dofApprox = ds.Variance / 2.0;
        DegreeOfFreedom = (int)Math.Round(dofApprox);
        Location = ds.Mean - dofApprox;
      }

      return new FitResult(true, Constants.I18N_CALCULATION_CONVERGED_MSG);
    }

    public override double InverseCDF(double p) {
      return ChiSquared.InvCDF(DegreeOfFreedom, p) + Location;
    }

    public override double PDF(double x) {
      if (x < GetMinimumBound()) {
        return 0;
      }

      return ChiSquared.PDF(DegreeOfFreedom, x - Location);
    }

    #endregion
  }
}
