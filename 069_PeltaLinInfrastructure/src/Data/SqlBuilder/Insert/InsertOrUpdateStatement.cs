/*
 * Insert builder that also carries a list of conflict columns. It renders by passing the whole
 * statement, including those columns, to the renderer's RenderUpsert.
 */
using PeltaLin.Infrastructure.Data.SqlBuilder.Renderers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace PeltaLin.Infrastructure.Data.SqlBuilder.Insert
{
    public class InsertOrUpdateStatement : InsertBaseStatement<InsertOrUpdateStatement>
    {
        private readonly List<string> conflictColumnsList;


        /// <summary>
        /// Each read wraps the live list, so later Conflict calls also show through a wrapper taken
        /// earlier.
        /// </summary>
        public ReadOnlyCollection<string> ConflictColumnsList => new ReadOnlyCollection<string>(conflictColumnsList);

        public InsertOrUpdateStatement()
        {
            conflictColumnsList = new List<string>();
        }


        public InsertOrUpdateStatement Conflict(params string[] columns)
        {
            return Conflict(false, columns);
        }

        /// <summary>
        /// With clearCurrent the earlier conflict columns are dropped first; otherwise the new ones
        /// are appended. Returns this directly, since this type is already concrete.
        /// </summary>
        public InsertOrUpdateStatement Conflict(bool clearCurrent, params string[] columns)
        {
            if (clearCurrent)
            {
                conflictColumnsList.Clear();
            }

            conflictColumnsList.AddRange(columns);
            return this;
        }

        public override void BuildSql(StringBuilder builder, ISqlRenderer renderer)
        {
            builder.Append(renderer.RenderUpsert(this));
        }
    }
}
