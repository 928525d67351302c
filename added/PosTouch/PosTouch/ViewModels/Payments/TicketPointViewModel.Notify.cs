using System;
using System.Linq.Expressions;

namespace PosTouch.ViewModels.Payments
{
    /// <summary>Change notification by property expression for this operation's own properties.</summary>
    public partial class TicketPointViewModel
    {
        protected void NotifyPropertyChanged(Expression<Func<TicketPointViewModel, object>> property)
        {
            RaiseNotifyPropertyChanged(ExpressionPropertyName.Of(property));
        }
    }
}
