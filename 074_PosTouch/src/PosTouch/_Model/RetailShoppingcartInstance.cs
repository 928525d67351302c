using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.Payments;

namespace PosTouch._Model
{
    /// <summary>
    /// 零售购物车
    /// </summary>
    public class RetailShoppingcartInstance : ShoppingcartInstance
    {
    }
}
