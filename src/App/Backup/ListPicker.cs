using NiceViews;
using Support;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace App.Backup
{
    /// <summary>
    /// Dialog for picking items from groups: the groups are listed on the left, the items of the
    /// chosen group are ticked on the right. The select button is enabled only while the number
    /// of ticked items lies between the minimum and maximum counts.
    /// </summary>
    internal class ListPicker
    {
        private string title;
        private Dictionary<string, List<string>> groups;
        private Action<List<string>> onPicked;
        private List<string> selectedItems = new List<string>();
        private int minimumCount = 1;
        /// <summary>
        /// 0 or less means no upper limit.
        /// </summary>
        private int maximumCount = -1;
        private bool isMultiSelect = true;
        private float splitRatio = 0.5f;
        private string columnLabel;
        private bool isFlatList;

        private ListBox groupBox;
        private CheckedListBox itemBox;
        private ActionButton selectButton;
        private bool isFilling;

        public ListPicker(string title, List<string> items, Action<List<string>> onPicked)
            : this(title, new Dictionary<string, List<string>> { { title, items } }, onPicked)
        {
            this.isFlatList = true;
        }

        public ListPicker(string title, Dictionary<string, List<string>> groups, Action<List<string>> onPicked)
        {
            this.title = title;
            this.groups = groups;
            this.onPicked = onPicked;
        }

        public void SetMinimumCount(int count)
        {
            minimumCount = count;
        }

        public int GetMinimumCount()
        {
            return minimumCount;
        }

        public void SetMaximumCount(int count)
        {
            maximumCount = count;
        }

        /// <summary>
        /// The group name shown for a plain list of items.
        /// </summary>
        public void SetColumnLabel(string label)
        {
            columnLabel = label;
        }

        /// <summary>
        /// With single selection, ticking an item unticks the one ticked before.
        /// </summary>
        public void SetMultiSelect(bool multiSelect)
        {
            isMultiSelect = multiSelect;
        }

        /// <summary>
        /// Items ticked when the picker opens; names that are not offered are left out.
        /// </summary>
        public void SetSelectedItems(List<string> items)
        {
            selectedItems = items.Where(item => groups.Values.Any(list => list.Contains(item))).Distinct().ToList();
        }

        /// <summary>
        /// The share of the width taken by the group list.
        /// </summary>
        public void SetSplitRatio(float ratio)
        {
            splitRatio = ratio;
        }

        /// <summary>
        /// True when a pick of this many items keeps within the minimum and maximum counts.
        /// </summary>
        public bool IsCountAllowed(int count)
        {
            return count >= minimumCount && (maximumCount <= 0 || count <= maximumCount);
        }

        public void ShowPicker(ModalSize width, ModalSize height)
        {
            ModalDialog dialog = ControlFactory.CreateModal(width, height);
            dialog.SetTitle(title);
            dialog.SetShowCloseButton(false);
            groupBox = new ListBox { Font = AppFonts.BodyFont, BackColor = Color.White, ForeColor = AppColors.DefaultForeColor, BorderStyle = BorderStyle.FixedSingle, IntegralHeight = false };
            foreach (string group in groups.Keys)
            {
                groupBox.Items.Add(isFlatList && !string.IsNullOrEmpty(columnLabel) ? columnLabel : group);
            }
            itemBox = new CheckedListBox { Font = AppFonts.BodyFont, BackColor = Color.White, ForeColor = AppColors.DefaultForeColor, CheckOnClick = true, BorderStyle = BorderStyle.FixedSingle, IntegralHeight = false };
            dialog.AddControlRow(groupBox, splitRatio, 1f, false, Strings.Empty());
            dialog.AddControlRow(itemBox, 1f - splitRatio, 1f, true, Strings.Empty());
            groupBox.SelectedIndexChanged += delegate { FillItems(); };
            itemBox.ItemCheck += HandleItemCheck;
            selectButton = dialog.AddButton(Strings.SelectButton(), null, delegate (object sender, EventArgs e)
            {
                if (!IsCountAllowed(selectedItems.Count))
                {
                    return;
                }
                dialog.CloseDialog();
                onPicked?.Invoke(new List<string>(selectedItems));
            }, Strings.Empty(), Strings.Empty());
            dialog.SetCloseText(Strings.CancelText());
            if (groupBox.Items.Count > 0)
            {
                groupBox.SelectedIndex = 0;
            }
            UpdateSelectButton();
            dialog.ShowDialog();
        }

        /// <summary>
        /// Lists the items of the chosen group, ticking those already picked.
        /// </summary>
        private void FillItems()
        {
            isFilling = true;
            itemBox.Items.Clear();
            if (groupBox.SelectedIndex >= 0)
            {
                foreach (string item in groups.Values.ElementAt(groupBox.SelectedIndex))
                {
                    itemBox.Items.Add(item, selectedItems.Contains(item));
                }
            }
            isFilling = false;
        }

        private void HandleItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (isFilling)
            {
                return;
            }
            string item = (string)itemBox.Items[e.Index];
            if (e.NewValue == CheckState.Checked)
            {
                if (!isMultiSelect)
                {
                    selectedItems.Clear();
                    // The other ticks are cleared after this event, since a CheckedListBox
                    // cannot change ticks while it reports one.
                    itemBox.BeginInvoke(new Action(FillItems));
                }
                if (!selectedItems.Contains(item))
                {
                    selectedItems.Add(item);
                }
            }
            else
            {
                selectedItems.Remove(item);
            }
            UpdateSelectButton();
        }

        private void UpdateSelectButton()
        {
            selectButton.Enabled = IsCountAllowed(selectedItems.Count);
        }

        /// <summary>
        /// Leaves the given names out of the offered items, and groups left empty out of the list.
        /// </summary>
        public void ExcludeItems(List<string> items)
        {
            groups = groups.Where(group => group.Value.Except(items).Any()).ToDictionary(group => group.Key, group => group.Value.Except(items).ToList());
        }
    }
}
