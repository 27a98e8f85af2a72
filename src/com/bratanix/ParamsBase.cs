/*
 * Abstract base for parameter sets kept as named values under one subkey of HKEY_CURRENT_USER.
 * Subclasses implement Load, Save and Clone on top of the typed readers LoadInt and LoadString and
 * the writer SaveValue.
 */
using System;
using System.ComponentModel;
using Microsoft.Win32;

namespace com.bratanix
{
    internal abstract class ParamsBase : ICloneable
    {
        private string m_regKey;

        public ParamsBase(string key)
        {
            m_regKey = key;
        }

        /// <summary>
        /// Hidden from the property grid, so the key path is not shown as an editable entry.
        /// </summary>
        [Browsable(false)]
        public string RegistryString
        {
            get { return m_regKey; }
        }

        public abstract void Load();

        public abstract void Save();

        public abstract object Clone();

        protected int LoadInt(string name, int def)
        {
            return Convert.ToInt32(LoadValue(name, def));
        }

        protected string LoadString(string name, string def)
        {
            return Convert.ToString(LoadValue(name, def));
        }

        private object LoadValue(string name, object def)
        {
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(m_regKey))
            {
                // A missing key and a missing value both yield def, so a first run gets defaults.
                return rk == null ? def : rk.GetValue(name, def);
            }
        }

        protected void SaveValue(string name, object value)
        {
            // create it if it doesn't exist
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(m_regKey))
            {
                rk.SetValue(name, value);
            }
        }
    }
}
