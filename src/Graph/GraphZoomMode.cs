/*
 * Selects which axes zooming applies to; All is 3, the sum of XAxis and YAxis.
 */
namespace Graph
{
    public enum GraphZoomMode
    {
        None=0,
        XAxis=1,
        YAxis=2,
        All=3
    }
}
