/*
 * Provides two modal dialogs that apply a chosen transformation to a table column under a new
 * label. ShowMappingDialog lets the user pick the column from a table, while ShowFieldDialog works
 * on a column it is given. Both build a label field whose validator receives the table's column
 * names and a combo box filled from GetColumnChoices with the first entry preselected. The confirm
 * button acts only when ValidateFields passes: it closes the dialog, calls Transform on the column
 * with the chosen option and label, then runs the callback.
 */
using Support;
using App.Panels;
using NiceViews;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace App.Backup
{
    internal class ImportDialogs
    {
        /// <summary>
        /// A new 21-entry list is built on each call, and its first entry is the default in both
        /// dialogs.
        /// </summary>
        public static List<string> GetColumnChoices()
        {
            return new List<string>
            {
                Strings.dex(),
                Strings.dey(),
                Strings.dez(),
                Strings.dfa(),
                Strings.dfb(),
                Strings.dfc(),
                Strings.dfd(),
                Strings.dfe(),
                Strings.dff(),
                Strings.dfg(),
                Strings.dfh(),
                Strings.dfi(),
                Strings.dfj(),
                Strings.dfk(),
                Strings.dfl(),
                Strings.dfm(),
                Strings.dfn(),
                Strings.dfo(),
                Strings.dfp(),
                Strings.dfq(),
                Strings.dfr()
            };
        }

        public static void ShowMappingDialog(Table _dataFile, Action _loadedCb)
        {
            // ColumnNames[0] preselects the first column, so a table without columns gets a
            // message instead of the dialog.
            List<string> availableSamples = _dataFile.ColumnNames();
            if (availableSamples.Count == 0)
            {
                ControlFactory.ShowMessage(UiStrings.NoColumnsMessage, Strings.dfv(), Strings.crv(), null, null);
                return;
            }
            ModalDialog m_Form = ControlFactory.CreateModal(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.MEDIUM);
            ComboBoxField fileSampleAdapter = m_Form.AddComboField(Strings.dfs(), availableSamples, 1f, availableSamples[0]);
            // The label's validator is given every current column name of the table.
            TextBoxEditor labelAdapter = m_Form.AddTextField(Strings.dft(), 1f, Strings.crv(), false, Strings.crv(), FormFieldFactory.CreateVariableField(Strings.ded(), availableSamples.ToArray(), 0));
            List<string> enTransfor = GetColumnChoices();
            ComboBoxField transformationAdapter = m_Form.AddComboField(Strings.dfu(), enTransfor, 1f, enTransfor[0]);
            m_Form.SetTitle(Strings.dfv());
            m_Form.SetShowCloseButton(false);
            m_Form.SetCloseText(Strings.dec());
            m_Form.AddButton(Strings.ddn(), null, (sender, e) =>
            {
                // ValidateFields reports whether every field passed validation. When it fails, the
                // dialog stays open and nothing is changed.
                if (m_Form.ValidateFields())
                {
                    string columnName = fileSampleAdapter.GetFormattedValue();
                    string label = labelAdapter.GetFormattedValue();
                    string transformation = transformationAdapter.GetFormattedValue();
                    // The dialog closes before Transform runs, and the callback runs only after
                    // Transform returns.
                    m_Form.CloseDialog();
                    // The name comes from the table's own ColumnNames list, so FindColumn looks up
                    // a column that was present when the dialog opened.
                    _dataFile.FindColumn(columnName).Transform(transformation, label);
                    _loadedCb?.Invoke();
                }
            }, Strings.crv(), Strings.crv());
            m_Form.ShowDialog();
        }

        public static void ShowFieldDialog(Column _sample, Action _loadedCb)
        {
            ModalDialog m_Form = ControlFactory.CreateModal(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.MEDIUM);
            // The names come from the column's owner table, so they include this column's own
            // name.
            TextBoxEditor labelAdapter = m_Form.AddTextField(Strings.dft(), 1f, Strings.crv(), false, Strings.crv(), FormFieldFactory.CreateVariableField(Strings.ded(), _sample.GetOwner().ColumnNames().ToArray(), 0));
            List<string> enTransfor = GetColumnChoices();
            ComboBoxField transformationAdapter = m_Form.AddComboField(Strings.dfu(), enTransfor, 1f, enTransfor[0]);
            m_Form.SetTitle(Strings.dfv());
            m_Form.SetShowCloseButton(false);
            m_Form.SetCloseText(Strings.dec());
            m_Form.AddButton(Strings.ddn(), null, (sender, e) =>
            {
                if (m_Form.ValidateFields())
                {
                    string label = labelAdapter.GetFormattedValue();
                    string transformation = transformationAdapter.GetFormattedValue();
                    m_Form.CloseDialog();
                    // The transformation is applied to the column object passed in, not looked up
                    // by name.
                    _sample.Transform(transformation, label);
                    _loadedCb?.Invoke();
                }
            }, Strings.crv(), Strings.crv());
            m_Form.ShowDialog();
        }
    }
}
