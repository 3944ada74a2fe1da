/*
 * Builds the WinForms panel that shows one distribution: a coloured caption badge, a button that
 * opens an HTML report in a modal, an optional delete button, and one text field per parameter.
 * The panel is built once in the constructor, and its height grows with the number of parameters.
 * Editing a field writes the parsed value straight into the distribution's Parameters. Once all
 * parameters are valid, it calls the validation callback. The delete button hands the card itself
 * to the delete callback, so the owner can tell which card to remove, and the getters expose the
 * distribution, colour and panel it needs.
 */
using NiceViews;
using QuanoVan;
using QuanoVan.Distribution;
using QuanoVan.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using App.Panels;
using Support;

namespace App.Backup
{
    internal class DistributionCard
    {
        private const int HeaderSize = 28;
        /// <summary>
        /// Parameter edits in this card are written into this object's Parameters, so the caller
        /// sees them through its own reference or through GetDistribution.
        /// </summary>
        private BaseDistribution distribution;
        private Color distributionColor;
        private Panel panel;
        private Action<DistributionCard> deleteCallback;
        private Action validationCallback;
        private ToolTip toolTip;

        public BaseDistribution GetDistribution()
        {
            return distribution;
        }

        public Color GetColor()
        {
            return distributionColor;
        }

        public Panel GetPanel()
        {
            return panel;
        }

        /// <summary>
        /// Both defaults are always replaced by the constructor's arguments, because the
        /// constructor is the only place that sets these fields.
        /// </summary>
        private int width = 200;
        private bool deletable = true;

        /// <summary>
        /// Every field is assigned before BuildPanel runs, because BuildPanel reads width,
        /// deletable, the colour and the distribution.
        /// </summary>
        public DistributionCard(
          BaseDistribution _distribution,
          int _width,
          Color _distributionColor,
          bool _deleteable,
          Action<DistributionCard> _deleteCb,
          Action _validationCb)
        {
            distribution = _distribution;
            this.width = _width;
            distributionColor = _distributionColor;
            this.deletable = _deleteable;
            deleteCallback = _deleteCb;
            validationCallback = _validationCb;
            BuildPanel();
        }

        private void BuildPanel()
        {
            Color bgLight = Color.White;
            panel = new Panel()
            {
                BackColor = bgLight,
                Width = width
            };
            toolTip = new ToolTip();
            // One padding value serves as the outer margin and as the gap between controls, so
            // changing it moves every control and the panel height.
            int padding = 8;
            CaptionLabel lblHeader = ControlFactory.CreateCaption(Strings.csg(), distributionColor, null);
            // HeaderSize sets the header row height used for the badge, both buttons and
            // elementTop.
            lblHeader.Width = HeaderSize;
            lblHeader.Height = HeaderSize;
            lblHeader.Left = padding;
            lblHeader.Top = padding;
            panel.Controls.Add(lblHeader);
            // The histogram button is 80 wide and sits one padding right of the badge, so its left
            // edge is 8 + 28 + 8 = 44.
            ActionButton btnHistogram = ControlFactory.CreateActionButton(Strings.dfw(), 80, HeaderSize, lblHeader.Right + padding, padding, bgLight, ImageExtensions.TintImage(Resources.statistics, AppColors.PanelColor));
            panel.Controls.Add(btnHistogram);
            btnHistogram.Click += new EventHandler(OnHistogramClicked);
            panel.Controls.Add(btnHistogram);
            toolTip.SetToolTip(btnHistogram, Strings.dfx());
            if (deletable)
            {
                // The close button is right-aligned: with width 200 its left edge is 200 - 8 - 28
                // = 164, leaving 8 pixels after its right edge.
                ActionButton btnClose = ControlFactory.CreateActionButton(Strings.crv(), HeaderSize, HeaderSize, width - padding - HeaderSize, padding, bgLight, ImageExtensions.TintImage(Resources.xclose, AppColors.PanelColor));
                panel.Controls.Add(btnClose);
                btnClose.Click += new EventHandler(OnDeleteClicked);
                toolTip.SetToolTip(btnClose, Strings.dfy());
            }

            // The header row starts at padding, so the first field's top, 28 + 8 = 36, is exactly
            // the header row's bottom edge.
            int elementTop = HeaderSize + padding;
            // Fields leave one padding on each side, for example 200 - 16 = 184 wide.
            int elementWidth = width - padding * 2;
            using (Dictionary<string, DistParameter>.KeyCollection.Enumerator enumerator = distribution.Parameters.Keys.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    // key is declared inside the loop body, so each TextChanged handler below
                    // captures its own parameter key rather than the last one.
                    string key = enumerator.Current;
                    DistParameter distParameter = distribution.Parameters[key];
                    TextBoxEditor numberAdapter = FieldFactory.CreateTextField(distParameter.Name + Strings.dfz() + distParameter.Symbol + Strings.dga(), elementWidth, 80, 4);
                    numberAdapter.Top = elementTop;
                    numberAdapter.Left = padding;
                    numberAdapter.GetTextBox().Text = distParameter.Value.ToString();
                    numberAdapter.Validator = distParameter.GetInputValidation();
                    // This handler runs on every text change, including partial input;
                    // OnParameterChanged decides whether the text is usable.
                    numberAdapter.GetTextBox().TextChanged += delegate
                    {
                        OnParameterChanged(key, numberAdapter);
                    };
                    panel.Controls.Add(numberAdapter);
                    // elementTop ends one padding below the last field, which gives the panel a
                    // bottom margin when it becomes the height.
                    elementTop = numberAdapter.Bottom + padding;
                    // A field can be edited only when HasValidLicense returns true or the
                    // distribution's name equals that one string; otherwise it shows the value
                    // read-only.
                    numberAdapter.Enabled = (LicenseManager.HasValidLicense() || distribution.Name.Equals(Strings.dca()));
                }
            }

            panel.Height = elementTop;
        }

        /// <summary>
        /// Text that fails its validator leaves the parameter unchanged. A valid value is stored
        /// even when the parameter set as a whole is invalid, but the callback fires only when
        /// AreParametersValid passes.
        /// </summary>
        private void OnParameterChanged(string parameterName, TextBoxEditor editor)
        {
            if (editor.Validate())
            {
                distribution.Parameters[parameterName].Value = Convert.ToDouble(editor.GetFormattedValue());
                if (distribution.AreParametersValid())
                {
                    validationCallback?.Invoke();
                }
            }
        }

        private void OnHistogramClicked(object sender, EventArgs e)
        {
            ModalDialog m_Form = ControlFactory.CreateModal(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.LARGE);
            WebBrowser wbBrowser = ControlFactory.CreateWebBrowser(0, 0, 100, 50);
            wbBrowser.WebBrowserShortcutsEnabled = true;
            wbBrowser.IsWebBrowserContextMenuEnabled = true;
            wbBrowser.ScrollBarsEnabled = true;
            // The report is rebuilt from the distribution on each click, so it reflects the latest
            // parameter edits.
            wbBrowser.DocumentText = ReportBuilder.BuildDistributionHtml(distribution);
            m_Form.AddControlRow(wbBrowser, 1f, 1f, false, Strings.crv());
            m_Form.SetTitle(distribution.Name + Strings.dgb());
            m_Form.SetCloseText(Strings.dfy());
            m_Form.ShowDialog();
        }

        private void OnDeleteClicked(object sender, EventArgs e)
        {
            // The card passes itself so the owner can find and remove this card's panel.
            deleteCallback?.Invoke(this);
        }
    }
}
