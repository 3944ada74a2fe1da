/*
 * Shows a single GraphControl in its own window and keeps it centred with a margin of one tenth of
 * the client size on each side. The constructor builds and styles the graph, binds fixed numeric
 * ranges to both axes while the axes themselves stay hidden, adds the graph to Controls and only
 * then sets isInitialized. Resize, which Load also calls, lays the graph out once that flag is
 * set. The graph's settings requests are passed on to ChartHelper.ShowSettings.
 */
using System;
using System.Windows.Forms;

using NiceViews;

using Lib;

using App.Backup;
using Support;
using QuanoVan.Properties;

namespace App.Panels
{

    internal partial class ChartForm : Form
    {

        /// <summary>
        /// Set last in the constructor, so the Resize handler ignores any call made before graph
        /// exists.
        /// </summary>
        bool isInitialized;
        GraphControl graph;

        public GraphControl Graph
        {
            get { return graph; }
        }

        public ChartForm() : base()
        {
            InitializeComponent();
            Icon = LogoResources.GetLogoIcon();

            // Create container
            int pad = 20;
            graph = new GraphControl()
            {
                Left = pad,
                Top = pad,
                Width = 400,
                Height = 400,
                Padding = new Padding(0)
            };
            graph.PreserveAspect(true);
            graph.TitleFont(AppFonts.CreateFont(true));
            graph.Font = AppFonts.CreateFont(false);

            graph.XAxis().IsEnabled = true;
            graph.XAxis().IsVisible = false;
            graph.YAxis().IsEnabled = true;
            graph.YAxis().IsVisible = false;
            graph.Annotations().IsVisible(false);

            NumericRange yAxis = new NumericRange(Strings.YAxisLabel(), 0f, 10f, 1f);
            graph.YAxis().BindData(yAxis);

            NumericRange xAxis = new NumericRange(Strings.XAxisLabel(), 0f, 8f, 1f);
            graph.XAxis().BindData(xAxis);
            graph.SettingsRequested = new Action(OnSettingsRequested);
            
            ChartHelper.ApplyStyle(graph);

            Controls.Add(graph);
            isInitialized = true;
        }

        void ChartForm_Load(object sender, EventArgs e)
        {
            // The layout runs here too, because without a window manager the maximized state
            // brings no Resize.
            ChartForm_Resize(sender, e);
        }
        void ChartForm_Resize(object sender, EventArgs e)
        {
            if (!isInitialized)
                return;

            // resize
            graph.Left = (int)(ClientSize.Width * 0.1); 
            // For a 1351 by 745 client area: Left 135, Top 74, Width 1351 - 270 = 1081, Height 745
            // - 148 = 597.
            graph.Top = (int)(ClientSize.Height * 0.1);
            graph.Width = ClientSize.Width - graph.Left * 2;
            graph.Height = ClientSize.Height - graph.Top * 2;
        }
        
        void OnSettingsRequested()
        {
            ChartHelper.ShowSettings(graph, null, null);
        }
    }

}
