// The program's user settings, kept by the .NET configuration system in the user's config file.
using System.Configuration;

namespace QuanoVan.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int BinSize
        {
            get { return (int)this["BinSize"]; }
            set { this["BinSize"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("EqualProbability")]
        public string BinMethod
        {
            get { return (string)this["BinMethod"]; }
            set { this["BinMethod"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("5")]
        public int SignificantFigure
        {
            get { return (int)this["SignificantFigure"]; }
            set { this["SignificantFigure"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Calibri")]
        public string GraphFont
        {
            get { return (string)this["GraphFont"]; }
            set { this["GraphFont"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("50")]
        public int MaximumIteration
        {
            get { return (int)this["MaximumIteration"]; }
            set { this["MaximumIteration"] = value; }
        }
    }
}
