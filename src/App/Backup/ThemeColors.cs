using System.Drawing;

namespace App.Backup
{
    /// <summary>
    /// Holds the three state colours and a spacing value; nothing uses them.
    /// </summary>
    internal class ThemeColors
    {
        public Color neutralColor = Color.Gray;

        public Color okColor = Color.Green;

        public Color errorColor = Color.Red;

        public int spacing = 6;
    }
}
