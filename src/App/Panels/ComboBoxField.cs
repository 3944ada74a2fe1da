/*
 * Wraps a drop-down-list ComboBox in an InputBase frame, revalidating on each text change so the
 * error state follows the selection.
 */
using System;
using System.Windows.Forms;
using App.Backup;

namespace App.Panels
{
    internal class ComboBoxField : InputBase
    {
        public ComboBoxField()
        {
            ComboBox comboBox = new()
            {
                DropDownStyle = ComboBoxStyle.DropDownList
            };

            InputControl = comboBox;
            comboBox.TextChanged += new EventHandler(HandleTextChanged);
            // Must follow the InputControl assignment, because InitializeField adds that control
            // to the panel and wires its focus events.
            InitializeField();
        }

        public ComboBox GetComboBox()
        {
            return (ComboBox)InputControl;
        }

        private void HandleTextChanged(object sender, EventArgs e)
        {
            _ = Validate();
        }
    }
}
