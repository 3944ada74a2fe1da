/*
 * Holds the application's shared palette as static Color fields, plus three image slots. Fields
 * with an initializer get their value when the class is first touched, either by parsing a color
 * string with ColorTranslator or by deriving a shade with ControlPaint. All the other fields stay
 * Color.Empty until LoadColors runs. AppSettings.Initialize calls LoadColors last, after paths,
 * settings and logo resources are set up, so controls should read the palette only after that
 * call.
 */
using System.Drawing;
using System.Windows.Forms;

namespace App.Backup
{
    class AppColors
    {
        // Color theme for the application
        public static Color PrimaryColor;
        public static Color SecondaryColor;
        public static Color TertiaryColor;
        public static Color AccentColor;
        public static Color AccentFadeColor;
        public static Color DarkTertiaryColor;
        public static Color PrimaryTintColor;
        public static Color SecondaryTintColor;


        public static Color TertiaryTintColor;
        public static Color AccentTintColor;

        public static Color DefaultForeColor = Color.Black;
        public static Color LightGrayColor = Color.LightGray;

        public static Color AccentInvertedColor;

        public static Color StatusBarColor = ColorTranslator.FromHtml(Support.Strings.dcx());

        public static Color PlainBackColor = Color.White;
        public static Color DarkBackColor = Color.FromArgb(40, 40, 40);

        public static Color MutedGridColor = ColorTranslator.FromHtml(Support.Strings.dcy());

        public static Color DarkGrayShade = ControlPaint.Dark(Color.DarkGray,0);

        public static Color SelectionColor = ColorTranslator.FromHtml(Support.Strings.dcz());
        public static Color HoverColor = ColorTranslator.FromHtml(Support.Strings.dda());

        public static Color PressedColor = ColorTranslator.FromHtml(Support.Strings.ddb());

        /// <summary>
        /// CheckColor parses the same string as PrimaryColor and SuccessColor, but because it is
        /// set at type initialization it already has its value before LoadColors runs.
        /// </summary>
        public static Color CheckColor = ColorTranslator.FromHtml(Support.Strings.cug());

        /// <summary>
        /// Lightens the string that LoadColors later parses into ChartBackColor, so this light
        /// shade exists from the start while ChartBackColor stays Color.Empty until LoadColors.
        /// </summary>
        public static Color ChartBackLightColor = ControlPaint.LightLight(ColorTranslator.FromHtml(Support.Strings.dct()));
        public static Color SmokeColor = Color.WhiteSmoke;
        public static Color BodyTextColor;
        public static Color HeadingColor;
        public static Color DisabledTextColor;
        public static Color HeadingForeColor;
        public static Color TextForeColor;
        public static Color InverseTextColor;
        public static Color ButtonTextColor;
        public static Color LinkTextColor;
        public static Color GridLineColor;
        public static Color HighlightColor;
        public static Color ChartLineColor;

        public static Color ChartBackColor;
        public static Color ErrorColor;

        public static Color WarningColor;
        public static Color SuccessColor;
        public static Color InfoColor;
        public static Color ChartFillColor;
        public static Color PanelColor;
        public static Color PanelDarkColor;
        public static Color HeaderBackColor;
        public static Color HeaderLightColor;
        public static Color FooterColor;
        public static Color BorderColor;

        // Images
        public static Image ExportImage = null;
        /// <summary>
        /// These image fields start as null, so a reader needs a null check before drawing them.
        /// </summary>
        public static Image PreviewImage = null;
        public static Image ThumbnailImage = null;

        /// <summary>
        /// Fills every field that has no initializer, parsing some from strings and deriving the
        /// rest from colors set earlier in this same call, so a derived line has to stay below the
        /// line that sets its source.
        /// </summary>
        public static void LoadColors()
        {
            // Color convention
            PrimaryColor = ColorTranslator.FromHtml(Support.Strings.cug());
            // Each tint, the inverted color and the faded accent are derived from their base
            // colors, so they must come after those colors are parsed.
            PrimaryTintColor = ImageExtensions.PickContrastColor(PrimaryColor, null, null);
            SecondaryColor = ColorTranslator.FromHtml(Support.Strings.dcn());
            TertiaryColor = ColorTranslator.FromHtml(Support.Strings.cuk());
            AccentColor = ColorTranslator.FromHtml(Support.Strings.dco());
            SecondaryTintColor = ImageExtensions.PickContrastColor(SecondaryColor, null, null);
            TertiaryTintColor = ImageExtensions.PickContrastColor(TertiaryColor, null, null);
            AccentTintColor = ImageExtensions.PickContrastColor(AccentColor, null, null);
            AccentInvertedColor = ImageExtensions.InvertColor(AccentColor, true);
            AccentFadeColor = ImageExtensions.LightenColor(AccentColor, 0.80f);
            DarkTertiaryColor = ControlPaint.Dark(TertiaryColor);

          
            HeadingColor = ColorTranslator.FromHtml(Support.Strings.dcp());
            BodyTextColor = ColorTranslator.FromHtml(Support.Strings.dcq());
            DisabledTextColor = Color.Black;
            // Color is a struct, so HeadingForeColor and TextForeColor take copies of the current
            // values, and a later change to HeadingColor or BodyTextColor does not reach them.
            HeadingForeColor = HeadingColor;
            TextForeColor = BodyTextColor;
            InverseTextColor = Color.White;
            ButtonTextColor = Color.Black;
            LinkTextColor = Color.Black;
            // MutedGridColor comes from a static initializer, so it is already set when this copy
            // is made.
            GridLineColor = MutedGridColor;
            HighlightColor = ColorTranslator.FromHtml(Support.Strings.ctw());
            ChartLineColor = ColorTranslator.FromHtml(Support.Strings.dcr());


            ChartFillColor = ColorTranslator.FromHtml(Support.Strings.dcs());
            ChartBackColor = ColorTranslator.FromHtml(Support.Strings.dct());
            ErrorColor = ColorTranslator.FromHtml(Support.Strings.cul());
                         
   
            WarningColor = ColorTranslator.FromHtml(Support.Strings.dcu());
            // SuccessColor parses the same string as PrimaryColor, so the two hold the same color.
            SuccessColor = ColorTranslator.FromHtml(Support.Strings.cug());
            InfoColor = ColorTranslator.FromHtml(Support.Strings.dcv());

            PanelColor = ColorTranslator.FromHtml(Support.Strings.cxo());
            // PanelDarkColor and HeaderLightColor are derived from the panel and header colors set
            // on the lines just above them.
            PanelDarkColor = ControlPaint.Dark(PanelColor, 0.2f);

            HeaderBackColor = ColorTranslator.FromHtml(Support.Strings.dcw());
            HeaderLightColor = ControlPaint.Light(HeaderBackColor);

            FooterColor = ColorTranslator.FromHtml(Support.Strings.dcx());
            // BorderColor parses the same string as AccentColor, and FooterColor the same string
            // as StatusBarColor, so each pair matches.
            BorderColor = ColorTranslator.FromHtml(Support.Strings.dco());
        }
    }
}
