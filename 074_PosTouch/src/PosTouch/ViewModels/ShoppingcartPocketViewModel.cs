/*
 * Backs a window for moving ticket items between the pockets of a shopping cart.
 * ShoppingcartPocketViewModel builds one pocket item per ticket pocket, each holding product rows
 * for ticket items whose PocketDetail names that pocket. Each row keeps a list of move targets
 * (the other pockets plus an add-pocket entry), and every row's list is rebuilt after any change.
 * Picking a target calls back into the root view model, which removes the moved amount from the
 * source row and adds a new row to the target pocket. Changes live only in these view models; the
 * close and confirm commands just set the window's DialogResult.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Core;
using PosTouch.Views;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using PosTouch.P;

namespace PosTouch.ViewModels
{
    public class ShoppingcartPocketItemViewModel : BaseWPFViewModel<ShoppingcartPocketItemViewModel>
    {
        private ObservableCollection<ShoppingcartPocketProductItemViewModel> productItems;

        public ShoppingcartPocketItemViewModel(ShoppingcartPocketViewModel shoppingcartPocketViewModel, Pocket pocket, System.Collections.Generic.IEnumerable<PeltaLin.Domain.Objects.V_TicketItem> ticketItems)
        {
            PocketViewModel = shoppingcartPocketViewModel;
            Pocket = pocket;
            // Null or empty input still yields an empty collection, so bindings never see null.
            if (ticketItems != null && ticketItems.Any())
            {
                var list = new System.Collections.Generic.List<ShoppingcartPocketProductItemViewModel>();
                foreach (var item in ticketItems)
                {
                    // Each row starts with its ticket item's full quantity as both the selected
                    // and the held amount.
                    list.Add(new ShoppingcartPocketProductItemViewModel(shoppingcartPocketViewModel, item, item.Quantity, pocket));
                }
                ProductItems = new ObservableCollection<ShoppingcartPocketProductItemViewModel>(list);
            }
            else
            {
                ProductItems = new ObservableCollection<ShoppingcartPocketProductItemViewModel>();
            }
        }

        public ShoppingcartPocketViewModel PocketViewModel { get; set; }
        public Pocket Pocket { get; set; }

        public ObservableCollection<ShoppingcartPocketProductItemViewModel> ProductItems
        {
            get { return productItems; }
            set
            {
                productItems = value;
                NotifyPropertyChanged(T => T.ProductItems);
            }
        }
    }

    /// <summary>
    /// HistoryQuantity is the amount this row holds in its pocket; Quantity is the amount chosen to
    /// move, which the minus and plus commands keep between 0 and HistoryQuantity.
    /// </summary>
    public class ShoppingcartPocketProductItemViewModel:BaseWPFViewModel<ShoppingcartPocketProductItemViewModel>
    {
        ObservableCollection<ChangePocketItemViewModel> changePocketItems;
        private decimal historyQuantity;
        private decimal quantity;

        public ShoppingcartPocketProductItemViewModel(ShoppingcartPocketViewModel shoppingcartPocketViewModel, PeltaLin.Domain.Objects.V_TicketItem ticketItem, decimal quantity, Pocket pocket)
        {
            PocketViewModel = shoppingcartPocketViewModel;
            ProductItem = ticketItem;
            Quantity = quantity;
            HistoryQuantity = quantity;
            Pocket = pocket;
            Remark = ticketItem.GetTagAndRemark();
        }

        public string QuantityInfo
        {
            get
            {
                // Shows the held amount, not the selected one; the HistoryQuantity setter raises
                // the change for this text.
                return string.Format("× {0}", HistoryQuantity);
            }
        }
        public string Remark { get; set; }

        public ObservableCollection<ChangePocketItemViewModel> ChangePocketItems
        {
            get { return changePocketItems; }
            set
            {
                changePocketItems = value;
                NotifyPropertyChanged(T => T.ChangePocketItems);
            }
        }

        public ShoppingcartPocketViewModel PocketViewModel { get; set; }
        public Pocket Pocket { get; set; }
        public PeltaLin.Domain.Objects.V_TicketItem ProductItem { get; set; }

        public decimal HistoryQuantity
        {
            get { return historyQuantity; }
            set
            {
                historyQuantity = value;
                NotifyPropertyChanged(T => T.HistoryQuantity);
                NotifyPropertyChanged(T => T.QuantityInfo);
            }
        }

        public decimal Quantity
        {
            get { return quantity; }
            set
            {
                quantity = value;
                NotifyPropertyChanged(T => T.Quantity);
            }
        }

        public IViewCommand SubtractNumberCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // Floors at zero, e.g. 0.5 becomes 0 rather than -0.5.
                    if (Quantity - 1 <= 0)
                    {
                        Quantity = 0;
                    }
                    else
                    {
                        Quantity--;
                    }
                });
            }
        }

        public IViewCommand AddNumberCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // Caps at the held amount, e.g. held 3 and selected 2.5 becomes 3 rather than
                    // 3.5.
                    if(Quantity+1>= HistoryQuantity)
                    {
                        Quantity = HistoryQuantity;
                    }
                    else
                    {
                        Quantity++;
                    }
                });
            }
        }

        public void ChangePocket(long pocketUid)
        {
            // A selection of 0 does nothing; only an amount above zero and no more than the held
            // amount is moved.
            if (Quantity > 0 && Quantity <= HistoryQuantity)
                PocketViewModel.ChangeProductItem(this, Quantity, pocketUid);
        }

        public void AddPocket()
        {
            PocketViewModel.AddPocket();
        }

        public void RefreshChangePocket()
        {
            // Rebuilt from scratch so it matches the current pockets: every other pocket, then an
            // add entry with uid 0 and IsAdd set as the last choice.
            ChangePocketItems = new ObservableCollection<ChangePocketItemViewModel>();
            if (PocketViewModel.PocketItems != null && PocketViewModel.PocketItems.Count > 0)
            {
                foreach (var item in PocketViewModel.PocketItems)
                {
                    if (item.Pocket != null && item.Pocket.PocketUid != Pocket.PocketUid)
                    {
                        ChangePocketItems.Add(new ChangePocketItemViewModel(this, item.Pocket.PocketName, item.Pocket.PocketUid));
                    }
                }
            }
            ChangePocketItems.Add(new ChangePocketItemViewModel(this, "新增口袋".Localize(),0, true));
        }
    }

    public class ChangePocketItemViewModel : BaseWPFViewModel<ChangePocketItemViewModel>
    {
        /// <summary>
        /// One choice in a row's move menu: either an existing target pocket or the add-pocket
        /// entry.
        /// </summary>
        public ChangePocketItemViewModel(ShoppingcartPocketProductItemViewModel productItemViewModel, string pocketName, long pocketUid, bool isAdd = false)
        {
            productItem = productItemViewModel;
            PocketUid = pocketUid;
            PocketName = pocketName;
            IsAdd = isAdd;
        }

        /// <summary>
        /// 当前商品项
        /// </summary>
        ShoppingcartPocketProductItemViewModel productItem { get; set; }

        /// <summary>
        /// 口袋Uid
        /// </summary>
        public long PocketUid { get; set; }

        /// <summary>
        /// 口袋名称
        /// </summary>
        public string PocketName { get; set; }

        /// <summary>
        /// 是否为新增口袋
        /// </summary>
        public bool IsAdd { get; set; }


        public IViewCommand ChangePocketCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // The add entry only creates an empty pocket; nothing is moved until the user
                    // picks that pocket as a target.
                    if (IsAdd)
                        productItem.AddPocket();
                    else
                        productItem.ChangePocket(PocketUid);
                });
            }
        }
    }

    public class ShoppingcartPocketViewModel : BaseWPFViewModel<ShoppingcartPocketViewModel>
    {
        ObservableCollection<ShoppingcartPocketItemViewModel> pocketItems;

        public ShoppingcartPocketViewModel(V_Ticket ticket)
        {
            InitData(ticket);
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="ticket"></param>
        private void InitData(V_Ticket ticket)
        {
            // Items and pockets must both be present; items without PocketDetail, or whose pocket
            // uid matches no pocket, end up in no pocket.
            if (ticket != null && ticket.Items != null && ticket.Items.Count > 0
                && ticket.Pockets != null && ticket.Pockets.Count > 0
                )
            {
                var list = new System.Collections.Generic.List<ShoppingcartPocketItemViewModel>();
                foreach (var pocket in ticket.Pockets)
                {
                    // The Where query is deferred, but the pocket item constructor enumerates it
                    // straight away, so rows are fixed at construction.
                    list.Add(new ShoppingcartPocketItemViewModel(this, pocket, ticket.Items.Where(T => T.PocketDetail != null && T.PocketDetail.PocketUid == pocket.PocketUid)));
                }
                PocketItems = new ObservableCollection<ShoppingcartPocketItemViewModel>(list);
            }
            else
            {
                PocketItems = new ObservableCollection<ShoppingcartPocketItemViewModel>();
            }
            // Target lists depend on the full set of pockets, so they are built only after every
            // pocket exists.
            RefreshProductItem();
        }

        /// <summary>
        /// 刷新切换口袋数据
        /// </summary>
        private void RefreshProductItem()
        {
            if (PocketItems != null && PocketItems.Count > 0)
            {
                foreach (var item in PocketItems)
                {
                    if (item.ProductItems != null && item.ProductItems.Count > 0)
                    {
                        foreach (var productItem in item.ProductItems)
                        {
                            productItem.RefreshChangePocket();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 调整口袋
        /// </summary>
        /// <param name="productItem">当前商品</param>
        /// <param name="quantity">调整数量</param>
        /// <param name="pocketUid">口袋</param>
        public void ChangeProductItem(ShoppingcartPocketProductItemViewModel productItem, decimal quantity, long pocketUid)
        {
            // Finds the source row by reference. Moving the whole held amount removes the row; a
            // partial move shrinks it, e.g. held 5 and move 2 leaves HistoryQuantity and Quantity
            // at 3.
            foreach (var pos in PocketItems)
            {
                if (pos.ProductItems != null)
                {
                    var temp = pos.ProductItems.FirstOrDefault(T => T == productItem);
                    if (temp != null)
                    {
                        if (quantity == temp.HistoryQuantity)
                            pos.ProductItems.Remove(temp);
                        else
                        {
                            temp.HistoryQuantity -= quantity;
                            temp.Quantity = temp.HistoryQuantity;
                        }
                    }
                }
            }

            var pocketPos = PocketItems.FirstOrDefault(T => T.Pocket.PocketUid == pocketUid);
            // Always adds a new row, even if the target already has one for the same ticket item;
            // both rows then share the same ticket item object.
            pocketPos.ProductItems.Add(new ShoppingcartPocketProductItemViewModel(this, productItem.ProductItem, quantity, pocketPos.Pocket));
            // Every row's target list is rebuilt, since rows and pockets may have changed.
            RefreshProductItem();
        }

        public ObservableCollection<ShoppingcartPocketItemViewModel> PocketItems
        {
            get { return pocketItems; }
            set
            {
                pocketItems = value;
                NotifyPropertyChanged(T => T.PocketItems);
            }
        }

        /// <summary>
        /// 窗口
        /// </summary>
        public System.Windows.Window PocketWindow;

        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // PocketWindow must be assigned before either command runs; false marks the
                    // dialog as cancelled.
                    PocketWindow.DialogResult = false;
                    PocketWindow.Close();
                });
            }
        }

        public IViewCommand SureCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    //保存
                    PocketWindow.DialogResult = true;
                    PocketWindow.Close();
                });
            }
        }

        /// <summary>
        /// 新增口袋
        /// </summary>
        public void AddPocket()
        {
            // The name uses the count before adding, e.g. two pockets give the number 3, and the
            // format string is localized before the number goes in. Null ticket items give the new
            // pocket no rows.
            PocketItems.Add(new ShoppingcartPocketItemViewModel(this, new Pocket
            {
                PocketUid = UIdGenerator.CreateNew(),
                PocketName = string.Format("口袋 {0}".Localize(), PocketItems.Count + 1)
            }, null));
            // Rebuilds every row's list so the new pocket shows up as a target.
            RefreshProductItem();
        }
    }
}
