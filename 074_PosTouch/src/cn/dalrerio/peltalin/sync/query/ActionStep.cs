/*
 * Query step that holds settable action and entity names.
 */
namespace cn.dalrerio.peltalin.sync.query
{
    public interface ActionStep
    {
        string actionName { get; set; }

        string entityName { get; set; }
    }
}
