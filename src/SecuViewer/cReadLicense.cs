/*
 * Decides whether the running program is licensed and leaves the outcome in err (0 means granted),
 * msg and the two identifiers. The constructor first tries a plain test file beside the
 * executable. Failing that, it gets a hardware ID from a dongle or from an external reader
 * program, then finds, unmasks and checks a license file. It collects the file's section named
 * after that ID as key=value pairs in nc and requires an entry for the program id equal to "1".
 * Each step returns early with a nonzero code that names where it stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Forms;

namespace SecuViewer
{
    class cReadLicense
    {
        [DllImport("rockey2.dll")]
        static extern int RY2_Find();
        [DllImport("rockey2.dll")]
        static extern int RY2_Open(int i, UInt32 uid, out int hid);
        [DllImport("rockey2.dll")]
        static extern void RY2_Close(int hh);
        [DllImport("rockey2.dll")]
        static extern int RY2_Read(int hh, int j, [MarshalAs(UnmanagedType.LPArray)] byte[] buffer);

        /// <summary>
        /// Caller's program id: it names the test file and the registry key holding the license
        /// path, and its upper-cased form is the key looked up in nc.
        /// </summary>
        private string prog_id;
        private string _haspID;
        public string haspID { get { return _haspID; } }
        private string _userID = "";
        public string userID { get { return _userID; } }
        /// <summary>
        /// 0 when licensed; otherwise the code from the failing step, or -1 when the program's
        /// entry is absent or not "1".
        /// </summary>
        public int err;
        public string msg = "";
        public Dictionary<string, string> nc;

        /// <summary>
        /// A valid test file wins outright and leaves nc empty. License lines are split at the
        /// first '=' only, so a value may itself contain '='. Lines without '=' are dropped, and a
        /// repeated key makes Add throw out of the constructor.
        /// </summary>
        public cReadLicense(string ids)
        {
            ArrayList ss = new ArrayList();
            char[] ch = { '=' };
            nc = new Dictionary<string, string>();
            prog_id = ids;

            if ((err = readTestLicense()) == 0)
                return;

            if ((err = readLicense(ref ss)) == 0)
            {
                string[] token;
                for (int i = 0; i < ss.Count; i++)
                {
                    token = ((string)ss[i]).Split(ch, 2);
                    if (token.Length == 2)
                        nc.Add(token[0], token[1]);
                }

                // Keys are matched case-sensitively, so for prog_id "abc" the section needs the
                // line ABC=1; ABC=0 or abc=1 count as not granted.
                if (!nc.ContainsKey(prog_id.ToUpper()) || nc[prog_id.ToUpper()] != "1")
                {
                    msg = "License mssing or not granted!";
                    err = -1;
                }
            }
        }

        /// <summary>
        /// Returns -1 when the file is absent, -2 when the expiry is past or never parsed, -99 on
        /// any exception, and 0 after setting both identifiers. Keys are trimmed and compared in
        /// lower case, and a later line overwrites an earlier one.
        /// </summary>
        private int readTestLicense()
        {
            try
            {
                string dfn = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), prog_id + ".dat");

                if (!File.Exists(dfn))
                    return -1;

                using (StreamReader sr = new StreamReader(dfn))
                {
                    char[] ch = { '=' };
                    string curLine;
                    string[] token;
                    Dictionary<string, string> dicLic = new Dictionary<string, string>();
                    DateTime dt = new DateTime(2000, 12, 31);
                    int dtn, d, m, c, y;

                    while ((curLine = sr.ReadLine()) != null)
                    {
                        // There is no split limit, so a line with more than one '=' yields over
                        // two tokens and is ignored.
                        token = curLine.Split(ch);
                        if (token.Length == 2)
                            switch (token[0].Trim().ToLower())
                            {
                                case "haspid":
                                    dicLic["haspid"] = token[1].Trim();
                                    break;
                                case "userid":
                                    dicLic["userid"] = token[1].Trim();
                                    break;
                                case "expdate":
                                    try
                                    {
                                        // The integer packs day*437 + month*33 + (year - 2000),
                                        // with the year offset below 33. A value giving an
                                        // impossible day or month throws here, and dt keeps its
                                        // default.
                                        dtn = Convert.ToInt32(token[1].Trim());

                                        d = (dtn / 437);
                                        m = (dtn % 437) / 33;
                                        c = (dtn % 437) % 33;
                                        y = 2000 + c;

                                        dt = new DateTime(y, m, d);
                                    }
                                    catch
                                    {
                                    }
                                    break;
                                default:
                                    break;
                            }
                    }

                    // An expiry equal to today still counts as valid. The default dt is already
                    // past, so a file without a usable expdate returns -2.
                    if (dt >= DateTime.Today)
                    {
                        // If haspid or userid is missing, the indexer throws, the outer catch is
                        // reached and -99 is returned.
                        _haspID = dicLic["haspid"];
                        _userID = dicLic["userid"];
                    }
                    else
                        return -2;
                }
            }
            catch 
            {
                return -99;
            }

            return 0;                
        }

        /// <summary>
        /// Appends to ss the lines after the header "[&lt;haspID&gt;]", stopping at the next line
        /// that starts with '[' or at the end of the data. If the header is absent, nothing is
        /// added. Disposing the reader also closes ms.
        /// </summary>
        private bool ms_read_section(MemoryStream ms, ref ArrayList ss)
        {
            string secname = "[" + _haspID + "]";
            string curLine;
            bool bval = false;

            ms.Position = 0;

            using (StreamReader str = new StreamReader(ms))
            {
                while ((curLine = str.ReadLine()) != null)
                {
                    if (!bval)
                    {
                        // The header must match exactly, with case and spacing as written and no
                        // trimming.
                        if (curLine == secname)
                            bval = true;
                    }
                    else
                    {
                        if (curLine.Length > 0 && curLine[0] == '[')
                            break;
                        else
                            ss.Add(curLine);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Finds the license file and unmasks it into msret; each failure sets msg and returns
        /// false. The file is tried in this order: the LicPath value under the program's own key in
        /// the local machine registry, then data.lic beside the entry assembly, then the LicPath
        /// under a second fixed key.
        /// </summary>
        private bool readLicMs(ref MemoryStream msret)
        {
            String lfn = null;

            if (prog_id != null)
            {
                try
                {
                    string skey = string.Format(@"SOFTWARE\ZALTALIN Hellas\{0}", prog_id);
                    RegistryKey keyx = Registry.LocalMachine.OpenSubKey(skey);
                    if (keyx != null)
                        lfn = (string)keyx.GetValue("LicPath");
                }
                catch (Exception x)
                {
                    msg = "Read registry error: " + x.Message;
                    return false;
                }
            }

            // Reached when the program key gave no usable path or prog_id is null.
            if (string.IsNullOrEmpty(lfn) || !File.Exists(lfn))
            {
                lfn = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location),"data.lic");
                if (!File.Exists(lfn))
                {
                    try
                    {
                        RegistryKey key0 = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ZALTALIN Hellas\ZALTALIN Encoder");
                        if (key0 == null)
                        {
                            msg = "Failed to open registry in order to read license path!";
                            return false;
                        }
                        lfn = (String)key0.GetValue("LicPath");
                        if (string.IsNullOrEmpty(lfn) || !File.Exists(lfn))
                        {
                            msg = "Could not find license file!";
                            return false;
                        }
                    }
                    catch (Exception x)
                    {
                        msg = "Read registry error: " + x.Message;
                        return false;
                    }
                }
            }
            else
            {
                // The program key's path was found usable above; here it is read and checked again
                // before use.
                try
                {
                    string skey = string.Format(@"SOFTWARE\ZALTALIN Hellas\{0}", prog_id);
                    RegistryKey key0 = Registry.LocalMachine.OpenSubKey(skey);
                    if (key0 == null)
                    {
                        msg = "Failed to open registry in order to read license path!";
                        return false;
                    }
                    lfn = (String)key0.GetValue("LicPath");
                    if (string.IsNullOrEmpty(lfn) || !File.Exists(lfn))
                    {
                        msg = "Could not find license file!";
                        return false;
                    }
                }
                catch (Exception x)
                {
                    msg = "Read registry error: " + x.Message;
                    return false;
                }
            }

            try
            {
                // A missing or locked file throws, and the error text goes to msg.
                FileStream fs = new FileStream(lfn, FileMode.Open);
                bool bval = decodeMemoryData(fs, ref msret);
                fs.Close();
                return bval;
            }
            catch (Exception x)
            {
                msg = "Open file for reading, error: " + x.Message;
            }
            return false;
        }

        /// <summary>
        /// XORs buf in place with key, cycling through key[0..19], so key needs at least 20 bytes;
        /// byte 25, for example, uses key[5]. Applying it twice with the same key restores the
        /// input.
        /// </summary>
        private void convert_buf(ref byte[] buf, byte[] key)
        {
            int i, j;
            int cnt = buf.Length;

            i = 0;
            j = 0;
            while (i < cnt)
            {
                buf[i] = (byte)(buf[i] ^ key[j]);
                if (++j >= 20)
                    j = 0;
                ++i;
            }
        }

        /// <summary>
        /// The file is the masked content followed by a 20-byte trailer that serves as both the XOR
        /// key and the SHA-1 of the unmasked content. Decoding is accepted only when the hash of
        /// the result equals the trailer. A 120-byte file has content in bytes 0..99 and the
        /// trailer in 100..119, and files of 20 bytes or fewer are rejected.
        /// </summary>
        private bool decodeMemoryData(FileStream fs, ref MemoryStream msret)
        {
            int size = (int)fs.Length;
            if (size <= 20)
            {
                msg = "Incorrect file size!";
                return false;
            }

            byte[] buf = new byte[size - 20];
            byte[] key = new byte[20];

            fs.Position = 0;
            fs.Read(buf, 0, size - 20);
            fs.Read(key, 0, 20);

            convert_buf(ref buf, key);

            // check integrity
            SHA1 sha = new SHA1CryptoServiceProvider();

            byte[] hash = sha.ComputeHash(buf);
            int cnt = key.Length;
            if (hash.Length != cnt)
            {
                msg = "Could not decode file or security is compromised!";
                return false;
            }

            for (int i = 0; i < cnt; i++)
            {
                if (key[i] != hash[i])
                {
                    msg = "Could not decode file or security is compromised!";
                    return false;
                }
            }

            // Writing starts at position 0, so any earlier content in msret is overwritten rather
            // than appended to.
            msret.Position = 0;
            msret.Write(buf, 0, size - 20);
            return true;
        }

        /// <summary>
        /// Returns the dongle step's code if that fails, -1 when the file cannot be found or
        /// decoded, -2 when it decodes to nothing, -4 when any collected value is MASTER, and 0
        /// otherwise.
        /// </summary>
        private int readLicense(ref ArrayList ss)
        {
            int ret;
            string curLine;

            // read dongle
            if ((ret = readHaspKey()) != 0)
                return ret;

            // prosthetoume [hasp] sth license
            ss.Add("HASP=" + _haspID);

            MemoryStream msdecoded = new MemoryStream();

            if (!readLicMs(ref msdecoded))
                return -1;

            if (msdecoded.Length == 0)
                return -2;

            if (!ms_read_section(msdecoded, ref ss))
                return -3;

            int i, n = ss.Count;
            bool bval = false;

            // if master section found
            for (i = 0; i < n; i++)
            {
                // Only the part after the first '=' is tested, so any key with the value MASTER,
                // HASP included, gives -4.
                string[] token = ((string)ss[i]).Split(new char[] { '=' }, 2);
                if (token.Length >= 2)
                {
                    curLine = token[1];
                    // The comparison ignores case, so "master" also matches.
                    if (string.Compare(curLine, "MASTER", true) == 0)
                    {
                        bval = true;
                        break;
                    }
                }
            }

            // A section with no MASTER value is the successful case.
            if (!bval)
                return 0;

            return -4;
        }

        /// <summary>
        /// Opens each dongle that RY2_Find counts, numbered from 1, with a fixed key. For each
        /// non-negative handle it reads a 512-byte buffer and decodes the ASCII text up to the
        /// first zero byte. Text starting with the first prefix sets _haspID to the rest and text
        /// with the second sets _userID, so a later dongle overwrites an earlier value. When none
        /// is found, both stay unchanged.
        /// </summary>
        private void ReadRockeyKey()
        {
            int initsts = RY2_Find();
            int ryHandle;
            int hid;
            uint RockeyKey = 0xE15FEBCF; // 3781159887;

            const string SN1 = "523-101-002-";
            const string SN2 = "523-101-999-";

            if (initsts <= 0)
                return;
            try
            {
                for (int i = 1; i <= initsts; i++)
                {
                    ryHandle = RY2_Open(i, RockeyKey, out hid);
                    if (ryHandle >= 0)
                    {
                        byte[] buf = new byte[512];
                        if (RY2_Read(ryHandle, 0, buf) == 0)
                        {
                            int j = 0;
                            // With no zero byte, j ends at 512 and the whole buffer is decoded.
                            for (j = 0; j < buf.Length; j++)
                            {
                                if (buf[j] == 0)
                                    break;
                            }

                            try
                            {
                                string s = Encoding.ASCII.GetString(buf, 0, j);
                                if (s.StartsWith(SN1))
                                    _haspID = s.Substring(SN1.Length);
                                else if (s.StartsWith(SN2))
                                    _userID = s.Substring(SN2.Length);
                            }
                            catch { }
                        }

                        RY2_Close(ryHandle);
                    }
                }
            }
            catch (Exception x)
            {
                // The error is shown and swallowed, so readHaspKey still falls back to the
                // external program when no ID was set.
                MessageBox.Show(x.Message, Application.ProductName);
            }
        }

        /// <summary>
        /// A dongle ID takes priority. Only without one is the external program run, writing into a
        /// fresh temp file that is deleted afterwards.
        /// </summary>
        private int readHaspKey()
        {
            ReadRockeyKey();
            if (_haspID != null)
                return 0;

            string tmpfil = Path.GetTempFileName();
            int retval = readHaspKeyEx(tmpfil, "hasprd.exe");
            File.Delete(tmpfil);
            return retval;
        }

        /// <summary>
        /// Runs the program with fixed arguments and the quoted temp path, then reads the first
        /// line of the output file into _haspID. Returns -1 if Start reports no new process, -2 if
        /// Start throws, 2 if the file is gone or unreadable, and 0 otherwise. An empty file
        /// returns 0 and leaves _haspID unset.
        /// </summary>
        private int readHaspKeyEx(string tmpfil, string exe)
        {
            Process greph = new Process();
            greph.StartInfo.FileName = exe;
            greph.StartInfo.Arguments = String.Format("523 101 2 \"{0}\"",tmpfil);

            try
            {
                if (!greph.Start())
                    return -1;
            }
            catch
            {
                return -2;
            }

            // This waits with no timeout, so a program that never exits blocks the caller.
            greph.WaitForExit();

            if (File.Exists(tmpfil))
            {
                FileInfo fi = new FileInfo(tmpfil);
                if (fi.Length == 0)
                    return 0;
            }
            else
                return 2;

            try
            {
                using (StreamReader tsr = new StreamReader(tmpfil))
                    _haspID = tsr.ReadLine();
                return 0;
            }
            catch
            {
                return 2;
            }
        }

    }

}
