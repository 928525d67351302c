/*
 * Declares the request to edit a promotion gift match; its argument carries the owner window
 * handle, the shopping cart and the promotion match to edit.
 */
using cn.dalrerio.peltalin.checkout.vo;
using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.Domain.Events
{
	/// <summary>
	/// 编辑赠品匹配.
	/// </summary>
	public class RequestPromotionGiftMatchEditorEvent : BaseEvent<RequestPromotionGiftMatchEditorEventArgs>
    {

    }

    /// <summary>
    /// 编辑赠品匹配参数.
    /// </summary>
    public class RequestPromotionGiftMatchEditorEventArgs
    {
        public IntPtr OwnerHwnd { get; set; }

        public IShoppingcart Shoppingcart { get; set; }

        public PromotionMatch PromotionMatch { get; set; }
    }
}
