/*
 * Uses a borderless, centred TextBox as the base class's input control. Each text change calls
 * Validate, and GetTextBox casts the input control back to TextBox.
 */
using System.Windows.Forms;
using App.Backup;

namespace App.Panels
{
    internal class TextBoxEditor : InputBase
    {
        public TextBoxEditor()
        {
            TextBox textBox = new TextBox();
            textBox.BorderStyle = BorderStyle.None;
            textBox.TextAlign = HorizontalAlignment.Center;
            textBox.TextChanged += new System.EventHandler(this.InputControl_TextChanged);
            base.InputControl = textBox;
            InitializeField(true);
        }

        public TextBox GetTextBox()
        {
            return (TextBox)this.InputControl;
        }

        private void InputControl_TextChanged(object sender, System.EventArgs e)
        {
            this.Validate();
        }
    }
}
