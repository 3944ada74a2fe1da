using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace App.Backup
{
    /// <summary>
    /// A panel of tabs laid out left to right or top to bottom, keeping track of the single
    /// selected tab.
    /// </summary>
    public class TabBar
    {
        /// <summary>
        /// Indica si se imprime una línea inferior(UNDERLINE), de fondo(BACKGROUND), atravesada por la pestaña(OVERLAP) o un arco rodeando la pestaña por abajo(ARC)
        /// </summary>
        public enum TabStyle
        {
            /// <summary>
            /// Etiqueta en el borde inferior pintada con el color de fondo de la pestaña
            /// </summary>
            UNDERLINE = 0,
            /// <summary>
            /// Cambiando el color de fondo de la pestaña
            /// </summary>
            BACKGROUND = 1,
            /// <summary>
            /// Etiqueta en el centro pintada con el color del fondo no seleccionado de la pestaña
            /// </summary>
            OVERLAP = 2,
            /// <summary>
            /// Con un anillo en la parte inferior pintado con el color del fondo no seleccionado de la pestaña
            /// </summary>
            ARC = 3
        }

        /// <summary>
        /// Estilo de la barra de pestañas
        /// </summary>
        private TabStyle style;
        /// <summary>Alto por defecto de las pestañas verticales</summary>
        private int defaultTabHeight = 40;
        /// <summary>Indica si la lista será vertical u horizontal</summary>
        private bool isVertical;

        /// <summary>Color del indicador que se aplicará a cada pestaña seleccionada</summary>
        public Color DefaultColor;
        /// <summary>
        /// Panel contenedor de las pestañas en el que añadir los controles asociados
        /// </summary>
        public Panel Strip;

        /// <summary>Almacena la última pestaña seleccionada</summary>
        public TabItem SelectedTab;
        /// <summary>Colección que almacena cada pestaña individualmente</summary>
        public List<TabItem> Tabs;

        private const int LineThickness = 1;
        /// <summary>Etiqueta inferior para marcar la zona de pestañas</summary>
        private Label bottomLine;
        /// <summary>El alto de las pestañas</summary>
        private int tabHeight;
        /// <summary>El ancho de las pestañas</summary>
        private int tabWidth;
        /// <summary>Color de fondo seleccionado de cada pestaña</summary>
        private Color selectedColor;
        /// <summary>Color de fondo no seleccionado de cada pestaña. Si no se pasa el parámetro es transparente</summary>
        private Color normalColor;
        /// <summary>Color de texto de cada pestaña</summary>
        private Color textColor;
        /// <summary>Color de texto secundario de cada pestaña. Por defecto tiene el mismo color de texto</summary>
        private Color selectedTextColor;
        /// <summary>Tipo de fuente a emplear</summary>
        private Font font;

        /// <summary>
        /// Indica si la barra de pestañas es visible
        /// </summary>
        public bool Visible
        {
            get { return Strip.Visible; }
            set { Strip.Visible = value; }
        }

        /// <summary>
        /// Número de pestañas añadidas
        /// </summary>
        public int TabCount
        {
            get { return Tabs.Count; }
        }

        /// <summary>
        /// Habilita la lista de pestañas
        /// </summary>
        /// <param name="width">Ancho del control en píxeles. Se introducirá el del contenedor que soportará el control de pestañas (si es vertical el ancho de cada pestaña, si no la altura de todas las pestañas)</param>
        /// <param name="height">Altura de las pestañas en caso de ser vertical. Si no el alto de la barra de desplazamiento</param>
        /// <param name="selectedColor">Color de fondo de las pestañas</param>
        /// <param name="textColor">Color de texto de las pestañas</param>
        /// <param name="font">Fuente para los títulos de las pestañas</param>
        /// <param name="lineThickness">Grosor de la etiqueta que marca la zona de pestañas</param>
        /// <param name="style">Estilo de las pestañas</param>
        /// <param name="normalColor">Color de fondo no seleccionado de cada pestaña. Por defecto es transparente</param>
        /// <param name="selectedTextColor">Color de texto secundario de cada pestaña. Por defecto tiene el mismo color de texto</param>
        /// <param name="vertical">Si el contenedor de pestañas será vertical</param>
        public TabBar(int width, int height, Color selectedColor, Color textColor, Font font, int lineThickness = 1, TabStyle? style = null, Color? normalColor = null, Color? selectedTextColor = null, bool vertical = false)
        {
            this.selectedColor = selectedColor;
            // With no color given the strip and unselected tabs are transparent.
            this.normalColor = normalColor.HasValue ? normalColor.GetValueOrDefault() : Color.Transparent;
            this.textColor = textColor;
            this.selectedTextColor = selectedTextColor ?? this.textColor;
            this.font = font;
            isVertical = vertical;
            DefaultColor = this.selectedColor;
            // A missing style falls back to the enum default value 0, UNDERLINE.
            this.style = style.GetValueOrDefault();

            Tabs = new List<TabItem>();

            Strip = new Panel
            {
                Width = width,
                Height = height,
                BackColor = this.normalColor
            };

            if (!vertical)
            {
                tabWidth = 80;
                Strip.Resize += new EventHandler(HandleResize);
                // One pixel is kept below the tabs for the bottom line; a thicker lineThickness
                // extends beyond the strip height.
                tabHeight = height - 1;
                bottomLine = new Label
                {
                    Top = tabHeight,
                    Height = lineThickness,
                    Width = width,
                    BackColor = this.selectedColor
                };

                Strip.Controls.Add(bottomLine);
            }
            else
            {
                tabWidth = width;
                // In vertical BACKGROUND style there is no separating line, so the tabs use the
                // full width.
                if (!this.style.Equals(TabStyle.BACKGROUND))
                {
                    tabWidth = width - 1;
                    bottomLine = new Label
                    {
                        Left = width - 1,
                        Top = 0,
                        Width = lineThickness,
                        Height = height,
                        BackColor = this.selectedColor
                    };

                    Strip.Controls.Add(bottomLine);
                }
            }
        }

        /// <summary>
        /// Método para añadir una pestaña, calculando la posición izquierda en el caso de ser una horizontal, o la superior en el caso de ser vertical respecto del anterior
        /// </summary>
        /// <param name="title">Título de la pestaña</param>
        /// <param name="selected">Evento al seleccionar la pestaña</param>
        /// <param name="height">Altura de cada etiqueta</param>
        /// <param name="image">Imagen de la etiqueta</param>
        /// <returns>Último control añadido</returns>
        public TabItem AddTab(string title, EventHandler selected = null, int height = 0, Image image = null)
        {
            // An explicit height wins; otherwise vertical tabs are 40 px and horizontal tabs fill
            // the strip height minus the line.
            int itemHeight = height > 0 ? height : isVertical ? defaultTabHeight : tabHeight;
            // Passing isVertical as alignLeft gives vertical tabs the side indicator and
            // left-aligned text.
            TabItem tab = new TabItem(title, tabWidth, itemHeight, NextPosition(), selectedColor, normalColor, selectedTextColor, textColor, new EventHandler(HandleTabClicked), font, style, selected, isVertical, image)
            {
                IndicatorColor = DefaultColor
            };

            if (isVertical)
            {
                // NextPosition sets a horizontal offset, which vertical tabs discard; they stack
                // under the previous tab's bottom edge instead.
                tab.TabPanel.Left = 0;
                tab.TabPanel.Top = Tabs.Count == 0 ? 0 : Tabs[Tabs.Count - 1].TabPanel.Bottom;
            }

            Strip.Controls.Add(tab.TabPanel);
            Tabs.Add(tab);

            return tab;
        }

        /// <summary>
        /// Calcula la posición siguiente a añadir de la lista
        /// </summary>
        /// <returns>Posición del siguiente título de la pestaña en función del componente anterior</returns>
        private int NextPosition()
        {
            int count = Tabs.Count;
            // Each tab's panel can be wider than the requested width because of text measurement,
            // so the position comes from the previous panel's real right edge.
            return count == 0 ? 0 : Tabs[count - 1].TabPanel.Right;
        }

        /// <summary>
        /// Evento que se ejecuta desde la pestaña seleccionada cuando pincha
        /// </summary>
        /// <param name="sender">Propietario del control</param>
        /// <param name="e">Argumentos del estado del evento</param>
        private void HandleTabClicked(object sender, EventArgs e)
        {
            // Runs before the new tab is shown as selected, so only one tab appears selected at a
            // time.
            SelectedTab?.ShowDeselected();
            SelectedTab = (TabItem)sender;
        }

        /// <summary>
        /// Muestra la pestaña explícitamente indicada
        /// </summary>
        /// <param name="index">Índice en la lista de la pestaña a seleccionar</param>
        public void SelectTab(int index)
        {
            // An index outside the list throws ArgumentOutOfRangeException.
            Tabs[index].Select();
        }

        /// <summary>
        /// Muestra la pestaña explícitamente indicada
        /// </summary>
        /// <param name="title">Identificador único de la pestaña a seleccionar</param>
        public void SelectTab(string title)
        {
            int index = 0;
            foreach (TabItem tab in Tabs)
            {
                // Titles are compared ignoring case and the first match wins; an unknown title
                // selects nothing.
                if (tab.Title.Equals(title, StringComparison.OrdinalIgnoreCase))
                {
                    Tabs[index].Select();
                    return;
                }

                index++;
            }
        }

        /// <summary>
        /// Evento para mantener el tamaño de la etiqueta inferior al ancho del contenedor
        /// </summary>
        /// <param name="sender">Objeto que origina el evento</param>
        /// <param name="e">Datos de estado del evento</param>
        private void HandleResize(object sender, EventArgs e)
        {
            if (bottomLine is not null)
            {
                // Only connected for horizontal bars; keeps the line across the inner width of the
                // strip after a resize.
                bottomLine.Width = Strip.Width - Strip.Padding.Left - Strip.Padding.Right - bottomLine.Left;
            }
        }
    }
}
