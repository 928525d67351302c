using System.Collections.Generic;
using PeltaLin.CheckoutManage;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.Payments
{
    /// <summary>
    /// The cart's payment context as the store-order payment (StoreOrderPayCompleteProcess) reads it:
    /// the Domain's IShoppingcartContext (which the payment module reads) with the cart, its last
    /// checkout and the held order it was taken from. Written from StoreOrderPayCompleteProcess.
    /// </summary>
    public interface IShoppingcartContext : PeltaLin.Domain.Objects.IShoppingcartContext
    {
        V_Ticket Shoppingcart { get; }

        CheckoutResponseModel CheckoutResponseModel { get; }

        bool IsFormHangOrder { get; }

        long HangOrderTableMarkNo { get; }

        IEnumerable<long> HangOrderMergeTableMarkNos { get; }

        void AppendAdditionalRemark(string remark);
    }
}
