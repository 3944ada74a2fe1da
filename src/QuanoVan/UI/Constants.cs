using QuanoVan.Distribution;

namespace QuanoVan.UI
{
    /// <summary>
    /// Parameter keys as the distributions read them from the catalogue, and the message of a fit
    /// that converged.
    /// </summary>
    public static class Constants
    {
        public const string DEGREE_FREEDOM_DIRECTIVE = "DegreeOfFreedom";
        public const string LOCATION_DIRECTIVE = ParameterNames.Location;
        public const string LOWER_DIRECTIVE = "Lower";
        public const string UPPER_DIRECTIVE = "Upper";
        public const string SHAPE_DIRECTIVE = ParameterNames.Shape;
        public const string SHAPE1_DIRECTIVE = ParameterNames.Shape1;
        public const string SHAPE2_DIRECTIVE = ParameterNames.Shape2;
        public const string RATE_DIRECTIVE = "Rate";
        public const string SCALE_DIRECTIVE = ParameterNames.Scale;
        public const string I18N_CALCULATION_CONVERGED_MSG = "Calculation converged";
    }
}
