using Support;
using System.Windows.Forms;

namespace App.Backup
{
    /// <summary>
    /// Short notices in the program's own dialog, each with only a close button.
    /// </summary>
    internal static class MessageBoxes
    {
        public static void ShowInfo(string title, string message, Form owner = null)
        {
            ControlFactory.ShowMessage(message, title, Strings.Empty(), null, owner);
        }

        public static void ShowSuccess(string title, string message)
        {
            ShowInfo(title, message, null);
        }
    }
}
