using System;
using System.Collections.Generic;
using System.Globalization;

namespace cn.dalrerio.peltalin.sync.query
{
    /// <summary>
    /// One row of a SelectResult: its values as text (null for a null value).
    /// </summary>
    [Serializable]
    public class RowResult
    {
        private List<string> _values = new List<string>();

        public List<string> values
        {
            get { return _values; }
            set { _values = value ?? new List<string>(); }
        }

        /// <summary>
        /// Appends the values of a read row; database nulls become null, dates keep their time.
        /// </summary>
        public void addValues(object[] items)
        {
            if (items == null)
            {
                return;
            }
            foreach (var item in items)
            {
                if (item == null || item is DBNull)
                {
                    _values.Add(null);
                }
                else if (item is DateTime)
                {
                    _values.Add(((DateTime)item).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                }
                else
                {
                    _values.Add(Convert.ToString(item, CultureInfo.InvariantCulture));
                }
            }
        }
    }
}
