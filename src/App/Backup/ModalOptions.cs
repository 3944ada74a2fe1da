using System;
using System.Collections.Generic;
using System.Drawing;
using App.Panels;
using NiceViews;
using QuanoVan.Data;
using Support;

namespace App.Backup
{
    /// <summary>
    /// The options dialog. Page 0 is the licence page, page 1 the general settings; a footer button
    /// switches to the other page.
    /// </summary>
    internal class ModalOptions
    {
        public const int LicensePage = 0;
        public const int GeneralPage = 1;

        public void ShowPage(int page)
        {
            ModalDialog dialog = ControlFactory.CreateModal(ModalSize.MEDIUM, ModalSize.LARGE);
            dialog.SetTitle(UiStrings.OptionsLabel);
            dialog.SetCloseText(Strings.CloseText());
            int otherPage = page == LicensePage ? GeneralPage : LicensePage;
            dialog.AddFooterButton(otherPage == LicensePage ? UiStrings.LicenseKeyLabel : UiStrings.GeneralTab, null, delegate (object sender, EventArgs e)
            {
                dialog.CloseDialog();
                ShowPage(otherPage);
            });
            if (page == LicensePage)
            {
                BuildLicensePage(dialog);
            }
            else
            {
                BuildGeneralPage(dialog);
            }
            dialog.ShowDialog();
        }

        /// <summary>
        /// Shows the licence state; a key is stored only when it belongs to this machine.
        /// </summary>
        private void BuildLicensePage(ModalDialog dialog)
        {
            if (LicenseManager.HasValidLicense())
            {
                dialog.AddText(UiStrings.LicensedMessage, false, ContentAlignment.MiddleCenter, 0F, 1F, false, Strings.Empty());
                return;
            }
            dialog.AddText(UiStrings.NotLicensedMessage, false, ContentAlignment.MiddleCenter, 0F, 1F, false, Strings.Empty());
            dialog.AddTextField(UiStrings.ProductKeyPrompt, 1F, Strings.Empty(), false, FieldNames.ProductKeyField, FormFieldFactory.CreateCodeField());
            dialog.AddButton(UiStrings.EnterLicenseKeyButton, null, delegate (object sender, EventArgs e)
            {
                if (!dialog.ValidateFields())
                {
                    return;
                }
                string key = dialog.GetValues()[FieldNames.ProductKeyField];
                if (!LicenseManager.IsCurrentMachine(key) || !LicenseManager.SaveLicenseKey(key))
                {
                    ControlFactory.ShowMessage(UiStrings.InvalidLicenseKeyMessage, UiStrings.OopsTitle, Strings.Empty(), null, dialog);
                    return;
                }
                dialog.CloseDialog();
                Toolbar.Instance().KeyButton().SetVisible(false);
                Toolbar.Instance().ItemList().Redraw();
                ControlFactory.ShowMessage(UiStrings.LicensedMessage, UiStrings.ActivationHeader);
            });
        }

        private void BuildGeneralPage(ModalDialog dialog)
        {
            dialog.AddTextField("Significant Figures", 0.5F, AppSettings.SignificantFigures.ToString(), false, FieldNames.PrecisionKey, FormFieldFactory.CreateIntegerField("Significant Figures", 1, 15));
            dialog.AddTextField("Maximum Iterations", 0.5F, AppSettings.MaximumIterations.ToString(), true, FieldNames.MaximumIterationKey, FormFieldFactory.CreateIntegerField("Maximum Iterations", 1, 10000));
            List<string> fonts = new List<string>();
            foreach (FontFamily family in FontFamily.Families)
            {
                fonts.Add(family.Name);
            }
            if (!fonts.Contains(AppSettings.GraphFontName))
            {
                fonts.Insert(0, AppSettings.GraphFontName);
            }
            dialog.AddComboField("Graph Font", fonts, 1F, AppSettings.GraphFontName, false, FieldNames.GraphFontKey);
            dialog.AddTextField(UiStrings.BinSizeLabel, 0.5F, AppSettings.BinSize.ToString(), false, FieldNames.BinSizeKey, FormFieldFactory.CreateIntegerField(UiStrings.BinSizeLabel, 0, 1000));
            dialog.AddComboField("Bin Method", new List<string>(Enum.GetNames(typeof(BinningMethod))), 0.5F, AppSettings.ParseBinningMethod().ToString(), true, FieldNames.BinMethodKey);
            dialog.AddButton(UiStrings.SaveButton, null, delegate (object sender, EventArgs e)
            {
                if (!dialog.ValidateFields())
                {
                    return;
                }
                Apply(dialog.GetValues());
                dialog.CloseDialog();
            });
        }

        /// <summary>
        /// Takes the values of the general page, by FieldNames key, into AppSettings and stores them.
        /// </summary>
        public static void Apply(Dictionary<string, string> values)
        {
            AppSettings.SignificantFigures = int.Parse(values[FieldNames.PrecisionKey]);
            AppSettings.MaximumIterations = int.Parse(values[FieldNames.MaximumIterationKey]);
            AppSettings.GraphFontName = values[FieldNames.GraphFontKey];
            AppSettings.BinSize = int.Parse(values[FieldNames.BinSizeKey]);
            AppSettings.BinMethodName = values[FieldNames.BinMethodKey];
            AppSettings.SaveSettings();
        }
    }
}
