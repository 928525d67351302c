namespace PeltaLin.Infrastructure.Data.SqlBuilder
{
    /// <summary>
    /// One condition of a WHERE clause. Or joins it to the condition before it with OR instead
    /// of AND.
    /// </summary>
    public class WhereClause
    {
        public readonly string Clause;

        public readonly bool Or;

        /// <summary>
        /// One alternative of a group of conditions (SubWhereClause): joined to the one before it
        /// with OR.
        /// </summary>
        public WhereClause(string clause) : this(clause, true)
        {
        }

        public WhereClause(string clause, bool or)
        {
            Clause = clause;
            Or = or;
        }

        public virtual string GetClause()
        {
            return Clause;
        }
    }
}
