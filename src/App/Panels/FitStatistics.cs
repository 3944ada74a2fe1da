/*
 * Computes six goodness-of-fit figures for one fitted distribution against a sample and exposes
 * them both as properties and as a label-to-value dictionary. The label constants are the keys
 * ToDictionary uses, so code that looks up a statistic by name should use them rather than literal
 * strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Backup;
using QuanoVan.Distribution;

namespace App.Panels
{
    /// <summary>
    /// Container for observed Distributions Statistics and 
    /// Static to identify the names of the statistics and the order how they are displayed
    /// </summary>
    public class FitStatistics
    {
        public const string KolmogorovSmirnovLabel = "Kolmogorov-Smirnov";
        public const string AndersonDarlingLabel = "Anderson-Darling";
        public const string ChiSquareLabel = "Chi-Square";
        public const string AicLabel = "AIC";
        public const string BicLabel = "BIC";
        public const string NegLogLikelihoodLabel = "Neg. Loglikelihood";
        public double KolmogorovSmirnov { get; set; }
        public double AndersonDarling { get; set; }
        public double ChiSquare { get; set; }
        public double Aic { get; set; }
        public double Bic { get; set; }
        public double NegLogLikelihood { get; set; }

        public FitStatistics() { }

        public FitStatistics(double[] data, BaseDistribution distribution, bool isOrdered=false)
        {
            // When isOrdered is true, the data is sorted into a new array before any statistic is
            // computed, and the caller's array keeps its order.
            if (isOrdered) {
            var ordered = data.ToList();
                ordered.Sort();
                data = ordered.ToArray();
            }

            double[] sample = data.ToArray();
            KolmogorovSmirnov = distribution.KolmogorovSmirnovStatistic(data);
            AndersonDarling = distribution.AndersonDarlingStatistic(data);
            // The chi-square binning comes from the application settings, not from the caller.
            ChiSquare = distribution.ChiSquareStatistic(data, AppSettings.BinSize, AppSettings.ParseBinningMethod());
            Aic = distribution.AIC(sample);
            Bic = distribution.BIC(sample);
            // Stored negated, so a better fit gives a smaller value, as with AIC and BIC.
            NegLogLikelihood = -distribution.SumLogLikelihood(sample);
        }

        /// <summary>
        /// Returns a Dictionary where the Key is the Name of the Statistic and the value the Statistic's value
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, double> ToDictionary()
        {
            return new Dictionary<string, double> { 
                [FitStatistics.KolmogorovSmirnovLabel] = KolmogorovSmirnov, 
                [FitStatistics.AndersonDarlingLabel] = AndersonDarling, [FitStatistics.ChiSquareLabel] = ChiSquare, 
                [FitStatistics.AicLabel] = Aic,
                [FitStatistics.BicLabel] = Bic, 
                [FitStatistics.NegLogLikelihoodLabel] = NegLogLikelihood };

        }
    }

}
