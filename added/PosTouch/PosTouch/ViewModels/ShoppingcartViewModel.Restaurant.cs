using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PosTouch.ViewModels.ChineseFoodPage;
using PosTouch.Views.ChildViews.ChineseFoodPage;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// The restaurant cart window's state (ShoppingcartPage/ChineseFood ShoppingcartWindow): quick or added order,
    /// the dishes the table has already ordered (counted for the product selector), the platform coupon batches
    /// in the cart (refunded when the window is left without ordering) and the table's open-table dishes.
    /// </summary>
    public partial class ShoppingcartViewModel
    {
        /// <summary>The window takes a quick order (no table).</summary>
        public bool IsQuickOrder { get; set; }

        /// <summary>The window adds dishes to the table's order.</summary>
        public bool IsAdditionalOrderMode { get; set; }

        /// <summary>The quantity of each product the table has already ordered (by product uid).</summary>
        public Dictionary<long, decimal> OrderedProductCountDic { get; private set; } = new Dictionary<long, decimal>();

        /// <summary>The quantity the table has already ordered of each category (by category uid).</summary>
        public Dictionary<long, decimal> OrderedCategoryCountDic { get; private set; } = new Dictionary<long, decimal>();

        /// <summary>The open-table rules of the tables ordered for (the linked tables); null: the current table's.</summary>
        public List<RestaurantOpenTableRuleDTO> RestaurantOpenTableRules { get; set; }

        /// <summary>The cart's member.</summary>
        public Customer Customer
        {
            get { return ShoppingcartInstance?.Customer; }
        }

        /// <summary>Counts the dishes of the table's order (CurrentTableStatus) by product and by category.</summary>
        public void InitOrderedProductCount()
        {
            ClearOrderedProductCount();
            if (CurrentTableStatus == null)
            {
                return;
            }
            var order = ObjectsContainer.GetObject<IPendingOrderRepository>().GetPendinOrderByTableStatusUid(CurrentTableStatus.Uid);
            var items = order?.Items?.Where(T => T != null && T.ProductUid > 0).ToList();
            if (items == null || items.Count == 0)
            {
                return;
            }
            foreach (var group in items.GroupBy(T => T.ProductUid))
            {
                OrderedProductCountDic[group.Key] = group.Sum(T => T.Quantity);
            }
            var products = ObjectsContainer.GetObject<IProductRepository>().GetPoductListByUids(OrderedProductCountDic.Keys.ToList());
            foreach (var product in products ?? Enumerable.Empty<Product>())
            {
                decimal count;
                OrderedCategoryCountDic.TryGetValue(product.categoryUId, out count);
                OrderedCategoryCountDic[product.categoryUId] = count + OrderedProductCountDic[product.uId];
            }
        }

        public void ClearOrderedProductCount()
        {
            OrderedProductCountDic.Clear();
            OrderedCategoryCountDic.Clear();
        }

        /// <summary>No platform coupon batch is in the cart, so leaving the window refunds nothing.</summary>
        public bool ShouldSkipWindowClosingCouponRefund()
        {
            return !CouponShoppingcartExitPolicy.GetActiveBatchUids(Ticket).Any();
        }

        /// <summary>
        /// Cancels the consumed platform coupons of each coupon batch in the cart (in order, stopping at the first
        /// that fails); false, with the message shown, when one could not be cancelled: the window stays open.
        /// </summary>
        public bool TryRefundCouponBatches(CouponExitReason reason)
        {
            var ticket = Ticket;
            var thirdCouponServices = ObjectsContainer.GetObject<IThirdCouponServices>();
            string failure = null;
            var result = CouponShoppingcartExitPolicy.RefundBatches(ticket, batchUid =>
            {
                foreach (var item in CouponShoppingcartItemPolicy.GetBatchItems(ticket, batchUid))
                {
                    foreach (var code in CouponShoppingcartItemPolicy.GetCouponCodes(item))
                    {
                        string msg;
                        if (!thirdCouponServices.CancelCoupon(code, 1, out msg))
                        {
                            failure = msg;
                            return false;
                        }
                    }
                }
                return true;
            }, reason == CouponExitReason.RemoteForcedClose);
            if (!string.IsNullOrEmpty(failure))
            {
                AppMessageBox.Show(failure);
            }
            return result.CanContinue;
        }

        /// <summary>Opens the coupon scan over the cart window; a platform coupon's dishes come in as a batch.</summary>
        public void ScanCouponBatch()
        {
            var args = new FastScanCouponEventArgs { UseFastConsume = false };
            if (shoppingCartWindow != null)
            {
                args.OwnerWindow = shoppingCartWindow;
            }
            new FastScanCouponEvent().RaiseEvent(args);
        }

        /// <summary>
        /// The table's open-table dishes (its enabled rules, or the linked tables' rules): on a first order the
        /// guest picks among them (OpenTableProductView) and the picked dish or combo goes into the cart.
        /// </summary>
        public void DoRestaurantOpenTableRule()
        {
            if (IsAdditionalOrderMode)
            {
                return;
            }
            var rules = RestaurantOpenTableRules;
            if (rules == null && CurrentTableStatus != null)
            {
                rules = ObjectsContainer.GetObject<IRestaurantTableRepository>().GetRestaurantOpenTableRulesByTableUid(CurrentTableStatus.TableUid);
            }
            var openTableProducts = (rules ?? new List<RestaurantOpenTableRuleDTO>())
                .Where(T => T?.Rule != null && T.Rule.Enable == 1 && T.Products != null)
                .SelectMany(T => T.Products).ToList();
            if (openTableProducts.Count == 0)
            {
                return;
            }
            var products = ObjectsContainer.GetObject<IProductRepository>().GetPoductListByUids(openTableProducts.Select(T => T.ProductUid).Distinct().ToList())?.ToList();
            var viewModel = new OpenTableProductViewModel(products, openTableProducts);
            if (viewModel.OpenTableProductItemViewModels.Count == 0)
            {
                return;
            }
            var view = new OpenTableProductView(viewModel);
            if (shoppingCartWindow != null)
            {
                view.Owner = shoppingCartWindow;
            }
            if (view.ShowDialog() != true)
            {
                return;
            }
            foreach (var item in viewModel.OpenTableProductItemViewModels.Where(T => T.IsSelected))
            {
                if (item.CurrentPromotionComboGroup != null)
                {
                    AddPromotionComboGroup(item.CurrentPromotionComboGroup, null, false);
                }
                else if (item.BelongProduct != null)
                {
                    AddProduct(item.BelongProduct);
                }
            }
        }
    }
}
