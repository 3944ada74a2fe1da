using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.Backup
{
    /// <summary>
    /// A single tab built from a panel holding an optional icon, a title label and, except in ARC
    /// style, an indicator label.
    /// </summary>
    public class TabItem
    {
        /// <summary>Número de píxeles de grosor del indicador de la pestaña</summary>
        public static int IndicatorThickness = 4;
        /// <summary>Indica si la pestaña está seleccionada</summary>
        public bool IsSelected;

        /// <summary>Ancho de la pestaña en caso de no indicarse</summary>
        private int tabWidth = 130;
        /// <summary>Estilo de la pestaña</summary>
        private TabBar.TabStyle style;
        private const int HorizontalPadding = 20;
        /// <summary>Alto de las pestañas</summary>
        private int tabHeight = 30;
        /// <summary>Texto único para identificar la pestaña y que el nombre en la interfaz puede ser diferente</summary>
        public readonly string Title;
        /// <summary>Panel contenedor que se añadirá a la lista de pestañas del control</summary>
        public Panel TabPanel;
        /// <summary>Etiqueta que contiene el título de la pestaña</summary>
        public Label TitleLabel;
        /// <summary>Imagen de la etiqueta</summary>
        public PictureBox IconBox;
        /// <summary>Imagen en la pestaña en estado normal</summary>
        private Image icon;
        /// <summary>Etiqueta que cambia de color según el estado de la pestaña</summary>
        public Label Indicator;
        /// <summary>Color de fondo de la pestaña seleccionada</summary>
        public Color SelectedColor;
        /// <summary>Color de fondo de la pestaña no seleccionada</summary>
        public Color NormalColor;
        /// <summary>Color del indicador cuando la pestaña está seleccionada</summary>
        public Color IndicatorColor;
        /// <summary>Color del texto cuando la pestaña está seleccionada</summary>
        public Color SelectedTextColor;
        /// <summary>Color del texto</summary>
        public Color TextColor;
        /// <summary>Evento al pinchar en la etiqueta</summary>
        public EventHandler Clicked;
        /// <summary>Evento después de seleccionar la pestaña</summary>
        public EventHandler Selected;
        /// <summary>Indica si está el ratón encima del título</summary>
        private bool isHovered;

        /// <summary>
        /// Crea una pestaña con sus propiedades a mostrar
        /// </summary>
        /// <param name="title">Texto a mostrar</param>
        /// <param name="width">Ancho de la pestaña</param>
        /// <param name="height">Alto de la pestaña. Partiendo de este valor se calculan internamente las dimensiones de la imagen</param>
        /// <param name="left">Píxeles de separación a la izquierda</param>
        /// <param name="selectedColor">Color de fondo de la pestaña seleccionada</param>
        /// <param name="normalColor">Color de fondo de la pestaña no seleccionada</param>
        /// <param name="selectedTextColor">Color del texto cuando la pestaña está seleccionada</param>
        /// <param name="textColor">Color del texto normal</param>
        /// <param name="clicked">Evento al pinchar la pestaña</param>
        /// <param name="font">Fuente del texto</param>
        /// <param name="style">Estilo de la pestaña</param>
        /// <param name="selected">Evento al haberse marcado la pestaña</param>
        /// <param name="alignLeft">Indica si la pestaña se alinea a la izquierda con el indicador a un lado</param>
        /// <param name="image">Imagen en 80x80 para asignar a la pestaña</param>
        public TabItem(string title, int width, int height, int left, Color selectedColor, Color normalColor, Color selectedTextColor, Color textColor, EventHandler clicked, Font font, TabBar.TabStyle style, EventHandler selected = null, bool alignLeft = false, Image image = null)
        {
            Title = title;
            // A width of zero or less keeps the 130 px default; the height is used as given, with
            // no such fallback.
            tabWidth = width > 0 ? width : tabWidth;
            tabHeight = height;
            SelectedColor = selectedColor;
            NormalColor = normalColor;
            SelectedTextColor = selectedTextColor;
            TextColor = textColor;
            Clicked = clicked;
            Selected = selected;
            this.style = style;
            IndicatorColor = SelectedColor;

            TabPanel = new Panel
            {
                Width = tabWidth,
                Height = tabHeight,
                Left = left,
                Top = 0
            };

            int iconSpace = 0;
            int pad = 8;

            icon = image;

            if (image is not null)
            {
                // The icon is at most 30 px and leaves 8 px above and below; a 30 px tab gives 14
                // px, a 60 px tab gives 30 px.
                int imgSize = Math.Min(tabHeight - (pad * 2), Math.Min(30, tabHeight));
                int iconTop = (tabHeight - imgSize) / 2;

                IconBox = new PictureBox
                {
                    Top = iconTop,
                    Left = pad,
                    Width = imgSize,
                    Height = imgSize,
                    Image = ImageExtensions.TintImage(image, textColor),
                    SizeMode = PictureBoxSizeMode.Zoom,
                    Cursor = Cursors.Hand
                };
                IconBox.Click += new EventHandler(HandleClick);
                TabPanel.Controls.Add(IconBox);
                // Horizontal space taken by the icon plus padding on both sides, for example 14 +
                // 16 = 30 px, which the title starts after.
                iconSpace = imgSize + (pad * 2);
            }

            int titleWidth = tabWidth - iconSpace;

            TitleLabel = new Label
            {
                Cursor = Cursors.Hand,
                Text = title,
                Width = tabWidth - iconSpace,
                Left = iconSpace,
                Top = 0,
                TextAlign = ContentAlignment.MiddleCenter,
                AutoSize = false,
                Font = font,
                ForeColor = TextColor
            };

            if (alignLeft)
            {
                TitleLabel.TextAlign = ContentAlignment.MiddleLeft;
            }

            TitleLabel.Height = tabHeight;

            Size strSize = ImageExtensions.MeasureControlText(TitleLabel);
            // The panel widens to fit the text plus 40 px, so the width passed in is only a
            // minimum.
            int minTextW = strSize.Width + 40;
            titleWidth = Math.Max(titleWidth, minTextW);

            TabPanel.Width = titleWidth + iconSpace;
            TitleLabel.Width = titleWidth;

            TabPanel.Controls.Add(TitleLabel);

            if (this.style != TabBar.TabStyle.ARC)
            {
                if (alignLeft)
                {
                    // Extra space between the side indicator and the icon or text when the tab is
                    // left-aligned.
                    int indicatorGap = 10;
                    Indicator = new Label
                    {
                        Width = IndicatorThickness,
                        Height = tabHeight,
                        Left = 0,
                        Top = 0
                    };

                    // The title is shifted right past the indicator and the gap, so the indicator
                    // occupies the left edge across the full tab height.
                    TitleLabel.Width = titleWidth - IndicatorThickness - indicatorGap;
                    TitleLabel.Left = iconSpace + IndicatorThickness + indicatorGap;

                    if (image is not null)
                    {
                        IconBox.Left = IndicatorThickness + indicatorGap;
                    }

                    TabPanel.Controls.Add(Indicator);
                }
                else
                {
                    Indicator = new Label
                    {
                        Width = TabPanel.Width,
                        Height = IndicatorThickness,
                        Left = 0
                    };

                    // The title is shortened by the indicator thickness so the indicator bar fits
                    // underneath it inside the tab height.
                    TitleLabel.Height = tabHeight - IndicatorThickness;
                    if (image is not null)
                    {
                        IconBox.Height = IconBox.Height - IndicatorThickness;
                    }

                    TabPanel.Controls.Add(Indicator);
                    // Placed after the title height is reduced, so the bar sits directly under the
                    // title.
                    Indicator.Top = TitleLabel.Bottom;
                }
            }

            // Only the title label and icon react to the mouse; the panel and indicator have no
            // handlers of their own.
            TitleLabel.Click += new EventHandler(HandleClick);
            TitleLabel.MouseEnter += new EventHandler(HandleMouseEnter);
            TitleLabel.MouseLeave += new EventHandler(HandleMouseLeave);
        }

        /// <summary>
        /// Coloca el texto en la ToolTip en las 3 etiquetas de la componente
        /// </summary>
        /// <param name="toolTip">ToolTip que se actualizará con la cadena</param>
        /// <param name="text">Texto para la ayuda</param>
        public void ApplyTooltip(ToolTip toolTip, string text)
        {
            toolTip.SetToolTip(TabPanel, text);
            toolTip.SetToolTip(TitleLabel, text);
            if (IconBox is not null)
            {
                toolTip.SetToolTip(IconBox, text);
            }
        }

        /// <summary>
        /// Evento al salir el ratón de encima del control
        /// </summary>
        /// <param name="sender">Propietario del control objetivo</param>
        /// <param name="e">Argumentos de estado del evento</param>
        private void HandleMouseLeave(object sender, EventArgs e)
        {
            isHovered = false;
            if (IsSelected)
            {
                ShowSelected();
                return;
            }

            ShowDeselected();
        }

        /// <summary>
        /// Evento al poner el ratón encima del control
        /// </summary>
        /// <param name="sender">Propietario del control objetivo</param>
        /// <param name="e">Argumentos de estado del evento</param>
        private void HandleMouseEnter(object sender, EventArgs e)
        {
            isHovered = true;
            if (IsSelected)
            {
                ShowSelected();
                return;
            }

            ShowDeselected();
        }

        /// <summary>
        /// Aplica un gradiente en la etiqueta del título
        /// </summary>
        private void ApplyGradient()
        {
            TitleLabel.BackgroundImage = ImageExtensions.CreateCurvedBackground(TitleLabel, SelectedColor, NormalColor);
        }

        /// <summary>
        /// Limpia el gradiente de la etiqueta del título
        /// </summary>
        private void ClearGradient()
        {
            TitleLabel.BackgroundImage = null;
        }

        /// <summary>
        /// Selecciona la pestaña
        /// </summary>
        public void Select()
        {
            // A null EventArgs is passed through to the Clicked and Selected handlers.
            HandleClick(this, null);
        }

        /// <summary>
        /// Evento al seleccionar la pestaña
        /// </summary>
        /// <param name="sender">Propietario del evento</param>
        /// <param name="e">Argumentos del estado del evento</param>
        private void HandleClick(object sender, EventArgs e)
        {
            // Clicking the tab that is already selected does nothing, so the handlers never fire
            // twice for the same tab.
            if (IsSelected)
            {
                return;
            }

            // Clicked is called without a null check, so every tab must be created with a click
            // handler; TabBar uses it to deselect the previous tab before this one is shown as
            // selected.
            Clicked(this, e);
            ShowSelected();

            Selected?.Invoke(this, e);
        }

        /// <summary>
        /// Vuelve al estado normal la pestaña
        /// </summary>
        public void ShowDeselected()
        {
            IsSelected = false;

            if (Indicator is not null)
            {
                // Hovering over an unselected tab shows a lighter version of the selected color as
                // a preview.
                Indicator.BackColor = isHovered ? ControlPaint.Light(SelectedColor) : NormalColor;
            }

            TitleLabel.ForeColor = TextColor;

            if (style == TabBar.TabStyle.BACKGROUND)
            {
                TabPanel.BackColor = isHovered ? ControlPaint.Light(SelectedColor) : NormalColor;
            }
            else if (style == TabBar.TabStyle.ARC)
            {
                ClearGradient();
            }

            if (IconBox is not null)
            {
                // The previous tinted copy is disposed before it is replaced, so every state
                // change costs one new tinted image; the untinted original stays in icon.
                IconBox.Image.Dispose();
                IconBox.Image = ImageExtensions.TintImage(icon, TextColor);
            }
        }

        /// <summary>
        /// Selecciona la pestaña
        /// </summary>
        public void ShowSelected()
        {
            IsSelected = true;
            if (Indicator is not null)
            {
                Indicator.BackColor = IndicatorColor;
            }

            TitleLabel.ForeColor = SelectedTextColor;

            if (style == TabBar.TabStyle.BACKGROUND)
            {
                TabPanel.BackColor = SelectedColor;
            }
            else if (style == TabBar.TabStyle.ARC)
            {
                ApplyGradient();
            }
            else if (style == TabBar.TabStyle.UNDERLINE)
            {
                // In UNDERLINE style the text takes the background selected color, overriding
                // SelectedTextColor set just above.
                TitleLabel.ForeColor = SelectedColor;
            }

            if (IconBox is not null)
            {
                IconBox.Image.Dispose();
                IconBox.Image = ImageExtensions.TintImage(icon, SelectedTextColor);
            }
        }
    }
}
