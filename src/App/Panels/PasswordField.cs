/*
 * Builds a password field whose InputControl is a container panel holding a borderless masked
 * TextBox and a checkbox that unmasks it. InputBase frames and positions the container, so
 * GetInputText reads the TextBox directly. Validation runs on each password change. Focus handlers
 * go on the TextBox, because InitializeField is told not to attach them to the container.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using App.Backup;
using Support;

namespace App.Panels
{
    internal class PasswordField : InputBase
    {
        private CheckBox showCheckBox;
        private TextBox passwordBox;

        public PasswordField()
        {
            Panel container = new()
            {
                Height = 25
            };

            int margin = 4;
            passwordBox = new TextBox
            {
                BorderStyle = BorderStyle.None,
                TextAlign = HorizontalAlignment.Center,
                Left = margin,
                PasswordChar = '*'
            };

            passwordBox.TextChanged += new EventHandler(HandlePasswordChanged);
            showCheckBox = new CheckBox
            {
                Text = Strings.dop(),
                Width = 80,
                ForeColor = Color.Black
            };

            container.Controls.Add(passwordBox);
            container.Controls.Add(showCheckBox);
            // Keeps both children on the container's font and sizes the container to the TextBox
            // height plus the margin. The resulting height change lets the Resize handler below
            // recentre them.
            container.FontChanged += (sender, e) =>
            {
                passwordBox.Font = container.Font;
                showCheckBox.Font = container.Font;
                container.Height = passwordBox.Height + margin;
            };

            container.Resize += (sender, e) =>
            {
                passwordBox.Top = (container.Height - passwordBox.Height) / 2;
                showCheckBox.Top = (container.Height - showCheckBox.Height) / 2;
                showCheckBox.Left = container.Width - showCheckBox.Width - margin;
                // Example: in a 300 px container the 80 px checkbox sits at left 216, so the
                // TextBox starting at 4 is 208 px wide.
                passwordBox.Width = showCheckBox.Left - (2 * margin);
            };

            showCheckBox.CheckedChanged += new EventHandler(HandleShowToggled);
            passwordBox.GotFocus += new EventHandler(HandleGotFocus);
            passwordBox.LostFocus += new EventHandler(HandleLostFocus);

            InputControl = container;
            InitializeField(false);
        }

        public CheckBox GetCheckBox()
        {
            return showCheckBox;
        }

        public TextBox GetPasswordBox()
        {
            return passwordBox;
        }

        public override string GetInputText()
        {
            return passwordBox.Text;
        }

        private void HandlePasswordChanged(object sender, EventArgs e)
        {
            _ = Validate();
        }

        private void HandleShowToggled(object sender, EventArgs e)
        {
            // '\0' clears PasswordChar so the text shows as typed; '*' masks it again.
            passwordBox.PasswordChar = showCheckBox.Checked ? '\0' : '*';
        }
    }
}
