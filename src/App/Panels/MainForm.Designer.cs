using NiceViews;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Support;
using Lib;

namespace App.Panels
{
    partial class MainForm
    {

        IContainer components;
        MenuStrip mainMenu;

        void InitializeComponent()
        {
            mainMenu = new MenuStrip();
            SuspendLayout();

            // 
            // mainMenu
            // 
            mainMenu.GripMargin = new Padding(2, 2, 0, 2);
            mainMenu.ImageScalingSize = new Size(24, 24);
            mainMenu.Location = new Point(0, 0);
            mainMenu.Name = Strings.MenuStripName();
            mainMenu.Size = new Size(1190, 24);
            mainMenu.TabIndex = 0;
            mainMenu.Text = Strings.MenuStripName();

            // 
            // Form
            // 
            AutoScaleDimensions = new SizeF(9F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1190, 544);
            Controls.Add(mainMenu);
            MainMenuStrip = mainMenu;
            MinimumSize = new Size(1000, 600);
            Name = Strings.MainFormName();
            StartPosition = FormStartPosition.CenterScreen;
            Text = Strings.AppTitle();
            WindowState = FormWindowState.Maximized;
            Activated += MainForm_Activated;
            Load += MainForm_Load;
            Resize += MainForm_Resize;
            ResumeLayout(false);
            PerformLayout();

        }
        void CloseForm()
        {
            Close();
        }
        void ExportCsv()
        {
            ExportData(false);
        }
        void ExportExcel()
        {
            ExportData(true);
        }

        void ShowDescriptiveStats(List<string> names)
        {
            DescriptiveStatsForm dialog = new DescriptiveStatsForm();
            dialog.SetSelectedNames(names);
            dialog.Show(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
