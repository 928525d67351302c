/*
 * Requests a current-price editor for one product. Unlike most args here, these do not derive from
 * BaseWindowOwner but hold an Owner property instead. They report back through IsSuccessed and
 * ProductNewSellPrice, and the latter is 0 until set.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 设置商品的现价
    /// </summary>
    public class RequerstProductCurrentPriceEditorEvent : BaseEvent<RequerstProductCurrentPriceEditorArgs> { }

    public class RequerstProductCurrentPriceEditorArgs
    {
        public BaseWindowOwner Owner { get; set; }
        public string ProductName { get; set; }

        public long ProductUId { get; set; }

        public decimal? ProductSellPrice { get; set; }

        public bool IsSuccessed { get; set; }

        public decimal ProductNewSellPrice { get; set; }
    }
}
