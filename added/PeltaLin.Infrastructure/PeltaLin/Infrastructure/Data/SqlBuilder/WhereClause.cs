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
