using System;
using cn.dalrerio.peltalin.sync.configuration;

namespace cn.dalrerio.peltalin.sync.query
{
    /// <summary>
    /// One "field operator value" term of a sync statement: an assignment of an insert or update
    /// (operator "="), a field of a select, or, as a ConditionExpression, a comparison of a where.
    /// parameterType names the type of the value (TypeCode: "String" or "Long"); the value may itself
    /// be an Expression (a field set from a computed expression such as "stock - 1").
    /// </summary>
    [Serializable]
    public class Expression
    {
        public Field field { get; set; }

        public string @operator { get; set; }

        public string parameterType { get; set; }

        public object parameter { get; set; }

        /// <summary>
        /// The value as it is written to the database: a value whose type is named is brought to that
        /// type through the configured ParameterConverter (text such as "12" for a Long becomes 12);
        /// any other value is given as it stands.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public virtual object finalParameter
        {
            get
            {
                var text = parameter as string;
                if (text != null && parameterType == TypeCode.LONGTYPE)
                {
                    var converter = SyncConfigurationContainer.instance.parameterConverter;
                    if (converter != null)
                    {
                        return converter.convertToObject(text, parameterType);
                    }
                    long value;
                    return long.TryParse(text, out value) ? (object)value : text;
                }
                return parameter;
            }
        }

        public static Expression expression(Field field, string @operator, object value)
        {
            return new Expression
            {
                field = field,
                @operator = @operator,
                parameter = value,
                parameterType = TypeCodeOf(value)
            };
        }

        internal static string TypeCodeOf(object value)
        {
            if (value is long || value is int || value is short || value is byte)
            {
                return TypeCode.LONGTYPE;
            }
            if (value is string)
            {
                return TypeCode.STRINGTYPE;
            }
            return null;
        }
    }
}
