/*
 * Lets the user pick a probability distribution, plot one of five functions of it (PDF, CDF, SF,
 * HF or CHF), and animate one parameter between a start and end value while the others stay fixed.
 * Selecting a tab sets plotFunction, yAxisLabel and yMaxFunction. Every redraw goes through
 * ctl_PlotDistributionCalculations, which rebuilds a single function series and rescales the y
 * axis. Choosing a distribution rebinds the x axis and refills the parameter list, whose selection
 * rebuilds the fixed-parameter inputs. Load must select a tab before the distribution so that
 * plotFunction exists when the first plot is requested. A WinForms timer drives the animation, one
 * step per tick.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using App.Backup;
using Lib;
using System.Linq;
using Graph;
using ChartData;
using System.ComponentModel;
using QuanoVan.Distribution;
using QuanoVan.Properties;
using Support;

namespace App.Panels
{
    public class DistributionFitForm : Form
    {
        /// <summary>
        /// Gap around the side controls and the graph; the tab height derives from it as 2 * 20 +
        /// 10 = 50.
        /// </summary>
        private const int OuterMargin = 20;
        /// <summary>
        /// The graph panel starts at the right edge of the side panel, so this width also fixes the
        /// graph panel's left offset.
        /// </summary>
        private const int SidePanelWidth = 360;
        private TabBar tabBar;
        /// <summary>
        /// Guards ctl_Resize until every panel and the graph exist.
        /// </summary>
        private bool isInitialized;
        private Panel sidePanel;
        private Panel graphPanel;
        private ComboBoxField distributionField;
        private Panel parameterPanel;
        private FlowLayoutPanel fixedParameterFlow;
        private ActionButton startStopButton;
        private ComboBoxField parameterField;
        private TextBoxEditor startValueField;
        private TextBoxEditor endValueField;
        /// <summary>
        /// Preloaded from the catalog's first name in the constructor and replaced on every
        /// distribution selection.
        /// </summary>
        private BaseDistribution distribution;
        private GraphControl graph;
        /// <summary>
        /// Null until a tab is selected; ctl_PlotDistributionCalculations returns early while it is
        /// null.
        /// </summary>
        private Func<float, BaseDistribution, float> plotFunction;
        private Timer animationTimer;
        private bool isAnimating;
        /// <summary>
        /// Position in the sweep, from 0 to animationSteps inclusive, wrapping back to 0 after the
        /// last step.
        /// </summary>
        private int animationStep;
        private ToolTip toolTip;
        private IContainer components;
        /// <summary>
        /// The current distribution's parameters in dictionary value order; index i in
        /// parameterField maps to parameters[i].
        /// </summary>
        private List<DistParameter> parameters = new List<DistParameter>();
        private Padding parameterMargin = new Padding(0, 6, 0, 6);
        private Func<BaseDistribution, float> yMaxFunction = dist => 1f;
        private string yAxisLabel = Strings.crv();
        /// <summary>
        /// With 50 steps a full sweep takes 51 ticks, each at least 100 ms apart because the timer
        /// restarts only after a redraw.
        /// </summary>
        private int animationSteps = 50;
        private int animationInterval = 100;

        #region Initialization
        /// <summary>
        /// Builds the tab strip, the side panel with the distribution selector, animation fields
        /// and fixed-parameter flow, and the graph panel. Sizes left unset here are filled in by
        /// ctl_Resize.
        /// </summary>
        public DistributionFitForm()
        {
            InitializeComponent();
            this.Icon = LogoResources.GetLogoIcon();

            TabBar.TabStyle tabStyle = TabBar.TabStyle.BACKGROUND;
            int tabHeight = OuterMargin * 2 + 10;
            this.tabBar = new TabBar(200, tabHeight, Color.White, AppColors.DarkGrayShade, AppFonts.BodyBoldFont, 1, tabStyle, Color.WhiteSmoke, AppColors.DarkGrayShade, false);
            this.tabBar.DefaultColor = AppColors.MutedGridColor;

            this.toolTip = new ToolTip();
            // Each tab calls a plot handler that swaps plotFunction, the label and the y-scale
            // rule before redrawing.
            this.tabBar.AddTab(Strings.dks(), ctl_PlotDensity, tabHeight, null).ApplyTooltip(this.toolTip, Strings.dkt());
            this.tabBar.AddTab(Strings.dku(), ctl_PlotCumulative, tabHeight, null).ApplyTooltip(this.toolTip, Strings.dkv());
            this.tabBar.AddTab(Strings.dkw(), ctl_PlotSurvival, tabHeight, null).ApplyTooltip(this.toolTip, Strings.dkx());
            this.tabBar.AddTab(Strings.dky(), ctl_PlotHazard, tabHeight, null).ApplyTooltip(this.toolTip, Strings.dkz());
            this.tabBar.AddTab(Strings.dla(), ctl_PlotCumulativeHazard, tabHeight, null).ApplyTooltip(this.toolTip, Strings.dlb());

            this.Controls.Add(this.tabBar.Strip);
            this.BackColor = AppColors.SuccessColor;
            this.sidePanel = new Panel
            {
                Width = SidePanelWidth,
                Top = this.tabBar.Strip.Bottom,
                Left = 0,
                BackColor = Color.WhiteSmoke
            };
            this.Controls.Add(this.sidePanel);
            this.graphPanel = new Panel
            {
                Top = this.tabBar.Strip.Bottom,
                Left = this.sidePanel.Right,
                BackColor = Color.White,
            };
            this.Controls.Add(this.graphPanel);

            // The graph is created before the combo boxes whose handlers draw into it.
            this.ctl_CreateGraph();

            this.distributionField = FieldFactory.CreateComboBox(Strings.dgc(), 320, 80, 4);
            this.distributionField.Top = OuterMargin;
            this.distributionField.Left = OuterMargin;
            DistributionCatalog library = DistributionCatalog.GetInstance();
            string[] names = library.GetNames().ToArray();
            this.distributionField.GetComboBox().Items.AddRange(names);
            // names[0] needs the catalog to be non-empty; Load later selects index 0 again and
            // fetches it through the selection handler.
            this.distribution = library.GetDistribution(names[0]);
            this.sidePanel.Controls.Add(this.distributionField);

            this.parameterPanel = new Panel
            {
                Width = 340,
                Left = OuterMargin,
                Top = this.distributionField.Bottom,
                AutoScroll = true
            };
            this.sidePanel.Controls.Add(this.parameterPanel);
            // The start/stop button sits at the top of parameterPanel, and each later field is
            // placed below the bottom of the one before.
            this.startStopButton = ControlFactory.CreateActionButton(Strings.dlc(), 120, 32, 0, 0, AppColors.ChartFillColor, Resources.start);
            this.startStopButton.Click += this.ctl_StartStop;
            this.parameterPanel.Controls.Add(this.startStopButton);

            int textboxWidth = 300;
            this.parameterField = FieldFactory.CreateComboBox(Strings.dld(), textboxWidth, 80, 4);
            this.parameterField.Top = this.startStopButton.Bottom + 10;
            this.parameterPanel.Controls.Add(this.parameterField);
            this.startValueField = FieldFactory.CreateTextField(Strings.dle(), textboxWidth, 80, 4);
            this.startValueField.Top = this.parameterField.Bottom;
            this.parameterPanel.Controls.Add(this.startValueField);
            this.endValueField = FieldFactory.CreateTextField(Strings.dlf(), textboxWidth, 80, 4);
            this.endValueField.Top = this.startValueField.Bottom;
            this.parameterPanel.Controls.Add(this.endValueField);
            TextDivider clickPlotPanel = ControlFactory.CreateStyledPanel(Strings.dlg(), textboxWidth, this.endValueField.Bottom + 10, 0);
            this.parameterPanel.Controls.Add(clickPlotPanel);
            // Grows and shrinks with its content, one text field per fixed parameter, stacked
            // top-down.
            this.fixedParameterFlow = new FlowLayoutPanel
            {
                FlowDirection = FlowDirection.TopDown,
                Left = 0,
                Top = clickPlotPanel.Bottom + 10,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink
            };
            this.parameterPanel.Controls.Add(this.fixedParameterFlow);

            // Handlers are attached only after every field exists, since the parameter handler
            // writes to the start and end fields and to the flow.
            this.parameterField.GetComboBox().SelectedIndexChanged += this.ctl_SelectParameter_IndexChanged;
            this.distributionField.GetComboBox().SelectedIndexChanged += this.ctl_SelectDistribution_IndexChanged;
            this.animationTimer = new Timer { Interval = animationInterval };
            this.animationTimer.Tick += this.ctl_Animate;
            this.isInitialized = true;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Each tick stops the timer first so a slow redraw cannot overlap the next tick, and
        /// restarts it only if animation is still on. The value is a linear interpolation: start 1,
        /// end 3 and step 25 of 50 give 1 + 2 * 25 / 50 = 2.
        /// </summary>
        private void ctl_Animate(object sender, EventArgs e)
        {
            this.animationTimer.Enabled = false;
            double first = Convert.ToDouble(this.startValueField.GetFormattedValue());
            double last = Convert.ToDouble(this.endValueField.GetFormattedValue());
            double start = Convert.ToDouble(this.startValueField.GetFormattedValue());
            double value = start + (last - first) * this.animationStep / this.animationSteps;
            // Writes the value into the parameter at the selected combo index before redrawing.
            this.parameters[this.parameterField.GetComboBox().SelectedIndex].Value = value;
            this.ctl_PlotDistributionCalculations();
            this.animationStep++;
            // After step 50 the counter wraps to 0, so the sweep jumps back to the start value
            // rather than reversing.
            if (this.animationStep > this.animationSteps)
            {
                this.animationStep = 0;
            }
            if (this.isAnimating)
            {
                this.animationTimer.Enabled = true;
            }
        }
        /// <summary>
        /// Zoom and pan work on the x axis only, and both axes are hidden but kept enabled. The
        /// initial ranges are y 0 to 1 in steps of 0.2 and x 0 to 6 in steps of 0.1. The x range is
        /// rebound when a distribution is chosen and the y range on every redraw.
        /// </summary>
        private void ctl_CreateGraph()
        {
            this.graph = new GraphControl
            {
                Padding = new Padding(0),
                Left = OuterMargin,
                Top = OuterMargin,
            };
            this.graph.TitleFont(AppFonts.CreateFont(true));
            this.graph.Font = AppFonts.CreateFont(false);
            this.graph.ZoomMode(GraphZoomMode.XAxis);
            this.graph.PanMode(GraphPanMode.XAxis);
            this.graph.XAxis().IsVisible = false;
            this.graph.XAxis().IsEnabled = true;
            this.graph.YAxis().IsVisible = false;
            this.graph.YAxis().IsEnabled = true;
            this.graph.XAxis().Label = Strings.dlh();
            this.graph.PreserveAspect(true);
            this.graph.Annotations().IsVisible(true);
            this.graph.Annotations().BackColor(Color.White);
            this.graph.Annotations().BorderColor(Color.Black);
            this.graph.YAxis().BindData(new NumericRange(Strings.crv(), 0F, 1F, 0.2F));
            this.graph.XAxis().BindData(new NumericRange(Strings.dlh(), 0F, 6F, 0.1F));
            this.graph.SettingsRequested = this.ctl_ShowGraphSettings;
            ChartHelper.ApplyStyle(this.graph);
            this.graphPanel.Controls.Add(this.graph);
        }
        /// <summary>
        /// Normally yMax is the PDF at the mode plus 10% headroom, so a peak density of 0.4 gives
        /// 0.44.
        /// </summary>
        private void ctl_PlotDensity()
        {
            this.plotFunction = (x, dist) => (float)dist.PDF(x);
            this.yAxisLabel = Strings.dks();
            this.yMaxFunction = dist =>
            {
                double mode = dist.GetMode();
                if (
                    double.IsNaN(mode)
                    || double.IsInfinity(mode)
                    || double.IsInfinity(dist.PDF(mode)))
                {
                    //  We can't trust the mode function. We therefore have to find the maximum count by double checking
                    //  the left and right limits. The only problem with the right limit is that it is often infinity.
                    //  In that situation, we attempt to iterate a bit further...
                    double[] limits = dist.PlotXLimit(2);
                    double start = limits[0];
                    double stop = limits[1];
                    // Ten equal samples across the limits, with 40% headroom on the largest;
                    // limits 0 and 5 give a step of 0.5.
                    double step = (stop - start) / 10;
                    return (float)BaseDistribution.MaxValue(dist.PDF, start, stop, step) * 1.4f;
                }
                else
                {
                    return (float)dist.PDF(mode) * 1.1f;
                }
            };
            this.ctl_PlotDistributionCalculations();
        }
        /// <summary>
        /// CDF values lie between 0 and 1, so the y axis is fixed at 1.
        /// </summary>
        private void ctl_PlotCumulative()
        {
            this.plotFunction = (x, dist) => (float)dist.CDF(x);
            this.yAxisLabel = Strings.dku();
            this.yMaxFunction = dist => 1f;
            this.ctl_PlotDistributionCalculations();
        }
        /// <summary>
        /// Survival values also lie between 0 and 1, so the fixed top of 1 fits.
        /// </summary>
        private void ctl_PlotSurvival()
        {
            this.plotFunction = (x, dist) => (float)dist.SF(x);
            this.yAxisLabel = Strings.dkw();
            this.yMaxFunction = dist => 1f;
            this.ctl_PlotDistributionCalculations();
        }
        /// <summary>
        /// Open plot limits are replaced first: a left limit of double.MinValue becomes 1 and a
        /// right limit of double.MaxValue becomes 10. HF is then sampled in ten steps and the
        /// maximum gets 20% headroom, falling back to 1 when it is NaN or infinite. Limits 0 and 10
        /// give a step of 1, and a maximum of 2 yields 2.4.
        /// </summary>
        private void ctl_PlotHazard()
        {
            this.plotFunction = (x, dist) => (float)dist.HF(x);
            this.yAxisLabel = Strings.dky();
            this.yMaxFunction = dist =>
            {
                double[] plotLimit = dist.PlotXLimit(5);
                double start = plotLimit[0];
                double stop = plotLimit[1];
                if (start == double.MinValue)
                {
                    start = 1;
                }
                if (stop == double.MaxValue)
                {
                    stop = 10;
                }
                double step = (stop - start) / 10;
                double maxValue = BaseDistribution.MaxValue(dist.HF, start, stop, step);
                if (double.IsNaN(maxValue) || double.IsInfinity(maxValue))
                {
                    return 1;
                }
                else
                {
                    return (float)(1.2 * maxValue);
                }

            };
            this.ctl_PlotDistributionCalculations();
        }
        /// <summary>
        /// A cumulative hazard never decreases, so its value at the right plot limit is the largest
        /// shown. A value of 3.0 gives 3.6, while NaN or infinity falls back to 1.
        /// </summary>
        private void ctl_PlotCumulativeHazard()
        {
            this.plotFunction = (x, dist) => (float)dist.CHF(x);
            this.yAxisLabel = Strings.dla();
            this.yMaxFunction = dist =>
            {
                double[] limits = dist.PlotXLimit(10);
                float rightEdge = (float)dist.CHF(limits[1]);
                if (float.IsNaN(rightEdge) || float.IsInfinity(rightEdge))
                {
                    return 1;
                }
                else
                {
                    return rightEdge * 1.2F;
                }
            };
            this.ctl_PlotDistributionCalculations();
        }
        /// <summary>
        /// Checks in order: invalid parameters show a message, and an unauthorized distribution
        /// shows a message whose action closes the dialog and opens ModalOptions at page 0. Only
        /// after that does the button toggle. Stopping resets the step and re-enables the inputs.
        /// Starting also needs valid start and end fields, then locks the inputs so the selection
        /// read on each tick stays fixed.
        /// </summary>
        private void ctl_StartStop()
        {
            if (!this.distribution.AreParametersValid())
            {
                ControlFactory.ShowMessage(
                    Strings.dli(),
                    Strings.dlj(),
                    Strings.crv(),
                    null,
                    null);
                return;
            }
            if (!AppConstants.IsAuthorized(this.distribution.Name))
            {
                ControlFactory.ShowMessage(
                    Strings.dlk(),
                    Strings.dlj(),
                    Strings.dit(), dialog =>
                    {
                        // The callback handles a null dialog and still opens the options.
                        if (dialog != null)
                        {
                            dialog.SetShowCloseButton(false);
                            dialog.CloseDialog();
                        }

                        ModalOptions options = new ModalOptions();
                        options.ShowPage(0);
                    },
                    null);
                return;
            }
            if (this.isAnimating)
            {
                this.animationTimer.Stop();
                this.animationStep = 0;
                this.startStopButton.Text = Strings.dlc();
                this.isAnimating = false;
                this.ctl_EnableInputs(true);
                return;
            }
            // Every tick reads the start and end values, so both must be valid before the start.
            if (!this.startValueField.Validate() || !this.endValueField.Validate())
            {
                return;
            }
            this.animationStep = 0;
            this.isAnimating = true;
            this.startStopButton.Text = Strings.dll();
            this.ctl_EnableInputs(false);
            this.animationTimer.Start();
        }
        /// <summary>
        /// Rebuilds parameters from the current distribution and lists each one in the combo.
        /// Setting SelectedIndex to 0 then runs ctl_SelectParameter_IndexChanged, which builds the
        /// fixed inputs and redraws.
        /// </summary>
        private void ctl_DisplayParameterBox()
        {
            this.parameterField.GetComboBox().Items.Clear();
            this.parameters = this.distribution.Parameters.Values.ToList();
            foreach (var parameter in this.parameters)
            {
                this.parameterField.GetComboBox().Items.Add(parameter.GetNameSymbol());
            }
            this.parameterField.GetComboBox().SelectedIndex = 0;
        }
        /// <summary>
        /// The start/stop button is left out, so a running animation can still be stopped.
        /// </summary>
        private void ctl_EnableInputs(bool enabled)
        {
            this.distributionField.Enabled = enabled;
            this.parameterField.Enabled = enabled;
            this.startValueField.Enabled = enabled;
            this.endValueField.Enabled = enabled;
            this.fixedParameterFlow.Enabled = enabled;
        }
        #endregion
        #region Eventhandlers
        /// <summary>
        /// Points the start and end fields at the chosen parameter, setting label, validator and
        /// current value so a sweep begins at the present value. It then recreates one validated
        /// input per other parameter, each wired through a ParameterBinding. These inputs are
        /// enabled only for authorized distributions. A negative index means nothing is selected,
        /// and the handler then does nothing.
        /// </summary>
        private void ctl_SelectParameter_IndexChanged()
        {
            int i = this.parameterField.GetComboBox().SelectedIndex;
            if (i < 0)
            {
                return;
            }
            DistParameter activePar = this.parameters[i];
            this.startValueField.Text = Strings.dlm() + activePar.Symbol;
            this.startValueField.Validator = activePar.GetInputValidation();
            this.endValueField.Text = Strings.dln() + activePar.Symbol;
            this.endValueField.Validator = activePar.GetInputValidation();
            this.startValueField.GetTextBox().Text = activePar.Value.ToString();
            this.endValueField.GetTextBox().Text = activePar.Value.ToString();
            // Old inputs are dropped, and new ones are built for every selection change.
            this.fixedParameterFlow.Controls.Clear();
            int textboxWidth = 300;
            for (int j = 0; j < this.parameters.Count; j++)
            {
                var binding = new ParameterBinding();
                if (j != i) //  Skip the parameter used for the dynamic plotting of parameters.
                {
                    binding.parameter = this.parameters[j];
                    binding.inputBox = FieldFactory.CreateTextField(binding.parameter.GetNameSymbol(), textboxWidth, 80, 4);
                    binding.inputBox.Margin = this.parameterMargin;
                    binding.inputBox.Validator = binding.parameter.GetInputValidation();
                    binding.inputBox.GetTextBox().Text = binding.parameter.Value.ToString();
                    this.fixedParameterFlow.Controls.Add(binding.inputBox);
                    binding.inputBox.GetTextBox().TextChanged += binding.OnInputTextChanged;
                    binding.inputBox.Enabled = AppConstants.IsAuthorized(this.distribution.Name);
                }
            }
            this.ctl_PlotDistributionCalculations();
        }
        /// <summary>
        /// Looks up the distribution by the combo's text and rebinds the x axis to a range built
        /// from PlotXLimit(5), with its minimum pinned to the left limit. Listing the parameters
        /// afterwards causes the redraw.
        /// </summary>
        private void ctl_SelectDistribution_IndexChanged()
        {
            this.fixedParameterFlow.Controls.Clear();
            DistributionCatalog library = DistributionCatalog.GetInstance();
            this.distribution = library.GetDistribution(this.distributionField.GetInputText());
            double[] plotRange = this.distribution.PlotXLimit(5);
            var range = NumericRange.CreateFromRange((float)plotRange[0], (float)plotRange[1], 10F, false);
            range.SetMin((float)plotRange[0]);
            range.SetLabel(Strings.dlh());
            this.graph.XAxis().BindData(range);
            this.ctl_DisplayParameterBox();
        }
        /// <summary>
        /// Does nothing until both a distribution and a plot function exist, or while the
        /// parameters are invalid, which leaves the last graph on screen. Otherwise it replaces all
        /// series with one FunctionSeries sampled every 0.01 along x, captions it from each
        /// parameter's symbol and value, and rebinds the y axis from 0 to yMaxFunction's result.
        /// </summary>
        private void ctl_PlotDistributionCalculations()
        {
            if (this.distribution == null || this.plotFunction == null)
            {
                return;
            }
            if (!this.distribution.AreParametersValid())
            {
                return;
            }
            this.graph.Series().Clear();
            FunctionSeries series = new FunctionSeries(this.ctl_EvaluateFunction);
            string caption = Strings.crv();
            foreach (DistParameter parameter in this.parameters)
            {
                if (caption.Length > 0)
                {
                    caption += Strings.dlo();
                }
                caption += string.Format(Strings.dlp(), parameter.Symbol, parameter.Value);
            }
            series.Text(caption);
            series.SetStep(0.01f);
            series.LineWidth = 2f;
            series.LineColor = ColorPalette.GetColorAt(0);
            series.ShowMarkers = false;
            this.graph.Series().Add(series);
            // yMax is recomputed on every redraw, so an animated parameter rescales the y axis on
            // each tick.
            float yMax = this.yMaxFunction(this.distribution);
            NumericRange range = NumericRange.CreateFromRange(0f, yMax, 6f, false);
            range.SetMin(0f);
            range.SetMax(yMax);
            range.SetLabel(this.yAxisLabel);
            this.graph.YAxis().BindData(range);
            this.graph.Invalidate();
        }
        #endregion
        #region Private
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Opens maximized and centred; Load sets up the first plot, Resize lays out the panels and
        /// FormClosing disposes the timer.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DistributionFitForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1078, 744);
            this.MinimumSize = new System.Drawing.Size(1000, 700);
            this.Name = Strings.dlr();
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = Strings.dls();
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += this.ctl_FormClosing;
            this.Load += this.ctl_FormLoad;
            this.Resize += this.ctl_Resize;
            this.ResumeLayout(false);

        }

        private void ctl_FormLoad(object sender, EventArgs e)
        {
            // The tab is selected first so plotFunction is set before choosing the distribution
            // triggers the first plot. The layout runs first, because without a window manager the
            // maximized state brings no Resize before Load.
            this.ctl_Resize(sender, e);
            this.tabBar.SelectTab(0);
            this.distributionField.GetComboBox().SelectedIndex = 0;
        }
        /// <summary>
        /// Hooked to graph.SettingsRequested in ctl_CreateGraph.
        /// </summary>
        private void ctl_ShowGraphSettings()
        {
            ChartHelper.ShowSettings(this.graph, null, null);
        }
        /// <summary>
        /// Adapts the series' one-argument callback to plotFunction, so each evaluation uses
        /// whatever distribution and tab are current.
        /// </summary>
        private float ctl_EvaluateFunction(float x)
        {
            return this.plotFunction(x, this.distribution);
        }
        /// <summary>
        /// Disposing the timer on close stops further ticks from reaching the closing form.
        /// </summary>
        private void ctl_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.animationTimer != null)
            {
                this.animationTimer.Dispose();
            }
        }

        /// <summary>
        /// Fills the area below the tab strip. The side and graph panels take the full remaining
        /// height, and the graph panel takes the width to the right of the side panel. The graph is
        /// the panel width minus both margins, with its height capped at that width. With a client
        /// area of 1078x744 and the strip bottom at 50, the graph panel is 718 wide and the graph
        /// is 678 wide and min(678, 694 - 40) = 654 high.
        /// </summary>
        private void ctl_Resize(object sender, EventArgs e)
        {
            if (!this.isInitialized)
            {
                return;
            }
            this.tabBar.Strip.Width = this.ClientSize.Width;
            int availableHeight = this.ClientSize.Height - this.sidePanel.Top;
            this.sidePanel.Height = availableHeight;
            this.graphPanel.Height = availableHeight;
            this.graphPanel.Width = this.ClientSize.Width - this.graphPanel.Left;
            this.parameterPanel.Height = availableHeight - this.parameterPanel.Top;
            this.graph.Width = this.graphPanel.Width - 2 * OuterMargin;
            this.graph.Height = Math.Min(this.graph.Width, availableHeight - 40);  //  This is to keep it at square.
        }
        /// <summary>
        /// Event-signature wrappers let the tab strip, button and combo boxes call the
        /// parameterless methods.
        /// </summary>
        private void ctl_PlotDensity(object sender, EventArgs e)
        {
            this.ctl_PlotDensity();
        }
        private void ctl_PlotCumulative(object sender, EventArgs e)
        {
            this.ctl_PlotCumulative();
        }
        private void ctl_PlotSurvival(object sender, EventArgs e)
        {
            this.ctl_PlotSurvival();
        }
        private void ctl_PlotHazard(object sender, EventArgs e)
        {
            this.ctl_PlotHazard();
        }
        private void ctl_PlotCumulativeHazard(object sender, EventArgs e)
        {
            this.ctl_PlotCumulativeHazard();
        }
        private void ctl_StartStop(object sender, EventArgs e)
        {
            this.ctl_StartStop();
        }
        private void ctl_SelectParameter_IndexChanged(object sender, EventArgs e)
        {
            this.ctl_SelectParameter_IndexChanged();
        }
        private void ctl_SelectDistribution_IndexChanged(object sender, EventArgs e)
        {
            this.ctl_SelectDistribution_IndexChanged();
        }
        #endregion
        //  This one is for the individual textbox things.
        private sealed class ParameterBinding
        {
            /// <summary>
            /// Links one fixed-parameter text field to its DistParameter; one is created per field
            /// in ctl_SelectParameter_IndexChanged.
            /// </summary>
            public TextBoxEditor inputBox;
            public DistParameter parameter;
            /// <summary>
            /// Invalid text leaves the parameter at its last valid value. Valid text is written
            /// straight into it and takes effect on the next redraw, since this handler starts
            /// none.
            /// </summary>
            internal void OnInputTextChanged(object sender, EventArgs e)
            {
                if (inputBox.Validate() == false)
                {
                    return;
                }
                this.parameter.Value = Convert.ToDouble(this.inputBox.GetFormattedValue());
            }
        }
    }
}
