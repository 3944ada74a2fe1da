/*
 * Writes workspace data to a file on a worker thread while a status-bar entry is shown, then
 * reports success or failure on the calling thread. With allSheets, every table becomes a sheet
 * through MiniExcel; otherwise only the active table goes through ExcelExporter.TryExportWorkbook.
 * Any exception inside the task is caught and turned into a false result, so the status entry is
 * always removed and a message is always shown.
 */
using NiceViews;
using System;
using System.Threading.Tasks;

using App.Backup;
using Support;
using System.Collections.Generic;

namespace App.Panels
{
    partial class MainForm
    {

        async Task ExportToFile(string path, bool allSheets)
        {

            string id = StatusIndicator.Instance().AddEntry(Strings.ExportingStatus(), QuanoVan.Properties.Resources.export);
            bool exported = await Task.Run(delegate ()
            {
                try
                {
                    if (allSheets)
                    {
                        var sheets = new Dictionary<string, object>();
                        // Sheets are keyed by table name, so a later table with the same name
                        // replaces the earlier one.
                        foreach (Table table in Workspace.GetInstance().Tables())
                            sheets[table.Name()] = table.ToRowDictionaries();

                        var config = new MiniExcelLibs.OpenXml.OpenXmlConfiguration()
                        {
                            TableStyles = MiniExcelLibs.OpenXml.TableStyles.None
                            , AutoFilter = false
                        };
                        // The trailing true lets SaveAs overwrite an existing file at path.
                        MiniExcelLibs.MiniExcel.SaveAs(
                            path
                            , sheets
                            , true
                            , Strings.DefaultSheetName()
                            , MiniExcelLibs.ExcelType.UNKNOWN
                            , config
                            , true
                        );

                    } else
                    {
                        Table table = Workspace.GetInstance().ActiveTable();
                        return ExcelExporter.TryExportWorkbook(path, table.ToRowDictionaries(), table.Name());
                    }
                    return true;
                } catch { }
                return false;
            });
            StatusIndicator.Instance().RemoveEntry(id);

            if (exported)
                MessageBoxes.ShowSuccess(Strings.ExportTitle(), Strings.ExportSuccess());
            else
                ControlFactory.ShowMessage(Strings.ExportError(), Strings.ExportTitle(), Strings.EmptyText());
        }

    }

}
