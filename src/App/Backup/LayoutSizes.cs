/*
 * Holds fixed spacing and size constants for laying out forms, and caches the size of the primary
 * screen's working area.
 */
using System.Drawing;
using System.Windows.Forms;

namespace App.Backup
{
    static class LayoutSizes
    {
        // Window bound dimensions
		public const int Spacing2 = 2;
		public const int Spacing4 = 4;

		public const int Spacing8 = 8;
		public const int Spacing16 = 16;

		public const int Spacing24 = 24;
		public const int Spacing32 = 32;
		public const int Spacing48 = 48;
        public const int Spacing60 = 60;
        public const int Spacing90 = 90;

        public const int Spacing120 = 120;

        public const int Spacing160 = 160;

        public const int ToolbarHeight = 32;
        public const int HeaderHeight = 32;

        public const int FooterHeight = 32;
        public const int ButtonHeight = 40;
        public const int InputHeight = 40;

        // General measurements
        public const int PanelWidth = 140;
        public const int LabelWidth = 60;

        public const int IconSize = 20;

        public const int MaxTextWidth = 250;

        /// <summary>
        /// A value of -1 marks a size not read yet; both fields are filled together from one
        /// WorkingArea read, so the first call to either getter fills both.
        /// </summary>
        private static int cachedWidth = -1;
        private static int cachedHeight = -1;

        public static int ScreenWidth()
        {
            // The working area is read only once, so later changes to the resolution or the
            // working area are not picked up while the app runs.
            if (cachedWidth<0)
            {
                Rectangle area = Screen.PrimaryScreen.WorkingArea;
                cachedWidth = area.Width;
                cachedHeight = area.Height;
            }
            return cachedWidth;
        }

        public static int ScreenHeight()
        {
            // Same check as ScreenWidth, keyed on cachedHeight; because both fields are set
            // together, the two getters return values from the same read.
            if (cachedHeight < 0)
            {
                Rectangle area = Screen.PrimaryScreen.WorkingArea;
                cachedWidth = area.Width;
                cachedHeight = area.Height;
            }
            return cachedHeight;
        }
    }
}
