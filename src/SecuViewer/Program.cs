/*
 * Checks the license and, only when it reports no error, loads port parameters from a per-product
 * registry path and runs the settings window on them.
 */
using System;
using System.Windows.Forms;
using com.bratanix;

namespace SecuViewer
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            cReadLicense lic = new cReadLicense(Application.ProductName);
            if (lic.err != 0)
            {
                // Prefers the license message; an empty one falls back to the numeric error code.
                MessageBox.Show(String.IsNullOrEmpty(lic.msg) ? "License error: " + lic.err : lic.msg, Application.ProductName);
                return;
            }

            COMParams prm = new COMParams(String.Format(@"SOFTWARE\ZALTALIN Hellas\{0}\COMParams", Application.ProductName));
            prm.Load();
            Application.Run(new fSettings(prm));
        }
    }
}
