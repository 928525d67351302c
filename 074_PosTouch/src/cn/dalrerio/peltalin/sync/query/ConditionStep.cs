/*
 * Query step that exposes a read-only Condition.
 */
namespace cn.dalrerio.peltalin.sync.query
{
    public interface ConditionStep
    {
        Condition condition { get; }
    }
}
