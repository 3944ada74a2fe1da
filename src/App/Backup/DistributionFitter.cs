/*
 * Fits probability distributions to a column's numbers and opens a results form. ShowFitDialog
 * checks the sample and sorts it. It then either fits one fixed name after a message dialog or
 * lets the user pick names from a catalog grouped by category. FitAllAsync fits each name in turn
 * through FitOneAsync, which runs on a background task, and keeps the successes with their fit
 * statistics.
 */
using App.Panels;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading.Tasks;

namespace App.Backup
{
    internal class DistributionFitter
    {
        public const int MinSampleCount = 5;

        public static void ShowFitDialog(Column column)
        {
            List<double> values = column.ParseNumbers();
            // An empty parse gets its own message, so the size check below only sees one to four
            // values.
            if (values.Count == 0)
            {
                ControlFactory.ShowMessage(Support.Strings.dgl(), Support.Strings.ddr(), Support.Strings.crv());
                return;
            }
            if (values.Count < MinSampleCount)
            {
                ControlFactory.ShowMessage(string.Format(Support.Strings.dgm(), MinSampleCount), Support.Strings.ddr(), Support.Strings.crv());
                return;
            }
            // Sorting comes before both arrays are taken, so the fitting data and the summary's
            // copy are both ascending and separate from each other.
            values.Sort();
            double[] sortedData = values.ToArray();
            DescriptiveSummary summary = new DescriptiveSummary(values.ToArray(), 3);
            DistributionCatalog catalog = DistributionCatalog.GetInstance();
            // The summary decides which catalog names apply; if none match there is nothing to
            // offer and the method stops.
            if (catalog.GetNamesMatching(summary).Count == 0)
            {
                ControlFactory.ShowMessage(Support.Strings.dgn(), Support.Strings.ddr(), Support.Strings.crv());
                return;
            }
            if (!LicenseManager.HasValidLicense())
            {
                // The fit starts from the dialog's callback after a 500 ms delay and uses a single
                // fixed name instead of the picker.
                ControlFactory.ShowMessage(Support.Strings.dgo(), Support.Strings.ddr(), Support.Strings.dgp(), delegate (ModalDialog args)
                {
                    AsyncRunner.RunAfterDelay(delegate
                    {
                        FitAllAsync(column.Name(), sortedData, new List<string> { Support.Strings.dca() });
                    }, 500);
                });
                return;
            }
            // Names that the summary rules out are hidden in the picker, not removed from the
            // category map.
            List<string> list = catalog.GetNamesExcluded(summary);
            catalog.GetNames();
            Dictionary<string, List<string>> dictionary = catalog.GetNamesByCategory();
            ListPicker picker = new ListPicker(Support.Strings.dgq(), dictionary, delegate (List<string> selected)
            {
                FitAllAsync(column.Name(), sortedData, selected);
            });
            picker.ExcludeItems(list);
            picker.SetMultiSelect(multiSelect: true);
            picker.SetMinimumCount(1);
            picker.SetSplitRatio(0.333f);
            picker.ShowPicker(NiceViews.ModalSize.MEDIUM, NiceViews.ModalSize.LARGE);
        }

        public static async Task FitAllAsync(string title, double[] values, List<string> names)
        {
            Dictionary<string, QuanoVan.Distribution.BaseDistribution> fitted = new Dictionary<string, QuanoVan.Distribution.BaseDistribution>();
            Dictionary<string, FitStatistics> statistics = new Dictionary<string, FitStatistics>();
            DistributionCatalog.GetInstance();
            List<string> failed = new List<string>();
            int total = names.Count;
            int current = 0;
            // Names are fitted one at a time, each awaited before the next, with a status entry
            // showing progress such as 2 of 3.
            foreach (string name in names)
            {
                current++;
                string entry = StatusIndicator.Instance().AddEntry(string.Format(Support.Strings.dpy(), name, current, total), QuanoVan.Properties.Resources.distribution, Lib.ItemAlignment.Center, null);
                QuanoVan.Distribution.BaseDistribution distribution = await FitOneAsync(values, name);
                StatusIndicator.Instance().RemoveEntry(entry);
                if (distribution == null)
                {
                    failed.Add(name);
                }
                else
                {
                    // Results are keyed by name, so a repeated name keeps only its last successful
                    // fit.
                    fitted[name] = distribution;
                    statistics[name] = new FitStatistics(values, distribution, false);
                }
            }
            // An empty name list also ends here, because zero failures equals a total of zero, and
            // no form opens.
            if (failed.Count == total)
            {
                ControlFactory.ShowMessage(Support.Strings.dpz(), Support.Strings.ddr(), Support.Strings.crv());
                return;
            }
            // With 3 names and 1 failure, the message reports 2 of 3 and lists the failed name,
            // and the form still opens with the two fits.
            if (failed.Count > 0)
            {
                int succeeded = names.Count - failed.Count;
                ControlFactory.ShowMessage(string.Format(Support.Strings.dqa(), succeeded, names.Count) + string.Join(Support.Strings.dlo(), failed) + Support.Strings.dqb(), Support.Strings.ddr(), Support.Strings.dgp());
            }
            FitResultsForm form = new FitResultsForm();
            form.LoadResults(fitted, statistics, values, title);
            form.Show(MainForm.GetInstance());
        }

        private static Task<QuanoVan.Distribution.BaseDistribution> FitOneAsync(double[] values, string name)
        {
            DistributionCatalog catalog = DistributionCatalog.GetInstance();
            return Task.Run(() => {
                try
                {
                    QuanoVan.Distribution.BaseDistribution baseDistribution = catalog.GetDistribution(name);
                    // A fit fails when its result reports no success or the fitted parameters are
                    // invalid, and null is then returned.
                    if (!baseDistribution.Fit(values, Support.Strings.crv()).IsSuccess() || !baseDistribution.AreParametersValid())
                    {
                        return null;
                    }
                    return baseDistribution;
                }
                catch
                {
                }
                // Any exception from the lookup or the fit is swallowed and also yields null,
                // which FitAllAsync counts as a failure.
                return null;
            });
        }
    }
}
