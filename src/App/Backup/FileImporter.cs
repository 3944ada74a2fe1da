/*
 * Imports a CSV or workbook file into the Workspace's active table. A path from BrowseForFile or
 * ImportFile is routed by its suffix: one suffix gets a CSV options dialog, anything else has its
 * sheet names read on a worker task and gets a dialog with a header choice and, for several
 * sheets, a sheet choice. Confirming either dialog closes it and starts ImportAsync. ImportAsync
 * replaces the table's columns and fills its cells on a worker task, producing a FitResult. Back
 * on the calling context, a failure is shown as a message; success invokes the callback and then
 * an info message.
 */
using NiceViews;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using QuanoVan;
using App.Panels;
using Support;

namespace App.Backup
{
    internal class FileImporter
    {
        /// <summary>
        /// Invoked only after a successful import, before the info message is shown.
        /// </summary>
        private Action importedCallback;
        /// <summary>
        /// Index 1 of this list means the file has a header row; both dialogs preselect it, so a
        /// header is assumed unless the user changes it.
        /// </summary>
        private List<string> headerChoices = new List<string>() { Strings.der(), Strings.des() };
        private string dialogTitle = Strings.det();

        public FileImporter(Action onImported)
        {
            importedCallback = onImported;
        }

        /// <summary>
        /// A cancelled dialog imports nothing.
        /// </summary>
        public void BrowseForFile()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = Strings.deu();
            dialog.Title = Strings.dev();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string fileName = dialog.FileName;
                ImportFile(fileName);
            }
        }

        public void ImportFile(string path)
        {
            // Any path not ending with this suffix, whatever its real format, takes the workbook
            // route.
            if (path.EndsWith(Strings.cyl()))
            {
                ShowCsvOptions(path);
            }
            else
            {
                // ImportFile returns once the sheet-name read has started; the options dialog
                // appears later.
                ShowSheetOptionsAsync(path);
            }
        }

        private async Task ShowSheetOptionsAsync(string path)
        {
            List<string> sheetNames = null;
            // Reading sheet names opens the workbook, so it runs off the UI thread. The dialog
            // below is built only after this returns, back on the calling context. A file that
            // cannot be read as a workbook is reported as a failed import.
            try
            {
                await Task.Run(() => sheetNames = MiniExcelLibs.MiniExcel.GetSheetNames(path).ToList());
            }
            catch (Exception)
            {
                ControlFactory.ShowMessage(Strings.dpx(), dialogTitle, Strings.crv(), null, null);
                return;
            }

            // The taller dialog is used only when the sheet selector row is added.
            ModalDialog m_Form = ControlFactory.CreateModal(NiceViews.ModalSize.SMALL, sheetNames.Count > 1 ? NiceViews.ModalSize.MEDIUM : NiceViews.ModalSize.SMALL);
            ComboBoxField headerSelector = m_Form.AddComboField(Strings.dew(), headerChoices, 1f, headerChoices[1]);
            ComboBoxField sheetSelector = null;
            if (sheetNames.Count > 1)
            {
                sheetSelector = m_Form.AddComboField(Strings.dps(), sheetNames, 1f, sheetNames[0]);
            }
            m_Form.SetTitle(dialogTitle);
            m_Form.SetCloseText(Strings.dec());
            m_Form.SetShowCloseButton(false);
            m_Form.AddButton(Strings.dde(), null, (sender, e) =>
            {
                bool hasHeader = headerSelector.GetComboBox().SelectedIndex == 1;
                string sheetName = null;
                // With a single sheet, sheetName stays null and is passed to the import as is.
                if (sheetNames.Count > 1)
                {
                    sheetName = sheetSelector.GetFormattedValue();
                }
                // The dialog is closed before the import starts, so the import's messages do not
                // open over it.
                m_Form.CloseDialog();
                ImportAsync(path, hasHeader, sheetName);
            }, Strings.crv(), Strings.crv());
            m_Form.ShowDialog();
        }

        private void ShowCsvOptions(string path)
        {
            ModalDialog form = ControlFactory.CreateModal(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.SMALL);
            ComboBoxField headerSelector = form.AddComboField(Strings.dew(), headerChoices, 1f, headerChoices[1]);
            form.SetTitle(dialogTitle);
            form.SetCloseText(Strings.dec());
            form.SetShowCloseButton(false);
            form.AddButton(Strings.dde(), null, (sender, e) =>
            {
                bool hasHeader = headerSelector.GetComboBox().SelectedIndex == 1;
                form.CloseDialog();
                ImportAsync(path, hasHeader);
            }, Strings.crv(), Strings.crv());
            form.ShowDialog();
        }

        private async Task ImportAsync(
            string path,
            bool hasHeader,
            string sheetName = null)
        {
            // Every path through the task that finishes normally assigns loadResult, so it is set
            // by the check after the await.
            FitResult loadResult = null;
            Workspace dataModel = Workspace.GetInstance();
            Table table = dataModel.ActiveTable();
            await Task.Run(() =>
            {
                // Used only to check header names when the file has a header row.
                FormField validator = FormFieldFactory.CreateVariableField(Strings.ded(), null, 0);
                // The columns held before the import, given back to the table if it fails.
                List<Column> previous = new List<Column>(table.Columns());
                try
                {
                    // The same suffix test as ImportFile picks the reader type, so the routing and
                    // the reader type always match.
                    MiniExcelLibs.ExcelType excelType = path.EndsWith(Strings.cyl()) ? MiniExcelLibs.ExcelType.CSV : MiniExcelLibs.ExcelType.XLSX;

                    List<string> columns = MiniExcelLibs.MiniExcel.GetColumns(path, hasHeader, sheetName, excelType, Strings.dpt()).ToList();
                    // The names as read are also the keys of each row dictionary from Query below,
                    // so this copy keeps them for the cell lookups even after columns is cleared
                    // and renamed.
                    List<string> unvalidatedColumns = new List<string>(columns);
                    int count = columns.Count;
                    if (count == 0)
                    {
                        loadResult = new FitResult(false, Strings.dpu(), null);
                    }
                    else
                    {
                        // Without a header, columns get a prefix plus a 1-based index; three
                        // columns become prefix+1, prefix+2 and prefix+3.
                        if (!hasHeader)
                        {
                            columns.Clear();
                            for (int i = 1; i <= count; i++)
                            {
                                columns.Add(Strings.dkc() + i);
                            }
                        }
                        else
                        {
                            for (int j = 0; j < count; j++)
                            {
                                string text = columns[j].Trim();
                                // The first name that fails stops the import before the table is
                                // touched, and the message gives its 1-based position, for example
                                // 3 for the third column.
                                if (!validator.Validate(text))
                                {
                                    loadResult = new FitResult(false, string.Format(Strings.dpv(), j + 1, validator.GetErrorMessage()), null);
                                    // This return leaves only the lambda; loadResult already holds
                                    // the failure, and the table keeps its columns.
                                    return;
                                }
                            }
                        }

                        // From here on the table is changed; an exception is caught below and the
                        // captured column list is restored.
                        table.Columns().Clear();
                        foreach (string columnName in columns)
                        {
                            table.AddColumn(columnName, columnName, -1);
                        }

                        int rowCount = 0;
                        foreach (dynamic row in MiniExcelLibs.MiniExcel.Query(path, hasHeader, sheetName, excelType, Strings.dpt()))
                        {
                            IDictionary<string, object> rowValues = (IDictionary<string, object>)row;
                            // Cells are read by position in the original key order, so column k of
                            // the table gets the file's column k, and a null cell becomes the
                            // Strings.crv() value.
                            for (int k = 0; k < count; k++)
                            {
                                object cell = rowValues[unvalidatedColumns[k]];
                                string value = Strings.crv();
                                if (cell != null)
                                {
                                    value = cell.ToString();
                                }

                                // Both indexes are zero-based: the first data row goes to row 0.
                                table.SetValue(k, rowCount, value);
                            }

                            rowCount++;
                        }

                        // Each suffix is picked by its own count: 1 row and 4 columns give the
                        // Strings.crv() suffix for rows and the Strings.csf() one for columns.
                        string columnSuffix = (count > 1) ? Strings.csf() : Strings.crv();
                        string rowSuffix = (rowCount > 1) ? Strings.csf() : Strings.crv();
                        loadResult = new FitResult(true, string.Format(Strings.dpw(), rowCount, rowSuffix, count, columnSuffix), null);
                    }
                }
                catch (Exception)
                {
                    // Puts back the columns held before the import, undoing a partial load.
                    table.Columns(previous);
                    loadResult = new FitResult(false, Strings.dpx(), null);
                }
            });

            // Runs after the worker task, on the context that started ImportAsync, so the message
            // boxes are opened from there.
            if (!loadResult.IsSuccess())
            {
                ControlFactory.ShowMessage(loadResult.Message(), dialogTitle, Strings.crv(), null, null);
            }
            else
            {
                importedCallback?.Invoke();
                MessageBoxes.ShowInfo(dialogTitle, loadResult.Message(), null);
            }

        }

    }
}
