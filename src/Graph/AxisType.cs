/*
 * Names the two axes, X with value 0 and Y with value 1.
 */
namespace Graph
{
    public enum AxisType
    {
        X_AXIS = 0,
        Y_AXIS = 1
    }
}
