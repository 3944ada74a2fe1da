/*
 * Left, centre or right placement of an item, numbered from 0.
 */
using System.Windows.Forms;

namespace Lib
{
    public enum ItemAlignment
    {
        Left,
        Center,
        Right
    }

}
