/*
 * Groups several WhereClause objects under one clause whose own text is the empty string passed to
 * the base constructor, with the or flag deciding how it joins its neighbours; GetClause returns
 * only that base text.
 */
using System.Collections.Generic;

namespace PeltaLin.Infrastructure.Data.SqlBuilder
{
    public class SubWhereClause : WhereClause
    {
        internal List<WhereClause> WhereClauses = new List<WhereClause>();

        public SubWhereClause(bool or) : base(string.Empty, or)
        {
        }

        public void Add(WhereClause item)
        {
            WhereClauses.Add(item);
        }

        public void AddRange(IEnumerable<WhereClause> items)
        {
            WhereClauses.AddRange(items);
        }

        public override string GetClause()
        {
            return base.GetClause();
        }


        public int Count
        {
            get { return WhereClauses.Count; }
        }
    }
}
