namespace QuanoVan.Distribution
{
    /// <summary>
    /// Parameter keys shared by the distributions; each must equal the "key" of the parameter in
    /// the distribution catalogue.
    /// </summary>
    public static class ParameterNames
    {
        public const string Shape = "Shape";
        public const string Shape1 = "Shape1";
        public const string Shape2 = "Shape2";
        public const string Scale = "Scale";
        public const string Scale1 = "Scale1";
        public const string Scale2 = "Scale2";
        public const string Location = "Location";
        public const string Mean = "Mean";
        public const string StandardDeviation = "StandardDeviation";
    }
}
