namespace PeltaLin.Infrastructure.Data.SqlBuilder
{
    /// <summary>
    /// A query that yields a set of rows, usable as the range of an IN condition.
    /// </summary>
    public interface ISetQuery : ISqlFragment
    {
    }
}
