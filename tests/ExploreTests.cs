using System;
using System.Linq;
using System.Reflection;
using App.Backup;
using App.Panels;
using ChartData;
using QuanoVan.Distribution;
using Xunit;

namespace QuanoVan.Tests
{
    public class ExploreTests
    {
        static T Get<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        static void Call(object o, string name, params object[] args) =>
            o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance, null,
                args.Select(a => a.GetType()).ToArray(), null).Invoke(o, args);

        static FunctionSeries Curve(GraphControl graph, int i = 0) => (FunctionSeries)graph.Series()[i];

        static DistributionForm ExplorerWith(string name)
        {
            var form = new DistributionForm();
            Call(form, "OnFormLoad", form, EventArgs.Empty);
            Get<ComboBoxField>(form, "distributionField").GetComboBox().SelectedItem = name;
            return form;
        }

        [Fact]
        public void ExplorerPlotsEachFunctionOfTheNormalCard()
        {
            using (var form = ExplorerWith(AppConstants.NormalDistributionName))
            {
                var tabs = Get<TabBar>(form, "tabBar");
                var graph = Get<GraphControl>(form, "graph");
                var dist = Get<System.Collections.Generic.List<DistributionCard>>(form, "cards").Single().GetDistribution();
                var functions = new Func<double, double>[] { dist.PDF, dist.CDF, dist.SF, dist.HF, dist.CHF };
                for (int tab = 4; tab >= 0; tab--)
                {
                    tabs.SelectTab(tab);
                    foreach (var x in new[] { -1.5f, 0f, 0.7f })
                        Assert.Equal((float)functions[tab](x), Curve(graph).GetFunction()(x), 5);
                }
                Assert.Equal(0.3989423f, Curve(graph).GetFunction()(0f), 5);
            }
        }

        [Fact]
        public void EditingAFreeCardParameterChangesItsSeries()
        {
            using (var form = ExplorerWith(AppConstants.NormalDistributionName))
            {
                var graph = Get<GraphControl>(form, "graph");
                var card = Get<System.Collections.Generic.List<DistributionCard>>(form, "cards").Single();
                var before = Curve(graph).GetFunction()(0f);
                var keys = card.GetDistribution().Parameters.Keys.ToList();
                var editor = card.GetPanel().Controls.OfType<TextBoxEditor>().ElementAt(keys.IndexOf("StandardDeviation"));
                Assert.True(editor.Enabled);
                editor.GetTextBox().Text = "2";
                Assert.Equal(2, card.GetDistribution().Parameters["StandardDeviation"].Value);
                Assert.Equal(before / 2, Curve(graph).GetFunction()(0f), 5);
            }
        }

        [Fact]
        public void OnlyCardWithInvalidParametersLeavesTheAxesAsTheyWere()
        {
            using (var form = ExplorerWith(AppConstants.NormalDistributionName))
            {
                var graph = Get<GraphControl>(form, "graph");
                var card = Get<System.Collections.Generic.List<DistributionCard>>(form, "cards").Single();
                var axes = new[] { graph.XAxis().GetData(), graph.YAxis().GetData() }.SelectMany(r => new[] { r.GetMin(), r.GetMax() }).ToArray();
                card.GetPanel().Controls.OfType<TextBoxEditor>().ElementAt(card.GetDistribution().Parameters.Keys.ToList().IndexOf("Mean")).GetTextBox().Text = "NaN";
                Get<TabBar>(form, "tabBar").SelectTab(1);
                Assert.Empty(graph.Series());
                Assert.Equal(axes, new[] { graph.XAxis().GetData(), graph.YAxis().GetData() }.SelectMany(r => new[] { r.GetMin(), r.GetMax() }));
            }
        }

        [Fact]
        public void GatedCardEditorIsDisabledWithoutLicence()
        {
            var catalog = DistributionCatalog.GetInstance();
            var gated = catalog.GetNames().First(n => !AppConstants.IsAuthorized(n));
            var card = new DistributionCard(catalog.GetDistribution(gated), 320, System.Drawing.Color.Red, false, null, null);
            Assert.False(LicenseManager.HasValidLicense());
            Assert.All(card.GetPanel().Controls.OfType<TextBoxEditor>(), e => Assert.False(e.Enabled));
        }

        [Fact]
        public void AnimationStepMovesTheParameterAndTheCurve()
        {
            using (var form = new DistributionFitForm())
            {
                Call(form, "ctl_FormLoad", form, EventArgs.Empty);
                Get<ComboBoxField>(form, "distributionField").GetComboBox().SelectedItem = AppConstants.NormalDistributionName;
                var dist = Get<BaseDistribution>(form, "distribution");
                Get<ComboBoxField>(form, "parameterField").GetComboBox().SelectedIndex = dist.Parameters.Keys.ToList().IndexOf("Mean");
                Get<TextBoxEditor>(form, "startValueField").GetTextBox().Text = "0";
                Get<TextBoxEditor>(form, "endValueField").GetTextBox().Text = "5";
                var graph = Get<GraphControl>(form, "graph");
                Call(form, "ctl_Animate", form, EventArgs.Empty);
                var first = Curve(graph).GetFunction()(0f);
                Assert.Equal(0, dist.Parameters["Mean"].Value);
                Call(form, "ctl_Animate", form, EventArgs.Empty);
                Assert.Equal(0.1, dist.Parameters["Mean"].Value, 10);
                Assert.NotEqual(first, Curve(graph).GetFunction()(0f));
            }
        }

        [Fact]
        public void AnimationDoesNotStartFromAnEndValueThatIsNotANumber()
        {
            using (var form = new DistributionFitForm())
            {
                Call(form, "ctl_FormLoad", form, EventArgs.Empty);
                Get<ComboBoxField>(form, "distributionField").GetComboBox().SelectedItem = AppConstants.NormalDistributionName;
                Get<TextBoxEditor>(form, "endValueField").GetTextBox().Text = "five";
                Call(form, "ctl_StartStop", form, EventArgs.Empty);
                Assert.False(Get<System.Windows.Forms.Timer>(form, "animationTimer").Enabled);
            }
        }
    }
}
