/*
 * Holds the program's fixed user-interface text as compile-time string constants in one static
 * class: window and dialog titles, button and menu captions, field labels and status or error
 * messages. Nothing here is computed or stored at run time, and callers read each constant by
 * name. Because const values are copied into every place that uses them, a changed string appears
 * only after each using assembly is rebuilt. A few entries are format strings with a {0} slot that
 * a caller must fill, and several messages embed \n to break a line.
 */
namespace App.Backup
{
    /// <summary>
    /// Has only public const fields and no code that runs, so it keeps no state and needs no
    /// initialization order.
    /// </summary>
    internal static class UiStrings
    {
        /// <summary>
        /// OopsTitle and OopsTitleAlt are separate constants with the same text, so editing one
        /// leaves the other unchanged and titles that use them can drift apart.
        /// </summary>
        public const string OopsTitle = "Oops...";
        /// <summary>
        /// Starts with a space so it can be appended directly to another caption; for example
        /// "Product" + this gives "Product (Not Activated)".
        /// </summary>
        public const string NotActivatedSuffix = " (Not Activated)";
        /// <summary>
        /// ProductKeyHeader and ProductKeyPrompt further down hold identical text but are
        /// independent constants.
        /// </summary>
        public const string ProductKeyHeader = "Product Key";
        public const string ActivationHeader = "Activation";
        public const string WrongActivationKeyMessage = "You entered a wrong activation key";
        public const string ActivatedMessage = "Successfully Activated!";
        public const string EnterActivationKeyPrompt = "Enter Your Activation Key";
        /// <summary>
        /// The embedded \n splits the message into two lines wherever the displaying control
        /// honours line breaks, such as a message box.
        /// </summary>
        public const string NoActivationKeyMessage = "You do not have an Activation Key.\nPlease activate.";
        public const string SelectionIgnoredMessage = "Your selection will be ignored until you activate";
        public const string ProcessingLabel = "PROCESSING...";
        public const string ProvidePasswordMessage = "Provide a password";
        public const string OopsTitleAlt = "Oops...";
        public const string HmmTitle = "Hmm...";
        public const string NextStepTitle = "Next Step...";
        public const string BackButton = "Back";
        public const string ContinueButton = "Continue";
        public const string EnterKeyFromSmsMessage = "Enter the Activation Key you received \nvia SMS or online.";
        public const string LastStepTitle = "Last Step";
        public const string ActivateButton = "Activate";
        public const string AddButton = "Add";
        public const string RemoveButton = "Remove";
        public const string DeleteButton = "Delete";
        public const string CancelButton = "Cancel";
        public const string SaveButton = "Save";
        public const string SaveAsButton = "Save As";
        public const string AddColumnButton = "Add Column";
        public const string NameLabel = "Name";
        public const string FileMenu = "File";
        public const string ExitMenu = "Exit";
        public const string NewProjectMenu = "New Project";
        public const string OpenProjectMenu = "Open Project";
        public const string ImportDataMenu = "Import Data";
        public const string ProceedButton = "Proceed";
        public const string SheetLabel = "Sheet";
        public const string UseFirstRowAsHeaderOption = "Use First Row As Header";
        public const string CopyMenu = "Copy";
        public const string PasteMenu = "Paste";
        public const string RenameMenu = "Rename";
        public const string DataMenu = "Data";
        public const string GenerateMenu = "Generate";
        public const string TransformMenu = "Transform";
        public const string HistogramLabel = "Histogram";
        public const string CandleSticksLabel = "Candle Sticks";
        public const string EmpiricalCdfLabel = "Emperical CDF";
        public const string VariableLabel = "Variable";
        public const string TableLabel = "Table";
        public const string TableNameLabel = "Table Name";
        public const string TransformVariableLabel = "Transform Variable";
        public const string ColumnLabel = "Column";
        public const string CannotDeleteLastTableMessage = "You can not delete last table.";
        /// <summary>
        /// Format string: {0} takes the table name through string.Format, so a table called Sales
        /// yields "You are about to delete table - Sales." followed by a newline and the question;
        /// shown without formatting, the braces appear literally.
        /// </summary>
        public const string ConfirmDeleteTableMessage = "You are about to delete table - {0}.\nDo you want to go ahead?";
        public const string CannotDeleteLastColumnMessage = "You can not delete last column.";
        /// <summary>
        /// Same pattern as the table message, with {0} filled by the column name; string.Format
        /// with no argument for {0} throws a FormatException.
        /// </summary>
        public const string ConfirmDeleteColumnMessage = "You are about to delete column - {0}.\nDo you want to go ahead?";
        public const string ClearContentsMenu = "Clear Contents";
        public const string InsertMenu = "Insert";
        public const string AnalyzeMenu = "Analyze";
        public const string DescriptiveStatisticsMenu = "Descriptive Statistics";
        public const string FitDistributionMenu = "Fit Distribution";
        public const string DistributionLabel = "Distribution";
        public const string ParametersLabel = "Parameters";
        public const string GenerateDataMenu = "Generate Data";
        public const string SampleSizeLabel = "Sample Size";
        public const string DestinationVariableLabel = "Destination Variable";
        public const string ExportMenu = "Export";
        public const string PrintMenu = "Print";
        public const string ToolsMenu = "Tools";
        public const string GraphMenu = "Graph";
        public const string HelpMenu = "Help";
        public const string DocumentationMenu = "Documentation";
        public const string AboutMenu = "About";
        public const string DistributionExplorerTitle = "Distribution Explorer";
        public const string DistributionAnimationTitle = "Distribution Animation";
        /// <summary>
        /// These eight short labels and the eight full names from ProbabilityDensityFunctionName
        /// onward are listed in the same order, PDF through Dif matching the first through the
        /// eighth name, so both lists need to stay in step when entries are added or reordered.
        /// </summary>
        public const string PdfLabel = "PDF";
        public const string CdfLabel = "CDF";
        public const string SfLabel = "SF";
        public const string HfLabel = "HF";
        public const string ChfLabel = "CHF";
        public const string PpLabel = "P-P";
        public const string QqLabel = "Q-Q";
        public const string DifLabel = "Dif";
        public const string ProbabilityDensityFunctionName = "Probability Density Function";
        public const string CumulativeDensityFunctionName = "Cumulative Density Function";
        public const string SurvivalFunctionName = "Survival Function";
        public const string HazardFunctionName = "Hazard Function";
        public const string CumulativeHazardFunctionName = "Cumulative Hazard Function";
        /// <summary>
        /// The separator in this name and in QuantilePlotName is an en dash, not an ASCII hyphen,
        /// so saving the source in a non-Unicode encoding can corrupt it and a search for a plain
        /// hyphen will not find it.
        /// </summary>
        public const string ProbabilityPlotName = "Probability–Probability Plot";
        public const string QuantilePlotName = "Quantile–Quantile Plot";
        public const string ProbabilityDifferenceName = "Probability Difference";
        public const string TitleLabel = "Title";
        public const string XLabelLabel = "X-Label";
        public const string YLabelLabel = "Y-Label";
        public const string ShowMajorGridOption = "Show Major Grid";
        public const string ShowMinorGridOption = "Show Minor Grid";
        public const string ShowLegendOption = "Show Legend";
        public const string LegendPositionLabel = "Legend Poistion";
        public const string GraphSettingsTitle = "Graph Settings";
        public const string BinSizeLabel = "Bin Size";
        public const string NoValidDataMessage = "The column does not have any valid data.";
        public const string NoColumnsMessage = "The active table has no columns.";
        public const string NoValidDistributionMessage = "No valid distribution found for the given data.";
        public const string SettingsMenu = "Settings";
        public const string GeneralTab = "General";
        public const string ToExcelMenu = "To Excel";
        public const string ToCsvMenu = "To CSV";
        public const string ToTableMenu = "To Table";
        public const string SavingProjectMessage = "Saving Project";
        /// <summary>
        /// Format string where {0} is the required minimum count; formatting with 3 ends the text
        /// with "You must have at least 3 valid data points."
        /// </summary>
        public const string InsufficientDataMessage = "The selected column does not have sufficient data. You must have at least {0} valid data points.";
        public const string DeleteRowMenu = "Delete Row";
        public const string DeleteColumnMenu = "Delete Column";
        public const string ProductLabel = "Product";
        public const string ProductKeyPrompt = "Product Key";
        public const string LicenseKeyLabel = "License Key";
        public const string CloseButton = "Close";
        public const string UpdateButton = "Update";
        public const string TermsAndConditionsLabel = "Terms And Conditions";
        public const string NotLicensedMessage = "This application has not been licensed.";
        public const string EnterLicenseKeyButton = "Enter License Key";
        public const string BuyLicenseKeyButton = "Buy License Key";
        public const string InvalidLicenseKeyMessage = "You provided an invalid license key.";
        /// <summary>
        /// The \n\n leaves an empty line between the confirmation and the sentence after it.
        /// </summary>
        public const string LicensedMessage = "You have successfully licensed this application. \n\nNow you are fully ready crunch some numbers!";
        public const string FullNameLabel = "Full Name";
        public const string EmailAddressLabel = "Email Address";
        public const string CountryLabel = "Country";
        /// <summary>
        /// This message and the three after it only describe the Normal and Poisson restriction in
        /// words; the constants themselves enforce nothing.
        /// </summary>
        public const string EditParametersLimitedMessage = "Activate app to edit parameters. \nOnly Normal and Poisson distributions are free.";
        public const string AnimationLimitedMessage = "Activate app to perform animation. \nOnly Normal and Poisson distributions are free.";
        public const string FittingLimitedMessage = "You are limited to fitting only Normal and Poisson distributions. Activate this app to unlock other distributions.";
        public const string SimulationLimitedMessage = "You are limited to simulating data from Normal and Poisson distributions only. Activate this app to unlock other distributions.";
        public const string OptionsLabel = "Options";
        public const string ExportErrorMessage = "An error occurred while exporting data.";
        public const string ExportSuccessMessage = "Data successfully exported.";
        public const string ExportDataTitle = "Export Data";
        public const string ExportingDataMessage = "Exporting Data";
        public const string SelectVariablesLabel = "Select Variables";
        public const string NoServerResponseMessage = "No response from server.";
        public const string InvalidServerResponseMessage = "Response from server is invalid.";
        /// <summary>
        /// Differs from the two server texts just above: those describe a reply that is missing or
        /// invalid, this one a failed connection.
        /// </summary>
        public const string ServerConnectionMessage = "We are unable to connect to server. Please check your connection and try again.";
        public const string ProcessingBuyLicenseMessage = "Processing buy license";
    }
}
