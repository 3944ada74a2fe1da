/*
 * Shows the results of fitting several probability distributions to one numeric sample: a tab
 * strip picks the plot kind, the left panel holds the sort and actions buttons, a distribution
 * list and an HTML report, and the right panel holds the graph. LoadResults fills the form with
 * the fitted distributions, their fit statistics and the sample, and refills the list. Picking a
 * list entry, whether by the user, by sorting or on load, rebuilds the report and calls Plot. Each
 * tab handler stores a curve function, a y-maximum rule and a y label, then calls Plot, which
 * clears the graph, lets PlotEmpiricalData draw the sample layer and adds the fitted curve on top.
 * The parameter editor changes the selected distribution in place, and GetOutputData builds the
 * rows shared by export and the table view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

using QuanoVan.Distribution;

using App.Backup;
using ChartData;
using Charting;
using Graph;
using NiceViews;
using Support;

namespace App.Panels
{
    
    public class FitResultsForm : Form
    {
        /// <summary>
        /// LEFT is the inner margin of the left panel and PLOT_SIZE is that panel's width; the
        /// action button's position is derived from both.
        /// </summary>
        const int LEFT = 20, PLOT_SIZE = 380;
        TabBar tcpGraphs;

        private bool mainGUILoaded;
		private Panel pControls, pPlot;
		private GraphControl plot;
        private WebBrowser wbBrowser;
        /// <summary>
        /// Both maps are keyed by distribution name, and the selection handler looks a name up in
        /// each, so every name shown in the list must be a key in both.
        /// </summary>
        private Dictionary<string, BaseDistribution> distributions = new Dictionary<string, BaseDistribution>();
        private Dictionary<string, FitStatistics> summaries = new Dictionary<string, FitStatistics>();
        /// <summary>
        /// The raw sample; each empirical layer, the x range and every statistic recomputed in this
        /// form are taken from it.
        /// </summary>
        private double[] data = new double[0];
        /// <summary>
        /// Relative frequency of each distinct sample value, built in LoadResults and drawn as the
        /// empirical layer for discrete distributions.
        /// </summary>
        private Dictionary<double, double> values = new Dictionary<double, double>();
        private ActionButton btnSort, btnReport, btnActions;
        private ComboBoxField distributionField;
        private BaseDistribution selectedDistribution;
        /// <summary>
        /// Sample range set by LoadResults; Plot uses it for the x axis and the curve step, and the
        /// hazard tabs use it to size the y axis.
        /// </summary>
        private double xMin = 0, xMax = 10;
        /// <summary>
        /// Maps an x value and a distribution to the curve's y value; when null, Plot draws only
        /// the empirical layer and adds no fitted curve.
        /// </summary>
        private Func<float, BaseDistribution, float> getPlotValueY;
        /// <summary>
        /// Both labels are overwritten by the tab handlers and by PlotEmpiricalData, so they
        /// describe whichever plot was drawn last.
        /// </summary>
        private string plotTypeXLabel = Strings.GetResourceString("PlotTypeXLabel");
        private string plotTypeYLabel = Strings.GetResourceString("DefaultText");

        private List<TextItem> textItems = new List<TextItem>();

        private Padding paddingReport = new Padding(0, 6, 0, 6); // For controls

        private ToolTip tooltip;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Estimates the top of the fitted curve for the y axis; the PDF and hazard tabs replace
        /// this constant rule with their own.
        /// </summary>
        private Func<BaseDistribution, float> getMaxYValue = bd => 1f;
        private ContextMenuHelper sortMenu, actionsMenu;
        /// <summary>
        /// Builds the whole layout in code: the tab strip across the top, then the left controls
        /// panel and the right plot panel placed just below it.
        /// </summary>
        public FitResultsForm()
        {
        	InitializeComponent();
            this.Icon = LogoResources.GetLogoIcon();

            int iTabButtWidth = 50;

            // The tab strip's own control is reached through Strip, which is what gets added to
            // the form and later resized.
            tcpGraphs = new TabBar(200, iTabButtWidth, Color.White, AppColors.DarkGrayShade, AppFonts.BodyBoldFont, 1, TabBar.TabStyle.BACKGROUND, Color.WhiteSmoke, AppColors.DarkGrayShade, false);
            tcpGraphs.DefaultColor = AppColors.MutedGridColor;

            tooltip = new ToolTip();
            // Tab titles double as identifiers, because PlotEmpiricalData picks its branch by
            // comparing the selected tab's title with these same resource strings.
            tcpGraphs.AddTab(Strings.GetResourceString("PlotType1YLabel"), new EventHandler(PdfTab_Click), iTabButtWidth, null)
                .ApplyTooltip(tooltip, Strings.GetResourceString("ShowPDFPlot"));
            tcpGraphs.AddTab(Strings.GetResourceString("PlotType2YLabel"), new EventHandler(CdfTab_Click), iTabButtWidth, null)
                .ApplyTooltip(tooltip, Strings.GetResourceString("ShowCFDPlot"));
            tcpGraphs.AddTab(Strings.GetResourceString("PlotType3YLabel"), new EventHandler(SurvivalTab_Click), iTabButtWidth, null)
                .ApplyTooltip(tooltip, Strings.GetResourceString("ShowSFPlot"));
           
            tcpGraphs.AddTab(Strings.GetResourceString("PlotType4YLabel"), new EventHandler(HazardTab_Click), iTabButtWidth, null)
                .ApplyTooltip(tooltip, Strings.GetResourceString("ShowHazardPlot"));
            tcpGraphs.AddTab(Strings.GetResourceString("PlotType5YLabel"), new EventHandler(CumulativeHazardTab_Click), iTabButtWidth, null)
                .ApplyTooltip(tooltip, Strings.GetResourceString("ShowCHF2Plot"));
            tcpGraphs.AddTab(Strings.GetResourceString("CdfGofTabText"), new EventHandler(CdfGofTab_Click), iTabButtWidth, null)
                .ApplyTooltip(tooltip, Strings.GetResourceString("TabTipShowCdfGofPlot"));
            tcpGraphs.AddTab(Strings.GetResourceString("QQTabText"), new EventHandler(QQTab_Click), iTabButtWidth, null)
                .ApplyTooltip(tooltip, Strings.GetResourceString("ShowQQPlot"));
            tcpGraphs.AddTab(Strings.GetResourceString("PPTabText"), new EventHandler(PPTab_Click), iTabButtWidth, null)
                .ApplyTooltip(tooltip, Strings.GetResourceString("ShowPPPlot"));
            Controls.Add(tcpGraphs.Strip);

            // Both panels start at the strip's bottom edge; only their widths and heights are set
            // later, in ResizeMainGUI.
            BackColor = AppColors.SuccessColor;
			
			// Create left panel
			pControls = new Panel() { Width = PLOT_SIZE, Top = tcpGraphs.Strip.Bottom, Left = 0, BackColor = Color.WhiteSmoke };
			this.Controls.Add(pControls);

            // Create right panel
            pPlot = new Panel() { Top = tcpGraphs.Strip.Bottom, Left = pControls.Right, BackColor = Color.White };
			this.Controls.Add(pPlot);
			
			// Construct plot
			PrepareContinuousDistPlot();

			// L1 Controls
			int iBtnWidth = 120;
            // The sort button sits at the top-left inner margin, (20, 20), of the left panel.
            btnSort = ControlFactory.CreateActionButton(Strings.GetResourceString("SortBtnText"), iBtnWidth, 32, 20, 20, AppColors.ChartBackColor, QuanoVan.Properties.Resources.ascending_sorting);
        	pControls.Controls.Add(btnSort);

            // Placed so its right edge keeps the same margin: 380 − 120 − 20 gives a left of 240
            // and a right edge at 360.
            btnActions = ControlFactory.CreateActionButton(Strings.GetResourceString("Actions"), iBtnWidth, 32, PLOT_SIZE - iBtnWidth - LEFT, 20, AppColors.ChartFillColor, QuanoVan.Properties.Resources.export);
            pControls.Controls.Add(btnActions);

			// The list is 340 wide, which is the 380-wide panel less 20 on each side.
			distributionField = FieldFactory.CreateComboBox(Strings.GetResourceString("Distribution"), 340, 80, 4);
			distributionField.Top = btnSort.Bottom + 20;
			distributionField.Left = 20;
            DistributionCatalog catalog = DistributionCatalog.GetInstance();
            string[] distrNames = catalog.GetNames().ToArray();
            distributionField.GetComboBox().Items.AddRange(distrNames);
            // Until LoadResults runs, the list holds every catalog name and the selected
            // distribution is the catalog's first, so a plot request has a distribution to work
            // with.
            selectedDistribution = catalog.GetDistribution(distrNames[0]);

            pControls.Controls.Add(distributionField);
            btnReport = ControlFactory.CreateActionButton(Strings.GetResourceString("Report"), 90, 32, 20, 0, AppColors.ChartLineColor, QuanoVan.Properties.Resources.edit);
			btnReport.Top = distributionField.Bottom;
			pControls.Controls.Add(btnReport);
			
			// L2 Controls
			wbBrowser = new WebBrowser() {Width = 340, Left = 20, Top = btnReport.Bottom+4, ScrollBarsEnabled = true};
			// The report browser sits below the Report button; its height is set in ResizeMainGUI
			// so it fills the panel to 20 above the bottom.
			pControls.Controls.Add(wbBrowser);
			// Hooked after the list is filled, so filling it here raises no selection event.
			distributionField.GetComboBox().SelectedIndexChanged += new EventHandler(distributionField_SelectedIndexChanged);

            // Dropdown menu for sort button

            sortMenu = new ContextMenuHelper();
            // Each entry passes its own caption to SortDistributions, which matches the caption
            // back to a statistic, so captions and criteria must stay in step.
            sortMenu.AddMenuItem(Strings.GetResourceString("SortByKS"), null, new Action(mnuSortKS_Click), Keys.None);
            sortMenu.AddMenuItem(Strings.GetResourceString("SortByAD"), null, new Action(mnuSortAD_Click), Keys.None);
            sortMenu.AddMenuItem(Strings.GetResourceString("SortByChiSquare"), null, new Action(mnuSortChiSquare_Click), Keys.None);
            sortMenu.AddMenuItem(Strings.GetResourceString("SortByAIC"), null, new Action(mnuSortAIC_Click), Keys.None);
            sortMenu.AddMenuItem(Strings.GetResourceString("SortByBIC"), null, new Action(mnuSortBIC_Click), Keys.None);
            btnSort.Click += new EventHandler(SortButton_Click);

            // Dropdown menu for export
            actionsMenu = new ContextMenuHelper();
            actionsMenu.AddMenuItem(Strings.GetResourceString("mnuExportResults"), QuanoVan.Properties.Resources.csv_export, new Action(mnuExportResults_Click), Keys.None);
            actionsMenu.AddMenuItem(Strings.GetResourceString("mnuExportResultsXLS"), QuanoVan.Properties.Resources.xls_export, new Action(mnuExportResultsXLS_Click), Keys.None);
            actionsMenu.AddMenuItem(Strings.GetResourceString("mnuShowTable"), QuanoVan.Properties.Resources.table, new Action(mnuShowTable_Click), Keys.None);
            btnActions.Click += new EventHandler(ActionsButton_Click);

            btnReport.Click += new EventHandler(ReportButton_Click);
            // From here on ResizeMainGUI is allowed to lay out the panels, because every control
            // it touches now exists.
            mainGUILoaded = true;
        }

        /// <summary>
        /// Creates the graph for the distribution plots.
        /// </summary>
        private void PrepareContinuousDistPlot()
        {
            // The graph is placed at (20, 20) in the right panel; its size comes from
            // ResizeMainGUI.
            plot = new GraphControl() { Padding = new Padding(0), Left = 20, Top = 20 };
            plot.TitleFont(AppFonts.CreateFont(true));
            plot.Font = AppFonts.CreateFont(false);
            // Zoom and pan act on the x axis only, so the y range chosen by Plot stays fixed while
            // the user explores.
            plot.ZoomMode(GraphZoomMode.XAxis);
            plot.PanMode(GraphPanMode.XAxis);
            plot.XAxis().Label = plotTypeXLabel;
            plot.PreserveAspect(true);
            plot.Annotations().IsVisible(true);
            plot.Annotations().BackColor(Color.White);
            plot.Annotations().BorderColor(Color.Black);
            // Placeholder axes, 0 to 1 on y and 0 to 6 on x, shown until a plot binds its own
            // ranges.
            plot.YAxis().BindData(new NumericRange(plotTypeYLabel, 0f, 1f, 0.2f));
            plot.XAxis().BindData(new NumericRange(plotTypeXLabel, 0f, 6f, 0.1f));
            plot.SettingsRequested += new Action(OnSettingsRequested);
            ChartHelper.ApplyStyle(plot);
            this.pPlot.Controls.Add(plot);            
        }

		#region Events
		
		/// <summary>
		/// Resizes each graph.
		/// </summary>
		void Main_Resize(object sender, EventArgs e)
		{
			// Every resize of the form, including the maximize on start, comes through here.
			ResizeMainGUI();
		}

        private void OnSettingsRequested()
        {
            // Opens the chart settings for the graph when the graph asks for them.
            ChartHelper.ShowSettings(plot, null, null);
        }
        #endregion
		
		#region Functions
		
		/// <summary>
		/// Loads the fitted distributions, their fit statistics and the data.
		/// </summary>
		public void LoadResults(Dictionary<string, BaseDistribution> dists,
            Dictionary<string, FitStatistics> summaries,
        	double[] sampleData,
			string dsTitle)
		{
			// Expects a non-empty sample, since Min and Max below throw on an empty array, and
			// expects dists and summaries to share their keys.
			this.Text = Strings.GetResourceString("DistributionComponent.WindowTitle") + dsTitle;
            this.distributions = dists;
            this.summaries = summaries;
			this.data = sampleData;
            // The sample size divides each count, turning counts into relative frequencies.
            int cases = data.Length;

            var dct = NumberFormatter.CountFrequencies(data);
            this.values = new Dictionary<double, double>();
            foreach (var kk in dct.Keys)
            {
                // For example, the sample {1, 1, 2, 3} gives counts {1: 2, 2: 1, 3: 1} and
                // frequencies {1: 0.5, 2: 0.25, 3: 0.25}.
                this.values[kk] = (double)dct[kk] / cases;
            }

            xMin = data.Min();
            xMax = data.Max();
            // Clearing the list drops its selection to −1, which the selection handler ignores, so
            // nothing is drawn until an item is picked again.
            this.distributionField.GetComboBox().Items.Clear();
            this.distributionField.GetComboBox().Items.AddRange(distributions.Keys.ToArray());
        }

        /// <summary>
        /// Sorts the distributions by the chosen fit criterion.
        /// </summary>
        private void SortDistributions(string criterion)
        {
            // Any caption not matching the first four criteria falls through to BIC.
            Func<FitStatistics, double> sortColumn;
            if (criterion == Strings.GetResourceString("SortByKS"))
                sortColumn = s => s.KolmogorovSmirnov;
            else if (criterion == Strings.GetResourceString("SortByAD"))
                sortColumn = s => s.AndersonDarling;
            else if (criterion == Strings.GetResourceString("SortByChiSquare"))
                sortColumn = s => s.ChiSquare;
            else if (criterion == Strings.GetResourceString("SortByAIC"))
                sortColumn = s => s.Aic;
            else
                sortColumn = s => s.Bic;

            var sortedSummaries = this.summaries.ToList();
            // Ascending order, so the distribution with the smallest statistic comes first; with
            // KS values 0.08, 0.03 and 0.12, the 0.03 entry leads.
            sortedSummaries.Sort((x, y) => sortColumn(x.Value).CompareTo(sortColumn(y.Value)));
            List<string> distList = new List<string>();
            foreach (var entry in sortedSummaries)
            {
                distList.Add(entry.Key);
            }
            // Only names present in summaries end up in the list, in sorted order.
            this.distributionField.GetComboBox().Items.Clear();
            this.distributionField.GetComboBox().Items.AddRange(distList.ToArray());
            // Clearing set the selection to −1, so choosing index 0 raises the selection event,
            // which redraws the report and plot for the best-ranked distribution.
            this.distributionField.GetComboBox().SelectedIndex = 0;
        }

        /// <summary>
        /// Processes selection changes for PDF, CDF etc. plots
        /// </summary>
        private float PlotEmpiricalData()
        {
            // Adds the sample's layer for the current tab and returns its highest y value for
            // Plot's axis; tabs with no such value return 0.
            string selectedTabText = tcpGraphs.SelectedTab.Title;
            if (selectedTabText.Equals(Strings.GetResourceString("PlotType1YLabel")))
            {
                if (selectedDistribution.IsContinuous())
                {
                    this.plotTypeYLabel = Strings.GetResourceString("PlotType1YLabel");

                    // Bin count is 1 + floor(log2 n); for 100 values, log2 gives 6.64, so 7 bins.
                    int numberOfBins = 1 + (int)Math.Log(data.Length, 2); 
                    Histogram histPlot = new Histogram(data, numberOfBins);
                    // Scaling each count by 1 / (n × bin width) makes the bars' total area 1, so
                    // they share a scale with the fitted density curve.
                    histPlot.ValueScale = 1f/data.Length/histPlot.BinWidth;
                    histPlot.Text(Strings.GetResourceString("ShowHistogram"));

                    histPlot.BarColor = Color.FromArgb(150, ColorPalette.GetColorAt(1));
                    histPlot.OutlineWidth = 1f;
                    histPlot.OutlineColor = ControlPaint.Dark(ColorPalette.GetColorAt(1));
                    plot.Series().Add(histPlot);

                    // The tallest bar in density units, e.g. 30 of 100 values in a bin 0.5 wide
                    // gives 30 × 0.02 = 0.6.
                    return histPlot.Counts.Max() * histPlot.ValueScale;
                }

                // A discrete distribution gets vertical bars at each distinct value, with heights
                // from the relative frequencies in values.
                this.plotTypeYLabel = Strings.GetResourceString("PlotTypeDiscreteYLabel");

                DotLineSeries vmp = new DotLineSeries();
                vmp.AddPoints(values);
                vmp.LineColor = ColorPalette.GetColorAt(1);
                vmp.LineWidth = 4f;
                vmp.ShowMarkers = false;
                vmp.MarkerBorderWidth = 0f;

                vmp.Text(Strings.GetResourceString("EmpiricalProbabilitiesLabel"));
                vmp.MarkerColor = ColorPalette.GetColorAt(3);
                plot.Series().Add(vmp);
                // Adds 10% headroom, so a top frequency of 0.25 returns 0.275.
                return (float)(this.values.Values.Max() * 1.1);
            }
            // The empirical CDF is built from the sample size alone and is matched to data by
            // position, so the steps line up with data in ascending order.
            if (selectedTabText.Equals(Strings.GetResourceString("PlotType2YLabel")))
            {
                List<double> ecdf = BaseDistribution.ECDF(data.Length);
                StepLineSeries ecdfPlot = new StepLineSeries(this.data, ecdf);
                ecdfPlot.Text(Strings.GetResourceString("ECDFPlotLabel"));
                ecdfPlot.LineColor = ColorPalette.GetColorAt(1);
                ecdfPlot.LineWidth = 2f;
                ecdfPlot.LineDashStyle = DashStyle.Dash;
                ecdfPlot.RiserDashStyle(DashStyle.Solid);
                plot.Series().Add(ecdfPlot);
            }
            else if (selectedTabText.Equals(Strings.GetResourceString("PlotType3YLabel")))
            {
                // The survival tab draws the complement of the empirical CDF as steps; this
                // branch, like the CDF branch, returns 0, so Plot scales the y axis by the fitted
                // curve alone.
                List<double> iecdf = BaseDistribution.InverseECDF(data.Length);
                StepLineSeries iecdfPlot = new StepLineSeries(this.data, iecdf);
                iecdfPlot.Text(Strings.GetResourceString("InverseECDFPlotLabel"));
                iecdfPlot.LineColor = ColorPalette.GetColorAt(1);
                iecdfPlot.LineWidth = 2f;
                iecdfPlot.LineDashStyle = DashStyle.Dash;
                iecdfPlot.RiserDashStyle(DashStyle.Solid);
                plot.Series().Add(iecdfPlot);

            } else if (selectedTabText.Equals(Strings.GetResourceString("CdfGofTabText")))
            {
                 // Plots the empirical CDF (x) against the model CDF at each sample value (y);
                 // points near the diagonal from (0, 0) to (1, 1) indicate a good fit.
                 plot.Series().Clear();
                    List<double> fit = BaseDistribution.ECDF(data.Length);
                    double[] th = this.selectedDistribution.CDF(data.ToArray());
                    PointSeries qqPlot = new PointSeries(fit, th);
                    qqPlot.MarkerColor = ColorPalette.GetColorAt(0);
                    qqPlot.MarkerSize = 4f;
                    qqPlot.ShowLine = false;
                    qqPlot.ShowMarkers = true;
                    qqPlot.MarkerBorderWidth = 0f;
                    plot.Series().Add(qqPlot);


                    PointSeries refLine = new PointSeries(new List<PointF>() { new PointF(0, 0), new PointF(1, 1) });
                    refLine.LineColor = ColorPalette.GetColorAt(1);
                    refLine.LineWidth = 1f;
                    refLine.ShowMarkers = false;
                    plot.Series().Add(refLine);

                    this.plotTypeYLabel = Strings.GetResourceString("CdfGofYAxisLabel");
                    this.plotTypeXLabel = Strings.GetResourceString("ECDFPlotLabel");
                    // Both axes run from 0 to 1.1 with 0.2 ticks, leaving room above the top
                    // probability of 1.
                    plot.XAxis().BindData(new NumericRange(plotTypeXLabel, 0f, 1.1f, 0.2f));
                    plot.YAxis().BindData(new NumericRange(plotTypeYLabel, 0f, 1.1f, 0.2f));
                    plot.Invalidate();
                    // ShowCdfGof clears getPlotValueY, so Plot stops after this call and this
                    // return value is not used for scaling.
                    return 1f;
                } else if (selectedTabText.Equals(Strings.GetResourceString("QQTabText")))
                {
                    // Q-Q plot: each sample value is paired with the model quantile at its
                    // empirical probability.
                    plot.Series().Clear();
                    Vector<double> fit = DenseVector.OfEnumerable(BaseDistribution.ECDF(data.Length));
                    // Each empirical probability is shifted down half a step, 0.5/n, so a top
                    // value of 1 is asked for as 1 − 0.5/n; for n = 4, 0.25 becomes 0.125.
                    double[] th = this.selectedDistribution.InverseCDF((fit-0.5/data.Length).ToArray());
                    PointSeries qqPlot = new PointSeries(this.data, th);
                    qqPlot.MarkerColor = ColorPalette.GetColorAt(0);
                    qqPlot.MarkerSize = 4f;
                    qqPlot.ShowLine = false;
                    qqPlot.ShowMarkers = true;
                    qqPlot.MarkerBorderWidth = 0f;
                    plot.Series().Add(qqPlot);

                    // These locals hide the xMin and xMax fields, so the form-wide range is left
                    // unchanged here.
                    float xMin = (float)data.Min(), xMax = (float)data.Max();
                    PointSeries refLine = new PointSeries(new List<PointF>() { new PointF(xMin, xMin), new PointF(xMax, xMax) });
                    refLine.LineColor = ColorPalette.GetColorAt(1);
                    refLine.LineWidth = 2f;
                    refLine.ShowMarkers = false;
                    plot.Series().Add(refLine);

                    this.plotTypeYLabel = Strings.GetResourceString("QQYAxisLabel");
                    this.plotTypeXLabel = Strings.GetResourceString("QQxAxisLabel");
                    // Both axes share the sample range, keeping the y = x reference line at 45
                    // degrees.
                    NumericRange xAxisRange = NumericRange.CreateFromRange(xMin, xMax, 8f, false);
                    xAxisRange.SetLabel(this.plotTypeXLabel);
                    xAxisRange.SetMin(xMin);
                    xAxisRange.SetMax(xMax);
                    NumericRange yAxisRange = NumericRange.CreateFromRange(xMin, xMax, 8f, false);
                    yAxisRange.SetLabel(this.plotTypeYLabel);
                    yAxisRange.SetMin(xMin);
                    yAxisRange.SetMax(xMax);
                    plot.XAxis().BindData(xAxisRange);
                    plot.YAxis().BindData(yAxisRange);
                    plot.Invalidate();
                    // Like the other comparison tabs, the value is unused, because Plot returns
                    // before scaling when getPlotValueY is null.
                    return xMax;
                } else if (selectedTabText.Equals(Strings.GetResourceString("PPTabText")))
                {
                    // Plots the residual, empirical CDF minus model CDF, at each sample value.
                    plot.Series().Clear();
                    DenseVector fit = DenseVector.OfEnumerable(BaseDistribution.ECDF(data.Length));
                    Vector<double> th = DenseVector.OfArray(this.selectedDistribution.CDF(data));
                    // Positive residuals mean the sample has more mass below that value than the
                    // model predicts.
                    Vector<double> res = fit - th;
                    float xMin = (float)data.Min(), xMax = (float)data.Max(), yMin = (float)res.Min(), yMax = (float)res.Max();

                    DotLineSeries cont = new DotLineSeries(data, res);
                    cont.LineColor = ColorPalette.GetColorAt(0);
                    cont.LineWidth = 2f;
                    cont.ShowMarkers = false;
                    plot.Series().Add(cont);


                    // Zero reference line from x = 0 to 10% past the largest value; for a maximum
                    // of 50 it ends at 55.
                    PointSeries refLine = new PointSeries(new List<PointF>() { new PointF(0, 0), new PointF(xMax+Math.Abs(xMax)*0.1f, 0) });
                    refLine.LineColor = ColorPalette.GetColorAt(1);
                    refLine.LineWidth = 2f;
                    refLine.ShowMarkers = false;
                    plot.Series().Add(refLine);

                    this.plotTypeYLabel = Strings.GetResourceString("PPYAxisLabel");
                    this.plotTypeXLabel = Strings.GetResourceString("PlotTypeXLabel");

                    NumericRange xAxisRange = NumericRange.CreateFromRange(xMin, xMax, 8f, false);
                    xAxisRange.SetLabel(this.plotTypeXLabel);
                    xAxisRange.SetMin(xMin);
                    xAxisRange.SetMax(xMax);
                    // The y range spans the residuals' own minimum and maximum with about 6 ticks
                    // and, unlike the x axis, gets no explicit limits.
                    NumericRange yAxisRange = NumericRange.CreateFromRange(yMin, yMax, 6f, false);
                    yAxisRange.SetLabel(this.plotTypeYLabel);

                    plot.XAxis().BindData(xAxisRange);
                    plot.YAxis().BindData(yAxisRange);
                    plot.Invalidate();
                    return 1f;
                }
                // Reached by the CDF and survival tabs, and by any tab title not matched above.
                return 0f;
        }

        /// <summary>
        /// Collects the parameters and statistics of all distributions.
        /// </summary>
        /// <param name="heading"></param>
        /// <returns></returns>
        private List<Dictionary<string, object>> GetOutputData(string heading = " \n")
        {   
            // Builds one row per distribution in the list's current order, so the export and the
            // table follow whatever sort the user last applied.
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            
            for (int i = 0; i < distributions.Count; i++) {
            	// Rows are read by list index up to the number of distributions, so the list is
            	// expected to hold exactly the names in distributions.
            	string currentDist = distributionField.GetComboBox().Items[i].ToString();
                BaseDistribution component = distributions[currentDist];
            	
                Dictionary<string, object> row = new Dictionary<string, object> ();            
                row[Strings.GetResourceString("Distribution")] = currentDist;
                row[Strings.GetResourceString("ParametersText1")] = component.ParametersToString(heading);

                // Statistics are recomputed from the sample and the current parameters rather than
                // read from summaries, so rows reflect any edits made in the parameter editor.
                var fitStatistics = new FitStatistics(this.data, component, false);
                Dictionary<string, double> stats = fitStatistics.ToDictionary();
                foreach (string head1 in stats.Keys)
			    {
                    row[head1] = stats[head1];
			    }
                // Descriptive statistics are added after the fit statistics, so a key present in
                // both takes the descriptive value.
                stats = component.DescriptiveStatisticsToMap();
                foreach (string head2 in stats.Keys) {
            		row[head2] = stats[head2];
				}
                rows.Add(row);
			}
			return rows;
		}

        /// <summary>
        /// Exports the results to a spreadsheet or CSV file.
        /// </summary>
        void ExportResults(bool xls)
        {
            // The heading string is passed through to each distribution's parameter text, so the
            // export and the table format their parameter cells differently.
            List<Dictionary<string, object>> rows = this.GetOutputData(Strings.GetResourceString("ExportHeadingSeparator"));
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Title = Strings.GetResourceString("ExportResultsDialogTitle");
            string ext = xls ? Strings.GetResourceString("ExportResultsFilterXLS") : Strings.GetResourceString("ExportResultsFilterCSV");
            if (saveDialog.ShowDialog() == DialogResult.OK)
            {
                // The chosen extension is appended to whatever name the user typed.
                string fileName = saveDialog.FileName + ext;
                // Both the CSV and XLS choices are written through the same workbook exporter; a
                // false result shows the write-error message instead of the success note.
                if (ExcelExporter.TryExportWorkbook(fileName, rows, Strings.GetResourceString("ExportSheetName")))
                {
                    MessageBoxes.ShowInfo(Strings.GetResourceString("Actions"), Strings.GetResourceString("SaveSuccessfulText"), null);
                } else
                {
                    ControlFactory.ShowMessage(Strings.GetResourceString("ErrorWriteTitle"), Strings.GetResourceString("Actions"), Strings.GetResourceString("DefaultText"), null, null);
                }               
            }
        }

        /// <summary>
		/// Shows the results as a table.
		/// </summary>
		void ShowResultsTable()
		{
            // The table is rendered as HTML in a browser inside a large modal dialog, which also
            // makes print preview available.
            List<Dictionary<string, object>> tableData = GetOutputData(Strings.GetResourceString("TableHeadingSeparator"));
            WebBrowser tableBrowser = ControlFactory.CreateWebBrowser(0, 0, 100, 50);
            tableBrowser.DocumentText = ReportBuilder.BuildTableHtml(tableData);
            ModalDialog win = ControlFactory.CreateModal(ModalSize.LARGE, ModalSize.LARGE);
            win.AddControlRow(tableBrowser, 1f, 1f, false, Strings.GetResourceString("DefaultText"));
            win.AddFooterButton(Strings.GetResourceString("CloseBtnText"));
            // Print shows the browser's own print preview for the rendered table.
            win.AddButton(Strings.GetResourceString("PrintBtnText"), null, new EventHandler((sender, args) => tableBrowser.ShowPrintPreviewDialog()), Strings.GetResourceString("DefaultText"), Strings.GetResourceString("DefaultText"));
            win.SetTitle(Strings.GetResourceString("EditResultsTitle"));
            win.ShowDialog();
		}

        /// <summary>
        /// Shows a dialog for editing the parameters of the selected distribution.
        /// </summary>
        void ShowParameterEditor()
        {
            // Adds one input row per parameter, labelled with name and symbol and filled with the
            // current value.
            ModalDialog dialog = ControlFactory.CreateModal(ModalSize.SMALL, ModalSize.MEDIUM);
            foreach (string parName in selectedDistribution.Parameters.Keys)
            {
                DistParameter par = selectedDistribution.Parameters[parName];
                TextBoxEditor input = dialog.AddInputRow(par.Name + Strings.GetResourceString("ParameterSymbolPrefix") + par.Symbol + Strings.GetResourceString("ParameterSymbolSuffix"), 1f, par.Value.ToString(), false, Strings.GetResourceString("DefaultText"), par.GetInputValidation());
                // Each keystroke goes straight to EditParameters, so valid values change the
                // distribution immediately, before Refresh is pressed.
                input.GetTextBox().TextChanged += new EventHandler((sender, args) => EditParameters(parName, input));
            }
            selectedDistribution.CopyParameters();
            dialog.SetTitle(Strings.GetResourceString("EditParametersTitle") + selectedDistribution.Name + Strings.GetResourceString("EditParametersTitleSuffix"));
            dialog.AddFooterButton(Strings.GetResourceString("CloseBtnText"), null, new EventHandler((sender, args) => dialog.CloseDialog()), Strings.GetResourceString("DefaultText"), Strings.GetResourceString("DefaultText"));
            // Refresh is what turns the edited parameters into new statistics, a new report and a
            // new plot.
            dialog.AddButton(Strings.GetResourceString("RefreshBtnText"), null, new EventHandler((sender, args) => RefreshSelectedDistribution()), Strings.GetResourceString("DefaultText"), Strings.GetResourceString("DefaultText"));
            dialog.ShowDialog();
        }

        /// <summary>
        /// Recomputes the fit statistics and the report of the selected distribution.
        /// </summary>
        void RefreshSelectedDistribution()
        {
            // The stored statistics for this name are replaced, so a later sort ranks the edited
            // distribution by its new fit.
            summaries[selectedDistribution.Name] = new FitStatistics(this.data, selectedDistribution, false);
            FitStatistics summaryData = summaries[selectedDistribution.Name];
            this.wbBrowser.DocumentText = ReportBuilder.BuildFullReport(selectedDistribution, summaryData, new DescriptiveSummary(this.data, 3));
            Plot();
        }

        /// <summary>
        /// Applies an edited parameter value if it is valid.
        /// </summary>
        /// <param name="parName"></param>
        /// <param name="t"></param>
        void EditParameters(string parName, TextBoxEditor t)
        {
            // Invalid text leaves the parameter as it was.
            if (!t.Validate())
                return;
            DistParameter parToEdit = selectedDistribution.Parameters[parName];
            double oldValue = parToEdit.Value;
            parToEdit.Value = Convert.ToDouble(t.GetFormattedValue());
            // The new value is applied first and checked against the whole parameter set; if the
            // set is invalid the old value is restored and the helper text explains why. For
            // example, a negative scale would be put back to its previous value.
            if (! selectedDistribution.AreParametersValid())
            {
                parToEdit.Value = oldValue;
                t.HelperText = Strings.GetResourceString("FitParameterSupportError");
            }
        }


        void Plot()
        {
            // Plot first clears the series, then PlotEmpiricalData adds the empirical layer
            // and returns its y maximum. The fitted curve goes on top only when a function tab has
            // set getPlotValueY.
            if (this.selectedDistribution == null) return;
            this.plot.Series().Clear();
            float yMaxValue = PlotEmpiricalData();

            if (getPlotValueY == null)
                return;

            // Main distribution function
            FunctionSeries mainDistributionElement = new FunctionSeries(new Func<float, float>(PlotValueY));
            // The legend shows the name followed by each parameter's symbol and value, separated
            // by the resource separator.
            string lbText = string.Concat(this.selectedDistribution.Name, Strings.GetResourceString("DistributionParameters"));

            int r = 0;
            foreach (var par in this.selectedDistribution.Parameters.Values)
            {
                if (r > 0) lbText += Strings.GetResourceString("ParametersSeparator");
                lbText += par.SymbolValuePair();
                r++;
            }

            mainDistributionElement.Text(lbText);
            // Evaluates the curve about 1000 times across the sample range; a range of 0 to 10
            // gives a step of 0.01.
            mainDistributionElement.SetStep((float)(xMax - xMin) / 1000f);
            mainDistributionElement.LineWidth = 2f;
            mainDistributionElement.LineColor = ColorPalette.GetColorAt(0);

            mainDistributionElement.ShowMarkers = false;
            this.plot.Series().Add(mainDistributionElement);

            // Set x-axis (default for main plot)
            NumericRange hAxisRange = NumericRange.CreateFromRange((float)xMin, (float)xMax, 8f, false);
            // The x axis is widened by one tick step on each side, so the extreme sample values
            // are not drawn on the border.
            hAxisRange.SetMax((float)xMax + hAxisRange.GetStep());
            hAxisRange.SetMin((float)xMin - hAxisRange.GetStep());
            hAxisRange.SetLabel(Strings.GetResourceString("PlotTypeXLabel"));
            this.plot.XAxis().BindData(hAxisRange);

            // Set y-axis
            float functionMaxValue = getMaxYValue(this.selectedDistribution);
            // Caps the fitted curve's peak at twice the empirical maximum, so a sharp or infinite
            // density does not flatten the data. For example, an empirical maximum of 0.4 and a
            // PDF peak of 3 give a y limit of 0.8, shown up to 0.96 after the 20% margin. Tabs
            // without an empirical maximum (0) keep the function's own maximum.
            if (yMaxValue > 0f && functionMaxValue > yMaxValue * 2f)
                functionMaxValue = 2f * yMaxValue;
            // The axis must fit whichever is higher, the empirical layer or the capped curve.
            yMaxValue = Math.Max(yMaxValue, functionMaxValue);
            NumericRange vAxisRange = NumericRange.CreateFromRange(0f, yMaxValue, 6f, false);
            vAxisRange.SetMin(0f);
            // A 20% margin above the highest value keeps the top of the plot clear.
            vAxisRange.SetMax(yMaxValue * 1.2f);
            vAxisRange.SetLabel(this.plotTypeYLabel);
            this.plot.YAxis().BindData(vAxisRange);

            this.plot.Invalidate();
        }

        /// <summary>
        /// Resizes the main GUI and its components.
        /// </summary>
        void ResizeMainGUI()
        {
            // Resize can arrive before the constructor has built the panels, so layout waits for
            // the flag.
            if (! this.mainGUILoaded) return;
            tcpGraphs.Strip.Width = this.ClientSize.Width;
            int height = this.ClientSize.Height - pControls.Top;
            pControls.Height = height;
            pPlot.Height = height;
            pPlot.Width = this.ClientSize.Width - pPlot.Left;
            this.wbBrowser.Height = height - this.wbBrowser.Top - 20;
            this.plot.Width = this.pPlot.Width - 40;
            // The graph is at most square: for a plot panel 1000 wide and a height of 700, it
            // becomes 960 wide and min(960, 660) = 660 high.
            this.plot.Height = Math.Min(this.plot.Width, height - 40);
        }
		#endregion
		
		#region Eventhandlers for main GUI
        void distributionField_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the list sets the index to −1 and raises this event, which must not trigger
            // a lookup.
            if (distributionField.GetComboBox().SelectedIndex < 0)
                return;
            // The visible text is the key into both distributions and summaries.
            string key = distributionField.GetInputText();
            this.selectedDistribution = this.distributions[key];
            var summaryData = this.summaries[key];
            this.wbBrowser.DocumentText = ReportBuilder.BuildFullReport(this.selectedDistribution, summaryData, new DescriptiveSummary(this.data, 3));

            Plot();
        }

        void OnFormLoad(object sender, EventArgs e)
        {
            // On load, the first tab is selected and the first distribution is picked, which
            // builds the initial report and plot. The layout runs first, because without a window
            // manager the maximized state brings no Resize before Load.
            ResizeMainGUI();
            tcpGraphs.SelectTab(0);
            distributionField.GetComboBox().SelectedIndex = 0;
        }

        /// <summary>
        /// The PDF tab shows the histogram or frequency bars with the fitted density or mass
        /// function on top.
        /// </summary>
        void ShowPdf() {
            this.getPlotValueY = (x, bd) => (float)bd.PDF(x);
            plotTypeYLabel = this.selectedDistribution.IsContinuous() ? Strings.GetResourceString("PlotType1YLabel") : Strings.GetResourceString("PlotTypeDiscreteYLabel");
        	// The curve height is estimated as 110% of the density at the mean, e.g. 0.2 gives
        	// 0.22; a NaN mean falls back to 1. Plot may still cap it against the empirical peak.
        	getMaxYValue = bd => {
                var fitnessMean = bd.GetAverageValue();
                if (double.IsNaN(fitnessMean)) return 1f;
                return (float)bd.PDF(fitnessMean) * 1.1f;
            };
            Plot();
        }

        /// <summary>
        /// CDF values stay within 0 to 1, so the y maximum is fixed at 1.
        /// </summary>
        void ShowCdf() {
            this.getPlotValueY = (x, bd) => (float)bd.CDF(x);
        	this.plotTypeYLabel = Strings.GetResourceString("PlotType2YLabel");
            getMaxYValue = bd => 1f;
            Plot();
        }

        void ShowSurvival()
        {
            this.getPlotValueY = (x, bd) => (float)bd.SF(x);
            plotTypeYLabel = Strings.GetResourceString("PlotType3YLabel");
            getMaxYValue = bd => 1f;
            Plot();
        }

        /// <summary>
        /// Hazard values are unbounded, so the y maximum is estimated by sampling rather than
        /// fixed.
        /// </summary>
        void ShowHazard()
        {
            this.getPlotValueY = (x, bd) => (float)bd.HF(x);
            this.plotTypeYLabel = Strings.GetResourceString("PlotType4YLabel");
            this.getMaxYValue = GetHazardYMaxValue;
            Plot();
        }

        /// <summary>
        /// The cumulative hazard never decreases, so its value at the largest sample value serves
        /// as the y maximum.
        /// </summary>
        void ShowCumulativeHazard()
        {
            this.getPlotValueY = (x, bd) => (float)bd.CHF(x);
            this.plotTypeYLabel = Strings.GetResourceString("PlotType5YLabel");
            this.getMaxYValue = GetCumulativeHazardYMaxValue;
            Plot();
        }

        /// <summary>
        /// A null curve function makes Plot stop after the empirical layer, which for this tab and
        /// the next two already includes the comparison series and axes.
        /// </summary>
        void ShowCdfGof()
        {
            this.getPlotValueY = null;
            Plot();
        }

        void ShowQQ()
        {
            this.getPlotValueY = null;
            Plot();
        }

        void ShowPP()
        {
            this.getPlotValueY = null;
            Plot();
        }

        /// <summary>
        /// Samples the hazard at steps of a tenth of the sample range, about 11 points, and returns
        /// 120% of the largest value; a maximum of 0.5 gives 0.6, and a NaN or infinite maximum
        /// gives 1.
        /// </summary>
        float GetHazardYMaxValue(BaseDistribution d)
        {
            var stepSize = (xMax - xMin) / 10;
            var maxHF = BaseDistribution.MaxValue(d.HF, xMin, xMax, stepSize);
            if (double.IsNaN(maxHF) || double.IsInfinity(maxHF))
                return 1.0f;
            return (float)(1.2 * maxHF);
        }

        float GetCumulativeHazardYMaxValue(BaseDistribution d)
        {
            return (float)d.CHF(xMax);
        }

        /// <summary>
        /// The five sort handlers differ only in the caption they pass, which selects the statistic
        /// to rank by.
        /// </summary>
        void mnuSortKS_Click()
        {
            SortDistributions(Strings.GetResourceString("SortByKS"));
        }

        void mnuSortAD_Click()
        {
            SortDistributions(Strings.GetResourceString("SortByAD"));
        }

        void mnuSortChiSquare_Click()
        {
            SortDistributions(Strings.GetResourceString("SortByChiSquare"));
        }

        void mnuSortAIC_Click()
        {
            SortDistributions(Strings.GetResourceString("SortByAIC"));
        }

        void mnuSortBIC_Click()
        {
            SortDistributions(Strings.GetResourceString("SortByBIC"));
        }

        private void SortButton_Click(object sender, EventArgs e)
        {
            // Both drop-down menus open at the lower-left corner of their button.
            sortMenu.Show(btnSort, new Point(0, btnSort.Height));
        }
        
        private void ReportButton_Click(object sender, EventArgs e)
        {
        	// The Report button opens the parameter editor for the selected distribution.
        	ShowParameterEditor();
        }

        void mnuExportResults_Click()
        {
            ExportResults(false);
        }

        void mnuExportResultsXLS_Click()
        {
            ExportResults(true);
        }

        void mnuShowTable_Click()
        {
            ShowResultsTable();
        }

        void ActionsButton_Click(object sender, EventArgs e)
        {
            actionsMenu.Show(btnActions, new Point(0, btnActions.Height));
        }
        
        /// <summary>
        /// Each tab handler only forwards to the matching Show method.
        /// </summary>
        void PdfTab_Click(object sender, EventArgs e) {
        	ShowPdf();
        }

        void CdfTab_Click(object sender, EventArgs e) {
        	ShowCdf();
        }

        void SurvivalTab_Click(object sender, EventArgs e) {
        	ShowSurvival();
        }

        void HazardTab_Click(object sender, EventArgs e) {
        	ShowHazard();
        }

        void CumulativeHazardTab_Click(object sender, EventArgs e) {
        	ShowCumulativeHazard();
        }

        private void CdfGofTab_Click(object sender, System.EventArgs e)
        {
        	ShowCdfGof();
        }

        private void QQTab_Click(object sender, System.EventArgs e)
        {
        	ShowQQ();
        }

        private void PPTab_Click(object sender, System.EventArgs e)
        {
        	ShowPP();
        }

        /// <summary>
        /// Provides a function value for the main distribution (function of pdf etc.)
        /// </summary>
        private float PlotValueY(float x)
        {
            // Adapts the two-argument curve function to the one-argument form the series takes,
            // reading the selected distribution on each call.
            return this.getPlotValueY(x, this.selectedDistribution);
        }

        #endregion

        /// <summary>
        /// Disposes the components container, if one exists, before the base form cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Starts maximized and centered, with a minimum size, and hooks Load and Resize, which
        /// drive the first layout and every later one.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1387, 754);
            this.MinimumSize = new System.Drawing.Size(1000, 800);
            this.Name = Strings.GetResourceString("FormName");
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = Strings.GetResourceString("FormTitle");
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.Resize += new System.EventHandler(this.Main_Resize);
            this.ResumeLayout(false);
        }
    }
}
