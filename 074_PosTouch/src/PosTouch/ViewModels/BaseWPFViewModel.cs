/*
 * Gives view models a page typed as a WPF page and helpers for raising property-change
 * notifications from lambda selectors. The generic subclass turns a selector such as O => O.Name
 * into a property-name notification, either directly or on a background task.
 */
using PeltaLin.Domain.Log;
using PeltaLin.Infrastructure.Extensions;
using PosTouch.Views;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace PosTouch.ViewModels
{
    [Serializable]
    public class BaseWPFViewModel : BaseViewModel, IEnableItemsBinding, IDisposable
    {
        public new IWPFPage CurrentPage
        {
            get
            {
                // The cast uses "as", so a current page that is not an IWPFPage reads as null
                // rather than throwing.
                return base.CurrentPage as IWPFPage;
            }
            set
            {
                base.CurrentPage = value;
            }
        }
    }

    [Serializable]
    public class BaseWPFViewModel<TViewModel> : BaseWPFViewModel
        where TViewModel : class
    {
        protected virtual void NotifyPropertyChanged(Expression<Func<TViewModel, object>> propertySeletor)
        {
            this.NotifyPropertyChanged<TViewModel>(propertySeletor);
        }

        protected virtual void NotifyPropertyChangedSync(Expression<Func<TViewModel, object>> propertySeletor)
        {
            // The notification runs on a task started by Task.Factory, and this method returns
            // without waiting for it.
            Task.Factory.StartNew(() =>
            {
                // This resolves to the virtual overload above, so subclass overrides also apply to
                // the queued notification.
                this.NotifyPropertyChanged(propertySeletor);
            });
        }

        public virtual string GetPropertyName(Expression<Func<TViewModel, object>> propertySeletor)
        {
            return propertySeletor.GetPropertyNameByExpression();
        }
    }
}
