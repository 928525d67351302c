using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;

namespace PeltaLin.Persistence
{
    /// <summary>
    /// Placeholder parameter carrying a list of real parameters for an "in" clause. SetCommand
    /// expands it and never passes it to the provider, so its own Value and other properties go
    /// unused.
    /// </summary>
    public class ArrayDbParameter : DbParameter
    {
        public ArrayDbParameter(string name, IEnumerable<DbParameter> values)
        {
            this.ParameterName = name;
            _values = values;
        }

        public override DbType DbType
        {
            get; set;
        }

        public override ParameterDirection Direction
        {
            get; set;
        }

        public override bool IsNullable
        {
            get; set;
        }

        public override string ParameterName
        {
            get; set;
        }

        public override int Size
        {
            get; set;
        }

        public override string SourceColumn
        {
            get; set;
        }

        public override bool SourceColumnNullMapping
        {
            get; set;
        }

        public override DataRowVersion SourceVersion
        {
            get; set;
        }

        public override object Value
        {
            get; set;

        }

        private IEnumerable<DbParameter> _values;

        public override void ResetDbType()
        {
            
        }

        public string ToSql(out IEnumerable<DbParameter> parameters)
        {
            parameters = _values;
            if (_values == null)
            {
                return String.Empty;
            }
            StringBuilder sb = new StringBuilder();
            foreach (var item in _values)
            {
                if (sb.Length > 0)
                {
                    sb.Append(",");
                }
                sb.Append(item.ParameterName);
            }
            return sb.ToString();
        }
    }

}
