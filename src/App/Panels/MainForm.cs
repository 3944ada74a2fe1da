/*
 * Builds the main window: a menu bar, a toolbar, a data-sheet panel and a status bar stacked top
 * to bottom, plus menus whose items forward to shared singletons such as Workspace,
 * DataSheetPanel, BackupManager and ChartHelper. The constructor initialises settings and the
 * default table before any control is created, then adds the bars. Their final positions come from
 * MainForm_Resize, which Load also runs before showing sheet 0 and reloading the last archive if
 * its file exists. The form stores itself in a static field so other code can reach it through
 * GetInstance.
 */
using NiceViews;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using App.Backup;
using Support;
using Lib;
using QuanoVan.Properties;

namespace App.Panels
{
    public partial class MainForm : Form
    {

        /// <summary>
        /// Set in the constructor; holds the most recently constructed form and stays null before
        /// that.
        /// </summary>
        static MainForm instance;

        public MainForm() : base()
        {
            // Settings and the default table are prepared before InitializeComponent, so the
            // panels created below find the workspace already set up.
            AppSettings.Initialize();
            Workspace.GetInstance().EnsureDefaultTable();

            InitializeComponent();
            DoubleBuffered = true;
            instance = this;
            // Overrides the title set by InitializeComponent with AppConstants.GetFullPath().
            Text = AppConstants.GetFullPath();
            Icon = LogoResources.GetLogoIcon();

            // Set up
            BackColor = AppColors.SmokeColor;

            // Set view content
            StatusIndicator statusBar = StatusIndicator.Instance();
            Toolbar toolbar = Toolbar.Instance();
            // Each bar's Top is taken from the Bottom of the one above, so the toolbar sits under
            // the menu and the data view under the toolbar. The status bar is added without a
            // position because Resize pins it to the bottom edge.
            toolbar.ItemList().GetControl().Top = mainMenu.Bottom;
            Controls.Add(toolbar.ItemList().GetControl());
            Control dataView = DataSheetPanel.GetInstance().GetRootPanel();
            dataView.Top = toolbar.ItemList().GetControl().Bottom;
            Controls.Add(dataView);
            Controls.Add(statusBar.ItemList().GetControl());

            // Menus
            BuildFileMenu();
            BuildDataMenu();
            BuildViewMenu();
            BuildAnalyzeMenu();
            BuildExploreMenu();
            BuildProductMenu();
            BuildSettingsMenu();
            BuildHelpMenu();
        }

        void MainForm_Load(object sender, EventArgs e)
        {
            // Lays out the bars once the controls are in place; a window that is not maximised
            // at show (no window manager) gets no later Resize.
            MainForm_Resize(sender, e);
            // Shows sheet 0 in the grid before any archive is loaded.
            DataSheetPanel.GetInstance().ShowSheet(0);
            if (File.Exists(AppConstants.UserDataPath))
                LoadLastArchive();
        }
        void LoadLastArchive()
        {
            BackupManager manager = new BackupManager();
            // The callback refreshes the tabs only when the import reports success; a failed load
            // leaves the sheet shown by Load in place.
            manager.ImportArchiveAsync(AppConstants.UserDataPath, true, delegate (bool loaded)
            {
                if (loaded)
                    DataSheetPanel.GetInstance().RefreshTabs();
            });
        }
        void MainForm_Resize(object sender, EventArgs e)
        {

            // A zero-sized client area, as when the window is minimised, would give a negative
            // data height, so layout is skipped.
            if (ClientSize.Height == 0 || ClientSize.Width == 0)
                return;

            // Stretches every child control, the menu strip included, to the full client width.
            foreach (Control ctrl in Controls)
                ctrl.Width = ClientSize.Width;

            StatusIndicator statusBar = StatusIndicator.Instance();
            statusBar.ItemList().GetControl().Top = ClientSize.Height - statusBar.ItemList().GetControl().Height;
            int dataTop = Toolbar.Instance().ToolbarControl().Bottom;
            // The data panel fills the gap between toolbar and status bar: with a 544-pixel client
            // height, a 24-pixel status bar and a toolbar ending at 70, the status bar goes to 520
            // and the panel gets 520 - 70 = 450.
            int dataHeight = statusBar.ItemList().GetControl().Top - dataTop;
            DataSheetPanel.GetInstance().ResizeLayout(ClientSize.Width, dataHeight);
        }

        /// <summary>
        /// Creates a menu item in the body font. A click runs action only when one is given, so
        /// parent menus created with null just open their drop-downs.
        /// </summary>
        ToolStripMenuItem CreateMenuItem(
            string text,
            Image icon = null,
            Action action = null,
            bool tint = true
        )
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            item.Font = AppFonts.BodyFont;

            // Set icon
            if (icon != null)
                item.Image = ImageExtensions.Resize(tint ? ImageExtensions.TintImage(icon, AppColors.AccentColor) : icon, new Size(20, 20), true);
            // Icons are tinted with the accent colour unless tint is false, and resized to 20 by
            // 20; scaling None keeps that size instead of the strip's 24 by 24 ImageScalingSize.
            item.ImageScaling = ToolStripItemImageScaling.None;

            // Set action
            if (action != null)
                item.Click += delegate (object sender, EventArgs e) { action(); };

            return item;
        }

        // -- Files
        void BuildFileMenu()
        {

            ToolStripMenuItem menu = CreateMenuItem(Strings.FileMenu(), Resources.file, null);
            menu.DropDownItems.Add(CreateMenuItem(Strings.NewMenu(), Resources.new_file, NewWorkspace));
            // Passes tint false, so the open-folder icon keeps its own colours.
            menu.DropDownItems.Add(CreateMenuItem(Strings.OpenMenu(), Resources.opened_folder, OpenArchive, false));
            menu.DropDownItems.Add(new ToolStripSeparator());
            menu.DropDownItems.Add(CreateMenuItem(Strings.ImportMenu(), Resources.Import_file, ImportData));
            menu.DropDownItems.Add(BuildExportMenu());
            menu.DropDownItems.Add(new ToolStripSeparator());
            menu.DropDownItems.Add(CreateMenuItem(Strings.SaveMenu(), Resources.save, SaveArchive));
            menu.DropDownItems.Add(CreateMenuItem(Strings.SaveAsMenu(), Resources.save_as, SaveArchiveAs));
            menu.DropDownItems.Add(new ToolStripSeparator());
            menu.DropDownItems.Add(CreateMenuItem(Strings.CloseMenu(), Resources.close, CloseForm));
            mainMenu.Items.Add(menu);

        }
        ToolStripMenuItem BuildExportMenu()
        {
            ToolStripMenuItem menu = CreateMenuItem(Strings.ExportTitle(), Resources.export, null);
            menu.DropDownItems.Add(CreateMenuItem(Strings.CsvExportMenu(), Resources.csv_export, ExportCsv));
            menu.DropDownItems.Add(CreateMenuItem(Strings.ExcelExportMenu(), Resources.xls_export, ExportExcel));
            return menu;
        }
        /// <summary>
        /// Asks for a target path and appends the extension when the typed name lacks it in any
        /// letter case, e.g. report becomes report plus the xlsx or csv extension. The excel flag
        /// is passed on as allSheets, so Excel export writes every table while CSV export writes
        /// only the active one. ExportToFile is started without being awaited, so the menu handler
        /// returns while the export runs.
        /// </summary>
        void ExportData(bool excel)
        {
            string ext = (excel) ? Strings.XlsxExtension() : Strings.CsvExtension();
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Title = Strings.ExportTitle();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string path = dialog.FileName;
                if (!path.EndsWith(ext, StringComparison.OrdinalIgnoreCase))
                    path += ext;
                ExportToFile(path, excel);
            }
        }
        void NewWorkspace()
        {
            // The table list is emptied and refilled through EnsureDefaultTable before the tabs
            // are refreshed, and the stored archive path is overwritten too.
            Workspace.GetInstance().Tables().Clear();
            Workspace.GetInstance().EnsureDefaultTable();
            AppConstants.UserDataPath = Strings.EmptyText();
            DataSheetPanel.GetInstance().RefreshTabs();
        }
        void OpenArchive()
        {
            BackupManager manager = new BackupManager();
            manager.OpenArchive();
        }
        void ImportData()
        {
            DataSheetPanel.GetInstance().ShowImportDialog();
        }
        void SaveArchive()
        {
            BackupManager manager = new BackupManager();
            manager.SaveCurrentArchive();
        }
        void SaveArchiveAs()
        {
            BackupManager manager = new BackupManager();
            manager.SaveArchiveAs();
        }

        // -- Data
        void BuildDataMenu()
        {

            ToolStripMenuItem menu = CreateMenuItem(Strings.DataMenu(), Resources.database, null);
            menu.DropDownItems.Add(CreateMenuItem(Strings.GenerateDataMenu(), Resources.generate_data, GenerateData));
            menu.DropDownItems.Add(CreateMenuItem(Strings.ProcessDataMenu(), Resources.process_data, ProcessData));
            mainMenu.Items.Add(menu);

        }
        void GenerateData()
        {
            SampleDialogs.ShowSampleDialog();
        }
        void ProcessData()
        {
            // Opens the mapping dialog for the active table; its callback rebuilds the grid
            // columns when the dialog invokes it.
            ImportDialogs.ShowMappingDialog(Workspace.GetInstance().ActiveTable(), delegate ()
            {
                DataSheetPanel.GetInstance().RebuildColumns();
            });
        }

        // -- View
        void BuildViewMenu()
        {

            ToolStripMenuItem menu = CreateMenuItem(Strings.ViewTitle(), Resources.hf, null);
            menu.DropDownItems.Add(CreateMenuItem(Strings.HistogramMenu(), Resources.histogram, ShowHistogram));
            menu.DropDownItems.Add(CreateMenuItem(Strings.PointPlotMenu(), Resources.candle_sticks, ShowCandlestick));
            menu.DropDownItems.Add(CreateMenuItem(Strings.CdfMenu(), Resources.emperical_cdf, ShowCdf));
            mainMenu.Items.Add(menu);

        }
        void ShowHistogram()
        {
            // Each View entry opens the column picker with 5 as its second argument and charts the
            // chosen column.
            DataSheetPanel.GetInstance().ShowColumnPicker(delegate (Column column)
            {
                ChartHelper.ShowHistogram(column);
            }, 5);
        }
        void ShowCandlestick()
        {
            DataSheetPanel.GetInstance().ShowColumnPicker(delegate (Column column)
            {
                ChartHelper.ShowBoxPlot(column);
            }, 5);
        }
        void ShowCdf()
        {
            DataSheetPanel.GetInstance().ShowColumnPicker(delegate (Column column)
            {
                ChartHelper.ShowEmpiricalCdf(column);
            }, 5);
        }

        void BuildAnalyzeMenu()
        {

            ToolStripMenuItem menu = CreateMenuItem(Strings.AnalyzeMenu(), Resources.analyze, null);
            menu.DropDownItems.Add(CreateMenuItem(Strings.StatsMenu(), Resources.statistics, ShowStats));
            menu.DropDownItems.Add(CreateMenuItem(Strings.FitDistributionMenu(), Resources.distribution, FitDistribution));
            mainMenu.Items.Add(menu);

        }
        void ShowStats()
        {
            // The picker's list of names goes to ShowDescriptiveStats, which opens a non-modal
            // stats form owned by this window.
            DataSheetPanel.GetInstance().ShowListPicker(new Action<List<string>>(ShowDescriptiveStats), true, -1, 1);
        }
        void FitDistribution()
        {
            // Uses the same column picker as the View entries, but with 0 as its second argument;
            // the chosen column is handed to DistributionFitter.ShowFitDialog.
            DataSheetPanel.GetInstance().ShowColumnPicker(delegate (Column column)
            {
                DistributionFitter.ShowFitDialog(column);
            }, 0);
        }

        void BuildExploreMenu()
        {

            ToolStripMenuItem menu = CreateMenuItem(Strings.ExploreMenu(), Resources.analyze, null);
            menu.DropDownItems.Add(CreateMenuItem(Strings.DatasetExplorerMenu(), Resources.explore, OpenExplorer));
            menu.DropDownItems.Add(CreateMenuItem(Strings.AnimationMenu(), Resources.animation, OpenAnimation));
            mainMenu.Items.Add(menu);

        }
        void OpenExplorer()
        {
            // Each click creates a new non-modal form owned by this window, so several can be open
            // at once.
            DistributionForm form = new DistributionForm();
            form.Show(this);
        }
        void OpenAnimation()
        {
            DistributionFitForm form = new DistributionFitForm();
            form.Show(this);
        }

        // -- Product
        void BuildProductMenu()
        {

            ToolStripMenuItem menu = CreateMenuItem(Strings.ProductMenu(), Resources.product, null);
            menu.DropDownItems.Add(CreateMenuItem(Strings.CopyLicenseInfoMenu(), Resources.key, CopyLicenseInfo));
            menu.DropDownItems.Add(CreateMenuItem(Strings.LicenseKeyMenu(), Resources.key, ShowLicenseKey));
            menu.DropDownItems.Add(CreateMenuItem(Strings.TermsMenu(), Resources.terms_and_conditions, ShowTerms));
            mainMenu.Items.Add(menu);

        }
        void CopyLicenseInfo()
        {

            string code = LicenseManager.GetMachineId();
            // The machine id is shown in a message whose callback copies it to the clipboard, so
            // copying happens only when the dialog invokes that callback.
            ControlFactory.ShowMessage(code, Strings.CopyLicenseInfoMenu(), Strings.LicenseIdTitle(), delegate (ModalDialog dialog)
            {
                Clipboard.SetText(code);
            });

        }
        void ShowLicenseKey()
        {
            string code = LicenseManager.GetLicenseKey();
            // A null or empty key shows the unavailable notice instead of a blank message.
            if (string.IsNullOrEmpty(code))
                ControlFactory.ShowMessage(
                    Strings.LicenseUnavailable()
                    , Strings.LicenseKeyMenu()
                    , Strings.EmptyText()
                );
            else
                ControlFactory.ShowMessage(code, Strings.LicenseKeyMenu(), Strings.EmptyText());
        }
        void ShowTerms()
        {

            // Placeholders in the terms resource are filled in before display; the text is aligned
            // middle-left, unlike the top-left About text.
            string txt = AppConstants.ReplacePlaceholders(Resources.terms_conditions);
            ModalDialog dialog = ControlFactory.CreateModal(ModalSize.MEDIUM, ModalSize.LARGE);
            dialog.AddText(
                txt
                , true
                , System.Drawing.ContentAlignment.MiddleLeft
                , 0
                , 1
                , false
                , Strings.EmptyText()
            );
            dialog.SetTitle(Strings.TermsMenu());
            dialog.AddButton(Strings.OkButton());
            dialog.ShowDialog();

        }

        // -- Settings
        void BuildSettingsMenu()
        {

            ToolStripMenuItem menu = CreateMenuItem(Strings.SettingsMenu(), Resources.settings, null);
            menu.DropDownItems.Add(CreateMenuItem(Strings.OptionsMenu(), Resources.options, ShowOptions));
            mainMenu.Items.Add(menu);

        }
        void ShowOptions()
        {
            ModalOptions dialog = new ModalOptions();
            // Opens the options dialog directly on its general page.
            dialog.ShowPage(ModalOptions.GeneralPage);
        }

        // -- Help
        void BuildHelpMenu()
        {

            ToolStripMenuItem menu = CreateMenuItem(Strings.HelpMenu(), Resources.help, null);
            menu.DropDownItems.Add(CreateMenuItem(Strings.GetHelpMenu(), Resources.documentation, ShowHelp));
            // The label and, in ShowAbout, the dialog title both append AppConstants.BaseUrl to
            // the About title.
            menu.DropDownItems.Add(CreateMenuItem(Strings.AboutTitle() + AppConstants.BaseUrl, Resources.info, ShowAbout));
            mainMenu.Items.Add(menu);

        }
        void ShowAbout()
        {

            string txt = AppConstants.ReplacePlaceholders(Resources.about_app);
            ModalDialog dialog = ControlFactory.CreateModal(ModalSize.MEDIUM, ModalSize.LARGE);
            dialog.AddText(
                txt
                , true
                , System.Drawing.ContentAlignment.TopLeft
                , 0
                , 1
                , false
                , Strings.EmptyText()
            );
            dialog.SetTitle(Strings.AboutTitle() + AppConstants.BaseUrl);
            dialog.AddButton(Strings.OkButton());
            dialog.ShowDialog();

        }
        void ShowHelp()
        {
        }

        public static MainForm GetInstance()
        {
            return instance;
        }

        void MainForm_Activated(object sender, System.EventArgs e)
        {
        }
    }

}
