/*
 * Holds the key/value options of a template field, parsed from a string such as
 * "width:12;bold;align:", and reads them back as text, flags or numbers. Keys are
 * case-insensitive, and instances come only from Parse or the shared Empty.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public class TemplateFieldArgs : IEnumerable<KeyValuePair<string, string>>
    {
        /// <summary>
        /// Shared instance with no entries. Its getters return null, false from HasValue, or the
        /// given default.
        /// </summary>
        public static readonly TemplateFieldArgs Empty = new TemplateFieldArgs();

        private Dictionary<string, string> dicValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private TemplateFieldArgs() { }

        private void SetValue(string key, string value)
        {
            this.dicValues[key] = value;
        }

        internal static TemplateFieldArgs Parse(string args)
        {
            // Segments are split on ';' and empty ones are dropped, so "a:1;;b" yields two
            // entries. Only the first ':' divides key from value, so "t:1:2" stores key "t" with
            // value "1:2".
            string[] items = args.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            TemplateFieldArgs instance = new TemplateFieldArgs();
            foreach (string item in items)
            {
                int pos = item.IndexOf(':');
                string key, value;
                if (pos < 0)
                {
                    key = item;
                    // A segment without ':' becomes a key with an empty value, which
                    // GetBooleanValue reads as true.
                    value = string.Empty;
                }
                else
                {
                    key = item.Substring(0, pos);
                    value = item.Substring(pos + 1);
                }
                // A repeated key overwrites the earlier value, so the last occurrence wins.
                instance.SetValue(key, value);
            }

            return instance;
        }

        public bool HasValue(string key)
        {
            return this.dicValues.ContainsKey(key);
        }

        public string GetValue(string key)
        {
            string value;
            if (this.dicValues.TryGetValue(key, out value))
                return value;
            return null;
        }

        public bool GetBooleanValue(string key, bool defaultValue)
        {
            string value;
            if (this.dicValues.TryGetValue(key, out value))
                return string.IsNullOrEmpty(value) || (value != "0" && !string.Equals(value, "false", StringComparison.OrdinalIgnoreCase));
            return defaultValue;
        }

        public int GetIntValue(string key, int defaultValue)
        {
            string value;
            int num;
            // Empty, non-numeric or out-of-range values, such as "9999999999" for int, fall back
            // to defaultValue.
            if (this.dicValues.TryGetValue(key, out value) && !string.IsNullOrEmpty(value) && int.TryParse(value, out num))
                return num;
            return defaultValue;
        }

        public long GetLongValue(string key, long defaultValue)
        {
            string value;
            long num;
            if (this.dicValues.TryGetValue(key, out value) && !string.IsNullOrEmpty(value) && long.TryParse(value, out num))
                return num;
            return defaultValue;
        }

        #region - IEnumerable<KeyValuePair<string,string>> 成员 -

        IEnumerator<KeyValuePair<string, string>> IEnumerable<KeyValuePair<string, string>>.GetEnumerator()
        {
            return this.dicValues.GetEnumerator();
        }

        #endregion

        #region - IEnumerable 成员 -

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.dicValues.GetEnumerator();
        }

        #endregion
    }
}
