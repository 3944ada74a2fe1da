/*
 * Size choices for a modal, numbered from TINY (0) up to CUSTOM (6).
 */
namespace NiceViews
{
    public enum ModalSize
    {
        TINY = 0,
        SMALL = 1,
        MEDIUM = 2,
        LARGE = 3,
        FULL = 4,
        Flex = 5,
        CUSTOM = 6
    }
}
