using System;
using System.IO;
using System.Text;

namespace PeltaLin.Infrastructure.Helpers
{
    /// <summary>
    /// Reads values of an INI file (section, key = value), as GetPrivateProfileString does: the value
    /// (or the default) is written to the caller's buffer, cut to size - 1 characters. Held in no part;
    /// written from its caller (FenmeRixCouponPayment reads the terminal component's settings file).
    /// </summary>
    internal class IniFileHelper
    {
        private readonly string path;

        public IniFileHelper(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// Copies the value of <paramref name="key"/> in <paramref name="section"/> (names compared without
        /// case) into <paramref name="result"/>; returns the number of characters copied.
        /// </summary>
        public int GetIniString(string section, string key, string defaultValue, StringBuilder result, int size)
        {
            var value = ReadValue(section, key) ?? defaultValue ?? string.Empty;
            if (size > 0 && value.Length > size - 1)
            {
                value = value.Substring(0, size - 1);
            }
            result.Clear();
            result.Append(value);
            return value.Length;
        }

        private string ReadValue(string section, string key)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            string currentSection = null;
            foreach (var rawLine in File.ReadAllLines(path, Encoding.Default))
            {
                var line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                {
                    continue;
                }
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    currentSection = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }
                var index = line.IndexOf('=');
                if (index <= 0 || !string.Equals(currentSection, section, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                if (string.Equals(line.Substring(0, index).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(index + 1).Trim();
                }
            }
            return null;
        }
    }
}
