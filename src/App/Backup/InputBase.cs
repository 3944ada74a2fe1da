using System;
using System.Drawing;
using System.Windows.Forms;
using Support;

namespace App.Backup
{
    /// <summary>
    /// Control base que puede utilizarse para mostrar controles incorporados o de usuario
    /// </summary>
    internal abstract class InputBase : Panel
    {
        private const int UnitsWithHelperText = 8;
        private const int UnitsWithoutHelperText = 6;

        /// <summary>Mensaje de ayuda o de estado a mostrar bajo la línea inferior</summary>
        protected string helperText = Strings.crv();
        /// <summary>Objeto base del control que encapsulará cada tipo de control</summary>
        protected Control inputControl;
        /// <summary>Color de la línea que aparecerá arriba e inferior cuando el control no tenga el foco ni esté en estado inválido</summary>
        protected Color idleColor = Color.Gray;
        /// <summary>Color de la línea que aparecerá arriba e inferior cuando el control sí tenga el foco</summary>
        protected Color focusColor = Color.Green;
        /// <summary>Color de la línea que aparecerá arriba e inferior cuando el control tenga el estado inválido</summary>
        protected Color errorColor = Color.Red;
        /// <summary>Indica si tiene el foco el control</summary>
        protected bool hasFocus;
        /// <summary>Indica si el estado del control es inválido</summary>
        protected bool hasError;
        /// <summary>Radio de las esquinas del marco</summary>
        protected int cornerRadius = 6;
        /// <summary>Indica si se dibuja el marco con el título</summary>
        protected bool showLabel = true;
        /// <summary>Indica si se escribe una alerta del estado del control bajo la línea inferior</summary>
        protected bool showHelperText = true;
        private FormField validator;

        /// <summary>
        /// Control asociado al componente. Puede ser personalizado
        /// </summary>
        public Control InputControl
        {
            get { return inputControl; }
            protected set { inputControl = value; }
        }

        /// <summary>
        /// Mensaje de estado del control
        /// </summary>
        public string HelperText
        {
            get { return helperText; }
            set
            {
                string previous = helperText;
                helperText = value;
                if (previous != value)
                {
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Color de la línea en estado normal
        /// </summary>
        public Color IdleColor
        {
            get { return idleColor; }
            set { idleColor = value; }
        }

        /// <summary>
        /// Color de la línea en estado con foco
        /// </summary>
        public Color FocusColor
        {
            get { return focusColor; }
            set { focusColor = value; }
        }

        /// <summary>
        /// Color de la línea en estado inválido
        /// </summary>
        public Color ErrorColor
        {
            get { return errorColor; }
            set { errorColor = value; }
        }

        /// <summary>
        /// Indica si el foco está en el control
        /// </summary>
        public bool HasFocus
        {
            get { return hasFocus; }
            set { hasFocus = value; }
        }

        /// <summary>
        /// Indica si el estado del control es inválido
        /// </summary>
        public bool HasError
        {
            get { return hasError; }
            set
            {
                bool previous = hasError;
                hasError = value;
                if (previous != value)
                {
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Radio en píxeles de las esquinas del marco
        /// </summary>
        public int CornerRadius
        {
            get { return cornerRadius; }
            set { cornerRadius = value; }
        }

        /// <summary>
        /// Indica si debe dibujarse el marco con el título del control
        /// </summary>
        public bool ShowLabel
        {
            get { return showLabel; }
            set { showLabel = value; }
        }

        /// <summary>
        /// Indica si debe mostrarse el mensaje del estado del control bajo la línea inferior
        /// </summary>
        public bool ShowHelperText
        {
            get { return showHelperText; }
            set { showHelperText = value; }
        }

        /// <summary>
        /// Validador asignado al control
        /// </summary>
        public FormField Validator
        {
            get { return validator; }
            set { validator = value; }
        }

        /// <summary>
        /// Realiza la configuración inicial del control
        /// </summary>
        /// <param name="attachFocusEvents">Indica si se asocian los eventos LostFocus y GotFocus</param>
        protected void InitializeField(bool attachFocusEvents = true)
        {
            // UserPaint and double buffering let the panel draw its own frame and texts on every
            // resize without flicker.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            Controls.Add(inputControl);

            // Fields whose focusable part is nested inside a container pass false and hook the
            // focus events on that part themselves.
            if (attachFocusEvents)
            {
                inputControl.GotFocus += new EventHandler(HandleGotFocus);
                inputControl.LostFocus += new EventHandler(HandleLostFocus);
            }
        }

        /// <summary>
        /// Evento al perder el foco la ventana
        /// </summary>
        /// <param name="sender">Objeto que origina el evento</param>
        /// <param name="e">Datos de estado del evento</param>
        protected void HandleLostFocus(object sender, EventArgs e)
        {
            hasFocus = false;
            Invalidate();
        }

        /// <summary>
        /// Evento al tomar el foco la ventana
        /// </summary>
        /// <param name="sender">Objeto que origina el evento</param>
        /// <param name="e">Datos de estado del evento</param>
        protected void HandleGotFocus(object sender, EventArgs e)
        {
            hasFocus = true;
            Invalidate();
        }

        /// <summary>
        /// Evento para cuando cambie el texto del control
        /// </summary>
        /// <param name="e">Argumentos de estado del evento</param>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        /// <summary>
        /// Devuelve el color adecuado según el estado
        /// </summary>
        /// <returns>En función del estado se devuelven los colores que apliquen</returns>
        public Color GetCurrentColor()
        {
            // Error takes priority over focus, and focus over idle.
            return !hasError ? hasFocus ? focusColor : idleColor : errorColor;
        }

        /// <summary>
        /// Evento al pintar la componente
        /// </summary>
        /// <param name="e">Argumentos de estado del evento</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ApplyHighQuality(e.Graphics);
            DrawField(e.Graphics);
        }

        /// <summary>
        /// Proceso general de dibujado del control
        /// </summary>
        /// <param name="graphics">Graphics a actualizar</param>
        private void DrawField(Graphics graphics)
        {
            int width = ClientRectangle.Width;
            int height = ClientRectangle.Height;
            // The height is split into units: 8 when a message line is shown, 6 otherwise. Integer
            // division happens before the conversion, so an 80 px field gives 10, not 10.0.
            float unit = height / (showHelperText ? UnitsWithHelperText : UnitsWithoutHelperText);
            Color color = hasError ? errorColor : hasFocus ? focusColor : idleColor;
            Pen pen = new(color, 1);
            // The frame starts one unit down so the title, two units tall, sits across its top
            // edge; with unit 10 the frame runs from y=10 to y=59.
            RectangleF frame = new(1, unit, width - 2, (5 * unit) - 1);
            Rectangle titleBounds = new(Convert.ToInt32(unit), 0, Convert.ToInt32(width - unit), Convert.ToInt32(2 * unit));
            Rectangle helperBounds = new(0, Convert.ToInt32(height - (2 * unit)), width, Convert.ToInt32(2 * unit));
            int fieldLeft = Convert.ToInt32(unit);
            // The inner control is centred in the three units below the title band; a 20 px
            // control with unit 10 gets top 20 + 5 = 25.
            int fieldTop = Convert.ToInt32((2 * unit) + ((3 * unit - inputControl.ClientSize.Height) / 2));
            int fieldWidth = Convert.ToInt32(width - (2 * unit));

            if (showLabel)
            {
                float labelWidth = ImageExtensions.MeasureStringSize(Text, Font, 0, 0).Width;

                if (labelWidth > 0)
                {
                    // Adds 8 px of space around the title so the frame line does not touch the
                    // text; an empty title leaves no gap.
                    labelWidth += 8;
                }

                // labelX is unit, which matches the left edge of titleBounds, so the gap lines up
                // with where the title is drawn.
                DrawFrame(graphics, pen, frame, unit, labelWidth);
            }

            DrawTexts(graphics, color, titleBounds, helperBounds);
            // Positioning happens on every paint, so the inner control follows size changes of the
            // field.
            PositionField(graphics, fieldLeft, fieldTop, fieldWidth);
            pen.Dispose();
        }

        /// <summary>
        /// Actualiza la posición y el ancho del componente contenido
        /// </summary>
        /// <param name="graphics">Gráficos a actualizar</param>
        /// <param name="left">Coordenada horizontal del control asociado</param>
        /// <param name="top">Coordenada vertical del control asociado</param>
        /// <param name="width">Ancho del control asociado</param>
        protected virtual void PositionField(Graphics graphics, int left, int top, int width)
        {
            inputControl.Left = left;
            inputControl.Top = top;
            inputControl.Width = width;
        }

        /// <summary>
        /// Dibuja el título y el mensaje de estado del componente
        /// </summary>
        /// <param name="graphics">Graphics a actualizar</param>
        /// <param name="color">Color a aplicar en el método</param>
        /// <param name="titleBounds">Rectángulo en el que se escribe el título del componente</param>
        /// <param name="helperBounds">Rectángulo en el que se escribe el mensaje de estado</param>
        protected void DrawTexts(Graphics graphics, Color color, Rectangle titleBounds, Rectangle helperBounds)
        {
            if (!string.IsNullOrEmpty(Text))
            {
                TextRenderer.DrawText(graphics, Text, Font, titleBounds, color, Color.Transparent, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
            }

            if (showHelperText && !string.IsNullOrEmpty(helperText))
            {
                TextRenderer.DrawText(graphics, helperText, Font, helperBounds, color, Color.Transparent, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
            }
        }

        /// <summary>
        /// Dibuja el marco redondeado que enmarca el control, dejando hueco para el título
        /// </summary>
        /// <param name="graphics">Graphics a actualizar</param>
        /// <param name="pen">Pluma con los atributos actuales</param>
        /// <param name="bounds">Rectángulo del marco</param>
        /// <param name="labelX">Coordenada X donde empieza el título en la línea superior</param>
        /// <param name="labelWidth">Número de píxeles del título para omitir en la línea superior</param>
        protected void DrawFrame(Graphics graphics, Pen pen, RectangleF bounds, float labelX, float labelWidth)
        {
            float diameter = cornerRadius * 2;
            float left = bounds.X;
            float top = bounds.Y;
            float height = bounds.Height;
            float width = bounds.Width;

            graphics.DrawLine(pen, left, top + height - cornerRadius, left, top + cornerRadius);

            RectangleF arc = new(left, top, diameter, diameter);
            graphics.DrawArc(pen, arc, 180, 90);
            // The top edge is drawn in two parts, leaving a gap from labelX - 4 to labelX +
            // labelWidth + 4 for the title; the clamps keep each part inside the corners.
            graphics.DrawLine(pen, left + cornerRadius, top, Math.Max(left + 1, left + labelX - 4), top);
            graphics.DrawLine(pen, Math.Min(left + width - cornerRadius - 1, left + labelX + labelWidth + 4), top, left + width - cornerRadius, top);
            arc.X = left + width - diameter;
            graphics.DrawArc(pen, arc, 270, 90);

            graphics.DrawLine(pen, left + width, top + cornerRadius, left + width, top + height - cornerRadius);
            arc.Y = top + height - diameter;
            graphics.DrawArc(pen, arc, 0, 90);

            graphics.DrawLine(pen, left + width - cornerRadius, top + height, left + cornerRadius, top + height);
            arc.X = left;
            graphics.DrawArc(pen, arc, 90, 90);
        }

        /// <summary>
        /// Crea un GraphicsPath redondeado en todos sus vértices
        /// </summary>
        /// <param name="bounds">Rectángulo base</param>
        /// <param name="textX">Posición X del texto en el borde superior</param>
        /// <param name="textWidth">Ancho del texto en el borde superior</param>
        /// <returns>GraphicsPath redondeado en todos sus vértices</returns>
        protected System.Drawing.Drawing2D.GraphicsPath CreateFramePath(RectangleF bounds, float textX, float textWidth)
        {
            System.Drawing.Drawing2D.GraphicsPath path = new();

            float diameter = cornerRadius * 2;
            float left = bounds.X;
            float top = bounds.Y;
            float height = bounds.Height;
            float width = bounds.Width;

            path.AddLine(left, top + height - cornerRadius, left, top + cornerRadius);

            RectangleF arc = new(left, top, diameter, diameter);
            path.AddArc(arc, 180, 90);

            // Same shape as DrawFrame, but with 2 px instead of 4 px around the text.
            path.AddLine(left + cornerRadius, top, Math.Max(left + 1, left + textX - 2), top);

            path.AddLine(Math.Min(left + width - cornerRadius - 1, left + textX + textWidth + 2), top, left + width - cornerRadius, top);
            arc.X = left + width - diameter;
            path.AddArc(arc, 270, 90);

            path.AddLine(left + width, top + cornerRadius, left + width, top + height - cornerRadius);
            arc.Y = top + height - diameter;
            path.AddArc(arc, 0, 90);

            path.AddLine(left + width - cornerRadius, top + height, left + cornerRadius, top + height);
            arc.X = left;
            path.AddArc(arc, 90, 90);

            return path;
        }

        /// <summary>
        /// Configura una apariencia de alta calidad para el dibujado
        /// </summary>
        /// <param name="graphics">Graphics a actualizar</param>
        protected static void ApplyHighQuality(Graphics graphics)
        {
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
            graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
        }

        /// <summary>
        /// Obtiene el valor del control principal asociado al control
        /// </summary>
        /// <returns>Texto a mostrar</returns>
        public virtual string GetInputText()
        {
            return inputControl.Text;
        }

        /// <summary>
        /// Obtiene el texto formateado según la clase validadora para mostrarlo
        /// </summary>
        /// <returns>Texto formateado</returns>
        public virtual string GetFormattedValue()
        {
            // Without a validator the raw text is returned unchanged.
            return Validator is null ? GetInputText() : Validator.ApplyTransforms(GetInputText());
        }

        /// <summary>
        /// Valida el componente con base a la clase validadora asignada
        /// </summary>
        /// <returns>true=Valor correcto o sin validador; false=El validador ha emitido mensaje de error</returns>
        public bool Validate()
        {
            if (Validator is null)
            {
                return true;
            }
            else
            {
                // Sets the fields directly rather than through the properties, so the redraw
                // happens once here; the message is replaced even when the value is valid.
                hasError = !Validator.Validate(GetInputText());
                helperText = Validator.GetErrorMessage();
                Invalidate();
                return !hasError;
            }
        }
    }
}
