/*
 * Controls when the coupon-scan bar button is enabled and visible, and which event a click raises.
 * In the ChineseFood industry version, the button is disabled when the cart is bound to a table
 * and already has items. A click on a table-bound cart raises HostClientEvent with ScanCoupon. Any
 * other click raises FastScanCouponEvent carrying the owner window handle, with UseFastConsume
 * false for ChineseFood and null for other industry versions.
 */
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;

namespace PeltaLin.ShoppingcartModule.Editors.EditorBar.Models
{
    /// <summary>
    /// 快速扫券码关联会员消费
    /// </summary>
    public class FastCouponInputBarItem : ShoppingcartEditorBarItemBase
    {
        public FastCouponInputBarItem() : 
            base(7,"券扫码下单".Localize())
        { 
        }

        /// <summary>
        /// 启用状态
        /// </summary>
        /// <returns></returns>
        public override bool Enable()
        {
            // With no cart instance attached, the button is disabled in every industry version;
            // this is the state items get when the bar is hidden and null is pushed in.
            if (ShoppingcartInstance == null)
                return false;
            if (PosClientContext.IndustryVersion == IndustryVersion.ChineseFood)
            {
                if (Shoppingcart != null)
                {
                    // Example: a ChineseFood cart with TableUId 5 and 2 items returns false; the
                    // same cart with 0 items, or TableUId 0 with items, falls through to true.
                    if (Shoppingcart.TableUId > 0)
                    {
                        if (Shoppingcart.Items?.Count > 0)
                            return false;
                    }
                }          
            }
            return true;
        }

        public override bool IsVisible()
        {
            if (PosClientContext.IsChineseFood)
            {
                // Hidden for restaurant carts where IsLorroDor is set.
                if (Shoppingcart != null && Shoppingcart.IsLorroDor)
                    return false;
                return base.IsVisible();
            }
            return base.IsVisible();
        }

        public override void OnClick()
        {
            if (PosClientContext.IndustryVersion == IndustryVersion.ChineseFood)
            {
                //判断是否有当前搭台信息，没有搭台信息则提示输入券码搭台
                if (Shoppingcart?.TableUId > 0)
                {
                    // A cart already on a table hands the scan to the host through ScanCoupon and
                    // returns before the FastScanCouponEvent below is raised.
                    new HostClientEvent().RaiseEvent(new HostClientEventArgs()
                    {
                        AtionType = HostClientEventAtionType.ScanCoupon
                    });
                    return;
                }
                else
                {
                    // Without a table, UseFastConsume is set to false, unlike the null sent for
                    // other industry versions.
                    var e = new FastScanCouponEventArgs()
                    {
                        OwnerHandle = Owner,
                        UseFastConsume = false
                    };
                    new FastScanCouponEvent().RaiseEvent(e);
                    return;
                }
                  
            }
            var args = new FastScanCouponEventArgs()
            {
                OwnerHandle = Owner,
                UseFastConsume = null
            };
            new FastScanCouponEvent().RaiseEvent(args);
        }
    }
}
