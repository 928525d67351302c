/*
 * Holds the product list of the single-product page and fills it from three sources: the search
 * box, the picker opened on several matches, and products handed over by another screen.
 * AddProducts is the only way in. It drops products already listed, keeps SearchedProductUidList
 * in step with the rows, and focuses the last row added. The copies of each row follow the stock
 * mode, the unified mode or the user's typing, and UpdateProductListNumber recomputes them
 * whenever a mode or the unified number changes or a search adds rows. Printing sorts, checks and
 * prints the rows in the window's current mode, and for labels it also saves the stock mode for
 * the next opening.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.LabelPriceTagModule
{
    /// <summary>
    /// The single-product print list (held in no part as the module's class; PosTouch's older
    /// screen has the same list): products are searched or picked one by one, each at most once;
    /// the copies of a row come from its stock, from one number for all, or as typed.
    /// </summary>
    public class LabelSingleProductViewModel : Bindable
    {
        private string inputKey;
        private ObservableCollection<ProductItemViewModel> currentProductList;
        private bool useStockNumberPrint;
        private bool useUnifiedNumberPrint;
        private int unifiedPrintNumber;

        public LabelSingleProductViewModel(LabelPriceTagViewModel viewModel)
        {
            PageViewModel = viewModel;
            // Copies in unified mode start at 1.
            unifiedPrintNumber = 1;
            SearchedProductUidList = new List<long>();
            // Created before the stock mode is loaded, so UpdateProductListNumber, which that
            // setter runs, has a list to work on.
            CurrentProductList = new ObservableCollection<ProductItemViewModel>();
            // Only label printing restores the stock mode from the setting that ConfirmCommand
            // saves; price tags always start with neither mode on.
            if (viewModel.IsLabelPrint)
                UseStockNumberPrint = ObjectsContainer.GetObject<ISystemSettingRepository>().EqualsValue(SystemSettingKey.LabelPrintQtyFromStock, "1");
            Title = LocalizeExtensions.Localize("Key_商品列表", "Full", "商品列表");
            // The window's title follows the page.
            viewModel.Title = Title;
        }

        private LabelPriceTagViewModel PageViewModel { get; set; }

        public string Title { get; set; }

        public bool IsLabelPrint { get { return PageViewModel.IsLabelPrint; } }

        public string PrintConfirmBtnName
        {
            get
            {
                return PageViewModel.IsLabelPrint
                    ? LocalizeExtensions.Localize("Key_打印标签", "Full", "打印标签")
                    : LocalizeExtensions.Localize("Key_打印价签", "Full", "打印价签");
            }
        }

        /// <summary>Scrolls the list to a row (set by the view).</summary>
        public Action<object> Grid_FocusRowAction { get; set; }

        /// <summary>Takes the grid's sort order over into the list (set by the view).</summary>
        public Action<object> DataGrid_Sorting { get; set; }

        /// <summary>Puts the cursor back into the search box (set by the view).</summary>
        public Action SearchTextboxGetFocus { get; set; }

        public bool InputKeyIsEmpty { get { return string.IsNullOrEmpty(inputKey); } }

        public string InputKey
        {
            get { return inputKey; }
            set
            {
                inputKey = value;
                RaiseNotifyPropertyChanged("InputKey");
                // InputKeyIsEmpty is derived from the text, so it is raised here as well.
                RaiseNotifyPropertyChanged("InputKeyIsEmpty");
            }
        }

        /// <summary>The uids of the listed products (each product is listed once).</summary>
        public List<long> SearchedProductUidList { get; private set; }

        public ObservableCollection<ProductItemViewModel> CurrentProductList
        {
            get { return currentProductList; }
            set
            {
                currentProductList = value;
                RaiseNotifyPropertyChanged("CurrentProductList");
            }
        }

        /// <summary>Copies from each product's stock (none for stock of 0 or less).</summary>
        public bool UseStockNumberPrint
        {
            get { return useStockNumberPrint; }
            set
            {
                useStockNumberPrint = value;
                // The two modes exclude each other. Turning stock on first turns unified off, and
                // that setter leaves stock alone, so the two setters do not call each other in a
                // loop.
                if (value && useUnifiedNumberPrint)
                    UseUnifiedNumberPrint = false;
                // Recomputed whether the mode is turned on or off; turning stock off with no other
                // mode on leaves the stock numbers in place for editing.
                UpdateProductListNumber();
                RaiseNotifyPropertyChanged("UseStockNumberPrint");
            }
        }

        /// <summary>The same number of copies for every row.</summary>
        public bool UseUnifiedNumberPrint
        {
            get { return useUnifiedNumberPrint; }
            set
            {
                useUnifiedNumberPrint = value;
                if (value)
                {
                    // Turning stock off here runs UpdateProductListNumber once with the old
                    // unified number. UnifiedPrintNumber = 1 then runs it again, so every row ends
                    // at 1.
                    if (useStockNumberPrint)
                        UseStockNumberPrint = false;
                    UnifiedPrintNumber = 1;
                }
                // FUseUnifiedNumberPrint is the negation, so it is raised too. Turning unified off
                // leaves the rows' numbers as they are.
                RaiseNotifyPropertyChanged("FUseUnifiedNumberPrint");
                RaiseNotifyPropertyChanged("UseUnifiedNumberPrint");
            }
        }

        public bool FUseUnifiedNumberPrint { get { return !UseUnifiedNumberPrint; } }

        public int UnifiedPrintNumber
        {
            get { return unifiedPrintNumber; }
            set
            {
                unifiedPrintNumber = value;
                // In unified mode every change of the number is pushed to all rows; otherwise the
                // value is only stored.
                UpdateProductListNumber();
                RaiseNotifyPropertyChanged("UnifiedPrintNumber");
            }
        }

        /// <summary>
        /// Ticks or clears every row at once.
        /// </summary>
        public void AllCheckCommand(bool isChecked)
        {
            foreach (var item in currentProductList)
                item.IsSelected = isChecked;
        }

        public IViewCommand ClearInputKeyCommand
        {
            get { return new ActionCommand(obj => InputKey = string.Empty); }
        }

        /// <summary>
        /// Searches the typed text: one match is listed at once, several open the picker.
        /// </summary>
        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // An empty box does nothing, not even clearing or refocusing.
                    if (InputKeyIsEmpty)
                        return;
                    // The text is trimmed and at most 500 matches are fetched; a null result
                    // counts as no match.
                    var found = new ModuleRepository().GetProductMatching(inputKey.Trim(), null, false, false, maxQueryCount: 500) ?? new List<Product>();
                    if (found.Count == 0)
                    {
                        LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("查无此商品！"));
                    }
                    else if (found.Count > 1)
                    {
                        // The untrimmed text goes to the picker, which trims it again when it
                        // searches. Only the products confirmed in the picker are listed.
                        PageViewModel.ShowSubView(PrintPriceTagSubPageEnum.SingleProduct, inputKey);
                    }
                    else
                    {
                        // With copies null, AddProducts applies the current copy mode to the new
                        // row.
                        AddProducts(found, null);
                    }
                    // In all three cases the box is cleared and refocused, ready for the next
                    // entry.
                    InputKey = string.Empty;
                    SearchTextboxGetFocus?.Invoke();
                });
            }
        }

        /// <summary>
        /// Moves to the last row (true, from the search box's Down key) or back to the search box.
        /// </summary>
        public IViewCommand FocusLastInItemCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Only a bool true with rows present moves to the grid; false, any other
                    // argument or an empty list returns to the search box. The last row is flagged
                    // with IsGetFocusChangeNum before it is scrolled to.
                    if (obj is bool toRow && toRow && currentProductList.Count > 0)
                    {
                        var last = currentProductList[currentProductList.Count - 1];
                        last.IsGetFocusChangeNum = true;
                        Grid_FocusRowAction?.Invoke(last);
                    }
                    else
                    {
                        SearchTextboxGetFocus?.Invoke();
                    }
                });
            }
        }

        public IViewCommand CloseCommand
        {
            get { return new ActionCommand(obj => PageViewModel.ChangeMainView(PrintPriceTagPageEnum.Main)); }
        }

        /// <summary>
        /// Prints the listed products: labels, or price tags (a missing price-tag template sends
        /// the user to the menu's template panel).
        /// </summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (currentProductList.Count == 0)
                    {
                        LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("未选择任何商品进行打印，请确认！"));
                        return;
                    }
                    // The view's sort order is taken into the list before checking and printing.
                    DataGrid_Sorting?.Invoke(this);
                    // Stops without printing when CheckProductListValid returns false.
                    if (!LabelPricePrintHelper.CheckProductListValid(currentProductList))
                        return;
                    if (PageViewModel.IsLabelPrint)
                    {
                        // The stock mode is saved as "1" or "0" before printing; the constructor
                        // reads this value on the next opening.
                        ObjectsContainer.GetObject<ISystemSettingRepository>().Set(SystemSettingKey.LabelPrintQtyFromStock, useStockNumberPrint ? "1" : "0", "");
                        LabelPricePrintHelper.PrintTag(currentProductList, PageViewModel, "0");
                    }
                    else if (LabelPricePrintHelper.PrintPriceTag(currentProductList, PageViewModel, "0") == 1)
                    {
                        // A result of 1 returns to the menu and opens its template panel, just as
                        // the settings tile would.
                        PageViewModel.ChangeMainView(PrintPriceTagPageEnum.Main);
                        // If the menu is not the ContentViewModel after ChangeMainView, the panel
                        // is simply not opened.
                        var main = PageViewModel.ContentViewModel as LabelPriceTagMainViewModel;
                        if (main != null)
                            LabelPricePrintHelper.RunCommand(main.ShowSettingCommand, null);
                    }
                });
            }
        }

        public IViewCommand ShowHelpInfoCommand
        {
            get { return new ActionCommand(obj => LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("库存小于等于0，打印数量为0"))); }
        }

        /// <summary>Lists the product the picker chose (its uid).</summary>
        public void SetSelectProductDic(object obj)
        {
            // Convert.ToInt64 turns null into 0, so a null, zero or negative uid is ignored.
            long productUid = Convert.ToInt64(obj);
            if (productUid <= 0)
                return;
            // The product is loaded afresh by uid and listed with the copy mode applied; a product
            // already listed is dropped.
            AddProducts(new ModuleRepository().GetProductForLabelPriceTagPrint(null, null, new[] { productUid }, null, null), null);
        }

        /// <summary>Lists the products another screen handed over, their quantities as copies.</summary>
        internal void AddBarcodePrints(IEnumerable<V_BarcodePrint> prints)
        {
            // Materialised once, so the products and the copy counts come from the same items.
            var list = prints.ToList();
            // Quantities of the same product are summed, floored and kept at 0 or more: entries of
            // 1.5 and 2 for one uid give 3, and a total of -2 gives 0. These counts override the
            // copy mode, which is not reapplied.
            AddProducts(list.Select(o => o.P).ToList(), list.GroupBy(o => o.P.uId).ToDictionary(o => o.Key, o => (int)Math.Max(0, Math.Floor(o.Sum(p => p.Qty)))));
        }

        private void AddProducts(List<Product> products, Dictionary<long, int> copies)
        {
            // Products already listed are dropped, and duplicates in the input keep their first
            // entry: with uid 5 listed, an input of 5, 7, 7 adds only 7. Null input adds nothing.
            products = (products ?? new List<Product>()).Where(o => !SearchedProductUidList.Contains(o.uId)).GroupBy(o => o.uId).Select(o => o.First()).ToList();
            ProductItemViewModel last = null;
            foreach (var item in PageViewModel.GetProductItemForLabelPrint(products, true))
            {
                // Rows with no entry in copies keep the number the window gave them.
                if (copies != null && copies.ContainsKey(item.Uid))
                    item.PrintNumber = copies[item.Uid];
                CurrentProductList.Add(item);
                // The uid list grows with the rows, so later additions see them.
                SearchedProductUidList.Add(item.Uid);
                last = item;
            }
            // Only searched or picked products get the copy mode, and it is then reapplied to
            // every row, not just the new ones.
            if (copies == null)
                UpdateProductListNumber();
            // Nothing is focused when every product was already listed.
            if (last != null)
                Grid_FocusRowAction?.Invoke(last);
        }

        private void UpdateProductListNumber()
        {
            if (currentProductList == null)
                return;
            // Stock mode takes priority over unified mode; with neither on, typed numbers are left
            // alone.
            if (useStockNumberPrint)
            {
                foreach (var item in currentProductList)
                    item.PrintNumber = item.Product.stock > 0 ? (int)Math.Min(item.Product.stock, short.MaxValue) : 0;
            }
            else if (useUnifiedNumberPrint)
            {
                foreach (var item in currentProductList)
                    item.PrintNumber = unifiedPrintNumber;
            }
        }
    }
}
