/*
 * Query step that exposes the list of expressions for an insert.
 */
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.sync.query
{
    public interface InsertFieldStep
    {
        IList<Expression> expressions { get; }
    }
}
