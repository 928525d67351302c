using System;
using System.Linq.Expressions;

namespace PosTouch.ViewModels.Payments
{
    /// <summary>Change notification by property expression (o => o.TagGroups) for the tag editor's own properties.</summary>
    public partial class TagEditViewModel
    {
        protected void NotifyPropertyChanged(Expression<Func<TagEditViewModel, object>> property)
        {
            RaiseNotifyPropertyChanged(ExpressionPropertyName.Of(property));
        }
    }
}
