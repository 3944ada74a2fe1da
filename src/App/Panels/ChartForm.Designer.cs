using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using NiceViews;
using Lib;

using Support;
using QuanoVan.Properties;

namespace App.Panels
{
    partial class ChartForm
    {

        IContainer components;

        void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(9F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(1351, 745);
            MinimumSize = new Size(1000, 600);
            Name = Strings.ChartFormName();
            StartPosition = FormStartPosition.CenterScreen;
            Text = Strings.ViewTitle();
            WindowState = FormWindowState.Maximized;
            Load += ChartForm_Load;
            Resize += ChartForm_Resize;
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
