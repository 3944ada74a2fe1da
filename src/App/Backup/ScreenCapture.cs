using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace App.Backup
{
    /// <summary>
    /// Wraps the user32 and gdi32 calls that copy a window's pixels into a managed image; every
    /// capture creates and releases its own device contexts.
    /// </summary>
    public class ScreenCapture
    {
        /// <summary>
        /// Captura una imagen del escritorio
        /// </summary>
        /// <returns>Imagen</returns>
        public Image CaptureDesktop()
        {
            return CaptureWindow(UserNative.GetDesktopWindow());
        }

        /// <summary>
        /// Captura una imagen de una ventana a partir de su puntero
        /// </summary>
        /// <param name="handle">Puntero de una ventana</param>
        /// <returns>Imagen de la ventana</returns>
        public Image CaptureWindow(IntPtr handle)
        {
            // The window DC covers the whole window including the title bar and borders, which
            // matches the GetWindowRect size used below.
            IntPtr windowDc = UserNative.GetWindowDC(handle);
            UserNative.NativeRect bounds;
            bounds = new();
            // The return value is ignored, so for an invalid handle the rectangle stays all zeros
            // and the bitmap is requested with zero width and height.
            _ = UserNative.GetWindowRect(handle, ref bounds);
            // Screen coordinates, so only the difference matters; for example Left 100 and Right
            // 740 give a width of 640.
            int width = bounds.Right - bounds.Left;
            int height = bounds.Bottom - bounds.Top;
            IntPtr memoryDc = GdiNative.CreateCompatibleDC(windowDc);
            IntPtr bitmapHandle = GdiNative.CreateCompatibleBitmap(windowDc, width, height);
            // The bitmap must be selected into the memory DC before BitBlt so the copy lands in
            // it; the previous object is kept so it can be put back.
            IntPtr previousObject = GdiNative.SelectObject(memoryDc, bitmapHandle);
            _ = GdiNative.BitBlt(memoryDc, 0, 0, width, height, windowDc, 0, 0, GdiNative.SrcCopy);
            // The original object is restored before the DC is deleted, because a bitmap still
            // selected into a DC cannot be freed by DeleteObject.
            _ = GdiNative.SelectObject(memoryDc, previousObject);
            _ = GdiNative.DeleteDC(memoryDc);
            _ = UserNative.ReleaseDC(handle, windowDc);
            // FromHbitmap makes a separate managed Bitmap, so the GDI bitmap can be deleted right
            // after without affecting the returned image.
            Bitmap image = Image.FromHbitmap(bitmapHandle);
            _ = GdiNative.DeleteObject(bitmapHandle);
            return image;
        }

        /// <summary>
        /// Captura una imagen de una ventana a partir de su puntero y guarda el archivo con el nombre y formato especificado
        /// </summary>
        /// <param name="handle">Puntero de una ventana</param>
        /// <param name="fileName">Nombre con el que se guardará la imagen</param>
        /// <param name="format">Formato de la imagen</param>
        public void SaveWindow(IntPtr handle, string fileName, System.Drawing.Imaging.ImageFormat format)
        {
            // The captured image is not disposed after saving; the caller has no reference to it.
            CaptureWindow(handle).Save(fileName, format);
        }

        /// <summary>
        /// Captura una imagen del escritorio y guarda el archivo con el nombre y formato especificado
        /// </summary>
        /// <param name="fileName">Nombre con el que se guardará la imagen</param>
        /// <param name="format">Formato de la imagen</param>
        public void SaveDesktop(string fileName, System.Drawing.Imaging.ImageFormat format)
        {
            CaptureDesktop().Save(fileName, format);
        }

        /// <summary>
        /// Funciones nativas de gdi32
        /// </summary>
        private class GdiNative
        {
            #region Funciones nativas
            [DllImport("gdi32.dll")]
            public static extern bool BitBlt(IntPtr destinationDc, int x, int y, int width, int height, IntPtr sourceDc, int sourceX, int sourceY, int operation);

            [DllImport("gdi32.dll")]
            public static extern IntPtr CreateCompatibleBitmap(IntPtr deviceContext, int width, int height);

            [DllImport("gdi32.dll")]
            public static extern IntPtr CreateCompatibleDC(IntPtr deviceContext);

            [DllImport("gdi32.dll")]
            public static extern bool DeleteDC(IntPtr deviceContext);

            [DllImport("gdi32.dll")]
            public static extern bool DeleteObject(IntPtr graphicsObject);

            [DllImport("gdi32.dll")]
            public static extern IntPtr SelectObject(IntPtr deviceContext, IntPtr graphicsObject);
            #endregion

            /// <summary>
            /// Operación ráster que copia directamente el origen en el destino
            /// </summary>
            public const int SrcCopy = 13369376;
        }

        /// <summary>
        /// Funciones nativas de user32
        /// </summary>
        private class UserNative
        {
            #region Funciones nativas
            [DllImport("user32.dll")]
            public static extern IntPtr GetDesktopWindow();

            [DllImport("user32.dll")]
            public static extern IntPtr GetWindowDC(IntPtr windowHandle);

            [DllImport("user32.dll")]
            public static extern IntPtr ReleaseDC(IntPtr windowHandle, IntPtr deviceContext);

            [DllImport("user32.dll")]
            public static extern IntPtr GetWindowRect(IntPtr windowHandle, ref NativeRect rectangle);
            #endregion

            /// <summary>
            /// Esructura que almacena un rectángulo
            /// </summary>
            public struct NativeRect
            {
                /// <summary>Coordenada x izquierda</summary>
                public int Left;
                /// <summary>Coordenada y arriba</summary>
                public int Top;
                /// <summary>Coordenada x derecha</summary>
                public int Right;
                /// <summary>Coordenada y abajo</summary>
                public int Bottom;
            }
        }
    }

    /// <summary>
    /// DataGridView con técnicas para mostrar una columna para las líneas (se habilita en el diseñador)
    /// </summary>
    public class RowNumberGrid : DataGridView
    {
        /// <summary>
        /// Al dibujar cada línea se pone el identificador de fila a partir de 1
        /// </summary>
        /// <param name="e">El evento de dibujo de filas</param>
        protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
        {
            // Row numbers are shown starting at 1, while RowIndex starts at 0.
            string rowNumber = (e.RowIndex + 1).ToString();
            SizeF textSize = e.Graphics.MeasureString(rowNumber, Font);
            // The header only grows, never shrinks, so it fits the widest number painted so far;
            // 20 px leaves room for the 15 px left offset plus a margin.
            if (RowHeadersWidth < (int)(textSize.Width + 20))
            {
                RowHeadersWidth = (int)(textSize.Width + 20);
            }

            Brush brush = SystemBrushes.ControlText;
            // Vertically centred in the row: with a 22 px row and 14 px text the number is drawn 4
            // px below the row top.
            e.Graphics.DrawString(rowNumber, Font, brush, e.RowBounds.Location.X + 15, e.RowBounds.Location.Y + ((e.RowBounds.Height - textSize.Height) / 2));
            base.OnRowPostPaint(e);
        }
    }
}
