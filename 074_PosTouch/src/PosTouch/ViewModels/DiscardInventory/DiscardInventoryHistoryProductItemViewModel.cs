/*
 * Turns one discarded line into display fields. The unit price comes from the line's sellPrice
 * when the product's uId is in discardPriceTypes, and from its buyPrice otherwise. The price and
 * subtotal text are masked with "*" unless the cashier passes the ShowBuyPrice permission check or
 * the product is in that list.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.Auth;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch.ViewModels.DiscardInventory
{
    using DiscardInventoryItem = PeltaLin.Domain.Objects.DiscardInventoryItem;
    public class DiscardInventoryHistoryProductItemViewModel : BaseWPFViewModel<DiscardInventoryHistoryProductItemViewModel>
    {
        public DiscardInventoryHistoryProductItemViewModel(DiscardInventoryItem discardInventoryItem, Product product, Category category, ProductUnit productUnit, List<DiscardReason> reasons, int index, List<long> discardPriceTypes)
        {
            // With a null product nothing is set, so every field keeps its default.
            if (product != null)
            {
                var CanShowSellPrice = Authenticator.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.ShowBuyPrice, false, 1L));//权限判断
                this.DiscardInventoryItem = discardInventoryItem;
                Index = index;
                ProductName = product?.name;
                CategoryName = category?.name;
                Quantity = AppConvert.ToDecimal(discardInventoryItem?.quantity ?? 0);
                UnitName = productUnit?.Name;
                SellPrice = discardPriceTypes.Contains(product.uId) ? AppConvert.ToDecimal(discardInventoryItem?.sellPrice ?? 0) : AppConvert.ToDecimal(discardInventoryItem?.buyPrice ?? 0);
                // || binds tighter than ?:, so either the permission or membership in the list
                // reveals the price.
                ShowSellPrice = CanShowSellPrice || discardPriceTypes.Contains(product.uId) ? SellPrice.ToString() : "*";
                BuyPrice = AppConvert.ToDecimal(discardInventoryItem?.buyPrice ?? 0);
                // The subtotal is the quantity times the chosen price and is computed even when
                // masked; quantity 2 at 3.5 gives 7.
                Subtotal = AppConvert.ToDecimal(Quantity * SellPrice);
                ShowSubtotal = CanShowSellPrice || discardPriceTypes.Contains(product.uId) ? Subtotal.ToString() : "*";
                BelongProduct = product;
                // A null reasons list, or a reasonUid that matches no reason, yields an empty
                // string, which makes IsShowReason false and ReasonInfo empty.
                Reason = reasons?.FirstOrDefault(T => T.Uid == discardInventoryItem.reasonUid)?.Detail ?? "";
            }
        }
        public DiscardInventoryItem DiscardInventoryItem { get; set; }

        public Product BelongProduct { get; set; }

        public int Index { get; set; }

        public string ProductName { get; set; }

        public string CategoryName { get; set; }

        public string UnitName { get; set; }

        public decimal Quantity { get; set; }

        public string ShowSellPrice { get; set; }

        public decimal SellPrice { get; set; }

        public decimal BuyPrice { get; set; }

        public decimal Subtotal { get; set; }

        public string ShowSubtotal { get; set; }

        public string Reason { get; set; }

        public string ReasonInfo
        {
            get
            {
                return IsShowReason ? LocalizeExtensions.Localize("报损原因：") + Reason : "";
            }
        }
        public bool IsShowReason
        {
            get
            {
                return !string.IsNullOrEmpty(Reason);
            }
        }
    }
}
