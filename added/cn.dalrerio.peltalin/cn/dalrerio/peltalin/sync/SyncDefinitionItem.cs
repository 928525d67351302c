using System;
using System.Collections.Generic;
using cn.dalrerio.peltalin.sync.query;

namespace cn.dalrerio.peltalin.sync
{
    /// <summary>
    /// One statement of a sync message: the action (ActionName: insert, update, delete, select) on an
    /// entity, the values it assigns, the fields a select reads with its page, and its where clause.
    /// </summary>
    [Serializable]
    public class SyncDefinitionItem
    {
        public string actionName { get; set; }

        public string entityName { get; set; }

        public IList<Expression> assignExpressions { get; set; }

        public IList<Expression> selectExpressions { get; set; }

        public Condition condition { get; set; }

        public int? limitStart { get; set; }

        public int? limitSize { get; set; }
    }
}
