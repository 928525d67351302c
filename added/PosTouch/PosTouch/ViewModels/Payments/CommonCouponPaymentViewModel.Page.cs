using System;
using System.Linq.Expressions;
using PosTouch.Views;

namespace PosTouch.ViewModels.Payments
{
    /// <summary>
    /// What the coupon payment needs as the view model of its own window (CommonCouponPaymentPage with
    /// CommonCouponView): the page showing it, the locator that closes it (ViewLocator.Back), and change
    /// notification by property expression. Written from the view model and its page.
    /// </summary>
    public partial class CommonCouponPaymentViewModel : IViewModel
    {
        private IViewLocator viewLocator;

        /// <summary>The coupon window showing this payment.</summary>
        public IWPFPage CurrentPage { get; set; }

        /// <summary>The locator the coupon window was opened with (the application's unless one was set).</summary>
        public IViewLocator ViewLocator
        {
            get { return viewLocator ?? CurrentPage?.ViewLocator ?? ViewLocatorFactory.GetViewLocator(); }
            set { viewLocator = value; }
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            RaiseNotifyPropertyChanged(propertyName);
        }

        protected void NotifyPropertyChanged(Expression<Func<CommonCouponPaymentViewModel, object>> property)
        {
            var body = property.Body;
            if (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }
            var member = body as MemberExpression;
            if (member != null)
            {
                RaiseNotifyPropertyChanged(member.Member.Name);
            }
        }
    }
}
