/*
 * Builds a banquet set menu whose fixed budget is spread across the dishes chosen for it, then
 * writes those dishes into the ticket and checks out. A constructor sets up the shared package,
 * either new or copied from an existing package with its items divided back to one portion. Bulid
 * wraps products or items as retail item view models tied to that package. AddMealStandardItem
 * merges or appends them and calls Refresh, which reallocates the budget and rebuilds the summary.
 * SubmitCommand checks fixed-price dishes against the budget, scales quantities by linked tables
 * and runs checkout.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using PosTouch._Model;
using PosTouch.ViewModels.TicketViewModels;
using PosTouch.ViewModels.TicketViewModels.TicketItemForRetail;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;

namespace PosTouch.ViewModels
{
    public class MealStandardViewModel : Bindable
    {
        /// <summary>
        /// 判断是否为编辑
        /// </summary>
        private bool IsEdit = false;
        /// <summary>
        /// Replaced by the constructor argument; SubmitCommand appends the chosen items to its
        /// Items list.
        /// </summary>
        public V_Ticket Ticket { get; set; } = new V_Ticket();
        /// <summary>
        /// Every item built here points to this package, and its GroupBatchUId groups them on the
        /// ticket.
        /// </summary>
        public TicketItemStandardPackage TicketItemStandardPackage { get; set; } = new TicketItemStandardPackage();
        public ObservableCollection<MealStandardItemViewModel> AllMealStandardItems { get; set; } = new ObservableCollection<MealStandardItemViewModel>();


        /// <summary>
        /// Edit mode: chaining first creates a fresh package from the editable amount, then the
        /// body copies the old GroupBatchUId so edited items stay in the original group, while Uid
        /// keeps the newly generated id.
        /// </summary>
        public MealStandardViewModel(V_Ticket ticket, List<V_TicketItem> vItems, TicketItemStandardPackage ticketItemStandardPackage)
            : this( PeltaLin.Domain.Objects.MealStandardAmountUpdateHelper.GetEditableAmount(ticketItemStandardPackage), ticket)
        {
            if (TicketItemStandardPackage != null && ticketItemStandardPackage != null)
            {
                IsEdit = true;
                //编辑的时候要保留原套餐id
                var qty = ticketItemStandardPackage.Qty > 0 ? ticketItemStandardPackage.Qty : 1;
                var editableAmount = PeltaLin.Domain.Objects.MealStandardAmountUpdateHelper.GetEditableAmount(ticketItemStandardPackage);
                TicketItemStandardPackage.GroupBatchUId = ticketItemStandardPackage.GroupBatchUId;
                TicketItemStandardPackage.Price = editableAmount;
                TicketItemStandardPackage.SellPrice = editableAmount;
                // A stored original amount is kept only when positive; otherwise it falls back to
                // the editable amount.
                TicketItemStandardPackage.OriginalAmount = ticketItemStandardPackage.OriginalAmount > 0 ? ticketItemStandardPackage.OriginalAmount : TicketItemStandardPackage.Price;
                MealStandardAmount = TicketItemStandardPackage.SellPrice;
                foreach (var item in vItems)
                {
                    //需要根据商品数量除以份数
                    var cloneItem = item.Clone(false);
                    // Only items already linked to a package are repointed to the new package
                    // object.
                    if (cloneItem.StandardPackage != null)
                    {
                        cloneItem.StandardPackage = TicketItemStandardPackage;
                    }
                    // Stored quantities cover all portions, so they are divided back to one
                    // portion, e.g. 6 of a dish with Qty 3 gives 2; Qty of 0 or less was treated
                    // as 1 to avoid dividing by zero.
                    cloneItem.Quantity = cloneItem.Quantity / qty;
                    var ticketItemForRetailViewModel = Bulid(cloneItem);
                    // Goes through the merge rules, and Refresh runs once per item.
                    AddMealStandardItem(ticketItemForRetailViewModel);
                }
            }
        }

        /// <summary>
        /// Creates a package with one generated id used as both GroupBatchUId and Uid, with every
        /// price field equal to the budget.
        /// </summary>
        public MealStandardViewModel(decimal amount, V_Ticket ticket)
        {
            MealStandardAmount = amount;
            Ticket = ticket;
            var id = UIdGenerator.CreateNew();
            TicketItemStandardPackage = new TicketItemStandardPackage
            {
                GroupBatchUId = id,
                Name = "宴会套餐",
                Price = amount,
                SellPrice = amount,
                Qty = 1,
                OriginalAmount = amount,
                Uid = id
            };

            // For linked tables the portion count becomes the table count; an empty list leaves
            // Qty at 1.
            if (ShoppingcartViewModel.Current.IsLorroDor && ShoppingcartViewModel.Current.LorroDorTableInfos != null)//连台，份数为台数
            {
                if (ShoppingcartViewModel.Current.LorroDorTableInfos.Count > 0)
                {
                    TicketItemStandardPackage.Qty = ShoppingcartViewModel.Current.LorroDorTableInfos.Count;
                }
            }
        }
        private decimal mealStandardAmount;
        /// <summary>
        /// Setting the budget only raises change notification; totals and prices change only when
        /// Refresh runs.
        /// </summary>
        public decimal MealStandardAmount
        {
            get => mealStandardAmount;
            set
            {
                mealStandardAmount = value;
                RaiseNotifyPropertyChanged(nameof(MealStandardAmount));
            }
        }
        private decimal differenceMealStandardAmount;
        /// <summary>
        /// Set by Refresh as budget minus the sum of original amounts; a negative value means the
        /// dishes exceed the budget.
        /// </summary>
        public decimal DifferenceMealStandardAmount
        {
            get => differenceMealStandardAmount;
            set
            {
                differenceMealStandardAmount = value;
                RaiseNotifyPropertyChanged(nameof(DifferenceMealStandardAmount));
            }
        }

        private string mealStandardAmountRemark;
        public string MealStandardAmountRemark
        {
            get => mealStandardAmountRemark;
            set
            {
                mealStandardAmountRemark = value;
                RaiseNotifyPropertyChanged(nameof(MealStandardAmountRemark));
            }

        }

        /// <summary>
        /// Returns null when no package exists; otherwise builds a one-unit item linked to the
        /// package and its group.
        /// </summary>
        public TicketItemForRetailViewModel Bulid(V_Ticket ticket, PeltaLin.Domain.Objects.Product product)
        {
            int quantity = 1;
            if (TicketItemStandardPackage == null)
            {
                return null;
            }
            var item = VTicketManager.ConvertItem(product, quantity);
            item.StandardPackage = TicketItemStandardPackage;
            item.GroupBatchUId = TicketItemStandardPackage.GroupBatchUId;
            item.PromotionalPrice = product.sellPrice; //宴会价格要取商品售价，不能取折扣或会员等修正后的价格
            // Opens in first-edit mode with focus on quantity.
            var viewModel = new TicketItemForRetailViewModel(ticket, item, true)
            {
                IsFirstEdit = true,
                TicketItemFocus = PeltaLin.Domain.Objects.Orders.TicketItemFocusEnum.Quantity
            };

            return viewModel;
        }
        /// <summary>
        /// Wraps an existing item for this view model's Ticket without changing its package link.
        /// </summary>
        public TicketItemForRetailViewModel Bulid(V_TicketItem v_TicketItem)
        {
            if (TicketItemStandardPackage == null)
            {
                return null;
            }
            var viewModel = new TicketItemForRetailViewModel(Ticket, v_TicketItem, true)
            {
                IsFirstEdit = true,
                TicketItemFocus = PeltaLin.Domain.Objects.Orders.TicketItemFocusEnum.Quantity,
            };

            return viewModel;
        }

        public void AddMealStandardItem(TicketItemForRetailViewModel ticketItemForRetailViewModel)
        {
            // Skips a null view model, and also one whose product is missing while it has a ticket
            // item.
            if (ticketItemForRetailViewModel == null || (ticketItemForRetailViewModel.CurrentProduct == null && ticketItemForRetailViewModel.TicketItem!=null))
            {
                return;
            }
            // Matches on product id only among entries without tags, so tagged entries never
            // absorb more units.
            var mealStandardItemViewModel = AllMealStandardItems.FirstOrDefault(T => T.ProductUId == ticketItemForRetailViewModel.CurrentProduct.uId &&
            (T.TicketItemViewModel.TicketItem.Tags?.Count ?? 0) == 0);

            if (mealStandardItemViewModel == null)
            {
                var value = new MealStandardItemViewModel(this, ticketItemForRetailViewModel);
                AllMealStandardItems.Add(value);
            }
            else
            {
                //带特色说明的商品，则必须新增到列表中
                if (ticketItemForRetailViewModel.TicketItem.Tags?.Count > 0)
                {
                    var value = new MealStandardItemViewModel(this, ticketItemForRetailViewModel);
                    AllMealStandardItems.Add(value);
                }
                else
                {
                    // Merging adds units, e.g. 2 existing plus 1 incoming gives 3, copied to both
                    // the wrapped view model and its ticket item.
                    mealStandardItemViewModel.Quantity += ticketItemForRetailViewModel.TicketItem.Quantity;
                    if (mealStandardItemViewModel.TicketItemViewModel != null && mealStandardItemViewModel.TicketItemViewModel.TicketItem != null)
                    {
                        mealStandardItemViewModel.TicketItemViewModel.Quantity = mealStandardItemViewModel.Quantity;
                        mealStandardItemViewModel.TicketItemViewModel.TicketItem.Quantity = mealStandardItemViewModel.Quantity;
                    }
                }
            }

            Refresh();
        }


        public void Refresh()
        {
            //重置
            if (TicketItemStandardPackage != null)
            {
                // Resets all package prices to the current budget before reallocating.
                TicketItemStandardPackage.SellPrice = MealStandardAmount;
                TicketItemStandardPackage.Price = MealStandardAmount;
                TicketItemStandardPackage.OriginalAmount = MealStandardAmount;
            }
            var totalAmount = AllMealStandardItems.Sum(t => t.OriginalTotalAmount);
            // Counts entries, which is the number of kinds, not units.
            var totalQty = AllMealStandardItems.Count;

            // The snapshot keeps the list order so results can be copied back by index.
            var allocationItems = AllMealStandardItems.Select(t => new MealStandardAllocationItem
            {
                Quantity = t.Quantity,
                OriginalPrice = t.OriginalPrice,
                OriginalTotalAmount = t.OriginalTotalAmount,
                IsFixedPriceProduct = t.IsFixedPriceProduct
            }).ToList();
            // The results are read back from the same snapshot objects below.
            MealStandardAllocationHelper.Allocate(MealStandardAmount, allocationItems);

            for (int i = 0; i < AllMealStandardItems.Count; i++)
            {
                AllMealStandardItems[i].TotalAmount = allocationItems[i].TotalAmount;
                AllMealStandardItems[i].Price = allocationItems[i].Price;
            }
            // For example 3 kinds, 5 units and 128.50 show as 128.5, since "0.##" drops trailing
            // zeros.
            MealStandardAmountRemark = string.Format("共 {0} 款 {1} 件 总额￥{2}", totalQty, AllMealStandardItems.Sum(t => t.Quantity), totalAmount.ToString("0.##"));
            // E.g. a budget of 1000 with totals of 880 gives 120.
            DifferenceMealStandardAmount = MealStandardAmount - totalAmount;
            int index = 1;
            AllMealStandardItems.ForEach(t =>
            {
                // Numbers the rows from 1 in list order.
                t.ShowIndex = index++;
            });
        }
        /// <summary>
        /// 下单
        /// </summary>
        public bool SubmitCommand(out string msg)
        {
            var flag = true;
            msg = string.Empty;
            // An empty menu returns false with an empty message.
            if (AllMealStandardItems == null || AllMealStandardItems?.Count == 0)
            {
                return false;
            }

            // Fixed-price dishes keep their full original amount, so their sum must fit within the
            // budget.
            var TotalFixedPriceProduct = AllMealStandardItems.Where(t => t.IsFixedPriceProduct).Sum(t => t.OriginalTotalAmount);
            if (TotalFixedPriceProduct > MealStandardAmount)
            {
                msg = string.Format("当前排菜中的固价商品总金额为{0}，已超过当前餐标金额{1}，无法下单，请修改菜品或者修改餐标金额（需大于固价商品总金额）".Localize(),
                    TotalFixedPriceProduct.ToString("0.##"), MealStandardAmount.ToString("0.##"));
                return false;
            }
            // Selects the existing ticket item objects, so changes made through this query affect
            // the items that are added.
            var items = AllMealStandardItems.Select(t => t.TicketItemViewModel.TicketItem);
            //排菜图下单数量乘以户数
            var lorroDorCount = ShoppingcartViewModel.Current.LorroDorTableInfos?.Count ?? 0;
            if (lorroDorCount > 0 && ShoppingcartViewModel.Current.IsLorroDor)
            {
                // Scales per-portion quantities back up, e.g. 2 per table across 3 tables gives 6.
                items.ForEach(t => t.Quantity = t.Quantity * lorroDorCount);
            }
            if (IsEdit)
            {
                // In edit mode, every item linked to any package is dropped before the new set is
                // added.
                Ticket.Items = Ticket.Items?.Where(t => t.StandardPackage == null).ToList();
            }
            Ticket.Items.AddRange(items);
            // The cart instance is resolved by the industry and secondary industry versions.
            var shoppingcartInstance = InstanceFactory.GetObject<ShoppingcartInstance>(ShoppingcartInstance.GetShoppingcartInstanceKey(
                   PeltaLin.Domain.Objects.PosClientContext.IndustryVersion, PeltaLin.Domain.Objects.PosClientContext.SecondIndustryVersion), false);
            // Checkout runs on the ticket with a new Customer object, in synchronous mode.
            shoppingcartInstance.Init(Ticket, new Customer());
            shoppingcartInstance.Checkout(ShoppingcartCheckoutMode.SyncCheckout);

            return flag;
        }

        /// <summary>
        /// 清除整个点单
        /// </summary>
        public IViewCommand ClearOrderCommand
        {
            get
            {
                // Each read returns a new command; clearing then running Refresh sets the
                // difference to the whole budget.
                return new ActionCommand((obj) =>
                {
                    AllMealStandardItems.Clear();
                    Refresh();
                });
            }
        }


    }
}
