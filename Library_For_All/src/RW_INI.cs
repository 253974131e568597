/*
 * Reads and writes an INI file through the Win32 profile-string functions, with the file path kept
 * in path. Creating an instance writes defaults for three Setting keys when they are missing.
 * GetKeys reads a whole section of any file into a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using System.Runtime.InteropServices;

namespace Library_For_All
{
    public class RW_INI
    {
        public string path;
        [DllImport("kernel32")]
        static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        static extern int GetPrivateProfileString(string section, string key, string def, System.Text.StringBuilder retVal, int size, string filePath);

        [DllImport("kernel32.dll")]
        static extern int GetPrivateProfileSection(string lpAppName, byte[] lpszReturnBuffer, int nSize, string lpFileName);

        /// <summary>
        /// 返回某个Section中所有key-value
        /// </summary>
        /// <param name="iniFile"></param>
        /// <param name="category"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetKeys(string iniFile, string category)
        {
            // The section comes back as key=value strings separated by zero characters, and
            // content beyond 2048 bytes is cut off.
            byte[] buffer = new byte[2048];
            GetPrivateProfileSection(category, buffer, 2048, iniFile);
            String[] tmp = Encoding.Default.GetString(buffer).Trim('\0').Split('\0');

            Dictionary<string, String> result = new Dictionary<string, string>();

            foreach (String entry in tmp)
            {
                // Only the first two parts are kept, so a=b=c yields key a and value b. An entry
                // with no = is skipped, and a repeated key throws from Dictionary.Add.
                String[] key = entry.Split('=');
                if (key.Length < 2) continue;
                result.Add(key[0], key[1]);
            }
            return result;
        }
        public RW_INI( string iniPath)
        {
            path = iniPath;
            StringBuilder Keys = new StringBuilder(255);
            // A return of 0 means no characters were copied, so a missing or empty value gets its
            // default written.
            if (GetPrivateProfileString("Setting", "WindowTitle", "", Keys, 255, path) == 0)
            {
                IniWritevalue("Setting", "WindowTitle","OSP-900B");
            }

            if (GetPrivateProfileString("Setting", "Version", "", Keys, 255, path) == 0)
            {
                IniWritevalue("Setting", "Version", "V0.0.1");
            }
            if (GetPrivateProfileString("Setting", "Lang", "", Keys, 255, path) == 0)
            {
                IniWritevalue("Setting", "Lang", "0");
            }
        }
        public void IniWritevalue(string Section, string Key, string value)
        {
            WritePrivateProfileString(Section, Key, value,this.path);
        }

        public string IniReadvalue(string Section, string Key)
        {
            StringBuilder temp = new StringBuilder(255);
            // At most 254 characters come back, because the buffer keeps one for the terminating
            // zero; a missing key reads as an empty string.
            int i = GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
            return temp.ToString();
        }
    }
}
