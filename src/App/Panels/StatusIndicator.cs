/*
 * Shows a status bar in an idle or busy state, with one entry for each running task. Callers add
 * an entry with AddEntry, keep the key it returns and later pass it to RemoveEntry. After each
 * change UpdateState recolors the bar and swaps the status label's icon and caption; the bar is
 * busy whenever any entry exists. Instance creates one shared indicator on first use.
 */
using App.Backup;
using Lib;
using QuanoVan.Properties;
using Support;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace App.Panels
{
    partial class StatusIndicator
    {
        private const int EntryHeight = 20;
        private const int IconSize = 16;

        private const int BarHeight = 30;

        private const string ReadyKey  = "Ready";
        private const string BusyKey = "Busy";

        private static StatusIndicator instance;

        /// <summary>
        /// Both icons are tinted white and resized to IconSize once in the constructor; UpdateState
        /// then swaps between them.
        /// </summary>
        private Image   idleImage, busyImage;

        private Color   idleColor, busyColor;

        private ItemList itemList;
        public int RowHeight() {
            return BarHeight;
        }
        public ItemList ItemList() {
            return itemList;
        }
        /// <summary>
        /// Task entries by key; the status label is not stored here, so it does not count toward
        /// the busy state.
        /// </summary>
        private Dictionary<string, ThemedControl> entries;
        public  StatusIndicator()
        {
            idleColor = AppColors.TertiaryColor;
            busyColor = AppColors.HighlightColor;

            idleImage = ImageExtensions.Resize(ImageExtensions.TintImage(Resources.no_signal, Color.White),
                        new Size(IconSize, IconSize), true);

            busyImage = ImageExtensions.Resize(ImageExtensions.TintImage(Resources.signal, Color.White),
                        new Size(IconSize, IconSize), true);

            // The bar starts in the idle color, with the status label as its first item.
            itemList     = new ItemList(idleColor, RowHeight(), 4);
            entries    = new Dictionary<string, ThemedControl>();

            statusLabel = ControlFactory.CreateMenuButton(Strings.StatusReady(), idleImage, ItemAlignment.Left, Strings.Empty(), 26);
            ApplyStyle(statusLabel);
            itemList.AddItem(statusLabel);
        }

        private void ApplyStyle(ThemedControl control)
        {
            control.SetFont(AppFonts.BodyFont);
            control.SetItemHeight(EntryHeight);
            // The image size is the icon size value, 16.
            control.SetImageSize(IconSize);
        }

        /// <summary>
        /// A random string from Path.GetRandomFileName, used as the key when the caller supplies
        /// none.
        /// </summary>
        private static string NewKey() =>
            Path.GetRandomFileName();

        /// <summary>
        /// An unknown key gives null rather than throwing.
        /// </summary>
        public ThemedControl GetEntry(string key) =>
            (entries.ContainsKey(key)) ? entries[key] : null;

        public string AddEntry(string text, Image image = null,
                                                ItemAlignment alignment = ItemAlignment.Center, string key = null)
        {
            if (image != null)
            {
                image = ImageExtensions.TintImage(image, Color.White);
            }
            if (string.IsNullOrEmpty(key))
            {
                key = NewKey();
            }
            else if (entries.ContainsKey(key))
            {
                return key;
            }
            ImageLabelPlain entry = ControlFactory.CreateMenuButton(text, image, alignment, Strings.Empty(), IconSize);
            entry.SetFont(AppFonts.SmallBoldFont);
            // ApplyStyle runs after SetFont and sets the body font, so the entry ends up in the
            // body font.
            ApplyStyle(entry);

            entries[key] = entry;
            itemList.AddItem(entry);
            UpdateState();
            return key;
        }
        public void RemoveEntry(string key)
        {
            // An unknown key has no effect, so removing the same key twice is allowed.
            if (!entries.ContainsKey(key))
            {
                return;
            }
            itemList.RemoveItem(entries[key]);
            entries.Remove(key);
            UpdateState();
        }

        /// <summary>
        /// With no entries the bar shows the idle color, the no-signal icon and the Ready caption;
        /// with one or more it shows the busy set, then redraws.
        /// </summary>
        private void UpdateState()
        {
            if (entries.Count == 0)
            {
                itemList.SetBackColor(idleColor);
                statusLabel.SetImage(idleImage);
                statusLabel.SetCaption(Strings.StatusReady());
            }
            else
            {
                itemList.SetBackColor(busyColor);
                statusLabel.SetImage(busyImage);
                statusLabel.SetCaption(Strings.StatusBusy());
            }
            itemList.Redraw();
        }

        /// <summary>
        /// Created on the first call; every later call returns that same object.
        /// </summary>
        public static StatusIndicator Instance(){
            if(instance == null){
                instance = new StatusIndicator();
            }
            return instance;
        }
    }
}
