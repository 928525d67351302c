/*
 * Base class for INSERT-style builders: it collects a target table, a column list and a value list
 * as raw strings through chained calls. Each subclass decides in BuildSql which renderer method
 * turns them into SQL. T is the subclass itself, so every chained call returns the subclass type
 * and subclass-only methods can follow in the same chain.
 */
using PeltaLin.Infrastructure.Data.SqlBuilder.Renderers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace PeltaLin.Infrastructure.Data.SqlBuilder.Insert
{
    /// <summary>
    /// 为insert和replace提供基类,基类不要直接使用
    /// </summary>
    public abstract class InsertBaseStatement<T> : ISqlFragment, IInsertStatement where T : InsertBaseStatement<T>
    {
        /// <summary>
        /// 插入数据的表名,create table x as,使用表名rename
        /// </summary>
        private string table;

        /// <summary>
        /// Columns and values are appended in call order and never checked against each other, so
        /// differing counts reach the renderer as they are.
        /// </summary>
        private readonly List<string> columnsList;
        private readonly List<string> valuesList;

        /// <summary>
        /// 将sql转换为具体数据库的sql语法字符串实现，SqlStatment就是以此为基础向用外提供访问，所以拓展此方法，不妨拓展SqlStatement一样能获得该功能
        /// </summary>
        /// <param name="builder">StringBuilder对象</param>
        /// <param name="renderer">指定渲染器</param>
        public abstract void BuildSql(StringBuilder builder, ISqlRenderer renderer);

        /// <summary>
        /// 插入的列
        /// </summary>
        public ReadOnlyCollection<string> ColumnsList => new ReadOnlyCollection<string>(columnsList);

        /// <summary>
        /// 插入的表
        /// </summary>
        public string Table => table;

        /// <summary>
        /// 插入的值，有几个column，Values建议有几个value
        /// </summary>
        public ReadOnlyCollection<string> ValuesList => new ReadOnlyCollection<string>(valuesList);

        public InsertBaseStatement()
        {
            columnsList = new List<string>();
            valuesList = new List<string>();
        }

        public T Into(string table)
        {
            this.table = table;
            // The cast goes through object because the compiler cannot convert this to T directly;
            // it works because each subclass names itself as T.
            return (T) (object) this;
        }

        public T Columns(string columns)
        {
            // Splits on commas, drops empty pieces and trims the rest, so "a, b,,c" becomes a, b
            // and c; quotes are not recognised here.
            var c = columns.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries)
                .Select(o => o.Trim()).ToArray();
            return Columns(c);
        }

        public T Columns(params string[] columns)
        {
            return Columns(false, columns);
        }

        /// <summary>
        /// With clearCurrent the earlier columns are dropped first; otherwise the new ones are
        /// appended after them.
        /// </summary>
        public T Columns(bool clearCurrent, params string[] columns)
        {
            if (clearCurrent)
            {
                columnsList.Clear();
            }

            columnsList.AddRange(columns);
            return (T) (object) this;
        }

        public T Values(bool clearCurrent, params string[] values)
        {
            // Follows the same clear-or-append rule as Columns.
            if (clearCurrent)
            {
                valuesList.Clear();
            }

            valuesList.AddRange(values);

            return (T)(object)this;
        }

        /// <summary>
        /// Splits on commas outside quotes, so a quoted value such as 'a,b' stays one item.
        /// </summary>
        public T Values(string values)
        {
            var c = SplitValues(values);

            return Values(c);
        }

        /// <summary>
        /// Walks the text once and remembers which quote character opened the current quoted run; a
        /// comma splits only when no quote is open.
        /// </summary>
        private static string[] SplitValues(string values)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            var quote = '\0';
            foreach (var ch in values)
            {
                // The quote character itself falls through to Append, so quotes stay in the item;
                // 1, 'a,b' gives 1 and 'a,b'.
                if (quote == '\0' && (ch == '\'' || ch == '"'))
                {
                    quote = ch;
                }
                else if (ch == quote)
                {
                    quote = '\0';
                }
                else if (ch == ',' && quote == '\0')
                {
                    // An empty piece between two commas is dropped, so "1,,2" gives 1 and 2.
                    if (current.Length > 0) parts.Add(current.ToString());
                    current.Clear();
                    continue;
                }

                current.Append(ch);
            }

            if (current.Length > 0) parts.Add(current.ToString());
            // Trimming happens after splitting, so spaces outside the quotes are removed and
            // spaces inside them stay.
            return parts.Select(o => o.Trim()).ToArray();
        }

        public T Values(params string[] values)
        {
            return Values(false, values);
        }

        public void BuildSql(StringBuilder builder)
        {
            // Renders with DefaultSqlRenderer when no renderer is given.
            BuildSql(builder, new DefaultSqlRenderer());
        }
    }
}
