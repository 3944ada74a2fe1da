/*
 * Fills a table column with values drawn from a catalog distribution in two dialog steps.
 * ShowSampleDialog asks for a distribution, a sample size and a target column in the active table,
 * then hands them to ShowSampleDialogFor. ShowSampleDialogFor checks authorization, asks for
 * parameter values, and writes them into the catalog's distribution. It then replaces the column's
 * values with sampleCount draws stored as strings and rebuilds the data sheet panel.
 */
using Support;
using NiceViews;
using QuanoVan;
using QuanoVan.Distribution;
using System;
using App.Panels;
using System.Collections.Generic;
using System.Windows.Forms;

namespace App.Backup
{
    internal class SampleDialogs
    {
        public static void ShowSampleDialog()
        {
            List<string> availableDistributions = DistributionCatalog.GetInstance().GetNames();
            List<string> availableSamples = Workspace.GetInstance().ActiveTable().ColumnNames();
            // A table without columns has nowhere to put the sample, so a message is shown instead.
            if (availableSamples.Count == 0)
            {
                ControlFactory.ShowMessage(UiStrings.NoColumnsMessage, Strings.dgh(), Strings.crv(), null, null);
                return;
            }
            ModalDialog m_Form = ControlFactory.CreateModal(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.MEDIUM);
            // The first catalog name and the first column are preselected.
            ComboBoxField distributionAdapter = m_Form.AddComboField(Strings.dgc(), availableDistributions, 1f, availableDistributions[0]);
            // After ValidateFields passes, the size is an integer from 1 to 1,000,000, which
            // bounds the loop in ShowSampleDialogFor.
            TextBoxEditor sizeAdapter = m_Form.AddTextField(Strings.dgd(), 1f, Strings.dge(), false, Strings.crv(), FormFieldFactory.CreateIntegerField(Strings.dgf(), 1, 1000000));
            ComboBoxField sampleAdapter = m_Form.AddComboField(Strings.dgg(), availableSamples, 1f, availableSamples[0]);
            m_Form.SetShowCloseButton(false);
            m_Form.SetTitle(Strings.dgh());
            m_Form.SetCloseText(Strings.dec());
            m_Form.AddButton(Strings.dde(), null, (sender, e) =>
            {
                if (m_Form.ValidateFields())
                {
                    string distributionName = distributionAdapter.GetFormattedValue();
                    string columnName = sampleAdapter.GetFormattedValue();
                    int sampleCount = Convert.ToInt32(sizeAdapter.GetFormattedValue());
                    // The first dialog closes before the parameter dialog opens.
                    m_Form.CloseDialog();
                    ShowSampleDialogFor(distributionName, columnName, sampleCount);
                }
            }, Strings.crv(), Strings.crv());
            m_Form.ShowDialog();
        }

        /// <summary>
        /// Authorization is checked here rather than in ShowSampleDialog, so a direct call with a
        /// name also goes through it.
        /// </summary>
        public static void ShowSampleDialogFor(string distributionName, string columnName, int sampleCount)
        {
            bool flag = !AppConstants.IsAuthorized(distributionName);
            if (flag)
            {
                ControlFactory.ShowMessage(Strings.dgi(), Strings.dgh(), Strings.crv(), null, null);
            }
            else
            {
                BaseDistribution distribution = DistributionCatalog.GetInstance().GetDistribution(distributionName);
                ModalDialog m_Form = ControlFactory.CreateModal(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.MEDIUM);
                foreach (DistParameter current in distribution.Parameters.Values)
                {
                    // Each field is keyed by the parameter key, so GetValues returns a dictionary
                    // whose keys index Parameters directly.
                    m_Form.AddTextField(current.Name + Strings.dfz() + current.Symbol + Strings.dga(), 1f, current.Value.ToString() ?? Strings.crv(), false, current.Key, current.GetInputValidation());
                }

                m_Form.SetTitle(Strings.dgj() + distributionName);
                m_Form.SetCloseText(Strings.dec());
                m_Form.SetShowCloseButton(false);
                m_Form.AddButton(Strings.dgk(), null, (sender, e) =>
                {
                    if (m_Form.ValidateFields())
                    {
                        Dictionary<string, string> dictionary = m_Form.GetValues();
                        foreach (string key in dictionary.Keys)
                        {
                            // Fields have already passed ValidateFields, so each value is expected
                            // to convert to double.
                            double value = Convert.ToDouble(dictionary[key]);
                            // Parameters are updated before any sampling, so every draw below uses
                            // the values just entered.
                            distribution.Parameters[key].Value = value;
                        }

                        m_Form.CloseDialog();
                        Column column = Workspace.GetInstance().ActiveTable().FindColumn(columnName);
                        // Old values are removed first, so the column ends with exactly
                        // sampleCount entries, for example 500 for a size of 500.
                        column.Values().Clear();
                        for (int i = 0; i < sampleCount; i++)
                        {
                            column.Values().Add(distribution.Sample().ToString());
                        }

                        // The panel rebuilds its columns so the grid shows the new values.
                        DataSheetPanel.GetInstance().RebuildColumns();
                    }
                }, Strings.crv(), Strings.crv());
                m_Form.ShowDialog();
            }
        }
    }
}
