/*
 * Wraps a DateTimePicker in an InputBase frame and revalidates whenever its text changes.
 */
using System;
using System.Windows.Forms;
using App.Backup;

namespace App.Panels
{
    internal class DatePickerField : InputBase
    {
        public DatePickerField()
        {
            DateTimePicker picker = new();

            picker.TextChanged += new EventHandler(HandleTextChanged);
            // Assigned before InitializeField, which adds InputControl to the panel and wires its
            // focus events.
            InputControl = picker;
            InitializeField();
        }

        public DateTimePicker GetDatePicker()
        {
            return (DateTimePicker)InputControl;
        }

        private void HandleTextChanged(object sender, EventArgs e)
        {
            _ = Validate();
        }
    }
}
