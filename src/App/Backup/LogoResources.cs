/*
 * Keeps the logo image and icon from the project resources in static fields, which stay null until
 * LoadResources runs from AppSettings.Initialize.
 */
using QuanoVan.Properties;
using System.Drawing;

namespace App.Backup
{
    class LogoResources
    {
        private static Image logoImage;
        private static Icon logoIcon;

        public static Image GetLogoImage() { return logoImage; }
        public static Icon GetLogoIcon() { return logoIcon; }


        public static void LoadResources()
        {
            logoImage = Resources.logo;
            logoIcon = Resources.logo_icon;
        }

        /// <summary>
        /// Returns a copy, so the caller can change or dispose it without affecting the shared
        /// image.
        /// </summary>
        public static Image CloneLogoImage()
        {
            return logoImage.Clone() as Image;
        }
    }
}
