using System;
using System.Collections.Generic;
using MiniExcelLibs;
using MiniExcelLibs.OpenXml;
using Support;

namespace App.Backup
{
    internal class ExcelExporter
    {
        public static bool TryExportWorkbook(string path, List<Dictionary<string, object>> rows, string sheetName = "Sheet1")
        {
            try
            {
                OpenXmlConfiguration openXmlConfiguration = new OpenXmlConfiguration
                {
                    TableStyles = TableStyles.None,
                    AutoFilter = false
                };
                if (path.EndsWith(Strings.CsvExtension()))
                {
                    MiniExcel.SaveAs(path, rows, true, Strings.CsvSheetName(), ExcelType.UNKNOWN, null, true);
                }
                else
                {
                    MiniExcel.SaveAs(path, rows, true, sheetName, ExcelType.UNKNOWN, openXmlConfiguration, true);
                }
                return true;
            }
            catch
            {
            }
            return false;
        }
    }
}
