/*
 * Chooses how bins are formed: EqualWidth (0) or EqualProbability (1).
 */
namespace QuanoVan.Data
{
    public enum BinningMethod
    {
        EqualWidth = 0,
        EqualProbability = 1
    }
}
