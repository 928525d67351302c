namespace cn.dalrerio.peltalin.sync.sqlbuilder
{
    /// <summary>
    /// How the client's database names a parameter (SQLiteDialect: ":name"). The executors of this
    /// client bind each SQLParameter as "@" + name, and SQLite does not match ":name" with "@name", so
    /// SQLBuilder writes its statements with "@" placeholders; the configured dialect is kept for
    /// whoever asks the container for it.
    /// </summary>
    public abstract class Dialect
    {
        public abstract string quoteParameter(string parameterName);
    }
}
