/*
 * Holds the product list for printing labels or price tags one product at a time. The user types a
 * key and SearchCommand looks it up: a single match is added straight to CurrentProductList, and
 * several matches open the SingleProduct sub view instead. SetSelectProductDic adds a product by
 * uid through the same conversion and duplicate check. SearchedProductUidList mirrors the uids
 * already listed, so neither path adds a product twice. Print counts come from one of two
 * exclusive modes, stock quantity or a unified number, and UpdateProductListNumber reapplies the
 * active mode after each list or mode change. ConfirmCommand hands the list to
 * LabelPricePrintHelper and, for labels, saves the stock mode choice.
 */
namespace PosTouch.ViewModels.Print.LabelPriceTag
{
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using PeltaLin;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure;
    using PeltaLin.Core;
    using PosTouch.Views;
    using System.Windows.Forms;
    public class LabelSingleProductViewModel : BaseWinFormViewModel<LabelSingleProductViewModel>
    {
        private string _inputKey;
        private ObservableCollection<ProductItemViewModel> _currentProductList;
        private bool _useStockNumberPrint;
        private bool _useUnifiedNumberPrint;
        /// <summary>
        /// Only drives item counts while unified mode is on and stock mode is off.
        /// UpdateProductListNumber ignores it otherwise.
        /// </summary>
        private int _unifiedPrintNumber;

        public LabelSingleProductViewModel(LabelPriceTagViewModel viewModel)
        {
            this.PageViewModel = viewModel;
            // This runs before CurrentProductList exists. The setter's call to
            // UpdateProductListNumber returns early on the null list, so this only stores the
            // default of 1.
            this.UnifiedPrintNumber = 1;
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // Stock mode is restored from the setting that ConfirmCommand saves, and only for
            // label printing. Price tags start with both modes off.
            if (this.PageViewModel.IsLabelPrint)
                this.UseStockNumberPrint = systemSettingRepository.GetValue(PeltaLin.Domain.Objects.SystemSettingKey.ENABLE_USE_PRODUCT_STOCK_PRINT_Label, "") == "1";
            // These two collections are always filled together, so both must start empty.
            this.SearchedProductUidList = new List<long>();
            this.CurrentProductList = new ObservableCollection<ProductItemViewModel>();
            this.Title = "Key_商品列表".Localize("Full", false, "商品列表");
            viewModel.Title = this.Title;
        }

        private LabelPriceTagViewModel PageViewModel { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 打印标签 or 价签
        /// </summary>
        public bool IsLabelPrint => this.PageViewModel.IsLabelPrint;
        /// <summary>
        /// 确认按钮名称
        /// </summary>
        public string PrintConfirmBtnName => this.PageViewModel.IsLabelPrint ? "Key_打印标签".Localize("Full", false, "打印标签") : "Key_打印价签".Localize("Full", false, "打印价签");
        /// <summary>
        /// 根据类型修改货号/规格
        /// </summary>
        public string SpecDisplayName => PosClientContext.IndustryVersion == IndustryVersion.MilkTea ? "Key_货号".Localize("Full", false, "货号") : "Key_规格/单位".Localize("Full", false, "规格/单位");
        /// <summary>
        /// 输入数据是否为空
        /// </summary>
        public bool InputKeyIsEmpty => string.IsNullOrEmpty(this._inputKey);
        /// <summary>
        /// 输入数据
        /// </summary>
        public string InputKey
        {
            get => this._inputKey;
            set
            {
                this._inputKey = value;
                this.NotifyPropertyChanged(o => o.InputKey);
                // InputKeyIsEmpty is computed from the field, so it needs its own notice whenever
                // the key changes.
                this.NotifyPropertyChanged(o => o.InputKeyIsEmpty);
            }
        }
        /// <summary>
        /// 查询到的商品uid集合
        /// </summary>
        private List<long> SearchedProductUidList { get; set; }
        /// <summary>
        /// 要打印的商品集合
        /// </summary>
        public ObservableCollection<ProductItemViewModel> CurrentProductList
        {
            get => this._currentProductList;
            set
            {
                this._currentProductList = value;
                this.NotifyPropertyChanged(o => o.CurrentProductList);
            }
        }
        /// <summary>
        /// 是否使用库存数量打印
        /// </summary>
        public bool UseStockNumberPrint
        {
            get => this._useStockNumberPrint;
            set
            {
                // The field is written before the other mode is switched off and before counts are
                // refreshed, so UpdateProductListNumber already sees stock mode as active.
                this._useStockNumberPrint = value;
                if (value)
                {
                    // Turning stock mode on forces unified mode off. Turning it off leaves unified
                    // mode alone. Through these setters both modes can be off, but never both on.
                    if (this._useUnifiedNumberPrint)
                        this.UseUnifiedNumberPrint = false;
                }
                // This also runs when stock mode is switched off. With neither mode on,
                // UpdateProductListNumber does nothing, so items keep the stock counts they last
                // had.
                this.UpdateProductListNumber();
                this.NotifyPropertyChanged(o => o.UseStockNumberPrint);
            }
        }
        /// <summary>
        /// 是否使用统一数量打印
        /// </summary>
        public bool UseUnifiedNumberPrint
        {
            get => this._useUnifiedNumberPrint;
            set
            {
                this._useUnifiedNumberPrint = value;
                if (value)
                {
                    // Example: with stock mode on, setting this to true turns stock off, whose
                    // setter refreshes counts using the old unified number. The reset below then
                    // sets the number to 1 and refreshes every item to 1. Turning unified mode off
                    // does not refresh counts at all.
                    if (this._useStockNumberPrint)
                        this.UseStockNumberPrint = false;
                    this.UnifiedPrintNumber = 1;
                }
                // FUseUnifiedNumberPrint is derived from this property, so it is notified here
                // too.
                this.NotifyPropertyChanged(o => o.FUseUnifiedNumberPrint);
                this.NotifyPropertyChanged(o => o.UseUnifiedNumberPrint);
            }
        }
        /// <summary>
        /// 是否使用统一数量打印取反
        /// </summary>
        public bool FUseUnifiedNumberPrint => !this.UseUnifiedNumberPrint;
        /// <summary>
        /// 统一打印数量
        /// </summary>
        public int UnifiedPrintNumber
        {
            get => this._unifiedPrintNumber;
            set
            {
                this._unifiedPrintNumber = value;
                // Changing the number updates item counts only when unified mode is active; in
                // stock mode the stock values stay.
                this.UpdateProductListNumber();
                this.NotifyPropertyChanged(o => o.UnifiedPrintNumber);
            }
        }


        /// <summary>
        /// 全选+反选命令
        /// </summary>
        public void AllCheckCommand(bool isChecked)
        {
            // Only flips the selection flags. The list and the print counts are not changed.
            foreach (var productItem in this._currentProductList)
            {
                productItem.IsSelected = isChecked;
            }
        }
        /// <summary>
        /// 清空查询条件命令
        /// </summary>
        public IViewCommand ClearInputKeyCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Going through the property raises the InputKey and InputKeyIsEmpty notices.
                    this.InputKey = string.Empty;
                });
            }
        }
        /// <summary>
        /// 查询商品命令
        /// </summary>
        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Empty input returns without a message, and the key is left as it is.
                    if (this.InputKeyIsEmpty) return;
                    // Matches the typed key across all products, not limited to sale items, with
                    // at most 500 results and picture info included.
                    List<Product> searchedProductList = PeltaLin.ProductManager.GetProductMatching(this._inputKey, showOnlySale: false, showOnlyCustomized: false,
                        returnOnlyMenu: false, productCategoryUid: "", returnPictureInfo: true, returnMaxCount: 500, showServerProduct: false,
                        useRegex: false, exactMatching: false);
                    List<Product> result = null;
                    if (searchedProductList != null && searchedProductList.Count > 0)
                    {
                        result = searchedProductList;
                        if (result.Count > 1)
                        {
                            // Several matches add nothing here. The key is handed to the
                            // SingleProduct sub view so the user can choose from there.
                            this.PageViewModel.ShowSubView(PrintPriceTagSubPageEnum.SingleProduct, this._inputKey);
                        }
                        else
                        {
                            // Drops the match if its uid is already listed, so entering the same
                            // code twice adds the product once. RemoveAll changes the list
                            // returned by the search itself.
                            result.RemoveAll(o => this.SearchedProductUidList.Contains(o.uId));
                            foreach (var productItem in this.PageViewModel.GetProductItemForLabelPrint(result, true))
                            {
                                this.CurrentProductList.Add(productItem);
                                // Records the uid at the same time as the item, keeping the
                                // duplicate check in step with the list.
                                this.SearchedProductUidList.Add(productItem.Uid);
                            }
                            // Gives the newly added item the count of the active mode.
                            this.UpdateProductListNumber();
                        }
                    }
                    else
                    {
                        AppMessageBox.Show("查无此商品！", FormStartPosition.CenterScreen, null);
                    }
                    // Cleared after every search that ran, whether it added a product, opened the
                    // sub view or found nothing.
                    this.InputKey = string.Empty;
                });
            }
        }
        /// <summary>
        /// 关闭页面命令
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Returns to the main view of the page.
                    this.PageViewModel?.ChangeMainView(PrintPriceTagPageEnum.Main);
                });
            }
        }
        /// <summary>
        /// 确认打印命令
        /// </summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Tests the whole list, not the selected items; selection flags are not
                    // consulted before printing.
                    if (this._currentProductList.Count == 0)
                    {
                        AppMessageBox.Show("未选择任何商品进行打印，请确认！", FormStartPosition.CenterScreen, null);
                    }
                    else
                    {
                        if (this.PageViewModel.IsLabelPrint)
                        {
                            ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                            // Saved before printing so that the constructor restores the same
                            // stock mode the next time labels are printed.
                            systemSettingRepository.Set(PeltaLin.Domain.Objects.SystemSettingKey.ENABLE_USE_PRODUCT_STOCK_PRINT_Label, this._useStockNumberPrint ? "1" : "0");
                        }
                        if (this.PageViewModel.IsLabelPrint)
                            LabelPricePrintHelper.PrintTag(this.CurrentProductList, this.PageViewModel);
                        else
                        {
                            // PrintPriceTag returns an int. A result of 1 returns to the main view
                            // and opens its settings through ShowSettingCommand. Any other value
                            // leaves this view open.
                            int priceTagType = LabelPricePrintHelper.PrintPriceTag(this.CurrentProductList, this.PageViewModel);
                            if (priceTagType == 1)
                            {
                                this.PageViewModel.ChangeMainView(PrintPriceTagPageEnum.Main);
                                // The type test guards the cast, since ContentViewModel is only
                                // read after ChangeMainView has switched views.
                                if (this.PageViewModel.ContentViewModel is LabelPriceTagMainViewModel)
                                    ViewCommandExecutor.RunCommand((this.PageViewModel.ContentViewModel as LabelPriceTagMainViewModel).ShowSettingCommand, null);
                            }
                        }
                    }
                });
            }
        }
        /// <summary>
        /// 显示帮助信息命令
        /// </summary>
        public IViewCommand ShowHelpInfoCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Explains the rule applied in UpdateProductListNumber: stock of zero or less
                    // gives a count of 0.
                    AppMessageBox.Show("库存小于等于0，打印数量为0", FormStartPosition.CenterScreen, null);
                });
            }
        }

        /// <summary>
        /// 设置选中的商品
        /// </summary>
        /// <param name="obj"></param>
        public void SetSelectProductDic(object obj)
        {
            // Convert.ToInt64 turns a null argument into 0, which the next check rejects together
            // with negative uids.
            long productUid = System.Convert.ToInt64(obj);
            if (productUid <= 0) return;
            IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>();
            List<Product> selectProductList = null;
            // Fetches only this one product by uid and then follows the same duplicate filter and
            // conversion as a single search match.
            selectProductList = productRepository.GetProductForLabelPriceTagPrint(null, null, new long[] { productUid }, null);
            selectProductList.RemoveAll(o => this.SearchedProductUidList.Contains(o.uId));
            foreach (var productItem in this.PageViewModel.GetProductItemForLabelPrint(selectProductList, true))
            {
                this.CurrentProductList.Add(productItem);
                this.SearchedProductUidList.Add(productItem.Uid);
            }
            this.UpdateProductListNumber();
        }

        /// <summary>
        /// 更新商品列表数量
        /// </summary>
        private void UpdateProductListNumber()
        {
            // Covers the setter calls made in the constructor before the list exists.
            if (this._currentProductList == null) return;
            // Stock mode is checked first. With neither mode set, counts are left as they are, for
            // example values edited per item.
            if (this._useStockNumberPrint)
            {
                foreach (ProductItemViewModel productItem in this._currentProductList)
                {
                    // Stock of zero or less prints 0 copies, as the help message says.
                    // The count is capped at 32767, as the print passes it on as a 16-bit copy count.
                    productItem.PrintNumber = System.Convert.ToInt32(productItem.Product.stock > 0 ? System.Math.Min(productItem.Product.stock, short.MaxValue) : 0);
                }
            }
            else if (this._useUnifiedNumberPrint)
            {
                foreach (ProductItemViewModel productItem in this._currentProductList)
                {
                    // Example: with UnifiedPrintNumber at 3, every listed item gets a PrintNumber
                    // of 3, including items added later through UpdateProductListNumber.
                    productItem.PrintNumber = this._unifiedPrintNumber;
                }
            }
        }
    }
}
