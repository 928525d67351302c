using System;

namespace cn.dalrerio.peltalin.sync.query
{
    /// <summary>
    /// A comparison of a where clause ("uid = 5"); logicalOperator (Operator.and / Operator.or) joins it
    /// to the comparison before it.
    /// </summary>
    [Serializable]
    public class ConditionExpression : Expression
    {
        public string logicalOperator { get; set; }

        public static ConditionExpression eq(Field field, object value)
        {
            return create(field, ComparisonOperator.eq, value);
        }

        public static ConditionExpression neq(Field field, object value)
        {
            return create(field, ComparisonOperator.neq, value);
        }

        public static ConditionExpression create(Field field, string @operator, object value)
        {
            return new ConditionExpression
            {
                field = field,
                @operator = @operator,
                parameter = value,
                parameterType = TypeCodeOf(value)
            };
        }
    }
}
