/*
 * Prefixes parameter names with a colon, so name becomes :name, which is SQLite's named-parameter
 * form.
 */
namespace cn.dalrerio.peltalin.sync.sqlbuilder
{
    public class SQLiteDialect : Dialect
    {
        public override string quoteParameter(string parameterName)
        {
            return ":" + parameterName;
        }
    }
}
