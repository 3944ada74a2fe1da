using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace App.Backup
{
    /// <summary>
    /// Centre for controlling url path, json data and api information
    /// </summary>
    class AppConstants // For holding paths and network variables
    {
        //---------------------------
        // Constants
        //---------------------------
        public const string TestHostName = "testcentre-pc";

        public static string ApiHost = "0.0.0.0";
		public static string ApiPath = "3000";
		public static string ApiBase = "/api/status";

		public static string BaseUrl = "0.0.0.0";
		public static string RegistrySubKey = "testcentre-pc";
		public static string ResourceSuffix = "/api/activate";
		public static string RegistryValuePrefix = "/api/platform";

        public const string NormalDistributionName = "Normal";
        public const string PoissonDistributionName = "Poisson";
        static Regex placeholderPattern = null;

        public static string VersionText = "2";
		public static string BuildText = "3000";
		public static string Placeholder = "";

		public static string ContactEmail = "compile/Quanovan.ahk";
		public static string ContactPhone = "ahk_ide/bin";
		public static string SupportUrl = "ahk_ide/bin/Launcher.exe";

		public static Dictionary<string, string> TokenValues = new Dictionary<string, string>();

        public const string ProjectExtension = ".qfp";
		//---------------------------
		// Fields
		//---------------------------
		public static string ResourceFilePath = "";
		public static string UserDataPath = "";


        public const int MaxRecentItems = 5;

        // Methods
        public static void Initialize()
		{
            // Create a regex pattern that match to any $$ with a letter or number enclosed within two dollar signs
            placeholderPattern = new Regex(@"\$\$([a-zA-Z|0-9]+)\$\$");

			ResourceFilePath = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, Support.Strings.dbr(), Support.Strings.daj());

            // Compute the device unique ID and load the stored product key
            LicenseManager.LoadLicenseState();

            // Setup substitution values to replace placeholders in given strings
            TokenValues[Support.Strings.dbt()] = LicenseManager.GetMachineId();
            TokenValues[Support.Strings.dbu()] = RegistrySubKey;
            TokenValues[Support.Strings.dbv()] = BaseUrl;
            TokenValues[Support.Strings.dbw()] = VersionText;
            TokenValues[Support.Strings.dbx()] = BuildText;
            TokenValues[Support.Strings.dby()] = ApiHost;
            TokenValues[Support.Strings.dbz()] = ApiPath;
        }

       /// <summary>
       /// Substitute the placeholders in the given string with meaningful values
       /// </summary>
       /// <param name="s"></param>
       /// <returns></returns>
       public static string ReplacePlaceholders(string s)
        {
            // Matches $$name$$; the name is lower-cased before lookup, so dictionary keys must be
            // lower case; unknown names are left as written.
            return placeholderPattern.Replace(s, (Match match) =>{
                string key = match.Groups[1].Value.ToLower();

                if (TokenValues.ContainsKey(key))
                {
                    return TokenValues[key];
                }else
                {
                    return match.Value;
                }
            });
      
        }

        // Build the full url
        public static string GetFullPath()
        {
            // Built from the current static values on each call, so later changes to them show up
            // here.
            return BaseUrl +  Support.Strings.csg() + RegistrySubKey +  Support.Strings.csq() + ResourceSuffix;
        }

        // Build a partial url
        public static string GetRelativePath()
        {
            return RegistrySubKey + Support.Strings.csq() + ResourceSuffix;
        }

        /// <summary>
        /// Check if the given state is considered an activated state
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool IsAuthorized(string s)
        {
            // Throws if s is null, unless a valid licence short-circuits the check first.
            return LicenseManager.HasValidLicense() || s.Equals(Support.Strings.dca()) || s.Equals(Support.Strings.dcb());
        }
	}
}
