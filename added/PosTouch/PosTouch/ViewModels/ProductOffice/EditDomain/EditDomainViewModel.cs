using PeltaLin;
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.Keyboards;

namespace PosTouch.ViewModels.ProductOffice.EditDomain
{
    /// <summary>
    /// The restaurant version's Windows Forms goods editor (stock in, discard, request; built by
    /// ProductOfficeEditManager): its rows, the price column's title by page type, the total line,
    /// the number keyboard and the confirm that closes the page with OK. Its rules follow the product
    /// module's editor of the same name.
    /// </summary>
    public class EditDomainViewModel : BaseWinFormViewModel<EditDomainViewModel>
    {
        private string title;
        private string totalCountInfo;
        private bool isShowKeyboard;

        public EditDomainViewModel(IEnumerable<EditDomainItemViewModel> items, EditPageType pageType, bool isAddInventory = true)
        {
            Items = items == null ? new List<EditDomainItemViewModel>() : items.ToList();
            int index = 0;
            foreach (var item in Items)
            {
                item.Index = index++;
                item.RefreshTotalCountInfo = RefreshTotalCountInfo;
                item.ConfirmAction = Confirmed;
            }
            IsAddInventory = isAddInventory;
            PageType = pageType;
            IsShowBuyPrice = true;
            KeybordViewModel = new NumberboardViewModel();
            RefreshTotalCountInfo();
        }

        /// <summary>是否是进货 (the total line names stock in or stock out)</summary>
        public bool IsAddInventory { get; set; }

        public bool IsShowBuyPrice { get; set; }

        public EditPageType PageType { get; set; }

        public List<EditDomainItemViewModel> Items { get; private set; }

        public NumberboardViewModel KeybordViewModel { get; private set; }

        public string Title
        {
            get { return title; }
            set { title = value; NotifyPropertyChanged(o => o.Title); }
        }

        /// <summary>是否显示键盘</summary>
        public bool IsShowKeyboard
        {
            get { return isShowKeyboard; }
            set { isShowKeyboard = value; NotifyPropertyChanged(o => o.IsShowKeyboard); }
        }

        public string PriceTitle
        {
            get
            {
                if (PageType == EditPageType.Stockin || PageType == EditPageType.Inventory)
                {
                    return IsShowBuyPrice ? "进货价".Localize() : "销售价".Localize();
                }
                if (PageType == EditPageType.Inventoryloss || PageType == EditPageType.DiscardInventory)
                {
                    return "报损单价".Localize();
                }
                return "价格".Localize();
            }
        }

        /// <summary>合计</summary>
        public string TotalCountInfo
        {
            get { return totalCountInfo; }
            set { totalCountInfo = value; NotifyPropertyChanged(o => o.TotalCountInfo); }
        }

        private void RefreshTotalCountInfo()
        {
            decimal total = Items.Sum(o => o.Quantity);
            TotalCountInfo = IsAddInventory ? string.Format("合计进货 {0}".Localize(), total) : string.Format("出库合计 {0}".Localize(), total);
        }

        public IViewCommand ShowKeyBoardCommand
        {
            get { return new ActionCommand(obj => IsShowKeyboard = !IsShowKeyboard); }
        }

        public IViewCommand ConfirmCommand
        {
            get { return new ActionCommand(obj => Confirmed()); }
        }

        /// <summary>
        /// Takes the rows as they stand: a row with a negative quantity is refused; else the page
        /// closes with OK (its caller reads Items).
        /// </summary>
        public void Confirmed()
        {
            var wrong = Items.FirstOrDefault(o => o.Quantity < 0);
            if (wrong != null)
            {
                AppMessageBox.Show(string.Format("【{0}】数量不能小于0".Localize(), wrong.Name));
                return;
            }
            if (CurrentPage != null)
            {
                CurrentPage.PageDialogResult = System.Windows.Forms.DialogResult.OK;
                CurrentPage.Back();
            }
        }
    }
}
