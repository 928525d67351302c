using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.sync.query
{
    /// <summary>
    /// The where clause of a sync statement: its comparisons in order.
    /// </summary>
    [Serializable]
    public class Condition
    {
        private IList<ConditionExpression> _conditionExpressions = new List<ConditionExpression>();

        public IList<ConditionExpression> conditionExpressions
        {
            get { return _conditionExpressions; }
            set { _conditionExpressions = value ?? new List<ConditionExpression>(); }
        }
    }
}
