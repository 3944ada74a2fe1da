/*
 * Builds the app's top toolbar: save, add-column, a blank spacer and a license-key button in one
 * ItemList. The constructor adds the items in display order and appends their click actions. Save
 * runs a backup and keeps its button disabled until the backup reports it has finished. Instance
 * creates one shared toolbar on first use, and the position accessors read from the list's
 * control.
 */
using App.Backup;
using Lib;
using NiceViews;
using QuanoVan.Properties;
using RestSharp;
using Support;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace App.Panels
{
    partial class Toolbar
    {
        private const string ServerStartingKey = "server_starting";

        private static Toolbar instance;

        private ItemList itemList;
        public ItemList ItemList() {
            return itemList;
        }
        public ImageLabel SaveButton() {
            return saveButton;
        }
        public ImageLabelPlain SpacerButton() {
            return spacerButton;
        }
        public ImageLabel ColumnButton() {
            return addColumnButton;
        }
        public ImageLabel KeyButton() {
            return keyButton;
        }
        public Toolbar()
        {
            Color backColor = AppColors.TertiaryColor;
            itemList = new ItemList(backColor, 36, 8);
            saveButton = ControlFactory.CreateMenuItem(Strings.Save(), Resources.save, ItemAlignment.Left, Strings.Empty(), 26);
            itemList.AddItem(saveButton);

            addColumnButton = ControlFactory.CreateMenuItem(Strings.AddColumn(), Resources.add_column, ItemAlignment.Left, Strings.Empty(), 26);
            itemList.AddItem(addColumnButton);

            // A blank button with no image, placed between the add-column item and the
            // right-aligned key button.
            spacerButton = ControlFactory.CreateMenuButton(Strings.Empty(),null, ItemAlignment.Center, Strings.Empty(), 26);
            itemList.AddItem(spacerButton);

            keyButton = ControlFactory.CreateMenuItem(Strings.LicenseKey(), Resources.key, ItemAlignment.Right, Strings.Empty(), 26);
            keyButton.SetNormalBackColor(AppColors.HighlightColor);
            keyButton.SetInactiveAlpha(100);
            // Visibility is decided once, here: the key button shows only if no valid license
            // exists when the toolbar is built.
            keyButton.SetVisible(!LicenseManager.HasValidLicense());
            itemList.AddItem(keyButton);

            ImageLabel key = keyButton;
            // Delegate.Combine appends to any click handler already set, so earlier handlers still
            // run before this one.
            key.SetClickHandler((EventHandler)Delegate.Combine(key.GetClickHandler(), new EventHandler(delegate (object sender, EventArgs e)
            {
                ModalOptions options = new ModalOptions();
                options.ShowPage(0);
            })));

            saveButton.SetClickHandler((EventHandler)Delegate.Combine(saveButton.GetClickHandler(), new EventHandler(OnSaveClicked)));

            addColumnButton.SetClickHandler((EventHandler)Delegate.Combine(addColumnButton.GetClickHandler(), new EventHandler(delegate (object sender, EventArgs e)
            {
                DataSheetPanel.GetInstance().ShowInsertColumnDialog(-1);
            })));
        }
        public int ToolbarLeft() {
            return itemList.GetControl().Left;
        }
        public int ToolbarTop() {
            return itemList.GetControl().Top;
        }
        public int ToolbarWidth() {
            return itemList.GetControl().Width;
        }
        public int ToolbarHeight() {
            return itemList.GetControl().Height;
        }
        public Control ToolbarControl() {
            return itemList.GetControl();
        }
        public static Toolbar Instance()
        {
            if (instance == null)
            {
                instance = new Toolbar();
            }
            return instance;
        }
        private void OnSaveClicked(object sender, EventArgs e)
        {
            // The button stays disabled until BackupManager calls OnSaveFinished, so a second
            // click cannot start another save in the meantime.
            saveButton.SetEnabled(false);
            BackupManager backup = new BackupManager(OnSaveFinished);
            backup.SaveCurrentArchive();
        }

        /// <summary>
        /// Callback handed to BackupManager; it re-enables the save button.
        /// </summary>
        private void OnSaveFinished()
        {
            saveButton.SetEnabled(true);
        }
    }
}
