using System;
using System.Drawing;
using System.Windows.Forms;
using Support;

namespace App.Backup
{
    public class TextDivider : Control
    {
        /// <summary>
        /// Color de la línea
        /// </summary>
        public Color LineColor
        {
            get { return lineColor; }
            set { lineColor = value; }
        }

        /// <summary>
        /// Separación en píxeles entre el texto y las líneas ( 4 por defecto )
        /// </summary>
        public int Gap
        {
            get { return gap; }
            set { gap = value; }
        }

        /// <summary>
        /// Grosor en píxeles ( 1 por defecto )
        /// </summary>
        public int Thickness
        {
            get { return thickness; }
            set { thickness = value; }
        }

        /// <summary>
        /// Color de la línea
        /// </summary>
        private Color lineColor = ColorTranslator.FromHtml(Strings.ctt());

        /// <summary>
        /// Separación en píxeles entre el texto y las líneas
        /// </summary>
        private int gap = 4;
        /// <summary>
        /// Grosor en píxeles
        /// </summary>
        private int thickness = 1;

        /// <summary>
        /// Crea una horizontal con su estilo por defecto
        /// </summary>
        public TextDivider()
        {
        }

        /// <summary>
        /// Evento para el cambio de fondo
        /// </summary>
        /// <param name="e">Argumentos del evento del paint</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            ButtonRenderer.DrawParentBackground(graphics, ClientRectangle, this);
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            DrawLines(graphics);
        }

        /// <summary>
        /// Dibuja la horizontal en el espacio designado
        /// </summary>
        /// <param name="graphics">Gráfico a actualizar con el método que dibuja las líneas indicando los colores</param>
        private void DrawLines(Graphics graphics)
        {
            // The line is never thicker than the control, and it is centred vertically.
            int lineWidth = Math.Min(thickness, Height);
            int top = (Height - lineWidth) / 2;
            Pen pen = new(new SolidBrush(lineColor), lineWidth);

            // Without text a single line spans the whole width.
            if (Text.Length == 0)
            {
                graphics.DrawLine(pen, 0, top, Width, top);
                return;
            }

            Size textSize = TextRenderer.MeasureText(Text, Font);
            int textWidth = textSize.Width;
            // The text is centred, so each line stops gap pixels from it; with width 200, text 60
            // and gap 4 the lines end at 66 and restart at 134.
            int rightStart = Width / 2 + textWidth / 2 + gap;
            int leftEnd = Width / 2 - textWidth / 2 - gap;
            graphics.DrawLine(pen, 0, top, leftEnd, top);
            graphics.DrawLine(pen, rightStart, top, Width, top);
            TextRenderer.DrawText(graphics, Text, Font, ClientRectangle, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
