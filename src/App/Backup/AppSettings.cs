using QuanoVan.Distribution;
using QuanoVan.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuanoVan.Data;
using System.IO;

namespace App.Backup
{
    /// <summary>
    /// Process-wide settings held in static fields; LoadSettings copies them from
    /// Properties.Settings and SaveSettings writes them back.
    /// </summary>
    internal class AppSettings
    {
        //---------------------------
        // Constants
        //---------------------------
        public const string CurrencyKey = "currency";
        public const string RateKey = "rate";
        public const string CountryKey = "country";
        public const string DefaultCountry = "United States";

        public const string AssetKey = "asset";
        public const string WebResourceKey = "webres";
        public const string WebPathToken = "{web_path}";
        public const string ParametersToken = "{parameters}";
        public const string GoodnessToken = "{goodness}";
        public const string EstimatedStatisticsToken = "{estimated_statistics}";
        public const string ObservedStatisticsToken = "{observed_statistics}";

        //---------------------------
        // Fields
        //---------------------------
        public static string AppDataPath = "";
        public static string WebRootPath = "";
        public static string ScratchPath = "";
        public static string ExportPath = "";

        public static string BinMethodName = BinningMethod.EqualProbability.ToString();
        public static int BinSize = 0;
        public static string GraphFontName = "Calibri"; // Font for graph text
        public static int SignificantFigures = 5;

        // Maximum iteration until convergence
        public static int MaximumIterations = 50;
        //-----------------------------------
        // Methods
        //-----------------------------------
        public static void Initialize()
        {
            AppConstants.Initialize(); // Setup the file paths and substitution values
            InitializePaths(); // Setup the data paths and read the app settings
            LogoResources.LoadResources(); // Load images from resource
            AppColors.LoadColors(); // Setup palette
        }

        /**
         * Setup the data paths and load the persisted app settings
         */
        public static void InitializePaths()
        {
            // Paths are rooted at the executable's folder, so they move with the install
            // directory.
            AppDataPath = Path.Combine(Application.StartupPath, Support.Strings.dai());
            WebRootPath = Path.Combine(Application.StartupPath, Support.Strings.daj());

            // Setup the app settings variables
            LoadSettings();
        }

        /**
         * Write all app settings to Properties.Settings
         */
        public static void SaveSettings()
        {
            // MaximumIterations is pushed into BaseDistribution here.
            BaseDistribution.MaximumIteration = MaximumIterations;
            Settings.Default.MaximumIteration = MaximumIterations;

            Settings.Default.BinSize = BinSize;
            // BinMethodName is saved as free text; ParseBinningMethod handles names the enum does
            // not define.
            Settings.Default.BinMethod = BinMethodName.ToString();

            Settings.Default.SignificantFigure = SignificantFigures;
            Settings.Default.GraphFont = GraphFontName;

            Settings.Default.Save();
        }

        public static BinningMethod ParseBinningMethod()
        {
            BinningMethod method;

            // Case-insensitive match; an empty, null or unknown name falls back to
            // EqualProbability.
            if (Enum.TryParse(BinMethodName, true, out method))
            {
                return method;
            }

            // If BinningMethod does not define the given name, default to Equal Probability
            return BinningMethod.EqualProbability;
        }

        /**
         * Assign the values of various variables to app settings values
         */
        public static void LoadSettings()
        {
            // Assign the new app settings to the app's current variables
            BinSize = Settings.Default.BinSize;
            SignificantFigures = Settings.Default.SignificantFigure;
            GraphFontName = Settings.Default.GraphFont;
            // An empty stored font name would make every graph font fall back to a system default,
            // so a fixed family replaces it.
            if (string.IsNullOrEmpty(GraphFontName))
            {
                GraphFontName = Support.Strings.ctu();
            }


            // Maximum iteration
            MaximumIterations = Settings.Default.MaximumIteration;
            BaseDistribution.MaximumIteration = MaximumIterations;

            // Stored as text and not checked here; it is only checked when ParseBinningMethod
            // runs.
            BinMethodName = Settings.Default.BinMethod;
        }

        /// <summary>
        /// The web root token is replaced first, then each dictionary key in turn; a replacement
        /// value that itself contains a later key gets replaced again.
        /// </summary>
        public static string ReplaceTokens(string text, Dictionary<string,string> replacements)
        {
            text = text.Replace(Support.Strings.dak(), WebRootPath);
            foreach (var token in replacements.Keys)
            {
                text = text.Replace(token, replacements[token]);
            }
            return text;

        }
    }
}
