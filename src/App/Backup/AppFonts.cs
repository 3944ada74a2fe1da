/*
 * Builds the app's shared fonts once, at type initialization, from one family name and five point
 * sizes in regular and bold. CreateFont instead makes a new font in the graph font chosen in
 * settings.
 */
using System.Drawing;

namespace App.Backup
{
    class AppFonts
    {
		//---------------------------
        // Fields
        //---------------------------
        private static string fontFamily = Support.Strings.ctu();
        private static int bodySize = 12;
        private static int smallSize = 10;
        private static int tinySize = 8;
        private static int largeSize = 16;
        private static int hugeSize = 24;

        public static Font BodyFont = new Font(fontFamily, bodySize, FontStyle.Regular);
		public static Font BodyBoldFont = new Font(fontFamily, bodySize,FontStyle.Bold);
		public static Font SmallFont = new Font(fontFamily, smallSize,FontStyle.Regular);
		public static Font SmallBoldFont = new Font(fontFamily, smallSize,FontStyle.Bold);
		public static Font TinyFont = new Font(fontFamily, tinySize,FontStyle.Regular);
		public static Font TinyBoldFont = new Font(fontFamily, tinySize,FontStyle.Bold);
		public static Font LargeFont = new Font(fontFamily, largeSize,FontStyle.Regular);
		public static Font LargeBoldFont = new Font(fontFamily, largeSize,FontStyle.Bold);
		public static Font HugeFont = new Font(fontFamily, hugeSize,FontStyle.Regular);
		public static Font HugeBoldFont = new Font(fontFamily, hugeSize, FontStyle.Bold);

        /// <summary>
        /// Reads AppSettings.GraphFontName at call time, so the result follows LoadSettings, which
        /// falls back to the same family string as fontFamily when the setting is empty; each call
        /// returns a new Font for the caller to dispose.
        /// </summary>
        public static Font CreateFont(bool bold = false)
        {
            return new Font(AppSettings.GraphFontName, bodySize, bold ? FontStyle.Bold : FontStyle.Regular);
        }
    }
}
