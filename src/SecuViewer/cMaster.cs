/*
 * Holds two process-wide user settings, a web server name and a gate count. The static constructor
 * loads them once from the current user's registry, before any member is first used. They are
 * written back only when SaveUserPref is called. Reading always clamps the gate count to 1..8,
 * whatever the registry holds.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SecuViewer
{
    class cMaster
    {
        static private string baseRegKey;
        static private string regKeyNameWS;
        static private string regKeyNGates;
        static public string www;
        static public int NGates;

        static cMaster()
        {
            baseRegKey = @"SOFTWARE\ZALTALIN Hellas\SecuViewer";
            regKeyNameWS = "web_server";
            regKeyNGates = "gates_no";
            www = "localhost"; // default value irrelevant to program version
            NGates = 1; // default value irrelevant to program version

            ReadUserPref();
        }

        /// <summary>
        /// Stored values replace the defaults one by one, and a missing key or value keeps its
        /// default. Any exception, such as a gates_no that Convert cannot turn into an int, is
        /// swallowed, so the class still initialises.
        /// </summary>
        static private void ReadUserPref()
        {
            try
            {
                object varg;
                RegistryKey rk = Registry.CurrentUser.OpenSubKey(baseRegKey);
                if (rk != null)
                {
                    varg = rk.GetValue(regKeyNameWS);
                    if (varg != null)
                        www = (string)varg;

                    varg = rk.GetValue(regKeyNGates);
                    if (varg != null)
                        NGates = Convert.ToInt32(varg);
                    rk.Close();
                }
            }
            catch
            {
            }
            // This runs even after a failed read, so NGates ends in 1..8: a stored 0 becomes 1 and
            // 12 becomes 8.
            if (NGates < 1)
                NGates = 1;
            else if (NGates > 8)
                NGates = 8;
        }

        static public void SaveUserPref()
        {
            try
            {
                // create them if they don't exist
                RegistryKey rk = Registry.CurrentUser.CreateSubKey(baseRegKey);
                // www is written as a string and NGates as a number, the forms ReadUserPref
                // converts back; errors are shown in a message box instead of being thrown.
                rk.SetValue(regKeyNameWS, www);
                rk.SetValue(regKeyNGates, NGates);
                rk.Close();
            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message, Application.ProductName);
            }
        }

    }
}
