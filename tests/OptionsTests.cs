using System.Collections.Generic;
using App.Backup;
using QuanoVan.Properties;
using Xunit;

namespace QuanoVan.Tests
{
    public class OptionsTests
    {
        [Fact]
        public void WrongKeyIsRefusedAndNothingStored()
        {
            AppConstants.Initialize();
            string wrongKey = "ABCDE12345FGHIJ";

            Assert.False(LicenseManager.IsCurrentMachine(wrongKey));
            LicenseManager.LoadLicenseState();
            Assert.NotEqual(wrongKey, LicenseManager.GetLicenseKey());
        }

        [Fact]
        public void ChangedSettingIsSavedAndReadBack()
        {
            int saved = AppSettings.SignificantFigures;
            ModalOptions.Apply(new Dictionary<string, string>
            {
                [FieldNames.PrecisionKey] = "7",
                [FieldNames.MaximumIterationKey] = "80",
                [FieldNames.GraphFontKey] = AppSettings.GraphFontName,
                [FieldNames.BinSizeKey] = "12",
                [FieldNames.BinMethodKey] = "EqualWidth"
            });
            AppSettings.SignificantFigures = 0;
            AppSettings.MaximumIterations = 0;
            QuanoVan.Distribution.BaseDistribution.MaximumIteration = 0;

            AppSettings.Initialize();

            Assert.Equal(7, AppSettings.SignificantFigures);
            Assert.Equal(80, AppSettings.MaximumIterations);
            Assert.Equal(80, QuanoVan.Distribution.BaseDistribution.MaximumIteration);
            Assert.Equal(12, AppSettings.BinSize);
            Assert.Equal(QuanoVan.Data.BinningMethod.EqualWidth, AppSettings.ParseBinningMethod());
            AppSettings.SignificantFigures = saved;
        }

        [Fact]
        public void TermsTextGetsTheMachineId()
        {
            AppConstants.Initialize();

            string text = AppConstants.ReplacePlaceholders(Resources.terms_conditions);

            Assert.False(string.IsNullOrEmpty(LicenseManager.GetMachineId()));
            Assert.Contains(LicenseManager.GetMachineId(), text);
            Assert.DoesNotContain("$$", text);
        }
    }
}
