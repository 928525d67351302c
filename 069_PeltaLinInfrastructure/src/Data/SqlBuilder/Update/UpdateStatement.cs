/*
 * Fluent builder for an UPDATE. It holds the target table, a list of SET pairs and a list of WHERE
 * clauses, each added by chained calls that return the same instance. Clauses and SET pairs keep
 * the order in which they were added. BuildSql passes the whole statement to a renderer's
 * RenderUpdate, using DefaultSqlRenderer when none is given. The WhereIn overloads differ only in
 * the range type they store in a WhereInClause, whose GetRange later turns that range into the
 * text of an IN list.
 */
using PeltaLin.Infrastructure.Data.SqlBuilder.Renderers;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace PeltaLin.Infrastructure.Data.SqlBuilder.Update
{
    public class UpdateStatement : ISqlFragment
    {
        private string table;
        private readonly List<IFromClause> tables;
        /// <summary>
        /// Holds WhereClause and WhereInClause entries together, in call order.
        /// </summary>
        private readonly List<WhereClause> whereClauses;
        private readonly List<UpdateSetExpr> updateSetExprs;

        /// <summary>
        /// 将插入的表
        /// </summary>
        public ReadOnlyCollection<IFromClause> Tables => new ReadOnlyCollection<IFromClause>(tables);

        /// <summary>
        /// where子句
        /// </summary>
        public ReadOnlyCollection<WhereClause> WhereClauses => new ReadOnlyCollection<WhereClause>(whereClauses);

        /// <summary>
        /// 更新的 set语句
        /// </summary>
        public ReadOnlyCollection<UpdateSetExpr> UpdateSetExprs => new ReadOnlyCollection<UpdateSetExpr>(updateSetExprs);

        public string Table => table;

        /// <summary>
        /// The clause text is stored as given, and the or flag is kept on the clause for the
        /// renderer.
        /// </summary>
        public UpdateStatement Where(string clause,bool or = false)
        {
            whereClauses.Add(new WhereClause(clause,or));
            return this;
        }

        /// <summary>
        /// Stores an IN clause with no range, so its GetRange returns an empty string.
        /// </summary>
        public UpdateStatement WhereIn(string clause, bool or = false)
        {
            whereClauses.Add(new WhereInClause(clause, or));
            return this;
        }
        /// <summary>
        /// update的更新语法
        /// </summary>
        /// <param name="column">列名</param>
        /// <param name="value">对应列的值</param>
        /// <returns></returns>
        public UpdateStatement Set(string column, string value)
        {
            //将 update的对象转换为UpdateSetExpr
            updateSetExprs.Add(new UpdateSetExpr(column, value));
            // Calling Set twice for one column adds two pairs; nothing here merges them.
            return this;
        }


        public UpdateStatement WhereIn(string clause,SqlStatement<SelectStatement> range,bool or = false)
        {
            whereClauses.Add(new WhereInClause(clause,range, or));

            return this;
        }

        /// <summary>
        /// Characters are later quoted one by one with single quotes doubled; the numeric overloads
        /// that follow produce a plain comma list.
        /// </summary>
        public UpdateStatement WhereIn(string clause,IEnumerable<char> range, bool or = false)
        {
            whereClauses.Add(new WhereInClause(clause,range, or));

            return this;
        }

        public UpdateStatement WhereIn(string clause,IEnumerable<sbyte> range, bool or = false)
        {
            whereClauses.Add(new WhereInClause(clause,range, or));

            return this;
        }

        public UpdateStatement WhereIn(string clause,IEnumerable<byte> range, bool or = false)
        {
            whereClauses.Add(new WhereInClause(clause,range, or));

            return this;
        }

        public UpdateStatement WhereIn(string clause,IEnumerable<short> range, bool or = false)
        {
            whereClauses.Add(new WhereInClause(clause,range, or));

            return this;
        }

        public UpdateStatement WhereIn(string clause,IEnumerable<ushort> range, bool or = false)
        {
            whereClauses.Add(new WhereInClause(clause,range, or));

            return this;
        }

        /// <summary>
        /// For example, ids [1,2,3] give the range text 1,2,3.
        /// </summary>
        public UpdateStatement WhereIn(string clause,IEnumerable<int> range, bool or = false)
        {
            whereClauses.Add(new WhereInClause(clause,range, or));

            return this;
        }

        public UpdateStatement WhereIn(string clause,IEnumerable<uint> range, bool or = false)
        {
            whereClauses.Add(new WhereInClause(clause,range, or));

            return this;
        }

        public UpdateStatement WhereIn(string clause,IEnumerable<long> range, bool or = false)
        {
            whereClauses.Add(new WhereInClause(clause,range, or));

            return this;
        }

        public UpdateStatement WhereIn(string clause,IEnumerable<ulong> range, bool or = false)
        {
            whereClauses.Add(new WhereInClause(clause,range, or));

            return this;
        }

        public UpdateStatement WhereIn(string clause,IEnumerable<decimal> range, bool or = false)
        {
            whereClauses.Add(new WhereInClause(clause,range, or));

            return this;
        }

        public UpdateStatement WhereIn(string clause,IEnumerable<float> range, bool or = false)
        {
            whereClauses.Add(new WhereInClause(clause,range, or));

            return this;
        }

        public UpdateStatement WhereIn(string clause,IEnumerable<double> range, bool or = false)
        {
            whereClauses.Add(new WhereInClause(clause,range, or));

            return this;
        }

        /// <summary>
        /// Strings are later quoted with single quotes doubled, so O'Neil becomes 'O''Neil'.
        /// </summary>
        public UpdateStatement WhereIn(string clause,IEnumerable<string> range, bool or = false)
        {
            whereClauses.Add(new WhereInClause(clause,range, or));

            return this;
        }

        /// <summary>
        /// With useName, WhereInClause renders enums as quoted names; otherwise numerically.
        /// </summary>
        public UpdateStatement WhereIn(string clause,IEnumerable<Enum> range, bool useName = false, bool or = false)
        {
            // The third positional argument is useName, not or, so WhereIn(c, values, true)
            // renders names and leaves or at its default of false.
            whereClauses.Add(new WhereInClause(clause,range, useName, or));

            return this;
        }

        public void BuildSql(StringBuilder builder)
        {
            BuildSql(builder, new DefaultSqlRenderer());
        }

        /// <summary>
        /// 重载BuildSql方法，使用指定的语句渲染器转换为对应数据库的语法实现
        /// </summary>
        /// <param name="builder">StringBuilder对象</param>
        /// <param name="renderer">指定渲染器</param>
        public void BuildSql(StringBuilder builder, ISqlRenderer renderer)
        {
            // The renderer builds the full text; this method only appends it.
            builder.Append(renderer.RenderUpdate(this));
        }

        /// <summary>
        /// The table is fixed at construction, and all lists start empty.
        /// </summary>
        public UpdateStatement(string table)
        {
            this.table = table;
            tables = new List<IFromClause>();
            whereClauses = new List<WhereClause>();
            updateSetExprs = new List<UpdateSetExpr>();
        }
    }
}
