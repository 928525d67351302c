/*
 * Backs a stock-in / stock-out editing page over a given set of item view models. It shows a
 * running quantity total, page, price and supplier labels, and keyboard and clear flags for the
 * view. The constructor wires every item's RefreshTotalCountInfo and ConfirmAction callbacks back
 * to this instance, so the items drive the total shown in TotalCountInfo. PageType decides which
 * price caption is shown and whether the supplier text appears. Bound properties raise change
 * notifications by name when set.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.ProductModule.ViewModels
{
    /// <summary>
    /// 进出货单ViewMode
    /// </summary>
    public class EditDomainViewModel : Bindable
    {
        /// <summary>
        /// 是否显示进货价
        /// </summary>
        public bool IsShowBuyPrice { get; set; } = true;

        /// <summary>
        /// 是否是进货
        /// 返回时候，需要根据进出货列表，生成进货单，出货单
        /// </summary>
        public bool IsAddInventory = true;

        #region 构造函数

        public EditDomainViewModel(IEnumerable<EditDomainItemViewModel> items, EditPageType pageType, bool isAddInventory = true)
        {
            // Items must not be null, because the loop below enumerates it straight away.
            Items = items;

            decimal totalQuantity = 0;
            foreach (var item in Items)
            {
                // Each item holds a delegate to this view model, so an item calling it recomputes
                // the total over all items.
                item.RefreshTotalCountInfo = RefreshTotalCountInfo;
                item.ConfirmAction = Confirmed;
                totalQuantity += item.Quantity;
            }
            // The initial caption always uses the stock-in wording, since IsAddInventory is
            // assigned only afterwards. For example, quantities 2 and 1.5 fill the localized "合计进货
            // {0}" template with 3.5.
            TotalCountInfo = string.Format("合计进货 {0}".Localize(), totalQuantity);

            IsAddInventory = isAddInventory;
            PageType = pageType;
        }
        #endregion
        public EditPageType PageType { get; set; }

        private bool isShowKeyboard;
        /// <summary>
        /// 是否显示键盘
        /// </summary>
        public bool IsShowKeyboard
        {
            get { return isShowKeyboard; }
            set { isShowKeyboard = value; RaiseNotifyPropertyChanged("IsShowKeyboard"); }
        }

        /// <summary>
        /// 进出货列表总数
        /// </summary>
        public int ItemCount
        {
            get
            {
                // Returns 0 for a null list. Otherwise Count() walks the sequence when it is not a
                // collection.
                if (Items != null)
                {
                    return Items.Count();
                }
                return 0;
            }
        }


        private bool isShowSupply;
        /// <summary>
        /// 是否显示供应商
        /// </summary>
        public bool IsShowSupply
        {

            // Visibility follows PageType alone, so only stock-in pages show the supplier.
            get { return PageType == EditPageType.Stockin; }
            set
            {
                isShowSupply = value;
                RaiseNotifyPropertyChanged("IsShowSupply");
            }
        }

        private string supplyName;
        /// <summary>
        /// 供应商
        /// </summary>
        public string SupplyName
        {
            get
            {
                // Only stock-in pages expose the supplier label. Other page types read an empty
                // string even after a set.
                if (PageType == EditPageType.Stockin)
                {
                    return supplyName;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // The prefix is applied on set, so the getter returns the full label rather than
                // the raw name. For example, setting "X" stores the localized "供应商：X".
                supplyName = string.Format("供应商：{0}".Localize(), value);
                RaiseNotifyPropertyChanged("SupplyName");
            }
        }




        private string title;
        /// <summary>
        /// 产品名称
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                RaiseNotifyPropertyChanged("Title");
            }
        }

        /// <summary>
        /// 单据名称 
        /// </summary>
        private string pageTitle;
        public string PageTitle
        {
            get { return pageTitle; }
            set
            {
                pageTitle = value;
                RaiseNotifyPropertyChanged("PageTitle");
            }
        }


        public string PriceTitle
        {
            // Computed on each read from PageType and IsShowBuyPrice, with no change notification,
            // so the view sees a new caption only when it re-reads the property. Stock-in pages
            // show the buy or sell price caption, loss reports show the loss unit price caption,
            // and every other page type gets the generic price caption.
            get
            {
                if (PageType == EditPageType.Stockin)
                {
                    // 进货
                    return IsShowBuyPrice ? "进货价".Localize() : "销售价".Localize();
                }
                else if (PageType == EditPageType.Inventoryloss)
                {
                    // 报损
                    return "报损单价".Localize();
                }
                else
                {
                    // 出货
                    return "价格".Localize();
                }
            }

        }

        private string totalCountInfo;
        /// <summary>
        /// 右上角合计数据
        /// </summary>
        public string TotalCountInfo
        {
            get
            {
                return totalCountInfo;
            }
            set
            {
                totalCountInfo = value;
                RaiseNotifyPropertyChanged("TotalCountInfo");
            }
        }

        /// <summary>
        /// 输入量
        /// </summary>
        public IEnumerable<EditDomainItemViewModel> Items { get; set; }

        #region 区分清空命令和重置命令
        private bool isCleared;
        /// <summary>
        /// 是否清空数据
        /// </summary>
        public bool IsCleared
        {
            get { return isCleared; }
            set
            {
                isCleared = value;
                RaiseNotifyPropertyChanged("IsCleared");
            }
        }

        private void Clear()
        {
            // Only ever sets the flag to true; nothing in this class sets it back.
            IsCleared = true;
        }


        #endregion

        #region Command

        /// <summary>
        /// 显示小键盘的命令
        /// </summary>
        public IViewCommand ShowKeyBoardCommand
        {
            get
            {
                // Each read of the property builds a new command instance.
                return new ActionCommand((obj) =>
                {
                    IsShowKeyboard = true;
                });
            }
        }

        public IViewCommand ConfirmCommand
        {
            get
            {


                return new ActionCommand((obj) =>
                {
                    // Routes the view's confirm to the same Confirmed method that the items reach
                    // through ConfirmAction.
                    Confirmed();
                });
            }
        }


        public void Confirmed()
        {
        }

        #endregion
        /// <summary>
        /// 刷新底部数量
        /// </summary>
        void RefreshTotalCountInfo()
        {
            // Re-sums all item quantities rather than adjusting by a delta, so the total stays
            // correct whichever item changed. IsAddInventory chooses between the outbound and
            // stock-in wording.
            decimal totalQuantity = 0;
            foreach (var item in Items)
            {
                totalQuantity += item.Quantity;
            }
            if (!IsAddInventory)
            {
                TotalCountInfo = string.Format("出库合计 {0}".Localize(), totalQuantity);
            }
            else
            {
                TotalCountInfo = string.Format("合计进货 {0}".Localize(), totalQuantity);
            }

        }

        /// <summary>
        /// 是编辑
        /// </summary>
        public bool IsEidt { get; set; }

    }
}
