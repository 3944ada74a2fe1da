/*
 * Provides static helpers for System.Drawing images and Windows Forms controls: fitting and
 * resizing, cutting an image into horizontal strips, capturing a control, saving and opening
 * images through file dialogs, colour changes per pixel or by matrix, point geometry,
 * rounded-rectangle paths, text measurement, and building a GraphicsPath from a path-data string.
 * Most methods that return an image draw into a new Bitmap, which the caller then owns, and leave
 * the input untouched. The file dialogs share FileDialogFilter, and the line helpers fall back to
 * defaultLineColor. Path parsing runs as a fixed chain: ParsePathData splits out commands with a
 * regex, SplitPathNumbers and GroupCommandValues (sized by GetParameterCount) cut the numbers into
 * one group per command, and a loop then replays those groups while tracking the current point.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Support;
using Vec = System.Collections.Generic.List<float>;

namespace App.Backup
{
    public static class ImageExtensions
    {

        /// <summary>
        /// Pen colour used by DrawStyledLine and DrawStyledLines when the caller passes no colour.
        /// </summary>
        private static Color defaultLineColor = Color.Black;

        /// <summary>
        /// Filter shared by every dialog in SaveControlImage, SaveImage and OpenImage. The field is
        /// public and writable, so assigning it changes all three dialogs at once.
        /// </summary>
        public static string FileDialogFilter = Strings.ctm();
        public static string DefaultFileName = Strings.ctn();

        /// <summary>
        /// HasImageExtension lower-cases the result of Path.GetExtension, which keeps the leading
        /// dot, and compares it with these entries. An entry therefore matches only if it is lower
        /// case and written the way GetExtension returns it.
        /// </summary>
        public static string[] ImageFileExtensions = { Strings.cto(), Strings.ctp(), Strings.ctq(), Strings.ctr(), Strings.cts() };

        /// <summary>
        /// Returns the largest size with the image's aspect ratio that fits inside size. A width or
        /// height of zero or less leaves that side free, so only the other side constrains the
        /// result. Example: a 400x200 image fitted into 100x100 gives widthScale 0.25 and
        /// heightScale 0.5; the smaller one wins, and the result is 100x50.
        /// </summary>
        public static Size FitSize(Image img, Size size)
        {
            int ow = img.Width;
            int oh = img.Height;
            float newScale = 0;
            float widthScale = 0;
            float heightScale = 0;
            if (size.Width <= 0)
                newScale = size.Height / (float)oh;
            else if (size.Height <= 0)
                newScale = size.Width / (float)ow;
            else
            {
                widthScale = size.Width / (float)ow;
                heightScale = size.Height / (float)oh;
                // The smaller of the two ratios is taken so that both sides fit; the larger one
                // would overflow on the other axis.
                if (heightScale < widthScale)
                    newScale = heightScale;
                else
                    newScale = widthScale;
            }
            // The cast truncates, so 0.25 * 333 = 83.25 becomes 83. A very small scale can give a
            // side of 0.
            return new Size((int)(newScale * ow), (int)(newScale * oh));
        }
        /// <summary>
        /// With fill true, the target size is worked out the same way as in FitSize, so the aspect
        /// ratio is kept. With fill false, the image is stretched to exactly size. The result is
        /// always a new Bitmap.
        /// </summary>
        public static Image Resize(this Image img, Size size, bool fill = true)
        {
            int ow = img.Width;//原始大小
            int oh = img.Height;
            float newScale = 0;//缩放比例
            float widthScale = 0;
            float heightScale = 0;

            int nw = size.Width;//新大小
            int nh = size.Height;

            if(fill)
            {
                if (size.Width <= 0)
                    newScale = size.Height / (float)oh;
                else if (size.Height <= 0)
                    newScale = size.Width / (float)ow;
                else
                {
                    widthScale = size.Width / (float)ow;
                    heightScale = size.Height / (float)oh;
                    if (heightScale < widthScale)
                        newScale = heightScale;
                    else
                        newScale = widthScale;
                }
            nw = (int)(ow * newScale);
            nh = (int)(oh * newScale);
            }

            // The Bitmap constructor rejects a width or height of zero, so each side is raised to
            // at least one pixel. A tiny scale or a zero-sized request therefore still yields a
            // 1x1 image.
            nw = Math.Max(1, nw);
            nh = Math.Max(1, nh);

            Bitmap newImg = new Bitmap(nw, nh);
            Graphics g = Graphics.FromImage(newImg);

            // Bicubic interpolation with high-quality pixel offset gives smoother down-scaling
            // than the defaults, at the cost of speed.
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.DrawImage(img, 0, 0, nw, nh);
            g.Dispose(); 
            return newImg;
        }

        public static void DrawStyledLine(this Graphics g, Point start, Point end, float thickness = 1, Color? color = null)
        {
            // A pen is created and disposed on each call, so passing many segments through
            // DrawStyledLines costs one pen instead of one per segment.
            Pen p = new Pen(color ?? defaultLineColor, thickness);
            g.DrawLine(p, start, end);
            p.Dispose();
        }
        public static void DrawStyledLines(this Graphics g, Point[] points, float thickness = 1, Color? color = null)
        {
            Pen p = new Pen(color ?? defaultLineColor, thickness);
            g.DrawLines(p, points);
            p.Dispose();
        }
        /// <summary>
        /// Draws the image at the rectangle's top-left corner at its fitted size, without centring.
        /// Any space left over appears on the right or at the bottom of rect.
        /// </summary>
        public static void DrawImageFitted(this Graphics g, Image img, Rectangle rect)
        {
            Size s = FitSize(img, rect.Size);
            var newRect = new Rectangle(rect.X, rect.Y, s.Width, s.Height);
            rect.Size = s;
            g.DrawImage(img, newRect);
        }

        /// <summary>
        /// Cuts the image into full-width horizontal slices, each length pixels high, with the last
        /// slice holding the remainder. Example: height 250 with length 100 gives slices of 100,
        /// 100 and 50; height 200 gives exactly two slices of 100. wTotal holds the height not yet
        /// cut.
        /// </summary>
        public static Image[] SplitIntoStrips(this Image img, int length)
        {
            int w = img.Width;
            int h = img.Height;

            List<Image> fragments = new List<Image>();
            int wTotal = h;

            int startY = 0;
            int fragH = 0;
            var doWork = true;
            int roundCounter = 0;
            while (doWork)
            {
                // Once the remaining height fits into one slice, this slice takes all of it and
                // the loop ends after adding it.
                if (wTotal <= length)
                {
                    fragH = wTotal;
                    doWork = false;
                }
                else
                    fragH = length;

                // Each slice goes through CropImage, which copies the whole source image before
                // cutting, so the cost grows with the number of slices times the image size.
                var fragRect = new Rectangle(0, startY, w, fragH);
                fragments.Add(img.CropImage(fragRect));
                wTotal = wTotal - length;
                startY = startY + fragH;
                roundCounter++;
            };

            return fragments.ToArray();
        }
        /// <summary>
        /// Makes a Bitmap copy of the image and clones only rect out of it, keeping the pixel
        /// format. rect must lie inside the image bounds for Clone to succeed.
        /// </summary>
        public static Bitmap CropImage(this Image image, Rectangle rect)
        {
            Bitmap bm = new Bitmap(image);
            return bm.Clone(rect, bm.PixelFormat);
        }
        /// <summary>
        /// Renders the control through DrawToBitmap at its current size. A control with zero width
        /// or height gets a 1x1 bitmap, because a Bitmap cannot be zero-sized.
        /// </summary>
        public static Image CaptureControl(this Control ctrl)
        {
            var w = ctrl.Width;
            var h = ctrl.Height;
            Bitmap bm;
            if (w == 0 || h == 0)
            {
                bm = new Bitmap(1, 1);
                return bm;
            }

            bm = new Bitmap(w, h);
            ctrl.DrawToBitmap(bm, new Rectangle(0, 0, w, h));
            return bm;
        }
        /// <summary>
        /// RotateTransform turns the Graphics about its own origin, by an angle in degrees, so p is
        /// read in the rotated coordinate system and the image is not turned about p. The rotation
        /// and interpolation mode stay set on g after the call; later drawing on g is rotated as
        /// well.
        /// </summary>
        public static void DrawRotatedImage(this Graphics g, Image img, float angle, Point p)
        {
            g.RotateTransform(angle);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.DrawImageUnscaled(img, p);
        }
        /// <summary>
        /// With doAsk, a save dialog proposes defaultName; on Cancel nothing is captured or
        /// written. Without doAsk, defaultName is used directly as the target path. The capture is
        /// taken after the dialog closes, and when open is true the saved path is passed to
        /// Process.Start.
        /// </summary>
        public static void SaveControlImage(this Control ctrl, string defaultName = "image.png", bool doAsk = true, bool open = true)
        {
            if (doAsk)
            {
                SaveFileDialog save = new SaveFileDialog();
                save.Filter = FileDialogFilter;
                save.FileName = defaultName;
                if (save.ShowDialog() == DialogResult.Cancel) return;
                defaultName = save.FileName;
            }
            CaptureControl(ctrl).Save(defaultName);
            if (open) System.Diagnostics.Process.Start(defaultName);
        }

        /// <summary>
        /// Always asks for the target path, proposing the name from Strings.cso(). Cancel returns
        /// without saving; otherwise the image is written and, when open is true, the path is
        /// passed to Process.Start.
        /// </summary>
        public static void SaveImage(this Image img, bool open = true)
        {
            string defaultName = Strings.cso();
            SaveFileDialog save = new SaveFileDialog();
            save.Filter = FileDialogFilter;
            save.FileName = defaultName;
            if (save.ShowDialog() == DialogResult.Cancel) return;
            defaultName = save.FileName;
            img.Save(defaultName);
            if (open) System.Diagnostics.Process.Start(defaultName);
        }
        /// <summary>
        /// Returns null when the dialog ends with anything other than OK or Yes. Otherwise the file
        /// is read through LoadImageFile, and any exception it throws reaches the caller.
        /// </summary>
        public static Image OpenImage()
        {
            Image result = null;
            OpenFileDialog open = new OpenFileDialog();
            open.Filter = FileDialogFilter;
            DialogResult res = open.ShowDialog();
            if (res == DialogResult.OK || res == DialogResult.Yes)
            {
                result = LoadImageFile(open.FileName);
            }
            open.Dispose();
            return result;
        }
        /// <summary>
        /// Matrix33 is the factor the colour matrix applies to alpha, so op 0.5 halves every
        /// pixel's alpha and op 1 leaves it unchanged. The output has the input's size. Any
        /// exception during the drawing is caught, and null is returned instead.
        /// </summary>
        public static Image SetOpacity(this Image img, float op)
        {
            try
            {
                Bitmap bitmap = new Bitmap(img.Width, img.Height);
                using (Graphics gp = Graphics.FromImage(bitmap))
                {
                    ColorMatrix cm = new ColorMatrix();
                    cm.Matrix33 = op;
                    ImageAttributes ia = new ImageAttributes();
                    ia.SetColorMatrix(cm, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                    gp.DrawImage(img, new Rectangle(0, 0, bitmap.Width, bitmap.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, ia);
                }
                return bitmap;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Chooses black or white text for a background colour. cmv is one minus the weighted
        /// luminance scaled to 0..1, so a bright colour gives a small cmv. White (255,255,255)
        /// gives cmv 0 and returns black. Mid gray (128,128,128) gives about 0.498 and returns
        /// white. Navy (0,0,128) gives about 0.94 and returns white. The switch comes at a
        /// luminance of about 140.
        /// </summary>
        public static Color PickContrastColor(Color c, Color? white = null, Color? black = null)
        {
            Color w = white ?? Color.White;
            Color b = black ?? Color.Black;
            var cmv = 1 - (0.299 * c.R + 0.587 * c.G + 0.114 * c.B) / 255;
            if (cmv < 0.45) return b;
            else return w;
        }
        /// <summary>
        /// Fills the whole bitmap with the border colour first, then paints the closed curve from
        /// CreateCurvePoints with the fill colour on top. The border colour therefore shows only
        /// where the curve leaves the area uncovered, above its rising and falling flanks.
        /// </summary>
        public static Image CreateCurvedBackground(Control ctrl, Color fill, Color border)
        {
            int ctrlheight = ctrl.Height;
            int ctrlwidth = ctrl.Width;
            Rectangle bgR = new Rectangle(0, 0, ctrlwidth, ctrlheight);
            var bm = new Bitmap(ctrlwidth, ctrlheight);
            Graphics G = Graphics.FromImage(bm);
            Brush brush = new SolidBrush(fill);
            G.SmoothingMode = SmoothingMode.AntiAlias;
            G.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            G.FillRectangle(new SolidBrush(border), bgR);
            G.FillClosedCurve(brush, CreateCurvePoints(ctrlheight, ctrlwidth, 50), FillMode.Alternate);
            brush.Dispose();
            G.Dispose();
            return bm;
        }
        /// <summary>
        /// Builds a hump-shaped outline. The first point is the bottom-left corner. Then come
        /// anzpkt points on two logistic flanks: the left flank climbs from the bottom to the top,
        /// crossing mid-height at x = h/2, and the right flank drops back, crossing it at x = w -
        /// h/2. Example: w=200, h=40 gives lamba 0.3; x=20 yields y=20, and x=0 yields y of about
        /// 39.9. The bottom-right corner follows, and the first point repeats to close the shape.
        /// </summary>
        private static PointF[] CreateCurvePoints(int h, int w, int anzpkt = 100)
        {
            // The array holds anzpkt curve points plus three fixed ones: the start corner, the end
            // corner, and the start point repeated.
            PointF[] eckp = new PointF[anzpkt + 3];
            var deltaX = (1.0 * w) / (anzpkt - 1);
            var mitte = w / 2.0;
            var halfH = h / 2;
            // The steepness is 30 divided by half the width, so wider controls get gentler flanks.
            var lamba = 30 / mitte;
            eckp[0] = new PointF(0, h);
            for (int x = 1; x < anzpkt + 1; x++)
            {
                var a = deltaX * x;
                double b = 0;
                // Left of the middle, the left flank's formula is used; right of it, the mirrored
                // formula applies, so the shape is symmetric about x = w/2.
                if (a < mitte)
                    b = h - h / (1 + Math.Exp(lamba * (-a + halfH)));
                else
                    b = h - (h - h / (1 + Math.Exp(lamba * (-a + w - halfH))));

                eckp[x] = new PointF((float)a, (float)b);
            }
            eckp[anzpkt + 1] = new PointF(w, h);
            eckp[anzpkt + 2] = eckp[0];
            //start und ende 
            return eckp;
        }

        /// <summary>
        /// Measures the control's own text in its own font, using a Graphics created from the
        /// control. Convert.ToInt32 rounds to the nearest integer, with halves going to the even
        /// number: 12.5 becomes 12 and 13.5 becomes 14.
        /// </summary>
        public static Size MeasureControlText(Control control)
        {
            //get the maximum width and height of the text
            var text = control.Text;
            var font = control.Font;
            var size = control.CreateGraphics().MeasureString(text,font);
            
            return new Size(Convert.ToInt32(size.Width), Convert.ToInt32(size.Height));
        }
        /// <summary>
        /// Like MeasureControlText, but with the text and font supplied by the caller. The control
        /// only provides the Graphics used for measuring.
        /// </summary>
        public static Size MeasureTextSize(string text, Font font, Control control)
        {
            //get the maximum width and height of the text
            var size = control.CreateGraphics().MeasureString(text,font);
            
            return new Size(Convert.ToInt32(size.Width), Convert.ToInt32(size.Height));
        }

        /// <summary>
        /// A null file name returns false. Otherwise the extension, dot included, is lower-cased,
        /// so ".PNG" and ".png" match the same entry of ImageFileExtensions.
        /// </summary>
        public static bool HasImageExtension(string fileName)
        {
            var fe = Path.GetExtension(fileName);
            if (fe == null) return false;
            return ImageFileExtensions.Contains(fe.ToLower());
        }

        /// <summary>
        /// A plain average of the three channels, without luminance weights; the result is always
        /// opaque. Example: pure red (255,0,0) becomes (85,85,85).
        /// </summary>
        public static Color ToGrayscale(Color c)
        {
            var gray = (byte)((c.R + c.G + c.B) / 3);
            return Color.FromArgb(gray, gray, gray);
        }
        /// <summary>
        /// Works pixel by pixel through GetPixel and SetPixel. Here the loop variable y walks the
        /// columns and x the rows, which matches the (x, y) argument order of GetPixel. Alpha is
        /// lost, because ToGrayscale returns opaque colours.
        /// </summary>
        public static Bitmap ToGrayscaleBitmap(Bitmap wahl)
        {
            Bitmap imgGs = new Bitmap(wahl.Width, wahl.Height);
            for (int y = 0; y < wahl.Width; y++)
            {
                for (int x = 0; x < wahl.Height; x++)
                {
                    var c = wahl.GetPixel(y, x);
                    var greyC = ToGrayscale(c);
                    imgGs.SetPixel(y, x, greyC);
                }
            }
            return imgGs;
        }

        /// <summary>
        /// Reads only the red channel, scaled to 0..1, into an array indexed [column, row]. For an
        /// image from ToGrayscaleBitmap, red equals the gray value, so this is the full intensity.
        /// </summary>
        public static double[,] ToIntensityMatrix(Bitmap bmp)
        {
            double[,] pixcels = new double[bmp.Width, bmp.Height];
            for (int y = 0; y < bmp.Width; y++)
            {
                for (int x = 0; x < bmp.Height; x++)
                {
                    pixcels[y, x] = bmp.GetPixel(y, x).R / 255.0;
                }
            }
            return pixcels;
        }
        /// <summary>
        /// The inverse of ToIntensityMatrix: dimension 0 is the width and dimension 1 the height.
        /// Each value is scaled by 255, rounded with halves to even, and clamped. Example: 0.5
        /// gives 127.5, which rounds to 128; 1.2 clamps to 255; -0.1 gives -26 and clamps to 0.
        /// </summary>
        public static Bitmap FromIntensityMatrix(double[,] pixcels)
        {
            var bmp = new Bitmap(pixcels.GetLength(0), pixcels.GetLength(1));
            for (int y = 0; y < bmp.Width; y++)
            {
                for (int x = 0; x < bmp.Height; x++)
                {
                    var val = (int)(Math.Round(pixcels[y, x] * 255));
                    if (val > 255) val = 255;
                    if (val < 0) val = 0;
                    bmp.SetPixel(y, x, Color.FromArgb(val,val,val));
                }
            }
            return bmp;
        }


        public static Image CreateDefaultImage()
        {
            ScreenCapture dg = new ScreenCapture();
            return dg.CaptureDesktop();
        }

        /// <summary>
        /// Image.FromStream throws ArgumentException when the bytes are not an image format GDI+
        /// can read.
        /// </summary>
        public static Image LoadImageFile(String filename)
        {
            // GDI+ may still read from the stream of an image made by FromStream, so the image is
            // built on a copy in memory that lives as long as the image; the file is closed.
            using (var theimagelink = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                var memory = new MemoryStream();
                theimagelink.CopyTo(memory);
                memory.Position = 0;
                var img = Image.FromStream(memory);
                theimagelink.Close();
                return img;
            }
        }
        
        /// <summary>
        /// Draws the image through ImageAttributes holding the 5x5 colour matrix into a new bitmap
        /// of the same size. GDI+ multiplies each pixel's (R, G, B, A, 1) row vector by the matrix.
        /// </summary>
        public static Image ApplyColorMatrix(Image img, ColorMatrix matrix)
        {
            ImageAttributes attributes = new ImageAttributes();
            attributes.SetColorMatrix(matrix);
            Bitmap bmOut = new Bitmap(img.Width, img.Height);
            Graphics g = Graphics.FromImage(bmOut);
            var r = new Rectangle(0, 0, img.Width, img.Height);
            g.DrawImage(img, r, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, attributes);
            return bmOut;

        }
        /// <summary>
        /// The colour rows are all zero and the last row adds the replacement's channels, so every
        /// pixel becomes the replacement RGB while keeping its own alpha. The replacement's alpha
        /// is ignored. Example: replacement (255,128,0) turns an opaque pixel into opaque
        /// (255,128,0) and leaves a fully transparent pixel transparent, giving a single-colour
        /// silhouette.
        /// </summary>
        public static Image TintImage(Image img, Color replacement)
        {
            float[][] ptsArray ={ 
                                new float[] {0, 0, 0, 0, 0},
                                new float[] {0, 0, 0, 0, 0}, 
                                new float[] {0, 0, 0, 0, 0}, 
                                new float[] {0, 0, 0, 1, 0},
                                new float[] {replacement.R/255f, replacement.G/255f, replacement.B/255f, 0, 1}
                                };

            ColorMatrix clrMatrix = new ColorMatrix(ptsArray);
            return ApplyColorMatrix(img, clrMatrix);
        }
        /// <summary>
        /// By default each channel becomes 255 minus itself and alpha is kept: (200,100,50) becomes
        /// (55,155,205). With onlyMid, the result is a gray equal to the luminance of the inverted
        /// colour; if every inverted channel lies strictly between 117 and 137, the result is white
        /// instead. So (128,128,128) inverts to 127 in each channel and becomes white, and black
        /// becomes white.
        /// </summary>
        public static Color InvertColor(Color original, bool onlyMid = false)
        {
            double red = 255 - original.R;
            double green = 255 - original.G;
            double blue = 255 - original.B;
            var bw = 1.0 * (0.299 * red + 0.587 * green + 0.114 * blue);
            if (onlyMid)
            {
                var mid = 127.0;
                var delta = 10.0;
                var gssmin = mid - delta;
                var gssmax = mid + delta;
                if (red > gssmin && red < gssmax 
                 && green > gssmin && green < gssmax
                 && blue > gssmin && blue < gssmax)
                    bw = 255.0;
                red = bw;
                green = bw;
                blue = bw;
            }
            // Convert.ToInt32 rounds the double channels to the nearest integer, which keeps the
            // weighted gray within 0..255.
            return Color.FromArgb(original.A, Convert.ToInt32(red), Convert.ToInt32(green), Convert.ToInt32(blue));



        }

        /// <summary>
        /// Returns a new array with every point shifted by vek; the input array is not changed.
        /// </summary>
        public static PointF[] TranslatePoints(PointF[] lptvert, PointF vek)
        {
            var vertGruen2 = new PointF[lptvert.Length];
            for (var i = 0; i < lptvert.Length; i++)
            {
                vertGruen2[i] = new PointF(lptvert[i].X + vek.X, lptvert[i].Y + vek.Y);
            }

            return vertGruen2;
        }
        public static PointF TranslatePoint(PointF ptvert, PointF vek)
        {
            return new PointF(ptvert.X + vek.X, ptvert.Y + vek.Y);
        }
        /// <summary>
        /// axis 0 reflects each point across the horizontal line y = y0, axis 1 across the vertical
        /// line x = x0, and any other value does both, which is a point reflection through
        /// orginExt. Example: (3,5) about (1,1) gives (3,-3) for axis 0, (-1,5) for axis 1 and
        /// (-1,-3) otherwise. A new array is returned.
        /// </summary>
        public static PointF[] MirrorPoints(PointF[] lptvert, PointF orginExt, int axis)
        {
            var vertGruen2 = new PointF[lptvert.Length];
            float x0 = orginExt.X;
            float y0 = orginExt.Y;
            for (var i = 0; i < lptvert.Length; i++)
            {
                float x = lptvert[i].X;
                float y = lptvert[i].Y;
                if (axis == 0)
                {
                    y = 2 * y0 - y;
                }
                else if (axis == 1)
                {
                    x = 2 * x0 - x;
                }
                else
                {
                    x = 2 * x0 - x;
                    y = 2 * y0 - y;
                }

                vertGruen2[i] = new PointF(x, y);
            }
            return vertGruen2;
        }
        /// <summary>
        /// Unlike TranslatePoints and MirrorPoints, this method writes the rotated points back into
        /// lptvert and returns that same array. The angle is in radians, while DrawRotatedImage
        /// takes degrees.
        /// </summary>
        public static PointF[] RotatePoints(PointF[] lptvert, PointF origin, float angle)
        {
            for (int i = 0; i < lptvert.Length; i++)
            {
                lptvert[i] = RotatePoint(lptvert[i], origin, angle);
            }
            return lptvert;
        }
        /// <summary>
        /// A standard rotation about origin. With screen coordinates, where y points down, a
        /// positive angle turns clockwise on screen. Example: (1,0) about (0,0) by π/2 gives about
        /// (0,1); the x is only near zero because of floating-point cosine.
        /// </summary>
        public static PointF RotatePoint(PointF ptvert, PointF origin, float angle)
        {
            float x = origin.X + (ptvert.X - origin.X) * (float)Math.Cos(angle) - (ptvert.Y - origin.Y) * (float)Math.Sin(angle);
            float y = origin.Y + (ptvert.X - origin.X) * (float)Math.Sin(angle) + (ptvert.Y - origin.Y) * (float)Math.Cos(angle);
            return new PointF(x, y);
        }

        /// <summary>
        /// A radius of zero or less gives a plain rectangle. Otherwise, four quarter-arcs are added
        /// clockwise from the top-left corner, and GraphicsPath joins consecutive arcs of a figure
        /// with straight edges.
        /// </summary>
        public static GraphicsPath CreateRoundedRectanglePath(float x, float y, float width, float height, float radiusX, float radiusY)
        {
            GraphicsPath graphicspath = new GraphicsPath();
            if (radiusX <= 0f || radiusY <= 0f)
            {
                graphicspath.AddRectangle(new RectangleF(x, y, width, height));
                return graphicspath;
            }
            float Ax = radiusX * 2.0F;
            float By = radiusY * 2.0F;
            // The corner ellipse's bounding box is moved from corner to corner; each step changes
            // only X or Y, so the arcs must be added in this order.
            RectangleF rectanglef = new RectangleF(x, y, Ax, By);
            graphicspath.AddArc(rectanglef, 180f, 90f);
            rectanglef.X = (x + width) - Ax;
            graphicspath.AddArc(rectanglef, 270f, 90f);
            rectanglef.Y = (y + height) - By;
            graphicspath.AddArc(rectanglef, 0f, 90f);
            rectanglef.X = x;
            graphicspath.AddArc(rectanglef, 90f, 90f);
            graphicspath.CloseFigure();
            return graphicspath;
        }
        /// <summary>
        /// Forwards to CreateRoundedRectangleF with the integer rectangle converted to floating
        /// point.
        /// </summary>
        public static GraphicsPath CreateRoundedRectPath(Rectangle r, int radius, bool closeTL = true, bool closeTR = true, bool closeBR = true, bool closeBL = true)
        {
            return CreateRoundedRectangleF(new RectangleF(r.Location, r.Size), radius, closeTL, closeTR, closeBR, closeBL);
        }
        /// <summary>
        /// A corner whose flag is false gets a zero-length line at its exact corner point instead
        /// of an arc. Because the figure joins consecutive pieces, that corner becomes square. A
        /// radius of 0 returns a plain rectangle whatever the flags are.
        /// </summary>
        public static GraphicsPath CreateRoundedRectangleF(RectangleF r, int radius, bool closeTL = true, bool closeTR = true, bool closeBR = true, bool closeBL = true)
        {
            int diameter = radius * 2;
            Size size = new Size(diameter, diameter);
            // Ecken starts at the top-left corner and is moved to top-right, bottom-right and
            // bottom-left by changing one coordinate at a time, so the order of the four blocks
            // below matters.
            RectangleF Ecken = new RectangleF(r.Location, size);
            GraphicsPath graphicspath = new GraphicsPath();
            if (radius == 0)
            {
                graphicspath.AddRectangle(r);
                return graphicspath;
            }
            if (closeTL)
                graphicspath.AddArc(Ecken, 180f, 90f);
            else
                graphicspath.AddLine(new PointF(r.Left, r.Top),
                    new PointF(r.Left, r.Top));
            Ecken.X = r.Right - diameter;
            if (closeTR)
                graphicspath.AddArc(Ecken, 270f, 90f);
            else
                graphicspath.AddLine(new PointF(r.Left + r.Width, r.Top),
                    new PointF(r.Left + r.Width, r.Top));
            Ecken.Y = r.Bottom - diameter;
            if (closeBR)
                graphicspath.AddArc(Ecken, 0f, 90f);
            else
                graphicspath.AddLine(new PointF(r.Left + r.Width, r.Top + r.Height),
                    new PointF(r.Left + r.Width, r.Top + r.Height));
            Ecken.X = r.Left;
            if (closeBL)
                graphicspath.AddArc(Ecken, 90f, 90f);
            else
                graphicspath.AddLine(new PointF(r.Left, r.Top + r.Height),
                    new PointF(r.Left, r.Top + r.Height));
            graphicspath.CloseFigure();
            return graphicspath;
        }

        /// <summary>
        /// Note the argument order: the new colour comes before the old one.
        /// </summary>
        public static Image ReplaceColor(Image img, Color newColor, Color oldColor)
        {

            return ReplaceColors(img, new[] { newColor }, new[] { oldColor });

        }
        /// <summary>
        /// Pixels are remapped pairwise by index: oldColor[i] becomes newColor[i]. The loop runs
        /// over newColor's length, so oldColor needs at least as many entries. A pixel matches only
        /// when its ARGB value matches exactly; all other pixels are copied unchanged.
        /// </summary>
        public static Image ReplaceColors(Image img, Color[] newColor, Color[] oldColor)
        {
            Bitmap bmOut = new Bitmap(img.Width, img.Height);
            Graphics g = Graphics.FromImage(bmOut);
            var length = newColor.Length;
            ColorMap[] cm = new ColorMap[newColor.Length];

            for (int i = 0; i < length; i++)
            {
                ColorMap cmap = new ColorMap();
                cmap.OldColor = oldColor[i];
                cmap.NewColor = newColor[i];
                cm[i] = cmap;
            }

            var imgAttr = new ImageAttributes();
            imgAttr.SetRemapTable(cm);
            var r = new Rectangle(0, 0, img.Width, img.Height);
            g.DrawImage(img, r, 0, 0, r.Width, r.Height, GraphicsUnit.Pixel, imgAttr);
            g.Dispose();
            imgAttr.Dispose();

            return bmOut;
        }
        /// <summary>
        /// Compares only the four ARGB components. Color.Equals also compares the name and
        /// known-colour state, so Color.Red and Color.FromArgb(255,255,0,0) are unequal under
        /// Equals but equal here.
        /// </summary>
        public static bool IsSameColor(Color col1, Color col2)
        {
            return col1.R == col2.R && col1.G == col2.G && col1.B == col2.B && col1.A == col2.A;
        }

        /// <summary>
        /// r is one pixel smaller than the bitmap in each direction, so outlines drawn on it stay
        /// inside the image. With addBorder, borderThickness is passed as the corner radius of the
        /// rounded path, while borderGap sets both the inset of the fill and the pen width. The
        /// text is centred both ways over the whole badge on a transparent background.
        /// </summary>
        public static Image CreateTextBadge(string text, Size size, Font font, Color foreColor, Color backColor, bool addBorder = false, int borderThickness = 4, int borderGap = 2, Color? borderColor = null)
        {
            var img = new Bitmap(size.Width, size.Height);
            var g = Graphics.FromImage(img);
            var r = new Rectangle(0, 0, size.Width - 1, size.Height - 1);
            var brush = new SolidBrush(backColor);
            if (addBorder)
            {
                // The fill sits inside the border and is drawn first, so the border stays whole.
                var nr = new Rectangle(borderGap, borderGap, size.Width - 2 * borderGap, size.Height - 2 * borderGap);
                g.FillRectangle(brush, nr);
                var bigRect = CreateRoundedRectPath(r, borderThickness);
                var bPen = new Pen(borderColor ?? Color.DarkOrange);
                bPen.Width = borderGap;
                // Inset alignment keeps the stroke inside the path, so the border does not run
                // past the bitmap edge.
                bPen.Alignment = PenAlignment.Inset;
                g.DrawPath(bPen, bigRect);
                bPen.Dispose();
            }
            else
            {
                g.FillRectangle(brush, r);
            }

            brush.Dispose();
            TextRenderer.DrawText(g, text, font, r, foreColor, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);

            g.Dispose();
            return img;
        }

        /// <summary>
        /// Returns two points per side: the start and end of each edge. Consecutive pairs therefore
        /// form segments, and every corner appears twice. Angles are in degrees. Example: radius
        /// 10, centre (0,0), 4 sides, start 0 gives (10,0),(0,10), then (0,10),(-10,0), and so on,
        /// up to cosine rounding. If sides is 0, the loop does not run and the list is empty.
        /// </summary>
        public static List<PointF> CreatePolygonPoints(float radius, float centerX, float centerY, int sides, float startAngle = 0)
        {
            var points = new List<PointF>();
            float step = 360f / sides;
            float angle = startAngle;
            for (int i = 0; i < sides; i++)
            {
                float rad = Convert.ToSingle(angle * Math.PI / 180);
                float nextRad = Convert.ToSingle((angle + step) % 360.0 * Math.PI / 180);
                float x1 = radius * Convert.ToSingle(Math.Cos(rad)) + centerX;
                float y1 = radius * Convert.ToSingle(Math.Sin(rad)) + centerY;
                float x2 = radius * Convert.ToSingle(Math.Cos(nextRad)) + centerX;
                float y2 = radius * Convert.ToSingle(Math.Sin(nextRad)) + centerY;
                angle += step;
                points.Add(new PointF(x1, y1));
                points.Add(new PointF(x2, y2));
            }
            return points;
        }

        /// <summary>
        /// A 2x2 scratch bitmap supplies a Graphics without needing a control. GenericTypographic
        /// drops the padding MeasureString adds by default, so the size is tighter. The extra width
        /// and height are then added to it.
        /// </summary>
        public static SizeF MeasureStringSize(string text, Font font, int extraWidth = 0, int extraHeight = 0)
        {
            var bmp = new Bitmap(2, 2);
            var g = Graphics.FromImage(bmp);
            var size = g.MeasureString(text, font, new PointF(0, 0), StringFormat.GenericTypographic);
            size = new SizeF(size.Width + extraWidth, size.Height + extraHeight);
            g.Dispose();
            bmp.Dispose();
            return size;
        }

        /// <summary>
        /// Measures with GDI through TextRenderer, wrapping words to fit within the proposed width.
        /// This can differ from the GDI+ MeasureString results above.
        /// </summary>
        public static Size MeasureWrappedText(string text, Font font, Size proposedSize)
        {
            return TextRenderer.MeasureText(text, font, proposedSize, TextFormatFlags.WordBreak);
        }

        //start For Path
        private static String[] SplitPathNumbers(String pathPoints)
        {
            // Commas and spaces both separate values, and RemoveEmptyEntries drops runs of
            // separators.
            var objPoints = pathPoints.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var res = new List<String>();

            Regex r = new Regex(Strings.csp());
            foreach (var token in objPoints)
            {
                if (token.Length == 0) continue;
                // A token matching the regex from Strings.csp() is split at its dots into several
                // values. A token with k dots yields k values: the first joins the first two
                // pieces with the string from Strings.csq(), and each later piece is prefixed with
                // that string. Other tokens pass through unchanged.
                if (r.IsMatch(token))
                {
                    var fNum = token.Split(new[] { '.' });
                    for (var i = 1; i < fNum.Length; i++)
                        if (i == 1)
                            res.Add(fNum[0] + Strings.csq() + fNum[1]);
                        else
                            res.Add(Strings.csq() + fNum[i]);

                }
                else
                {
                    res.Add(token);
                }
            }
            return res.ToArray();
        }
        /// <summary>
        /// Gives how many numbers one repetition of a command takes. The name is compared
        /// lower-cased, so both cases of a command share the same count. An unknown command returns
        /// 0.
        /// </summary>
        private static int GetParameterCount(String text)
        {
            var lower = text.ToLower();
            if (lower == Strings.csr())
                return 2;
            if (lower == Strings.css())
                return 0;
            if (lower == Strings.cst())
                return 2;
            if (lower == Strings.csu())
                return 1;
            if (lower == Strings.csv())
                return 1;
            if (lower == Strings.csw())
                return 4;
            if (lower == Strings.csx())
                return 6;
            if (lower == Strings.csf())
                return 4;
            if (lower == Strings.csy())
                return 2;
            if (lower == Strings.csz())
                return 7;
            return 0;
        }
        /// <summary>
        /// Cuts the numbers into groups of the command's parameter count, one entry per group;
        /// trailing values too few for a full group are dropped. Example: a count of 2 with 5
        /// numbers gives two entries, and the fifth number is ignored.
        /// </summary>
        private static List<KeyValuePair<String, float[]>> GroupCommandValues(String text, Vec pathPoints)
        {
            var ret = new List<KeyValuePair<String, float[]>>();
            var param = GetParameterCount(text);
            var len = pathPoints.Count;
            // Anything that is not a lower-case letter counts as upper here, so the relabelled
            // pairs below take their absolute or relative form from this flag.
            var isUpper = !char.IsLower(text[0]);
            // For the command matching Strings.csr() with more numbers than one group, only the
            // first pair keeps that command. The remaining pairs become line segments, using the
            // key Strings.cta() (absolute in ParsePathData) or Strings.cst() (relative there),
            // according to the command's case.
            if (text.ToLower().Equals(Strings.csr()) && len > param)
            {
                ret.Add(new KeyValuePair<string, float[]>(text, pathPoints.GetRange(0, param).ToArray()));
                // GetRange makes a new list, so the caller's list is not changed.
                pathPoints = pathPoints.GetRange(param, len - param);
                text = isUpper ? Strings.cta() : Strings.cst();
                len = pathPoints.Count;
                param = 2;
            }
            for (var i = 0; i < len / param; i++)
            {
                var thing = pathPoints.GetRange(i * param, param).ToArray();
                ret.Add(new KeyValuePair<string, float[]>(text, thing));
            }
            return ret;
        }

        /// <summary>
        /// The cubic Bezier points of a quadratic curve from (x0, y0) to (x, y): each control point
        /// lies two thirds of the way from an end point towards the one quadratic control point.
        /// </summary>
        private static PointF[] QuadraticAsCubic(float x0, float y0, float cx, float cy, float x, float y)
        {
            return new[] { new PointF(x0, y0), new PointF(x0 + (cx - x0) * 2 / 3, y0 + (cy - y0) * 2 / 3), new PointF(x + (cx - x) * 2 / 3, y + (cy - y) * 2 / 3), new PointF(x, y) };
        }

        //doc https://www.w3.org/TR/SVG/paths.html#PathElement
        public static GraphicsPath ParsePathData(String path)
        {
            var pathCoolected = new List<KeyValuePair<String, float[]>>();
            Regex re = new Regex(Strings.ctb(), RegexOptions.IgnoreCase);
            var newPath = path.Replace(Strings.ctc(), Strings.ctd());
            var matches = re.Matches(newPath);
            foreach (Match i in matches)
            {
                var cmd = i.Groups[1].Value;
                var ptsz = i.Groups[2].Value.Trim();
                // A command without arguments is kept with an empty value array, so the replay
                // loop still sees it.
                if (ptsz.Length == 0) { pathCoolected.Add(new KeyValuePair<String, float[]>(cmd, new float[] { })); continue; }

                Vec pts = new Vec();
                try
                {
                    // Convert.ToSingle reads the number with the current culture's decimal
                    // separator. If any token fails to convert, the exception is swallowed and the
                    // whole argument list stays empty, so a command that needs parameters then
                    // contributes no groups.
                    pts = SplitPathNumbers(ptsz).Select(s => Convert.ToSingle(s)).ToList();
                }
                catch (Exception)
                {
                }

                pathCoolected.AddRange(GroupCommandValues(cmd, pts));
            }

            var gp = new GraphicsPath();
            var gx = 0F;
            var gy = 0F;
            var nx = 0F;
            var ny = 0F;
            var cpx = 0F;
            var cpy = 0F;
            var x1 = 0F;
            var y1 = 0F;
            var x2 = 0F;
            var y2 = 0F;
            String last = null;
            foreach (var pair in pathCoolected)
            {
                var key = pair.Key;
                var val = pair.Value;
                if (key == Strings.cte())
                {
                    // nx and ny remember where the figure started, so that closing the figure can
                    // return the current point there. A move starts a new figure.
                    nx = val[0];
                    ny = val[1];
                    gx = nx;
                    gy = ny;
                    gp.StartFigure();
                }
                else if (key == Strings.csr())
                {
                    // A relative move: the values are offsets from the current point. Example: the
                    // current point (10,10) with values (5,-2) moves to (15,8), which also becomes
                    // the new figure start.
                    nx = val[0] + gx;
                    ny = val[1] + gy;
                    gx = nx;
                    gy = ny;
                    gp.StartFigure();
                }
                else if (key == Strings.ctf())
                {
                    // The close commands end the figure and return the current point to its start,
                    // so a following segment begins where the figure began.
                    gp.CloseFigure();
                    gx = nx;
                    gy = ny;
                }
                else if (key == Strings.css())
                {
                    gp.CloseFigure();
                    gx = nx;
                    gy = ny;
                }
                else if (key == Strings.cta())
                {
                    // An absolute line to the given point, which becomes the current point.
                    cpx = val[0];
                    cpy = val[1];
                    gp.AddLine(gx, gy, cpx, cpy);
                    gx = cpx;
                    gy = cpy;
                }
                else if (key == Strings.cst())
                {
                    // A relative line: the end point is the current point plus the offset.
                    cpx = val[0] + gx;
                    cpy = val[1] + gy;
                    gp.AddLine(gx, gy, cpx, cpy);
                    gx = cpx;
                    gy = cpy;
                }
                else if (key == Strings.ctg())
                {
                    // A horizontal line keeps y and sets only x, either absolute here or relative
                    // in the next branch.
                    cpx = val[0];
                    gp.AddLine(gx, gy, cpx, gy);
                    gx = cpx;
                }
                else if (key == Strings.csu())
                {
                    cpx = val[0] + gx;
                    gp.AddLine(gx, gy, cpx, gy);
                    gx = cpx;
                }
                else if (key == Strings.cth())
                {
                    // A vertical line keeps x and sets only y, either absolute here or relative in
                    // the next branch.
                    cpy = val[0];
                    gp.AddLine(gx, gy, gx, cpy);
                    gy = cpy;
                }
                else if (key == Strings.csv())
                {
                    cpy = val[0] + gy;
                    gp.AddLine(gx, gy, gx, cpy);
                    gy = cpy;
                }
                else if (key == Strings.cti())
                {
                    x1 = val[0];
                    y1 = val[1];
                    cpx = val[2];
                    cpy = val[3];
                    // GraphicsPath has only a cubic Bezier method, so the curve is added as a cubic.
                    // x2 and y2 keep the control point for a following T to mirror.
                    x2 = x1;
                    y2 = y1;
                    gp.AddBeziers(QuadraticAsCubic(gx, gy, x1, y1, cpx, cpy));
                    gx = cpx;
                    gy = cpy;
                }
                else if (key == Strings.csw())
                {
                    // In a relative quadratic, the control point and the end point are both
                    // offsets from the segment's start point, not from each other. Example: a
                    // start of (10,10) with values (5,0,10,0) gives control (15,10) and end
                    // (20,10).
                    x1 = val[0] + gx;
                    y1 = val[1] + gy;
                    cpx = val[2] + gx;
                    cpy = val[3] + gy;
                    x2 = x1;
                    y2 = y1;
                    gp.AddBeziers(QuadraticAsCubic(gx, gy, x1, y1, cpx, cpy));
                    gx = cpx;
                    gy = cpy;
                }
                else if (key == Strings.ctj())
                {
                    // In an absolute cubic, x2 and y2 keep the second control point, so a
                    // following smooth cubic can mirror it.
                    x1 = val[0];
                    y1 = val[1];
                    x2 = val[2];
                    y2 = val[3];
                    cpx = val[4];
                    cpy = val[5];
                    var points = new List<PointF> { new PointF(gx, gy), new PointF(x1, y1), new PointF(x2, y2), new PointF(cpx, cpy) };
                    gp.AddBeziers(points.ToArray());
                    gx = cpx;
                    gy = cpy;
                }
                else if (key == Strings.csx())
                {
                    // In a relative cubic, all three points are offsets from the segment's start
                    // point (gx, gy), which is only updated after the segment is added.
                    x1 = val[0] + gx;
                    y1 = val[1] + gy;
                    x2 = val[2] + gx;
                    y2 = val[3] + gy;
                    cpx = val[4] + gx;
                    cpy = val[5] + gy;
                    var points = new List<PointF> { new PointF(gx, gy), new PointF(x1, y1), new PointF(x2, y2), new PointF(cpx, cpy) };
                    gp.AddBeziers(points.ToArray());
                    gx = cpx;
                    gy = cpy;
                }
                else if (key == Strings.ctk())
                {
                    // The first control point mirrors the previous second control point (x2, y2)
                    // through the current point when the previous command was a cubic; otherwise
                    // it is the current point.
                    if (last != Strings.ctj() && last != Strings.csx() && last != Strings.ctk() && last != Strings.csf())
                    {
                        x2 = gx;
                        y2 = gy;
                    }
                    // Example: a current point of (10,10) with a previous second control point of
                    // (6,4) gives a first control point of (14,16). When the previous command was
                    // not a cubic, x2 = gx, so the first control point equals the current point.
                    x1 = gx * 2 - x2;
                    y1 = gy * 2 - y2;
                    x2 = val[0];
                    y2 = val[1];
                    cpx = val[2];
                    cpy = val[3];
                    var points = new List<PointF> { new PointF(gx, gy), new PointF(x1, y1), new PointF(x2, y2), new PointF(cpx, cpy) };
                    gp.AddBeziers(points.ToArray());
                    gx = cpx;
                    gy = cpy;
                }
                else if (key == Strings.csf())
                {
                    // Same mirroring as the absolute smooth cubic above, but the second control
                    // point and the end point are offsets from the segment's start point.
                    if (last != Strings.ctj() && last != Strings.csx() && last != Strings.ctk() && last != Strings.csf())
                    {
                        x2 = gx;
                        y2 = gy;
                    }
                    x1 = gx * 2 - x2;
                    y1 = gy * 2 - y2;
                    x2 = val[0] + gx;
                    y2 = val[1] + gy;
                    cpx = val[2] + gx;
                    cpy = val[3] + gy;
                    var points = new List<PointF> { new PointF(gx, gy), new PointF(x1, y1), new PointF(x2, y2), new PointF(cpx, cpy) };
                    gp.AddBeziers(points.ToArray());
                    gx = cpx;
                    gy = cpy;
                }
                else if (key == Strings.ctl())
                {
                    // The control point mirrors the previous quadratic control point through the
                    // current point when the previous command was a quadratic; otherwise it is
                    // the current point.
                    if (last != Strings.cti() && last != Strings.csw() && last != Strings.ctl())
                    {
                        x2 = gx;
                        y2 = gy;
                    }
                    x1 = gx * 2 - x2;
                    y1 = gy * 2 - y2;
                    // The reflected point becomes two cubic control points as in Q. x2 and y2 are
                    // updated too, so the next reflecting segment keeps mirroring from here.
                    x2 = x1;
                    y2 = y1;
                    cpx = val[0];
                    cpy = val[1];
                    gp.AddBeziers(QuadraticAsCubic(gx, gy, x1, y1, cpx, cpy));
                    gx = cpx;
                    gy = cpy;
                }
                // The key is recorded after every group, whichever branch ran. A smooth command
                // therefore mirrors only when the group directly before it was a curve of the
                // matching kind.
                last = key;
            }
            return gp;
        }

        //end For path


        public static Color LightenColor(Color col, float intensity)
        {
            var a = col.A;
            var r = (int)(col.R * (1 - intensity) + intensity * 255);
            var g = (int)(col.G * (1 - intensity) + intensity * 255);
            var b = (int)(col.B * (1 - intensity) + intensity * 255);
            return Color.FromArgb(a, Math.Min(r, 255), Math.Min(g, 255), Math.Min(b, 255));

        }
    }
}
