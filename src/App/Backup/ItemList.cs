using Lib;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace App.Backup
{
    /// <summary>
    /// A horizontal bar of themed controls: Left items line up from the left edge, Right items
    /// from the right edge, and Center items are centred in the bar, all centred vertically.
    /// </summary>
    internal class ItemList
    {
        private Panel panel;
        private int spacing;
        private List<ThemedControl> items = new List<ThemedControl>();

        public ItemList(Color backColor, int height, int spacing)
        {
            this.spacing = spacing;
            panel = new Panel { Height = height, BackColor = backColor, Margin = new Padding(0) };
            panel.Resize += delegate { Arrange(); };
        }

        public Control GetControl()
        {
            return panel;
        }

        public void SetBackColor(Color color)
        {
            panel.BackColor = color;
        }

        /// <summary>
        /// Items follow the order they were added in within their alignment group.
        /// </summary>
        public void AddItem(ThemedControl item)
        {
            item.Layout = this;
            items.Add(item);
            Control host = item.GetHostControl();
            // Labels resize their host while painting, so the bar is arranged again whenever a
            // host changes size.
            host.Resize += delegate { Arrange(); };
            panel.Controls.Add(host);
            Redraw();
        }

        public void RemoveItem(ThemedControl item)
        {
            items.Remove(item);
            item.Layout = null;
            panel.Controls.Remove(item.GetHostControl());
            Redraw();
        }

        /// <summary>
        /// Repaints every item, which sizes its host, then places them.
        /// </summary>
        public void Redraw()
        {
            foreach (ThemedControl item in items)
            {
                item.Refresh();
            }
            Arrange();
            panel.Invalidate();
        }

        private void Arrange()
        {
            int left = spacing;
            int right = panel.Width - spacing;
            int centerWidth = 0;
            foreach (ThemedControl item in items)
            {
                Control host = item.GetHostControl();
                // The item height is used rather than the host's, which follows it only once the
                // item has painted.
                host.Top = (panel.Height - item.GetItemHeight()) / 2;
                if (item.GetAlignment() == ItemAlignment.Left)
                {
                    host.Left = left;
                    left = host.Right + spacing;
                }
                else if (item.GetAlignment() == ItemAlignment.Right)
                {
                    host.Left = right - host.Width;
                    right = host.Left - spacing;
                }
                else
                {
                    centerWidth += host.Width + spacing;
                }
            }
            int center = (panel.Width - centerWidth + spacing) / 2;
            foreach (ThemedControl item in items)
            {
                Control host = item.GetHostControl();
                if (item.GetAlignment() == ItemAlignment.Center)
                {
                    host.Left = center;
                    center = host.Right + spacing;
                }
            }
        }
    }
}
