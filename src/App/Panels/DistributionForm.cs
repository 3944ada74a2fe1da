/*
 * Builds a window that plots one chosen probability distribution family, with several parameter
 * sets side by side, in five views: density, cumulative distribution, survival, hazard and
 * cumulative hazard. The constructor lays out three areas: a tab strip, a chart panel, and a
 * sidebar holding the family combo box and a scrolling column of parameter cards that ends in an
 * add button. Each tab sets a value function, a y-axis scale function and a y title, then redraws.
 * Cards share one list, and adding, removing or editing a card calls back into UpdatePlot.
 * UpdatePlot rebuilds every series and fits both axes to the union of the cards' ranges.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using App.Backup;
using ChartData;
using QuanoVan.Distribution;
using Support;

namespace App.Panels
{
    /// <summary>
    /// Zeigt Wahrscheinlichkeitsverteilungsfunktionen an
    /// </summary>
    public class DistributionForm : Form
    {
        private const int Spacing = 20;
        /// <summary>
        /// Sidebar width is the 320-pixel card and field width plus a 20-pixel margin on each side,
        /// 360 in all.
        /// </summary>
        private const int SidebarWidth = 20 + 320 + 20;
        private List<DistributionCard> cards = new List<DistributionCard>();
        private TabBar tabBar;
        /// <summary>
        /// Set last in the constructor. OnFormResize is wired in InitializeComponent before the
        /// panels and graph exist, and it returns early until this is true.
        /// </summary>
        private bool initialized = false;
        private Panel sidebarPanel;
        private Panel chartPanel;
        private ComboBoxField distributionField;
        private Panel cardScrollPanel;
        private FlowLayoutPanel cardFlow;
        private ActionButton addButton;
        private Padding cardMargin = new Padding(0, 6, 0, 6);
        private GraphControl graph;
        /// <summary>
        /// Picked by the active tab, it maps an x value and a distribution to the plotted y. Series
        /// lambdas read it on every evaluation, so it has to be set before a series is drawn.
        /// </summary>
        private Func<float, BaseDistribution, float> valueFunc;
        /// <summary>
        /// Gives the y-axis top for one distribution, and UpdatePlot takes the largest over all
        /// valid cards. Defaults to 1 until a tab picks another.
        /// </summary>
        private Func<BaseDistribution, float> scaleFunc = m => 1;
        private string axisTitle = Strings.crv();
        private ToolTip toolTip;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        public DistributionForm()
        {
            InitializeComponent();
            {
                var tab = 44;
                tabBar = new TabBar(120, tab, Color.White, AppColors.DarkGrayShade, AppFonts.BodyBoldFont, 1,
                    TabBar.TabStyle.BACKGROUND, Color.WhiteSmoke, AppColors.DarkGrayShade, false);
                tabBar.DefaultColor = AppColors.MutedGridColor;
                toolTip = new ToolTip();
                tabBar.AddTab(Strings.dks(), PdfTab_Click, tab, null).ApplyTooltip(toolTip, Strings.dkt());
                tabBar.AddTab(Strings.dku(), CdfTab_Click, tab, null).ApplyTooltip(toolTip, Strings.dkv());
                tabBar.AddTab(Strings.dkw(), SurvivalTab_Click, tab, null).ApplyTooltip(toolTip, Strings.dkx());
                tabBar.AddTab(Strings.dky(), HazardTab_Click, tab, null).ApplyTooltip(toolTip, Strings.dkz());
                tabBar.AddTab(Strings.dla(), CumulativeHazardTab_Click, tab, null).ApplyTooltip(toolTip, Strings.dlb());
                Controls.Add(tabBar.Strip);
            }
            BackColor = AppColors.SuccessColor;

            sidebarPanel = new Panel()
            {
                Width = SidebarWidth,
                Top = tabBar.Strip.Bottom,
                Left = 0,
                BackColor = Color.WhiteSmoke,
            };
            Controls.Add(sidebarPanel);

            chartPanel = new Panel()
            {
                Top = tabBar.Strip.Bottom,
                Left = sidebarPanel.Right,
                BackColor = Color.White,
            };
            Controls.Add(chartPanel);

            CreateGraph();
            {
                var top = Spacing;
                {
                    // Without a valid license a caption is placed at the top, and the combo box
                    // moves down to the caption's bottom plus spacing: 20 + 60 + 20 = 100 instead
                    // of 20.
                    if (!LicenseManager.HasValidLicense())
                    {
                        var lbl = ControlFactory.CreateCaption(Strings.dmp(), AppColors.SelectionColor, null);
                        lbl.Width = SidebarWidth - Spacing * 2;
                        lbl.Height = 60;
                        lbl.Left = Spacing;
                        lbl.Top = Spacing;
                        lbl.SetCornerRatio(0.1f);
                        lbl.TextAlign = ContentAlignment.MiddleCenter;
                        sidebarPanel.Controls.Add(lbl);
                        top = lbl.Bottom + Spacing;
                    }
                }
                distributionField = FieldFactory.CreateComboBox(Strings.dgc(), 320, 80, 4);
                distributionField.Top = top;
                distributionField.Left = Spacing;
                var catalog = DistributionCatalog.GetInstance();
                distributionField.GetComboBox().Items.AddRange(catalog.GetNames().ToArray());
                // The index is set before the SelectedIndexChanged handler is attached further
                // down, so no card is created during construction; the first card comes from
                // OnFormLoad.
                distributionField.GetComboBox().SelectedIndex = 0;
                sidebarPanel.Controls.Add(distributionField);
            }
            // Its height is set in OnFormResize to fill the sidebar below the combo box, and
            // AutoScroll lets the auto-sized card column grow past it.
            cardScrollPanel = new Panel()
            {
                Width = SidebarWidth - Spacing,
                Left = Spacing,
                Top = distributionField.Bottom,
                AutoScroll = true,
            };
            sidebarPanel.Controls.Add(cardScrollPanel);
            cardFlow = new FlowLayoutPanel()
            {
                FlowDirection = FlowDirection.TopDown,
                Left = 0,
                Top = 0,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
            };
            cardScrollPanel.Controls.Add(cardFlow);
            addButton = ControlFactory.CreateActionButton(Strings.dee(), 120, 32, 0, 0, AppColors.ChartFillColor, QuanoVan.Properties.Resources.plus);
            addButton.Margin = cardMargin;
            addButton.Click += AddButton_Click;
            // The add button is the only initial item, and AddDistribution keeps it last in the
            // flow.
            cardFlow.Controls.Add(addButton);
            distributionField.GetComboBox().SelectedIndexChanged += DistributionField_SelectedIndexChanged;
            Icon = LogoResources.GetLogoIcon();
            initialized = true;
        }

        /// <summary>
        /// Erstellt und konfiguriert den Schaubildbereich.
        /// </summary>
        private void CreateGraph()
        {
            graph = new GraphControl()
            {
                Padding = new Padding(0),
                Left = Spacing,
                Top = Spacing,
            };
            graph.TitleFont(AppFonts.CreateFont(true));
            graph.Font = AppFonts.CreateFont(false);
            graph.ZoomMode(Graph.GraphZoomMode.XAxis);
            graph.PanMode(Graph.GraphPanMode.XAxis);
            graph.XAxis().IsVisible = false;
            graph.XAxis().IsEnabled = false;
            graph.YAxis().IsVisible = false;
            graph.YAxis().IsEnabled = false;
            graph.XAxis().Label = Strings.dlh();
            graph.PreserveAspect(true);
            graph.Annotations().IsVisible(true);
            graph.Annotations().BackColor(Color.White);
            graph.Annotations().BorderColor(Color.Black);
            // These ranges, 0 to 1 on y and 0 to 6 on x, hold until the first UpdatePlot with a
            // valid card rebinds both axes.
            graph.YAxis().BindData(new NumericRange(Strings.crv(), 0, 1, 0.2f));
            graph.XAxis().BindData(new NumericRange(Strings.dlh(), 0, 6, 0.1f));
            graph.SettingsRequested = ShowGraphSettings;
            ChartHelper.ApplyStyle(graph);
            chartPanel.Controls.Add(graph);
        }

        private void OnFormLoad(object sender, EventArgs e)
        {
            // The first tab is selected before the first card is added, so the value and scale
            // functions are chosen when the initial plot is drawn. The layout runs first, because
            // without a window manager the maximized state brings no Resize before Load.
            OnFormResize(sender, e);
            tabBar.SelectTab(0);
            AddDistribution();
        }
        private void ShowPdf()
        {
            valueFunc = PDF;
            axisTitle = Strings.dks();
            scaleFunc = Mode;
            UpdatePlot();
        }
        private void ShowCdf()
        {
            valueFunc = CDF;
            axisTitle = Strings.dku();
            // Cumulative distribution and survival values stay between 0 and 1, so a fixed top of
            // 1 fits every card.
            scaleFunc = One;
            UpdatePlot();
        }
        private void ShowSurvival()
        {
            valueFunc = SF;
            axisTitle = Strings.dkw();
            scaleFunc = One;
            UpdatePlot();
        }
        private void ShowHazard()
        {
            valueFunc = HF;
            axisTitle = Strings.dky();
            scaleFunc = HFMax;
            UpdatePlot();
        }
        private void ShowCumulativeHazard()
        {
            valueFunc = CHF;
            axisTitle = Strings.dla();
            scaleFunc = CHFMax;
            UpdatePlot();
        }

        private void AddDistribution()
        {
            var catalog = DistributionCatalog.GetInstance();
            var name = distributionField.GetFormattedValue();
            var distribution = catalog.GetDistribution(name);
            int width = 320;
            // Colors follow the card count at creation: the first card gets palette entry 0, the
            // next entry 1, and so on.
            var color = ColorPalette.GetColorAt(cards.Count);
            // The card calls RemoveDistribution when it is removed and UpdatePlot when its
            // parameters change.
            var card = new DistributionCard(distribution, width, color, cards.Count > 0, RemoveDistribution, UpdatePlot);
            card.GetPanel().Margin = cardMargin;
            cards.Add(card);
            // Removing and re-adding the button keeps it below the newest card.
            cardFlow.Controls.Remove(addButton);
            cardFlow.Controls.Add(card.GetPanel());
            cardFlow.Controls.Add(addButton);
            UpdatePlot();
        }

        private float One(BaseDistribution m) => 1;
        private float PDF(float x, BaseDistribution m) => (float)m.PDF(x);
        /// <summary>
        /// Returns the y-axis top for the density view: the density at the mode plus 10 percent, so
        /// a peak of 0.5 gives 0.55. When the mode is not finite or the density there is infinite,
        /// it samples the density across PlotXLimit(2) with a step of a tenth of that span and adds
        /// 40 percent to the largest value instead.
        /// </summary>
        private float Mode(BaseDistribution m)
        {
            var mode = m.GetMode();
            if (double.IsNaN(mode) || double.IsInfinity(mode) || double.IsInfinity(m.PDF(mode)))
            {
                var lmt = m.PlotXLimit(2);
                double l = lmt[0], r = lmt[1];
                double step = (r - l) / 10;
                return (float)BaseDistribution.MaxValue(m.PDF, l, r, step) * 1.4f;
            }
            return (float)m.PDF(mode) * 1.1f;
        }
        private float CDF(float x, BaseDistribution m) => (float)m.CDF(x);
        private float SF(float x, BaseDistribution m) => (float)m.SF(x);
        private float HF(float x, BaseDistribution m) => (float)m.HF(x);
        /// <summary>
        /// Samples the hazard across PlotXLimit(5) with a step of a tenth of the span and adds 20
        /// percent headroom. Unbounded ends are replaced, so limits of double.MinValue and
        /// double.MaxValue become 1 to 10 with a step of 0.9. A NaN or infinite maximum falls back
        /// to 1.
        /// </summary>
        private float HFMax(BaseDistribution m)
        {
            var ls = m.PlotXLimit(5);
            double l = ls[0], r = ls[1];
            if (l == double.MinValue) l = 1;
            if (r == double.MaxValue) r = 10;
            double step = (r - l) / 10;
            double val = BaseDistribution.MaxValue(m.HF, l, r, step);
            if (double.IsNaN(val) || double.IsInfinity(val)) return 1;
            return (float)(val * 1.2);
        }
        private float CHF(float x, BaseDistribution m) => (float)m.CHF(x);
        /// <summary>
        /// The cumulative hazard is read only at the right end of PlotXLimit(10), with 20 percent
        /// headroom, so a value of 3 there gives a top of 3.6. NaN or infinity gives 1.
        /// </summary>
        private float CHFMax(BaseDistribution m)
        {
            var ls = m.PlotXLimit(10);
            var val = (float)m.CHF(ls[1]);
            if (float.IsNaN(val) || float.IsInfinity(val)) return 1;
            return (float)(val * 1.2f);
        }

        private void UpdatePlot()
        {
            // With no cards the graph is left as it is.
            if (cards.Count == 0) return;
            UpdatePlot(cards);
        }

        /// <summary>
        /// Rebuilds every series from scratch. maxValue starts at 0, and l and r start inverted, so
        /// the first valid card sets the x span and later ones only widen it. Cards with invalid
        /// parameters add no series and leave the axes untouched.
        /// </summary>
        private void UpdatePlot(List<DistributionCard> data)
        {
            graph.Series().Clear();
            var maxValue = 0f;
            var l = float.MaxValue;
            var r = float.MinValue;
            foreach (var card in data)
            {
                if (card.GetDistribution().AreParametersValid())
                {
                    maxValue = Math.Max(maxValue, scaleFunc(card.GetDistribution()));
                    var xs = card.GetDistribution().PlotXLimit(5);
                    l = (float)Math.Min(l, xs[0]);
                    r = (float)Math.Max(r, xs[1]);
                    // The lambda captures this iteration's card and reads valueFunc each time it
                    // is evaluated.
                    var series = new FunctionSeries((x) =>
                     {
                         return valueFunc(x, card.GetDistribution());
                     });
                    series.SetStep(0.02f);
                    var label = Strings.crv();
                    // The legend text joins each parameter's symbol and value with the separator
                    // string, each pair formatted by the pattern string.
                    foreach (var par in card.GetDistribution().Parameters.Values)
                    {
                        if (label.Length > 0) label += Strings.dlo();
                        label += string.Format(Strings.dlp(), par.Symbol, par.Value);
                    }
                    series.Text(label);
                    series.SetStep(0.01f);
                    series.LineWidth = 2f;
                    series.LineColor = card.GetColor();
                    series.ShowMarkers = false;
                    graph.Series().Add(series);
                }
            }
            // With no valid card l is still above r, so the axes keep their ranges and only the
            // y title follows the view.
            if (l > r)
            {
                graph.YAxis().Label = axisTitle;
                graph.Invalidate();
                return;
            }
            // The y axis runs from exactly 0 to maxValue, because SetMin and SetMax override
            // whatever bounds CreateFromRange chose.
            var yRange = NumericRange.CreateFromRange(0f, maxValue, 8, false);
            yRange.SetMin(0f);
            yRange.SetMax(maxValue);
            yRange.SetLabel(axisTitle);
            graph.YAxis().BindData(yRange);
            // Only the lower x bound is forced to l.
            var xRange = NumericRange.CreateFromRange(l, r, 8, false);
            xRange.SetMin(l);
            xRange.SetLabel(Strings.dlh());
            graph.XAxis().BindData(xRange);
            graph.Invalidate();
        }

        private void OnFormResize(object sender, EventArgs e)
        {
            if (!initialized) return;
            tabBar.Strip.Width = ClientSize.Width;
            // Both panels fill the client height below the tab strip.
            var height = ClientSize.Height - sidebarPanel.Top;
            sidebarPanel.Height = height;
            chartPanel.Height = height;
            chartPanel.Width = ClientSize.Width - chartPanel.Left;
            cardScrollPanel.Height = height - cardScrollPanel.Top;
            graph.Width = chartPanel.Width - Spacing * 2;
            // The graph is at most square: a 1000-pixel chart panel with a height of 700 gives a
            // graph 960 wide and min(960, 660) = 660 high.
            graph.Height = Math.Min(graph.Width, height - Spacing * 2);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1078, 744);
            this.MinimumSize = new System.Drawing.Size(1000, 600);
            this.Name = Strings.dmq();
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = Strings.dmr();
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.Resize += new System.EventHandler(this.OnFormResize);
            this.ResumeLayout(false);
        }

        private void PdfTab_Click(object sender, EventArgs e)
        {
            ShowPdf();
        }

        private void CdfTab_Click(object sender, EventArgs e)
        {
            ShowCdf();
        }

        private void SurvivalTab_Click(object sender, EventArgs e)
        {
            ShowSurvival();
        }

        private void HazardTab_Click(object sender, EventArgs e)
        {
            ShowHazard();
        }

        private void CumulativeHazardTab_Click(object sender, EventArgs e)
        {
            ShowCumulativeHazard();
        }

        private void AddButton_Click(object sender, EventArgs e)
        {
            AddDistribution();
        }

        /// <summary>
        /// Changing the family drops all cards and starts over with one card of the new family. The
        /// add button is put back first so that AddDistribution can keep it last.
        /// </summary>
        private void DistributionField_SelectedIndexChanged(object sender, EventArgs e)
        {
            cards.Clear();
            cardFlow.Controls.Clear();
            cardFlow.Controls.Add(addButton);
            AddDistribution();
        }

        private void ShowGraphSettings()
        {
            ChartHelper.ShowSettings(graph, null, null);
        }

        /// <summary>
        /// The panel is taken out of the flow before it is disposed, then the remaining cards are
        /// replotted.
        /// </summary>
        private void RemoveDistribution(DistributionCard card)
        {
            cards.Remove(card);
            cardFlow.Controls.Remove(card.GetPanel());
            card.GetPanel().Dispose();
            UpdatePlot();
        }
    }
}
