/*
 * Expression-tree helpers. GetPropertyNameByExpression reads a member name from a selector lambda
 * such as o => o.Name. Or and And join two boolean predicate lambdas into one lambda over the
 * first lambda's parameter.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace PeltaLin.Infrastructure.Extensions
{
    [Serializable]
    public static class ObjectExtensions
    {
        public static string GetPropertyNameByExpression<T, TMember>(Expression<Func<T, TMember>> propertySeletor)
        {
            string memberName = string.Empty;
            // A value-type member selected as object is wrapped in a Convert node, for example o
            // => o.Age becomes Convert(o.Age), so the name is read from its operand.
            if (propertySeletor.Body is UnaryExpression)
            {
                var member = (((UnaryExpression)propertySeletor.Body).Operand as MemberExpression).Member;
                memberName = member.Name;
            }
            else if (propertySeletor.Body is MemberExpression)
            {
                var member = (propertySeletor.Body as MemberExpression);
                memberName = member.Member.Name;
            }
            else if (propertySeletor.Body is ParameterExpression)
            {
                // For the identity selector o => o, the parameter's type name is returned.
                var member = (propertySeletor.Body as ParameterExpression);
                memberName = member.Type.Name;
            }
            // Other body shapes, such as method calls, give an empty string.
            return memberName;
        }

        public static string GetPropertyName<T>(this T obj, Expression<Func<T, object>> propertySeletor)
        {
            return GetPropertyNameByExpression<T, object>(propertySeletor);
        }


        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> expression1, Expression<Func<T, bool>> expression2)
        {
            // expression2 is invoked with expression1's parameters, so both predicates see the
            // same argument in the combined lambda.
            var invokedExpression = Expression.Invoke(expression2, expression1.Parameters.Cast<Expression>());
            // Expression.Or on bool operands is a non-short-circuit OR: both sides are always
            // evaluated.
            return Expression.Lambda<Func<T, bool>>(Expression.Or(expression1.Body, invokedExpression), expression1.Parameters);
        }


        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> expression1, Expression<Func<T, bool>> expression2)
        {
            var invokedExpression = Expression.Invoke(expression2, expression1.Parameters.Cast<Expression>());
            // Expression.And is likewise non-short-circuit, so the right side runs even when the
            // left is false.
            return Expression.Lambda<Func<T, bool>>(Expression.And(expression1.Body, invokedExpression), expression1.Parameters);
        }
    }
}
