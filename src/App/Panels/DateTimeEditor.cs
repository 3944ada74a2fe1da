/*
 * Builds a DateTimePicker that shows a custom format with up-down spin buttons instead of a
 * drop-down calendar. It hands the picker to the base class as its input control, and
 * GetDatePicker casts it back.
 */
using System.Windows.Forms;
using App.Backup;
using Support;

namespace App.Panels
{
    internal class DateTimeEditor : InputBase
    {
        public DateTimeEditor()
        {
            DateTimePicker picker = new DateTimePicker();
            picker.CustomFormat = Strings.PickerFormat();
            picker.ShowUpDown = true;
            picker.Format = DateTimePickerFormat.Custom;
            picker.Text = Strings.PickerDefaultText();
            base.InputControl = picker;
            InitializeField(true);
        }

        public DateTimePicker GetDatePicker()
        {
            return (DateTimePicker)this.InputControl;
        }
    }
}
