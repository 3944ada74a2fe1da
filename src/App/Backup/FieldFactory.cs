using System.Drawing;
using System.Windows.Forms;
using App.Panels;
using Support;

namespace App.Backup
{
    /// <summary>
    /// Creates input fields sharing the same fonts, sizes and line colors, held in static fields.
    /// </summary>
    internal class FieldFactory
    {
        /// <summary>
        /// Cambia la fuente y colores que se aplicarán a los nuevos componentes
        /// </summary>
        public static void ResetDefaults()
        {
            valueFont = AppFonts.BodyFont;
            focusColor = AppColors.TertiaryTintColor;
            idleColor = Color.Black;
        }

        /// <summary>
        /// Tipo de letra para las etiquetas de cada control editable
        /// </summary>
        private static Font labelFont = new(Strings.ctu(), 10, FontStyle.Regular);
        /// <summary>
        /// Tipo de letra representativa del control editable
        /// </summary>
        private static Font valueFont = new(Strings.ctu(), 14, FontStyle.Regular);
        /// <summary>
        /// Color de la línea del componente cuando tiene el foco
        /// </summary>
        private static Color focusColor = ColorTranslator.FromHtml(Strings.ctv());
        /// <summary>
        /// Color de la línea del componente en estado inválido
        /// </summary>
        private static Color errorColor = ColorTranslator.FromHtml(Strings.ctw());
        /// <summary>
        /// Color de la línea del componente en estado normal
        /// </summary>
        private static Color idleColor = ColorTranslator.FromHtml(Strings.ctx());

        /// <summary>
        /// Configura la apariencia básica de un componente
        /// </summary>
        /// <param name="field">Componente a editar</param>
        /// <param name="title">Título del control</param>
        /// <param name="width">Ancho del control</param>
        /// <param name="height">Alto del control</param>
        /// <param name="margin">Margen a aplicar sobre el control</param>
        private static void ApplyStyle(InputBase field, string title, int width = 260, int height = 80, int margin = 4)
        {
            // The field's Text is its title, drawn in the frame with labelFont, while the inner
            // control uses the larger valueFont.
            field.Text = title;
            field.Width = width;
            field.Height = height;
            field.Font = labelFont;
            field.Margin = new Padding(margin);
            field.IdleColor = idleColor;
            field.FocusColor = focusColor;
            field.ErrorColor = errorColor;
            field.InputControl.Font = valueFont;
        }

        /// <summary>
        /// Crea un campo de contraseña
        /// </summary>
        /// <param name="title">Título del control</param>
        /// <param name="width">Ancho del control</param>
        /// <param name="height">Alto del control</param>
        /// <param name="margin">Margen a aplicar sobre el control</param>
        /// <returns>Componente creado</returns>
        public static PasswordField CreatePasswordField(string title, int width = 260, int height = 80, int margin = 4)
        {
            PasswordField field = new();
            ApplyStyle(field, title, width, height, margin);
            return field;
        }

        /// <summary>
        /// Crea un TextBox
        /// </summary>
        /// <param name="title">Título del control</param>
        /// <param name="width">Ancho del control</param>
        /// <param name="height">Alto del control</param>
        /// <param name="margin">Margen a aplicar sobre el control</param>
        /// <returns>Componente creado</returns>
        public static TextBoxEditor CreateTextField(string title, int width = 260, int height = 80, int margin = 4)
        {
            TextBoxEditor field = new();
            ApplyStyle(field, title, width, height, margin);
            return field;
        }

        /// <summary>
        /// Crea un ComboBox
        /// </summary>
        /// <param name="title">Título del control</param>
        /// <param name="width">Ancho del control</param>
        /// <param name="height">Alto del control</param>
        /// <param name="margin">Margen a aplicar sobre el control</param>
        /// <returns>Componente creado</returns>
        public static ComboBoxField CreateComboBox(string title, int width = 260, int height = 80, int margin = 4)
        {
            ComboBoxField field = new();
            ApplyStyle(field, title, width, height, margin);
            return field;
        }

        /// <summary>
        /// Crea un campo con algún control de usuario asociado
        /// </summary>
        /// <param name="title">Título del control</param>
        /// <param name="width">Ancho del control</param>
        /// <param name="height">Alto del control</param>
        /// <param name="margin">Margen a aplicar sobre el control</param>
        /// <returns>Componente creado</returns>
        public static ControlField CreateControlField(string title, int width = 260, int height = 80, int margin = 4)
        {
            ControlField field = new();
            ApplyStyle(field, title, width, height, margin);
            return field;
        }
    }
}
