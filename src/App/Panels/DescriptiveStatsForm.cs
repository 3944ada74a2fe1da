/*
 * Shows descriptive statistics for the selected columns of the workspace's active table as an HTML
 * page in an embedded browser, with a toolbar for export and print preview. The caller passes
 * column names through SetSelectedNames before the form loads. On Load the layout is sized first,
 * then ctl_BuildReport fills an HTML template and caches summary rows in exportRows. Both export
 * menu entries route into ctl_ExportStatistics with a format flag, and print goes straight to the
 * browser's print preview.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using App.Backup;
using Lib;
using System.Collections.Generic;
using System.ComponentModel;
using QuanoVan.Properties;
using Encoding = System.Text.Encoding;
using Support;

namespace App.Panels
{
    public partial class DescriptiveStatsForm : Form
    {
        /// <summary>
        /// Guards ctl_Resize against running before the toolbar and browser exist, since
        /// InitializeComponent attaches the Resize handler ahead of the rest of the constructor.
        /// </summary>
        private bool isInitialized;
        private ItemList toolbar;
        private WebBrowser browser;
        /// <summary>
        /// Rows cached by the last ctl_BuildReport call; ctl_ExportStatistics reads them, so an
        /// export relies on the report having been built first.
        /// </summary>
        private List<Dictionary<string, object>> exportRows;
        /// <summary>
        /// Column names to summarise; starts empty and is replaced by SetSelectedNames, which
        /// stores the caller's list reference itself.
        /// </summary>
        private List<string> selectedNames;
        private ContextMenuHelper exportMenu;
        private ImageLabel exportButton;
        private ImageLabel printButton;
        private IContainer components;

        #region Initialization
        public DescriptiveStatsForm()
        {
            this.selectedNames = new List<string>();
            this.InitializeComponent();
            this.Icon = LogoResources.GetLogoIcon();
            this.toolbar = new ItemList(AppColors.HeaderBackColor, 36, 8);
            this.exportButton = ControlFactory.CreateMenuItem(Strings.dlt(), Resources.export, ItemAlignment.Left, Strings.crv(), 26);
            // Both toolbar items get the same colour scheme through ctl_ListStyleify before they
            // are added to the strip.
            this.ctl_ListStyleify(this.exportButton);
            this.printButton = ControlFactory.CreateMenuItem(Strings.dlu(), Resources.print, ItemAlignment.Left, Strings.crv(), 26);
            this.ctl_ListStyleify(this.printButton);
            this.toolbar.AddItem(this.exportButton);
            this.toolbar.AddItem(this.printButton);
            this.printButton.SetClickHandler(ctl_PrintPreview);

            this.exportMenu = new ContextMenuHelper();
            // The menu entries are bound through lambdas, so both end in ctl_ExportStatistics and
            // differ only in the flag passed by the parameterless wrappers.
            this.exportMenu.AddItem(Strings.dlv(), Resources.xls_export, () => this.ctl_ExportStatistics(), Keys.None);
            this.exportMenu.AddItem(Strings.dlw(), Resources.csv_export, () => this.ctl_ExportCSV(), Keys.None);
            this.exportButton.SetClickHandler(this.ctl_ExportButtonClick);
            this.Controls.Add(this.toolbar.GetControl());

            // The browser sits directly under the toolbar; its width and height are set later in
            // ctl_Resize from the client area.
            this.browser = new WebBrowser
            {
                ScriptErrorsSuppressed = true,
                ScrollBarsEnabled = true,
                IsWebBrowserContextMenuEnabled = true,
                WebBrowserShortcutsEnabled = true,
                Top = this.toolbar.GetControl().Bottom,
            };
            this.Controls.Add(this.browser);

            this.isInitialized = true;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gives a toolbar item the accent colour when active and the tertiary colours otherwise,
        /// with the same fore colour in both states.
        /// </summary>
        private void ctl_ListStyleify(ThemedControl item)
        {
            item.SetActiveBackColor(AppColors.AccentColor);
            item.SetNormalBackColor(AppColors.TertiaryColor);
            item.SetInactiveAlpha(100);
            item.SetNormalForeColor(AppColors.TertiaryTintColor);
            item.SetActiveForeColor(AppColors.TertiaryTintColor);
        }
        /// <summary>
        /// Must be called before Load, because the report is built once, from the Load handler.
        /// </summary>
        public void SetSelectedNames(List<string> variables)
        {
            this.selectedNames = variables;
        }
        #endregion Methods
        #region Event Handlers
        private void ctl_UpdateDataTable(object sender, EventArgs e)
        {
            // The layout runs first, because without a window manager the maximized state brings
            // no Resize before Load.
            this.ctl_Resize(sender, e);
            this.ctl_UpdateDataTable();
        }
        #endregion Events
        #region Private
        /// <summary>
        /// Leaves the browser's current page untouched when the builder returns null, which happens
        /// when none of the selected names is a numeric column.
        /// </summary>
        private void ctl_UpdateDataTable()
        {
            string fileContent = this.ctl_BuildReport();
            if (fileContent != null)
            {
                this.browser.DocumentText = fileContent;
            }
        }
        /// <summary>
        /// Fills the embedded template in two substitutions: one placeholder becomes
        /// AppSettings.WebRootPath and another becomes the generated tables. The input table has
        /// one cell per numeric column. The statistics table has one row per statistic name,
        /// holding the name followed by that statistic's values, and every name and value is
        /// HTML-encoded.
        /// </summary>
        private string ctl_BuildReport()
        {
            string fileContent = Resources.descriptive_stat_html;
            fileContent = fileContent.Replace(Strings.dak(), AppSettings.WebRootPath);
            string inputTable = Strings.dlx();
            var workspace = Workspace.GetInstance();
            Dictionary<string, List<string>> statistics = workspace.ActiveTable().ComputeStatistics(this.selectedNames);
            List<Column> inputs = workspace.ActiveTable().NumericColumns(this.selectedNames);
            // exportRows is refreshed before the empty check, so it is set even when no report is
            // produced.
            this.exportRows = workspace.ActiveTable().BuildSummaryRows(this.selectedNames);
            if (inputs.Count == 0)
            {
                return null;
            }
            foreach (Column column in inputs)
            {
                inputTable += Strings.dly() + System.Net.WebUtility.HtmlEncode(column.Name()) + Strings.dlz();
            }
            inputTable = Strings.dma() + inputTable + Strings.dmb();
            string statisticsTable = Strings.crv();
            List<string> keys = workspace.ActiveTable().StatisticNames();
            foreach (string key in keys)
            {
                string row = Strings.cyv() + System.Net.WebUtility.HtmlEncode(key) + Strings.cyw();
                // The lookup needs ComputeStatistics to hold an entry for every name
                // StatisticNames returns.
                foreach (string value in statistics[key])
                {
                    row = row + Strings.cyv() + System.Net.WebUtility.HtmlEncode(value) + Strings.cyw();
                }
                // Each row is wrapped only after all its cells are joined: one name cell, then one
                // cell per value.
                row = Strings.dmc() + row + Strings.dmd();
                statisticsTable = statisticsTable + row;
            }
            statisticsTable = Strings.dme() + statisticsTable + Strings.dmf();
            string content = Strings.dmg() + inputTable + statisticsTable + Strings.dmh();
            fileContent = fileContent.Replace(Strings.czb(), content);
            return fileContent;
        }
        private void ctl_PrintPreview()
        {
            this.browser.ShowPrintPreviewDialog();
        }
        /// <summary>
        /// Shows a message and returns when there are no summary rows. Otherwise it picks the
        /// extension and filter from isExcel, asks for a target file and appends the extension when
        /// the chosen name lacks it: "stats" gets the extension added, while a name already ending
        /// in it is kept. The result of ExcelExporter.TryExportWorkbook decides between the success
        /// and error message.
        /// </summary>
        private void ctl_ExportStatistics(bool isExcel = true)
        {
            if (this.exportRows.Count == 0)
            {
                ControlFactory.ShowMessage(
                    Strings.dmi(),
                    Strings.dmj(),
                    Strings.crv(),
                    null,
                    null);
                return;
            }
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            string extension = isExcel ? Strings.den() : Strings.cyl();
            string filter = isExcel ? Strings.dml() : Strings.dmk();
            saveFileDialog.Filter = filter;
            saveFileDialog.FileName = Strings.dmm();
            saveFileDialog.Title = Strings.dmn();

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                string fileName = saveFileDialog.FileName;
                if (!fileName.EndsWith(extension))
                {
                    fileName += extension;
                }
                if (ExcelExporter.TryExportWorkbook(fileName, this.exportRows, Strings.cym()))
                    MessageBoxes.ShowSuccess(Strings.ExportTitle(), Strings.ExportSuccess());
                else
                    ControlFactory.ShowMessage(Strings.ExportError(), Strings.ExportTitle(), Strings.EmptyText());
            }
        }
        /// <summary>
        /// Stretches toolbar and browser to the client width and gives the browser the height below
        /// its top minus a 10-pixel gap; with a client height of 744 and the browser top at 40, the
        /// browser is 694 high.
        /// </summary>
        private void ctl_Resize(object sender, EventArgs e)
        {
            if (!this.isInitialized)
            {
                return;
            }
            this.toolbar.GetControl().Width = this.ClientSize.Width;
            this.browser.Width = this.ClientSize.Width;
            this.browser.Height = this.ClientSize.Height - this.browser.Top - 10;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Opens maximized and centred; Load builds the report and Resize relays out the controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DescriptiveStatsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(978, 744);
            this.MinimumSize = new System.Drawing.Size(1000, 600);
            this.Name = Strings.dmo();
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = Strings.dmj();
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += this.ctl_UpdateDataTable;
            this.Resize += this.ctl_Resize;
            this.ResumeLayout(false);
        }
        private void ctl_PrintPreview(object sender, EventArgs e)
        {
            this.ctl_PrintPreview();
        }
        private void ctl_ExportStatistics()
        {
            this.ctl_ExportStatistics(true);
        }
        private void ctl_ExportCSV()
        {
            this.ctl_ExportStatistics(false);
        }
        /// <summary>
        /// Shows the export menu at the cursor, converted into this form's client coordinates.
        /// </summary>
        private void ctl_ExportButtonClick(object sender, EventArgs e)
        {
            this.exportMenu.Show(this, PointToClient(Cursor.Position));
        }
        #endregion
    }
}
