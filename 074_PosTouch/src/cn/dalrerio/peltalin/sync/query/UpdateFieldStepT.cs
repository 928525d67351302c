/*
 * Builds the assignment part of an update query as a fluent chain: each field call appends a field
 * = value expression in call order, and where moves on to a condition step.
 */
using cn.dalrerio.peltalin.sync.entity;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.sync.query
{
	public class UpdateFieldStep<T> : QueryStep<T>, UpdateFieldStep where T : Entity
	{
		private IList<Expression> _expressions = new List<Expression>();

		public virtual UpdateFieldStep<T> field(Field field, object value)
		{
			Expression expression = Expression.expression(field, ComparisonOperator.eq, value);
			_expressions.Add(expression);
			return this;
		}

		public virtual UpdateFieldStep<T> field(Field field, Expression expression)
		{
			Expression expressionTmp = Expression.expression(field, ComparisonOperator.eq, (object)expression);
			_expressions.Add(expressionTmp);

			return this;
		}

		public virtual ConditionStep<T> @where(ConditionExpression conditionExpression)
		{
			// The new condition step keeps this step as prev, so the chain can be walked back to
			// its assignments.
			ConditionStep<T> condition = new ConditionStep<T>() { prev = this };
			condition.@and(conditionExpression);
			return condition;
		}

		public virtual IList<Expression> expressions
		{
			get
			{
				return _expressions;
			}
		}
	}
}
