/*
 * Selects which axes panning applies to; All is 3, the sum of XAxis and YAxis.
 */
namespace Graph
{
    public enum GraphPanMode
    {
        None = 0,
        XAxis = 1,
        YAxis = 2,
        All = 3
    }
}
