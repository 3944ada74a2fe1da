/*
 * Hosts any caller-supplied control in an InputBase frame; a blank Control holds the slot until
 * SetControl replaces it.
 */
using System;
using System.Windows.Forms;
using App.Backup;

namespace App.Panels
{
    internal class ControlField : InputBase
    {
        public ControlField()
        {
            InputControl = new Control();
            InitializeField();
        }

        public void SetControl(Control control)
        {
            InputControl = control;
            // Focus handlers are attached here because InitializeField hooked only the
            // placeholder.
            InputControl.GotFocus += new EventHandler(HandleGotFocus);
            InputControl.LostFocus += new EventHandler(HandleLostFocus);
            control.TextChanged += new EventHandler(HandleTextChanged);
            // Clearing removes the placeholder, so the panel holds only the new control.
            Controls.Clear();
            Controls.Add(InputControl);
        }

        private void HandleTextChanged(object sender, EventArgs e)
        {
            _ = Validate();
        }
    }
}
