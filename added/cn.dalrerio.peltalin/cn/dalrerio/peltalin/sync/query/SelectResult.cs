using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.sync.query
{
    /// <summary>
    /// Rows of one entity as the server returns them to a select: the field names once, then each row's
    /// values as text in the same order.
    /// </summary>
    [Serializable]
    public class SelectResult
    {
        private List<Field> _fields = new List<Field>();
        private List<RowResult> _rowResults = new List<RowResult>();

        public List<Field> fields
        {
            get { return _fields; }
            set { _fields = value ?? new List<Field>(); }
        }

        public List<RowResult> rowResults
        {
            get { return _rowResults; }
            set { _rowResults = value ?? new List<RowResult>(); }
        }
    }
}
