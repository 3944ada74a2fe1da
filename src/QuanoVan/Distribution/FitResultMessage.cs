namespace QuanoVan.Distribution
{
    /// <summary>
    /// Messages a distribution's fit reports.
    /// </summary>
    public static class FitResultMessage
    {
        public const string Successful = "Fit successful";
    }
}
