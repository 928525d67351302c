/*
 * Query step that links to its previous step through prev.
 */
namespace cn.dalrerio.peltalin.sync.query
{
    public interface QueryStep
    {
        QueryStep prev { get; }
    }
}
