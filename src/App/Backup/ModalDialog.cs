using App.Panels;
using NiceViews;
using Support;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace App.Backup
{
    /// <summary>
    /// The program's dialog: a borderless form whose RoundButton draws the title strip, the round
    /// close button and the dragging. Rows are stacked top-down in the body, buttons sit in the
    /// footer, and keyed fields return their values after ValidateFields has checked them.
    /// </summary>
    internal class ModalDialog : Form
    {
        private const int Spacing = LayoutSizes.Spacing16;
        private const int TitleHeight = 50;
        private const int FooterHeight = 64;
        private const int FieldHeight = 80;
        private const int CornerRadius = 12;
        private const int BorderWidth = 2;

        private RoundButton frame;
        private Panel bodyPanel;
        private Panel footerPanel;
        private Label descriptionLabel;
        private ActionButton cancelButton;
        private List<Control> buttons = new List<Control>();
        private List<Control> footerButtons = new List<Control>();

        /// <summary>
        /// Every field is checked by ValidateFields; only fields given a key are returned by GetValues.
        /// </summary>
        private List<InputBase> fields = new List<InputBase>();
        private Dictionary<string, InputBase> keyedFields = new Dictionary<string, InputBase>();

        private int rowTop = Spacing;
        private int rowLeft = Spacing;
        private int rowHeight;
        private bool closeOnEnter;
        private bool cancelVisible = true;
        private Color bodyColor = Color.White;

        public ModalDialog()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ShowInTaskbar = false;
            this.KeyPreview = true;
            this.Size = new Size(460, 300);
            this.frame = new RoundButton
            {
                Dock = DockStyle.Fill,
                Font = AppFonts.LargeBoldFont,
                ForeColor = Color.White
            };
            this.frame.SetCornerRadius(CornerRadius);
            this.frame.SetTopInset(Spacing);
            this.frame.SetLabelHeight(TitleHeight);
            this.frame.SetBorderWidth(BorderWidth);
            this.frame.AddCloseClicked(delegate (object sender, EventArgs e)
            {
                CloseDialog();
            });
            this.bodyPanel = new Panel { AutoScroll = true };
            this.footerPanel = new Panel();
            this.frame.Controls.Add(this.bodyPanel);
            this.frame.Controls.Add(this.footerPanel);
            this.Controls.Add(this.frame);
            this.cancelButton = ControlFactory.CreateActionButton(Strings.CancelText(), 100, LayoutSizes.ButtonHeight, 0, 0, AppColors.LightGrayColor);
            this.cancelButton.Click += delegate (object sender, EventArgs e)
            {
                CloseDialog();
            };
            this.footerPanel.Controls.Add(this.cancelButton);
            this.KeyDown += HandleKeyDown;
            LayoutFrame();
        }

        #region Sizes and colours
        public void SetWidthSize(ModalSize size)
        {
            this.Width = SizeFor(size, new int[] { 320, 460, 640, 900 }, LayoutSizes.ScreenWidth(), this.Width);
            LayoutFrame();
        }

        public void SetHeightSize(ModalSize size)
        {
            this.Height = SizeFor(size, new int[] { 200, 300, 460, 640 }, LayoutSizes.ScreenHeight(), this.Height);
            LayoutFrame();
        }

        /// <summary>
        /// TINY to LARGE take the given steps, capped by the screen; FULL is the screen; Flex and
        /// CUSTOM keep the current size.
        /// </summary>
        private static int SizeFor(ModalSize size, int[] steps, int screen, int current)
        {
            if (size == ModalSize.FULL)
            {
                return screen;
            }
            if ((int)size < steps.Length)
            {
                return Math.Min(steps[(int)size], screen);
            }
            return current;
        }

        public void SetHeaderColor(Color color)
        {
            this.frame.SetFillColor(color);
            this.frame.ForeColor = ImageExtensions.PickContrastColor(color, null, null);
            this.frame.Invalidate();
        }

        public void SetBodyColor(Color color)
        {
            this.bodyColor = color;
            this.bodyPanel.BackColor = color;
            this.footerPanel.BackColor = color;
            if (this.descriptionLabel != null)
            {
                this.descriptionLabel.BackColor = color;
                this.descriptionLabel.ForeColor = ImageExtensions.PickContrastColor(color, null, null);
            }
        }

        public int GetBodyHeight()
        {
            return this.bodyPanel.ClientSize.Height;
        }

        /// <summary>
        /// Places the body between the title strip and the footer, inside the frame's border, and
        /// clips the form to the frame's rounded outline.
        /// </summary>
        private void LayoutFrame()
        {
            int top = TitleHeight;
            if (this.descriptionLabel != null)
            {
                this.descriptionLabel.SetBounds(BorderWidth, top, this.ClientSize.Width - 2 * BorderWidth, this.descriptionLabel.Height);
                top = this.descriptionLabel.Bottom;
            }
            this.bodyPanel.SetBounds(BorderWidth, top, this.ClientSize.Width - 2 * BorderWidth, this.ClientSize.Height - top - FooterHeight - BorderWidth);
            this.footerPanel.SetBounds(BorderWidth, this.bodyPanel.Bottom, this.bodyPanel.Width, FooterHeight);
            LayoutButtons();
            System.Drawing.Drawing2D.GraphicsPath path = ImageExtensions.CreateRoundedRectanglePath(0, 0, this.Width, this.Height, CornerRadius, CornerRadius);
            this.Region = new Region(path);
        }

        /// <summary>
        /// Footer buttons and the cancel button line up from the left, the other buttons from the
        /// right, each centred in the footer height.
        /// </summary>
        private void LayoutButtons()
        {
            int left = Spacing;
            List<Control> leftButtons = new List<Control>();
            leftButtons.Add(this.cancelButton);
            leftButtons.AddRange(this.footerButtons);
            foreach (Control button in leftButtons)
            {
                if (button == this.cancelButton && !this.cancelVisible)
                {
                    continue;
                }
                button.Left = left;
                button.Top = (FooterHeight - button.Height) / 2;
                left = button.Right + Spacing / 2;
            }
            int right = this.footerPanel.Width - Spacing;
            foreach (Control button in this.buttons)
            {
                button.Left = right - button.Width;
                button.Top = (FooterHeight - button.Height) / 2;
                right = button.Left - Spacing / 2;
            }
        }
        #endregion

        #region Title, description and closing
        public void SetTitle(string title)
        {
            this.Text = title;
            this.frame.Text = title;
            this.frame.Invalidate();
        }

        public void SetDescription(string description)
        {
            if (this.descriptionLabel == null)
            {
                this.descriptionLabel = new Label
                {
                    Font = AppFonts.SmallFont,
                    ForeColor = ImageExtensions.PickContrastColor(this.bodyColor, null, null),
                    BackColor = this.bodyColor,
                    TextAlign = ContentAlignment.MiddleCenter,
                    Height = LayoutSizes.Spacing32
                };
                this.frame.Controls.Add(this.descriptionLabel);
            }
            this.descriptionLabel.Text = description;
            LayoutFrame();
        }

        /// <summary>
        /// The text of the footer button that closes without acting.
        /// </summary>
        public void SetCloseText(string text)
        {
            this.cancelButton.Text = text;
            this.cancelButton.Width = Math.Max(100, TextRenderer.MeasureText(text, this.cancelButton.Font).Width + 10);
            LayoutButtons();
        }

        public void SetCancelVisible(bool visible)
        {
            this.cancelVisible = visible;
            this.cancelButton.Visible = visible;
            LayoutButtons();
        }

        /// <summary>
        /// Shows or hides the round close button of the title strip.
        /// </summary>
        public void SetShowCloseButton(bool show)
        {
            this.frame.SetCloseHidden(!show);
        }

        public void SetCloseOnEnter(bool value)
        {
            this.closeOnEnter = value;
        }

        private void HandleKeyDown(object sender, KeyEventArgs e)
        {
            if (this.closeOnEnter && e.KeyCode == Keys.Enter)
            {
                CloseDialog();
            }
        }

        public void CloseDialog()
        {
            this.Close();
        }

        public void CloseModal()
        {
            CloseDialog();
        }
        #endregion

        #region Rows
        /// <summary>
        /// Places a control at the row cursor. A width ratio of 0 keeps the control's own width;
        /// inline puts it right of the previous control instead of on a new row.
        /// </summary>
        private void PlaceControl(Control control, float widthRatio, int height, bool inline, string key)
        {
            // Ratios share the row with the gaps between controls, so two halves fill it as one
            // whole does.
            int width = widthRatio > 0 ? Convert.ToInt32((this.bodyPanel.ClientSize.Width - 2 * Spacing + Spacing / 2) * widthRatio) - Spacing / 2 : control.Width;
            if (!inline && this.rowHeight > 0)
            {
                this.rowTop += this.rowHeight + Spacing / 2;
                this.rowLeft = Spacing;
                this.rowHeight = 0;
            }
            control.SetBounds(this.rowLeft, this.rowTop, width, height);
            control.Name = key;
            this.rowLeft += width + Spacing / 2;
            this.rowHeight = Math.Max(this.rowHeight, height);
            this.bodyPanel.Controls.Add(control);
        }

        /// <summary>
        /// Height of the body left under the rows placed so far, or under the top of the current
        /// row for a control placed inline.
        /// </summary>
        private int RemainingHeight(bool inline = false)
        {
            int used = (this.rowHeight > 0 && !inline) ? this.rowTop + this.rowHeight + Spacing / 2 : this.rowTop;
            return Math.Max(0, this.bodyPanel.ClientSize.Height - used - Spacing);
        }

        /// <summary>
        /// A height ratio of 0 sizes plain text to fit and lets scrollable text take what is left;
        /// otherwise the text takes that share of the remaining body height.
        /// </summary>
        public void AddText(string text, bool scrollable, ContentAlignment alignment, float heightRatio, float widthRatio, bool inline, string key, Font font = null)
        {
            font = font ?? AppFonts.BodyFont;
            Control control;
            int height;
            if (scrollable)
            {
                control = new TextBox
                {
                    Text = text,
                    Multiline = true,
                    ReadOnly = true,
                    ScrollBars = ScrollBars.Vertical,
                    BorderStyle = BorderStyle.None,
                    BackColor = this.bodyColor,
                    TabStop = false
                };
                height = heightRatio > 0 ? Convert.ToInt32(RemainingHeight(inline) * heightRatio) : RemainingHeight(inline);
            }
            else
            {
                control = new Label { Text = text, TextAlign = alignment, AutoSize = false };
                int width = Convert.ToInt32((this.bodyPanel.ClientSize.Width - 2 * Spacing) * (widthRatio > 0 ? widthRatio : 1f));
                height = heightRatio > 0 ? Convert.ToInt32(RemainingHeight(inline) * heightRatio) : Convert.ToInt32(ImageExtensions.MeasureStringSize(text, font, width, 0).Height) + LayoutSizes.Spacing8;
            }
            control.Font = font;
            control.ForeColor = ImageExtensions.PickContrastColor(this.bodyColor, null, null);
            PlaceControl(control, widthRatio, height, inline, key);
        }

        public void AddControl(Control control, float widthRatio, bool inline, string key)
        {
            PlaceControl(control, widthRatio, control.Height, inline, key);
        }

        /// <summary>
        /// Like AddControl, with the height taken as a share of the remaining body height.
        /// </summary>
        public void AddControlRow(Control control, float widthRatio, float heightRatio, bool inline, string key)
        {
            int height = heightRatio > 0 ? Convert.ToInt32(RemainingHeight(inline) * heightRatio) : control.Height;
            PlaceControl(control, widthRatio, height, inline, key);
        }

        private void AddField(InputBase field, float widthRatio, bool inline, string key)
        {
            field.BackColor = this.bodyColor;
            this.fields.Add(field);
            if (!string.IsNullOrEmpty(key))
            {
                this.keyedFields[key] = field;
            }
            PlaceControl(field, widthRatio, FieldHeight, inline, key);
        }

        /// <summary>
        /// The value is set before the validator, so a blank start value shows no error until the
        /// user edits it or the fields are validated.
        /// </summary>
        public TextBoxEditor AddTextField(string label, float widthRatio, string value, bool inline, string key, FormField validator = null)
        {
            TextBoxEditor editor = FieldFactory.CreateTextField(label);
            editor.GetTextBox().Text = value;
            editor.Validator = validator;
            AddField(editor, widthRatio, inline, key);
            return editor;
        }

        public TextBoxEditor AddInputRow(string label, float widthRatio, string value, bool inline, string key, FormField validator = null)
        {
            return AddTextField(label, widthRatio, value, inline, key, validator);
        }

        /// <summary>
        /// Selects the given item when the list holds it; otherwise nothing is selected.
        /// </summary>
        public ComboBoxField AddComboField(string label, List<string> items, float widthRatio, string selected, bool inline = false, string key = "")
        {
            ComboBoxField field = FieldFactory.CreateComboBox(label);
            ComboBox comboBox = field.GetComboBox();
            comboBox.Items.AddRange(items.ToArray());
            comboBox.SelectedIndex = items.IndexOf(selected);
            AddField(field, widthRatio, inline, key);
            return field;
        }
        #endregion

        #region Buttons
        /// <summary>
        /// A null handler makes the button close the dialog.
        /// </summary>
        private ActionButton CreateButton(List<Control> list, string text, Image image, EventHandler handler, string toolTip, Color color, string key)
        {
            ActionButton button = ControlFactory.CreateActionButton(text, 100, LayoutSizes.ButtonHeight, 0, 0, color, image);
            button.Click += handler ?? delegate (object sender, EventArgs e)
            {
                CloseDialog();
            };
            if (!string.IsNullOrEmpty(toolTip))
            {
                ControlFactory.Tooltip.SetToolTip(button, toolTip);
            }
            button.Name = key;
            this.footerPanel.Controls.Add(button);
            list.Add(button);
            LayoutButtons();
            return button;
        }

        public ActionButton AddButton(string text, Image image = null, EventHandler handler = null, string toolTip = "", string key = "")
        {
            return CreateButton(this.buttons, text, image, handler, toolTip, ControlFactory.AccentColor, key);
        }

        public ActionButton AddFooterButton(string text, Image image = null, EventHandler handler = null, string toolTip = "", string key = "")
        {
            return CreateButton(this.footerButtons, text, image, handler, toolTip, AppColors.LightGrayColor, key);
        }
        #endregion

        #region Values
        /// <summary>
        /// Every field is validated, so each shows its own message; true only if all pass.
        /// </summary>
        public bool ValidateFields()
        {
            bool valid = true;
            foreach (InputBase field in this.fields)
            {
                valid &= field.Validate();
            }
            return valid;
        }

        /// <summary>
        /// The formatted values of the keyed fields, by key.
        /// </summary>
        public Dictionary<string, string> GetValues()
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (KeyValuePair<string, InputBase> pair in this.keyedFields)
            {
                values[pair.Key] = pair.Value.GetFormattedValue();
            }
            return values;
        }
        #endregion

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (this.frame != null)
            {
                LayoutFrame();
            }
        }
    }
}
