using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace App.Backup
{
    /// <summary>
    /// Owner-drawn strip of sheet tabs with rounded top corners. A left click selects the tab
    /// under the pointer; the arrows scroll the strip when the tabs are wider than it.
    /// </summary>
    public class SheetTabStrip : Control
    {
        /// <summary>
        /// One tab: its text and, after ArrangeTabs, its place before scrolling.
        /// </summary>
        public class SheetTab
        {
            public string Text;
            public Image Image;
            public RectangleF Bounds;
        }

        private const int TabGap = 2;

        private List<SheetTab> tabs = new List<SheetTab>();
        private int selectedIndex;
        private int scrollOffset;
        private Action<int> selectionHandler;
        private Color activeColor = Color.WhiteSmoke;
        private Color barColor = Color.Gray;
        private int cornerRadius = 6;

        public SheetTabStrip()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public void SetActiveColor(Color color)
        {
            activeColor = color;
            Invalidate();
        }

        public void SetBarColor(Color color)
        {
            barColor = color;
            Invalidate();
        }

        public void SetCornerRadius(int radius)
        {
            cornerRadius = radius;
            Invalidate();
        }

        public void SetSelectionHandler(Action<int> handler)
        {
            selectionHandler = handler;
        }

        public List<SheetTab> Tabs()
        {
            return tabs;
        }

        public void AddTab(string text, Image image = null)
        {
            tabs.Add(new SheetTab { Text = text, Image = image });
        }

        /// <summary>
        /// Lays the tabs side by side, each as wide as its text plus the horizontal padding.
        /// </summary>
        public void ArrangeTabs()
        {
            float left = 0;
            foreach (SheetTab tab in tabs)
            {
                float width = TextRenderer.MeasureText(tab.Text ?? string.Empty, Font).Width + Padding.Horizontal;
                if (tab.Image != null)
                {
                    width += tab.Image.Width + Padding.Left;
                }
                tab.Bounds = new RectangleF(left, Padding.Top, width, Height - Padding.Top);
                left += width + TabGap;
            }
            ScrollBy(0, 0);
            Invalidate();
        }

        public int TotalWidth()
        {
            return tabs.Count == 0 ? 0 : Convert.ToInt32(tabs[tabs.Count - 1].Bounds.Right);
        }

        /// <summary>
        /// The index of the tab at a point of the control, or -1 when there is none.
        /// </summary>
        public int TabIndexAt(float x, float y)
        {
            for (int i = 0; i < tabs.Count; i++)
            {
                if (tabs[i].Bounds.Contains(x - scrollOffset, y))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Selects the tab and tells the selection handler.
        /// </summary>
        public void SelectTab(int index)
        {
            SetSelectedIndex(index);
            selectionHandler?.Invoke(index);
        }

        /// <summary>
        /// Marks the tab as selected without telling the selection handler.
        /// </summary>
        public void SetSelectedIndex(int index)
        {
            selectedIndex = index;
            Invalidate();
        }

        /// <summary>
        /// Moves the tabs by dx pixels, kept between the first tab at the left edge and the last
        /// tab at the right edge.
        /// </summary>
        public void ScrollBy(int dx, int dy)
        {
            int minimum = Math.Min(0, Width - TotalWidth());
            scrollOffset = Math.Max(minimum, Math.Min(0, scrollOffset + dx));
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ScrollBy(0, 0);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button == MouseButtons.Left)
            {
                int index = TabIndexAt(e.X, e.Y);
                if (index >= 0)
                {
                    SelectTab(index);
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(barColor);
            g.SmoothingMode = SmoothingMode.HighQuality;
            // Unselected tabs are a light shade of the text colour over the bar, so they stand out
            // on light and dark bars alike.
            Color normalColor = Color.FromArgb(40, ImageExtensions.PickContrastColor(barColor, null, null));
            for (int i = 0; i < tabs.Count; i++)
            {
                SheetTab tab = tabs[i];
                Rectangle bounds = Rectangle.Round(tab.Bounds);
                bounds.Offset(scrollOffset, 0);
                Color fill = i == selectedIndex ? activeColor : normalColor;
                // The bottom corners are left square so the tab joins the sheet below it.
                using (GraphicsPath path = ImageExtensions.CreateRoundedRectPath(bounds, cornerRadius, true, true, false, false))
                using (SolidBrush brush = new SolidBrush(fill))
                {
                    g.FillPath(brush, path);
                }
                Rectangle textBounds = bounds;
                if (tab.Image != null)
                {
                    g.DrawImage(tab.Image, bounds.Left + Padding.Left, bounds.Top + (bounds.Height - tab.Image.Height) / 2);
                    textBounds = new Rectangle(bounds.Left + tab.Image.Width + Padding.Left, bounds.Top, bounds.Width - tab.Image.Width - Padding.Left, bounds.Height);
                }
                TextRenderer.DrawText(g, tab.Text, Font, textBounds, ImageExtensions.PickContrastColor(i == selectedIndex ? activeColor : barColor, null, null), TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
            }
        }
    }
}
