using System;
using System.ComponentModel;
using System.Linq.Expressions;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.TicketViewModels;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// What the leisure edition's cart (074 ShoppingcartPage/Leisure, the order board's LeisureViewModel) asks of
    /// the cart: the held order it was taken from, the line editor switch and the keys' commands (clear, pay,
    /// member detail) over the cart's own actions.
    /// </summary>
    public partial class ShoppingcartViewModel
    {
        private bool isShowLeisureProductDetail;

        /// <summary>The held order the cart was taken from (0 for a new order).</summary>
        public long PendingOrderUid { get; set; }

        /// <summary>Whether the product area shows the line editor (LeisureTicketItemEditorViewModel) instead of the products.</summary>
        public bool IsShowLeisureProductDetail
        {
            get { return isShowLeisureProductDetail; }
            set
            {
                isShowLeisureProductDetail = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsShowLeisureProductDetail)));
            }
        }

        /// <summary>The line editor shown in the product area while IsShowLeisureProductDetail is set.</summary>
        public TicketItemEditorViewModel LeisureTicketItemEditorViewModel { get; set; }

        public string GetPropertyName(Expression<Func<ShoppingcartViewModel, object>> propertySeletor)
        {
            return propertySeletor.GetPropertyNameByExpression();
        }

        /// <summary>Empties the cart as the cashier asks (with the cart's own checks).</summary>
        public IViewCommand ClearOrderCommand
        {
            get { return new ActionCommand(o => ShoppingcartInstance.UserClear()); }
        }

        /// <summary>Checks the cart out: the cart's order is placed and paid through the till's payment.</summary>
        public IViewCommand DoPayCommand
        {
            get { return new ActionCommand(o => ShoppingcartInstance.PlaceOrder(IntPtr.Zero)); }
        }

        /// <summary>The detail of the cart's member (answered by the customer module).</summary>
        public IViewCommand ShowCustomerDetailCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    var customer = ShoppingcartInstance.Customer;
                    if (customer == null || customer.UId <= 0)
                    {
                        return;
                    }
                    new RequestCustomerDetailEvent().RaiseEvent(new RequestCustomerDetailArgs { Customer = customer, SelectorStyle = CustomerDetailOperationType.Default });
                });
            }
        }
    }
}
