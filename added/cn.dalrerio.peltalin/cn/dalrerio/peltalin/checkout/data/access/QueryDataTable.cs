using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.data.access
{
    /// <summary>
    /// The rows a DataAccessAdapter query returns, each read by column name.
    /// </summary>
    public class QueryDataTable
    {
        private readonly List<Row> rows = new List<Row>();

        public IList<Row> Rows
        {
            get { return rows; }
        }
    }

    /// <summary>
    /// One row of a QueryDataTable: its values by column name (without regard to case); a column the
    /// row lacks reads as null.
    /// </summary>
    public class Row
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public void setValue(string columnName, object value)
        {
            values[columnName] = value is DBNull ? null : value;
        }

        public object getValue(string columnName)
        {
            object value;
            return values.TryGetValue(columnName, out value) ? value : null;
        }
    }

    /// <summary>
    /// A statement whose values are named parameters (":name" in the SQL), given by name.
    /// </summary>
    public class NamedParameterStatement
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public NamedParameterStatement(string sql)
        {
            this.sql = sql;
        }

        public string sql { get; private set; }

        public IDictionary<string, object> parameters
        {
            get { return values; }
        }

        public NamedParameterStatement setParameter(string name, object value)
        {
            values[name] = value;
            return this;
        }
    }
}
