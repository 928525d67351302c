/*
 * Update step that exposes the list of expressions to apply.
 */
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.sync.query
{
    public interface UpdateFieldStep
    {
        IList<Expression> expressions { get; }
    }
}
