using cn.dalrerio.peltalin.sync.entity;

namespace cn.dalrerio.peltalin.sync.query
{
    /// <summary>
    /// A step of a statement on the entity T; each step links back to the one before it, and the first
    /// step of every chain is the ActionStep naming the action and the entity.
    /// </summary>
    public class QueryStep<T> : QueryStep where T : Entity
    {
        public QueryStep prev { get; set; }
    }

    /// <summary>
    /// The first step of a statement: the action (ActionName) and the entity, named by the entity type.
    /// </summary>
    public class ActionStep<T> : QueryStep<T>, ActionStep where T : Entity
    {
        public ActionStep(string actionName)
        {
            this.actionName = actionName;
            this.entityName = typeof(T).Name;
        }

        public string actionName { get; set; }

        public string entityName { get; set; }
    }

    /// <summary>
    /// Builds the statements the sync sends: DSL.select&lt;SyncProduct&gt;().limit(0, 500) asks for a page
    /// of products.
    /// </summary>
    public static class DSL
    {
        public static SelectFieldStep<T> select<T>(params Field[] fields) where T : Entity
        {
            var step = new SelectFieldStep<T> { prev = new ActionStep<T>(ActionName.SELECT_ACTION_NAME) };
            if (fields != null)
            {
                foreach (var field in fields)
                {
                    step.expressions.Add(new Expression { field = field });
                }
            }
            return step;
        }
    }
}
