/*
 * Builds the app's standard controls with its shared fonts and colors, and shows its modal
 * dialogs. Each Create method makes a new control, sets position, size and theme, and returns it
 * for the caller to add to a parent. The three Show methods all start from CreateModal, add
 * content and buttons, then block in ShowDialog and pass the result to a callback from inside a
 * button handler. A size left at 0 is measured from the text in the font the control will use.
 */
using Support;
using App.Panels;
using NiceViews;
using Lib;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace App.Backup
{
    class ControlFactory
    {
        /// <summary>
        /// A single static balloon tooltip that any caller can use.
        /// </summary>
        public static ToolTip Tooltip = new ToolTip { IsBalloon = true };

        public const int BaseLevel = 1;
        /// <summary>
        /// Height in pixels of each divider built by CreateStyledPanel.
        /// </summary>
        public const int ItemHeight = 25;

        /// <summary>
        /// Parsed once, when the type is initialized, from the HTML color string returned by
        /// Strings.AccentColorHex.
        /// </summary>
        public static Color AccentColor          = ColorTranslator.FromHtml(Strings.AccentColorHex());
        public const int    DefaultBorder        = 1;

        /// <summary>
        /// Padding added to a measured label size; ButtonPaddingX is added to a button's measured
        /// text width.
        /// </summary>
        private const int   LabelPaddingY   = 4;
        private const int   ButtonPaddingX  = 10;
        private const int   LabelPaddingX   = 15;
        /// <summary>
        /// Returns a divider showing text in the bold body font, with an accent-colored line,
        /// ItemHeight pixels tall.
        /// </summary>
        public static TextDivider CreateStyledPanel(string text, int width, int top = 0, int left = 0)
        {
            TextDivider divider = new TextDivider();
            divider.Font = AppFonts.BodyBoldFont;
            divider.ForeColor = AppColors.DarkGrayShade;
            divider.LineColor = AppColors.AccentColor;
            divider.Text = text;
            divider.Width = width;
            divider.Height = ItemHeight;
            divider.Left = left;
            divider.Top = top;
            return divider;
        }

        public static ActionButton CreateActionButton(string text, int minWidth = 0, int height = 40, int left = 0, int top = 0, Color? color = null, Image image = null)
        {
            // A null color falls back to the chart fill color.
            Color backColor = (color != null) ? (Color)color : AppColors.ChartFillColor;
            // Width grows to fit the text but never drops below minWidth: text measuring 80 px
            // gives 90, but with minWidth 120 the button stays 120.
            int width = Math.Max(minWidth, TextRenderer.MeasureText(text, AppFonts.BodyFont).Width + ButtonPaddingX);
            ActionButton button = new ActionButton();
            button.Left = left; button.Top = top;
            // A radius of half the height fully rounds both ends, so a 40 px button gets radius
            // 20.
            button.Height = height; button.SetCornerRadius(height / 2);
            button.Width = width; button.Text = text;
            button.SetButtonColor(backColor);
            button.Font = AppFonts.BodyFont;
            // The text color is chosen to contrast with the back color, so any supplied color
            // keeps the label readable.
            button.ForeColor = ImageExtensions.PickContrastColor(backColor, null, null);
            button.Cursor = Cursors.Hand;
            button.TextAlign = ContentAlignment.MiddleCenter; button.ImageAlign = ContentAlignment.MiddleLeft;
            button.SetImagePadding(6);
            button.SetTextPadding(2);
            button.SetDrawShadow(false);
            if (image != null)
            {
                // The icon is tinted to the same foreground color as the text.
                button.Image = ImageExtensions.TintImage(image, button.ForeColor);
            }
            else
            {
                button.TextAlign = ContentAlignment.MiddleCenter;
                button.SetDrawShadow(false);
            }
            return button;
        }

        /// <summary>
        /// A width or height of 0 means the value is measured from the text.
        /// </summary>
        public static Label CreateLabel(string text, int top = 0, int left = 0, int width = 0, int height = 0, Font font = null)
        {
            font = GetFontOrDefault(font);
            Label label = new Label { Text = text, Top = top, Left = left, AutoSize = false, 
                                            Font = font, ForeColor = AppColors.DefaultForeColor, 
                                            TextAlign = ContentAlignment.MiddleLeft };
            // Measuring runs if either dimension is 0, but only the dimensions that are 0 are
            // replaced.
            if ((width == 0) || (height == 0))
            {
                SizeF size = label.CreateGraphics().MeasureString(text, font);
                // Convert.ToInt32 rounds to the nearest whole number, so a measured 50.4 × 15.6
                // becomes 65 wide and 20 high after padding.
                width = (width == 0) ? Convert.ToInt32(size.Width) + LabelPaddingX : width;
                height = (height == 0) ? Convert.ToInt32(size.Height) + LabelPaddingY : height;
            }
            label.Width = width; label.Height = height;
            return label;
        }
        /// <summary>
        /// Returns the given font, or the body font when it is null; CreateLabel and CreateComboBox
        /// both use it.
        /// </summary>
        private static Font GetFontOrDefault(Font font)
        {
            Font result;
            if (font == null)
            {
                font = (result = AppFonts.BodyFont);
            }
            else
            {
                result = font;
            }
            return result;
        }

        public static ComboBox CreateComboBox(int width, int top = 0, int left = 0, Font font = null)
        {
            font = GetFontOrDefault(font);
            ComboBox comboBox = new ComboBox();
            comboBox.Width = width;
            comboBox.Top = top; comboBox.Left = left; comboBox.Font = font;
            // DropDownList lets the user only pick an item, not type a value; zero margin lets the
            // box sit flush in layouts.
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox.Margin = new Padding(0);
            return comboBox;
        }

        /// <summary>
        /// Menu items use the tertiary back color normally and the accent color when active;
        /// CreateMenuButton swaps these two.
        /// </summary>
        public static ImageLabel CreateMenuItem(string text, Image image, ItemAlignment alignment, string toolTip = "", int height = 26)
        {
            ImageLabel item = new ImageLabel(text, image, height);
            item.SetNormalBackColor(AppColors.TertiaryColor);
            item.SetActiveBackColor(AppColors.AccentColor);
            item.SetNormalForeColor(Color.WhiteSmoke);
            item.SetActiveForeColor(Color.White);
            item.SetFont(AppFonts.BodyBoldFont);
            item.SetAlignment(alignment);
            item.SetToolTipText(toolTip);
            // The item height is set to 36 whatever the height argument is; that argument only
            // reaches the constructor.
            item.SetItemHeight(36);
            item.Refresh();
            return item;
        }
        public static ImageLabelPlain CreateMenuButton(string text, Image image, ItemAlignment alignment, string toolTip = "", int height = 26)
        {
            ImageLabelPlain item = new ImageLabelPlain(text, image, height);
            item.SetNormalBackColor(AppColors.AccentColor);
            item.SetActiveBackColor(AppColors.TertiaryColor);
            item.SetNormalForeColor(Color.WhiteSmoke);
            item.SetActiveForeColor(Color.White);
            item.SetFont(AppFonts.BodyBoldFont);
            item.SetAlignment(alignment);
            item.SetToolTipText(toolTip);
            item.Refresh();
            return item;
        }

        /// <summary>
        /// Both sizes default to MEDIUM; the dialog gets header and body colors and the app logo
        /// icon, and is returned without being shown.
        /// </summary>
        public static ModalDialog CreateModal(ModalSize width = ModalSize.MEDIUM, ModalSize height = ModalSize.MEDIUM)
        {
            ModalDialog modal = new ModalDialog
            {
                Font = AppFonts.BodyFont

            };
            modal.SetWidthSize(width);
            modal.SetHeightSize(height);
            modal.SetHeaderColor(AppColors.DarkTertiaryColor);
            modal.SetBodyColor(AppColors.SecondaryColor);
            modal.Icon = LogoResources.GetLogoIcon(); return modal;
        }

        /// <summary>
        /// Shows a small blocking message dialog; an action button is added only when actionText is
        /// not null or empty.
        /// </summary>
        public static void ShowMessage(string message, string title, string actionText = "", Action<ModalDialog> onAction = null, Form owner = null)
        {
            ModalDialog dialog = CreateModal(ModalSize.SMALL);
            dialog.AddText(message, false, ContentAlignment.MiddleCenter, 1F, 1F, false, Strings.Empty(), null);
            dialog.SetCloseText(Strings.CloseText());
            if (!string.IsNullOrEmpty(actionText))
            {
                dialog.AddButton(actionText, null, delegate (object sender, EventArgs e)
                {
                    // The dialog closes before onAction runs, and onAction receives that dialog;
                    // with a null onAction the button only closes it.
                    dialog.CloseModal();
                    onAction?.Invoke(dialog);
                }, Strings.Empty(), Strings.Empty());
            }
            dialog.SetTitle(title);
            dialog.SetCloseOnEnter(true); dialog.SetShowCloseButton(true);
            // With an owner the dialog is modal to that form; without one WinForms uses the
            // currently active window.
            if (owner == null)
            {
                dialog.ShowDialog();
            }
            else
            {
                dialog.ShowDialog(owner);
            }
        }

        public static CheckBox CreateCheckBox(string text, int width = 30, int left = 0, int top = 0, bool isChecked = false) =>
            new CheckBox
            {
                Text = text, Width = width, Left = left, Top = top, Font = AppFonts.BodyFont, ForeColor = AppColors.DefaultForeColor, Checked = isChecked
            };

        /// <summary>
        /// ScriptErrorsSuppressed hides script error dialogs from loaded pages, and dropping files
        /// onto the browser is turned off.
        /// </summary>
        public static WebBrowser CreateWebBrowser(int left = 0, int top = 0, int width = 100, int height = 50) =>
            new WebBrowser
            {
                Left = left, Top = top, Height = height, Width = width, AllowWebBrowserDrop = false,
                ScrollBarsEnabled = true, ScriptErrorsSuppressed = true,
                WebBrowserShortcutsEnabled = true, IsWebBrowserContextMenuEnabled = true
            };

        /// <summary>
        /// A null backColor falls back to the light header color and a null font to the body font;
        /// the text color is chosen for contrast.
        /// </summary>
        public static CaptionLabel CreateCaption(string text, Color? backColor = null, Font font = null)
        {
            font = (font == null) ? AppFonts.BodyFont : font;
            Color fillColor = (backColor == null) ? AppColors.HeaderLightColor : (Color)backColor;
            Color foreColor = ImageExtensions.PickContrastColor(fillColor, null, null);
            SizeF size = ImageExtensions.MeasureStringSize(text, font, 0, 0);
            CaptionLabel caption = new CaptionLabel
            {
                Text = text, ForeColor = foreColor
            };
            caption.SetFillColor(fillColor);
            caption.Font = font;
            // Width adds one text height of padding on each side: text measuring 60 × 14 gives a
            // caption of 88 × 22.
            caption.Width = Convert.ToInt32(size.Width + (size.Height * 2F));
            caption.Height = Convert.ToInt32(size.Height) + 8;
            caption.TextAlign = ContentAlignment.MiddleCenter;
            return caption;
        }

        public static TextBox CreateTextBox(int width = 100, int height = 50, int left = 0, int top = 0) =>
            new TextBox
            {
                Left = left,
                Top = top,
                Width = width,
                Height = height,
                Font = AppFonts.BodyFont
            };

        /// <summary>
        /// The dialog closes only when onConfirm returns true, so the callback can reject the text
        /// and leave the dialog open for editing.
        /// </summary>
        public static void ShowInputDialog(string title, string message, string initialText, string confirmText, Func<string, bool> onConfirm)
        {
            ModalDialog dialog = CreateModal(ModalSize.SMALL, ModalSize.LARGE);
            dialog.AddText(message, false, ContentAlignment.TopLeft, 0F, 1F, false, Strings.Empty(), null);
            int bodyHeight = dialog.GetBodyHeight();
            TextBox inputBox = new TextBox
            {
                Font = AppFonts.BodyFont,
                Multiline = true,
                Height = (bodyHeight * 2) / 3,
                Text = initialText,
                ScrollBars = ScrollBars.Vertical
            };
            dialog.AddControl(inputBox, 1F, false, Strings.Empty());
            dialog.SetTitle(title);
            dialog.SetCloseText(Strings.CancelText());
            dialog.AddButton(confirmText, null, delegate (object sender, EventArgs e)
            {
                if (onConfirm(inputBox.Text))
                {
                    dialog.CloseModal();
                }
            }, Strings.Empty(), Strings.Empty());
            dialog.ShowDialog();
        }
        public static void ShowSelectDialog(string label, string initialValue, string title, string confirmText, Action<string> onConfirm, FormField field = null)
        {
            ModalDialog dialog = CreateModal(ModalSize.SMALL, ModalSize.SMALL);
            dialog.SetTitle(title);
            TextBoxEditor editor = dialog.AddTextField(label, 1F, initialValue, false, Strings.Empty(), field);
            dialog.SetShowCloseButton(false);
            dialog.AddButton(confirmText, null, delegate (object sender, EventArgs e)
            {
                // If any field fails validation the handler returns, the dialog stays open and
                // onConfirm is not called.
                if (!dialog.ValidateFields())
                {
                    return;
                }
                // The value is read from the editor before the dialog closes, then passed to
                // onConfirm, which may be null.
                string value = editor.GetFormattedValue();
                dialog.CloseModal();
                onConfirm?.Invoke(value);
            }, Strings.Empty(), Strings.Empty());
            dialog.SetCloseText(Strings.CancelText());
            dialog.ShowDialog();
        }
    }
}
