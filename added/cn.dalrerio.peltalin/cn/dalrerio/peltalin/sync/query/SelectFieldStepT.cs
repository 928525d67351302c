using System.Collections.Generic;
using cn.dalrerio.peltalin.sync.entity;

namespace cn.dalrerio.peltalin.sync.query
{
    /// <summary>
    /// The fields a select reads (none: every field) and the page it reads; a null limitStart or
    /// limitSize reads without a limit.
    /// </summary>
    public class SelectFieldStep<T> : QueryStep<T>, SelectFieldStep where T : Entity
    {
        private readonly IList<Expression> _expressions = new List<Expression>();

        public IList<Expression> expressions
        {
            get { return _expressions; }
        }

        public int? limitSize { get; set; }

        public int? limitStart { get; set; }

        public virtual SelectFieldStep<T> limit(int start, int size)
        {
            limitStart = start;
            limitSize = size;
            return this;
        }

        public virtual ConditionStep<T> @where(ConditionExpression conditionExpression)
        {
            ConditionStep<T> condition = new ConditionStep<T>() { prev = this };
            condition.@and(conditionExpression);
            return condition;
        }
    }
}
