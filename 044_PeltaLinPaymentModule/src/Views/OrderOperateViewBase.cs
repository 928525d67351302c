/*
 * Page base for order operations bound to an OrderOperateViewModel. SetDataContext stores the view
 * model as DataContext, and GetDataContext reads it back typed. Closing the window with any result
 * other than Yes cancels the operation through the view model.
 */
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace PeltaLin.PaymentModule.Views
{
    public class OrderOperateViewBase : WindowPage, IDataContext<OrderOperateViewModel>, IDataContext
    {

        protected override void OnLoaded()
        {
            base.OnLoaded();
        }

        /// <summary>
        /// Throws whenever DataContext is not an OrderOperateViewModel, including when it is null.
        /// </summary>
        public OrderOperateViewModel GetDataContext()
        {
            if ((this.DataContext as OrderOperateViewModel) is OrderOperateViewModel viewModel)
            {
                return viewModel;
            }
            else
            {
                throw new Exception();
            }
        }

        object IDataContext.DataContext => this.DataContext;

        /// <summary>
        /// The untyped interface path casts with "as", so an object of the wrong type becomes null
        /// and is rejected by the ArgumentNullException below.
        /// </summary>
        void IDataContext.SetDataContext(object dataContext) => this.SetDataContext(dataContext as OrderOperateViewModel);

        public void SetDataContext(OrderOperateViewModel dataContext)
        {
            if (dataContext == null)
            {
                throw new ArgumentNullException();
            }

            this.DataContext = dataContext;

            this.OnSetDataContext(dataContext);
        }

        protected void OnSetDataContext(OrderOperateViewModel dataContext)
        {

        }

        protected override void OnWindowClosed()
        {
            base.OnWindowClosed();

            // Any dialog result other than Yes, such as closing the window directly, leads to
            // Cancel on the view model.
            if (this.DialogResult != PeltaLin.UIKit.Controls.MessageBoxResult.Yes)
            {
                this.GetDataContext()?.Cancel();
            }
        }
    }
}
