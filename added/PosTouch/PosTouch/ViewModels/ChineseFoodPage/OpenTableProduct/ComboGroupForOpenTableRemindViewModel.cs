using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch._Model;

namespace PosTouch.ViewModels.ChineseFoodPage.OpenTableProduct
{
    /// <summary>
    /// The reminder shown when a combo group is added to an open table's cart: the table's open-table rules
    /// require products (put into the cart when the table was opened) that the combo group holds again. Each
    /// such product is one row (rule, product, its quantity in the combo group and in the cart); Refund takes
    /// the open-table lines of those products not yet ordered out of the cart, as far as the combo group holds
    /// them.
    /// </summary>
    public class ComboGroupForOpenTableRemindViewModel : Bindable
    {
        private readonly ShoppingcartInstance shoppingcartInstance;

        public ComboGroupForOpenTableRemindViewModel(TableStatus tableStatus, ShoppingcartInstance shoppingcartInstance, IEnumerable<PackageProductEditorResultItem> comboGroupItems)
        {
            this.shoppingcartInstance = shoppingcartInstance;
            TableStatus = tableStatus;
            Items = new ObservableCollection<ComboGroupForOpenTableRemindItemViewModel>();
            if (tableStatus == null || shoppingcartInstance?.Shoppingcart?.Items == null || comboGroupItems == null || !comboGroupItems.Any())
            {
                return;
            }
            var rules = ObjectsContainer.GetObject<IRestaurantTableRepository>().GetRestaurantOpenTableRulesByTableUid(tableStatus.TableUid);
            if (rules == null)
            {
                return;
            }
            foreach (var rule in rules.Where(r => r?.Rule != null && r.Rule.Enable == 1 && r.Products != null))
            {
                foreach (var ruleProduct in rule.Products)
                {
                    var comboQty = comboGroupItems.Where(c => c.ProductUid == ruleProduct.ProductUid).Sum(c => c.Quantity);
                    if (comboQty <= 0 || Items.Any(i => i.CurrentProduct != null && i.CurrentProduct.uId == ruleProduct.ProductUid))
                    {
                        continue;
                    }
                    var cartLines = GetOpenTableLines(ruleProduct.ProductUid).ToList();
                    if (!cartLines.Any())
                    {
                        continue;
                    }
                    var product = cartLines.First().BelongProduct;
                    Items.Add(new ComboGroupForOpenTableRemindItemViewModel(rule.Rule, rule.Rule.Uid + "_" + ruleProduct.ProductUid, product)
                    {
                        ComboGroupQty = comboQty,
                        ShoppingcartQty = cartLines.Sum(l => l.Quantity),
                        OrderQty = shoppingcartInstance.Shoppingcart.Items.Where(l => l.ProductUId == ruleProduct.ProductUid && l.Package == null && l.BelongHangOrderItemUId > 0).Sum(l => l.Quantity)
                    });
                }
            }
        }

        public TableStatus TableStatus { get; private set; }

        public ObservableCollection<ComboGroupForOpenTableRemindItemViewModel> Items { get; private set; }

        /// <summary>The lines Refund takes out, one a line; empty when there is nothing to take out.</summary>
        public string RefundInfo
        {
            get { return string.Join(Environment.NewLine, GetRefundInfo()); }
        }

        /// <summary>"name x quantity" of each product Refund takes out of the cart.</summary>
        public IEnumerable<string> GetRefundInfo()
        {
            return Items.Select(i => new { i.NameInfo, Qty = GetRefundQty(i) })
                .Where(x => x.Qty > 0)
                .Select(x => string.Format("{0} x {1:0.##}", x.NameInfo, x.Qty))
                .ToList();
        }

        /// <summary>Takes the open-table lines of the rows out of the cart (as much as the combo group holds).</summary>
        public void Refund()
        {
            foreach (var item in Items)
            {
                var remaining = GetRefundQty(item);
                if (remaining <= 0 || item.CurrentProduct == null)
                {
                    continue;
                }
                foreach (var line in GetOpenTableLines(item.CurrentProduct.uId).ToList())
                {
                    if (remaining <= 0)
                    {
                        break;
                    }
                    if (line.Quantity <= remaining)
                    {
                        remaining -= line.Quantity;
                        shoppingcartInstance.ItemRemove(line);
                    }
                    else
                    {
                        line.Quantity -= remaining;
                        remaining = 0;
                    }
                }
                item.ShoppingcartQty = GetOpenTableLines(item.CurrentProduct.uId).Sum(l => l.Quantity);
            }
            shoppingcartInstance.OnShoppingcartChanged();
            RaiseNotifyPropertyChanged("RefundInfo");
        }

        private static decimal GetRefundQty(ComboGroupForOpenTableRemindItemViewModel item)
        {
            return Math.Min(item.ShoppingcartQty, item.ComboGroupQty);
        }

        /// <summary>The cart lines of the product put in by the table's opening and not ordered yet (outside a combo).</summary>
        private IEnumerable<V_TicketItem> GetOpenTableLines(long productUid)
        {
            return shoppingcartInstance.Shoppingcart.Items.Where(l => l.ProductUId == productUid && l.Package == null && l.BelongHangOrderItemUId <= 0);
        }
    }
}
