using System;
using System.Linq.Expressions;

namespace PosTouch.ViewModels.Payments
{
    /// <summary>
    /// Change notification by property expression (o => o.Amount), as the till's discount operations raise it.
    /// </summary>
    public partial class TicketOperateViewModel
    {
        protected void NotifyPropertyChanged(Expression<Func<TicketOperateViewModel, object>> property)
        {
            RaiseNotifyPropertyChanged(ExpressionPropertyName.Of(property));
        }

        /// <summary>Raises the change of a property by name (the flag of the older base, whether to raise it at once, is not needed here).</summary>
        protected void NotifyPropertyChanged(string propertyName, bool immediately)
        {
            RaiseNotifyPropertyChanged(propertyName);
        }
    }

    /// <summary>The property name a selector such as o => o.Amount names.</summary>
    internal static class ExpressionPropertyName
    {
        public static string Of(LambdaExpression property)
        {
            var body = property.Body;
            if (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }
            return (body as MemberExpression)?.Member.Name;
        }
    }
}
