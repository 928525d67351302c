/*
 * Select step with expressions and a nullable limit start and size.
 */
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.sync.query
{
    public interface SelectFieldStep
    {
        IList<Expression> expressions { get; }

        int? limitSize { get; }

        int? limitStart { get; }
    }
}
