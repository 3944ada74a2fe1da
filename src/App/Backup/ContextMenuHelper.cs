using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.Backup
{
    /// <summary>
    /// A context menu of actions, with a tag that remembers what the menu was opened for.
    /// </summary>
    public class ContextMenuHelper
    {
        private ContextMenuStrip menu = new ContextMenuStrip { Font = AppFonts.BodyFont };
        private object tag;

        public ToolStripMenuItem AddItem(string text, Image image, Action action, Keys shortcut = Keys.None)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text, image, delegate (object sender, EventArgs e)
            {
                action?.Invoke();
            });
            item.ShortcutKeys = shortcut;
            menu.Items.Add(item);
            return item;
        }

        public ToolStripMenuItem AddMenuItem(string text, Image image, Action action, Keys shortcut = Keys.None) => AddItem(text, image, action, shortcut);

        public void AddSeparator()
        {
            menu.Items.Add(new ToolStripSeparator());
        }

        public void SetTag(object value)
        {
            tag = value;
        }

        public object GetTag()
        {
            return tag;
        }

        public void Show(Control control, Point location)
        {
            menu.Show(control, location);
        }
    }
}
