/*
 * Collects the comparisons of a where clause in one Condition that lives as long as the step. Each
 * and or or call records its joining operator on the expression itself and returns the same step
 * for chaining.
 */
using cn.dalrerio.peltalin.sync.entity;

namespace cn.dalrerio.peltalin.sync.query
{
    /// <summary>
    /// The where clause of a statement; and/or append a comparison joined to the ones before it.
    /// </summary>
    public class ConditionStep<T> : QueryStep<T>, ConditionStep where T : Entity
    {
        private readonly Condition _condition = new Condition();

        public Condition condition
        {
            get { return _condition; }
        }

        public virtual ConditionStep<T> @and(ConditionExpression conditionExpression)
        {
            return Append(conditionExpression, Operator.@and);
        }

        public virtual ConditionStep<T> @or(ConditionExpression conditionExpression)
        {
            return Append(conditionExpression, Operator.@or);
        }

        /// <summary>
        /// A null expression is ignored. The expression object is changed in place, so passing it
        /// twice keeps the last operator, and the first expression's operator joins nothing in
        /// SQLBuilder.
        /// </summary>
        private ConditionStep<T> Append(ConditionExpression conditionExpression, string logicalOperator)
        {
            if (conditionExpression != null)
            {
                conditionExpression.logicalOperator = logicalOperator;
                _condition.conditionExpressions.Add(conditionExpression);
            }
            return this;
        }
    }
}
