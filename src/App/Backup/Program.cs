using System;
using System.IO;
using System.Windows.Forms;
using App.Panels;
using Support;

namespace App.Backup
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            string path = Strings.Empty();
            if (args != null && args.Length != 0)
            {
                path = args[0];
            }
            if (File.Exists(path) && path.EndsWith(Strings.DataFileExtension()))
            {
                AppConstants.UserDataPath = path;
                Application.Run(new MainForm());
            }
            else
            {
                Application.Run(new MainForm());
            }


        }
    }
}
