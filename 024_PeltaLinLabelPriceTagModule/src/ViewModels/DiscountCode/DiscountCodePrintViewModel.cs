/*
 * Drives a screen that collects products into a list of discount-code labels and sends the
 * selected rows to a print queue. Rows come from a keyword or barcode search, from matches chosen
 * in a product search picker, or from a cloud task import, which replaces the list and locks it
 * against manual changes through cloudTaskUid. When a barcode carries no price, a row's default
 * special price is the product's sell price scaled by SelectedDiscountRate. That rate, the
 * quick-rate list and the numeric-keyboard flag are read from system settings in the constructor
 * and written back whenever they change. Printing needs a saved discount-code template UID; the
 * print job itself starts later, in a callback the print queue invokes.
 */
using PeltaLin.Core;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch._Common.Printer.PrintDataReader.Label;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LabelType = PosTouch._Common.Printer.PrintDataReader.Label.LabelType;

namespace PeltaLin.LabelPriceTagModule.ViewModels.DiscountCode
{
    public class DiscountCodePrintViewModel : Bindable, IDisposable
    {

        /// <summary>
        /// Created on first use by OpenPreview; ClosePreview disposes it and sets it back to null,
        /// so each reopen after a close gets a fresh instance.
        /// </summary>
        private DiscountCodePreviewViewModel previewViewModel;
        private DiscountCodeProductEditViewModel productDetailItem;
        private string inputKey;
        /// <summary>
        /// Only AddProductsFromCloudTask sets this. Any value above zero blocks search, manual add
        /// and clear; importing with a null task or a task uid of 0 sets it back to zero.
        /// </summary>
        private long cloudTaskUid;
        private bool isSelectAll;
        private bool isPreviewVisible;
        private DiscountCodePrintItemViewModel selectedProductItem;
        /// <summary>
        /// Starts as true, but the constructor overwrites it from system settings.
        /// </summary>
        private bool showNumericKeyboard = true;
        /// <summary>
        /// Starts at 90, but the constructor overwrites it with the rate loaded from settings.
        /// </summary>
        private int selectedDiscountRate = 90;


        /// <summary>
        /// SettingsViewModel gets ApplyDiscountCodeSettings as its callback. The quick-rate items
        /// are built before SelectedDiscountRate is assigned, so that assignment can refresh each
        /// item's selected state. Both loaders catch their own exceptions and fall back to
        /// defaults, so a missing settings repository cannot make construction fail.
        /// </summary>
        public DiscountCodePrintViewModel()
        {
            CurrentProductList = new ObservableCollection<DiscountCodePrintItemViewModel>();
            QuickDiscountRates = new ObservableCollection<DiscountCodeQuickRateItemViewModel>();
            SettingsViewModel = new DiscountCodeSettingsViewModel(ApplyDiscountCodeSettings);
            ShowNumericKeyboard = LoadShowNumericKeyboard();
            int loadedSelectedRate;
            var loadedRates = LoadQuickDiscountRates(out loadedSelectedRate);
            ResetQuickDiscountRates(loadedRates);
            SelectedDiscountRate = loadedSelectedRate;
        }

        public IViewCommand CloseCommand { get; set; }
        public ObservableCollection<DiscountCodePrintItemViewModel> CurrentProductList
        {
            get;
            private set;
        }
        public ObservableCollection<DiscountCodeQuickRateItemViewModel> QuickDiscountRates
        {
            get;
            private set;
        }

        /// <summary>
        /// Raises a notification only when the instance actually changes.
        /// </summary>
        public DiscountCodePreviewViewModel PreviewViewModel
        {
            get
            {
                return previewViewModel;
            }
            private set
            {
                if (previewViewModel == value)
                {
                    return;
                }
                previewViewModel = value;
                RaiseNotifyPropertyChanged("PreviewViewModel");
            }
        }

        /// <summary>
        /// Also raises IsProductDetailVisible, because that property is computed from this one and
        /// has no notification of its own.
        /// </summary>
        public DiscountCodeProductEditViewModel ProductDetailItem
        {
            get
            {
                return productDetailItem;
            }
            private set
            {
                productDetailItem = value;
                RaiseNotifyPropertyChanged("ProductDetailItem");
                RaiseNotifyPropertyChanged("IsProductDetailVisible");
            }
        }

        public bool IsProductDetailVisible
        {
            get
            {
                return ProductDetailItem != null;
            }
        }

        /// <summary>
        /// Receives the trimmed keyword and every match when a search finds more than one product.
        /// AddProductsFromProductSearch takes matches back in and applies the same lock rules.
        /// </summary>
        internal Action<string, IEnumerable<DiscountCodeProductSearchMatch>> ShowProductSearchAction { get; set; }
        /// <summary>
        /// If no callback is assigned, PrintCommand still runs its checks and writes the log entry,
        /// but no print job is started.
        /// </summary>
        public Action<PrintQueueOptions> ShowPrintQueueAction { get; set; }
        /// <summary>
        /// Called by OpenProductDetail after ProductDetailItem has been built.
        /// </summary>
        public Action ShowProductDetailAction { get; set; }
        public DiscountCodeSettingsViewModel SettingsViewModel { get; private set; }
        public bool ShowNumericKeyboard
        {
            get
            {
                return showNumericKeyboard;
            }
            private set
            {
                if (showNumericKeyboard == value)
                {
                    return;
                }
                showNumericKeyboard = value;
                RaiseNotifyPropertyChanged("ShowNumericKeyboard");
            }
        }
        /// <summary>
        /// Also raises InputKeyIsEmpty, which the search and scan commands check before doing
        /// anything.
        /// </summary>
        public string InputKey
        {
            get
            {
                return inputKey;
            }
            set
            {
                inputKey = value;
                RaiseNotifyPropertyChanged("InputKey");
                RaiseNotifyPropertyChanged("InputKeyIsEmpty");
            }
        }
        public bool InputKeyIsEmpty
        {
            get
            {
                return string.IsNullOrWhiteSpace(InputKey);
            }
        }
        /// <summary>
        /// Has no setter and raises no notification of its own; AddProductsFromCloudTask raises
        /// this property and IsManualProductOperateEnabled by hand after it changes cloudTaskUid.
        /// </summary>
        public bool IsCloudTaskProductLocked
        {
            get
            {
                return cloudTaskUid > 0;
            }
        }
        public bool IsManualProductOperateEnabled
        {
            get
            {
                return !IsCloudTaskProductLocked;
            }
        }		
	    /// <summary>
	    /// Setting this copies the value onto every row and overwrites any selection made row by
	    /// row. Later toggles on single rows do not update this flag.
	    /// </summary>
	    public bool IsSelectAll
        {
            get
            {
                return isSelectAll;
            }
            set
            {
                isSelectAll = value;
                foreach (var item in CurrentProductList)
                {
                    item.IsSelected = value;
                }
                RaiseNotifyPropertyChanged("IsSelectAll");
                RefreshSummary();
            }
        }
        /// <summary>
        /// Counts every row and sums every row's PrintNumber, whether or not the row is selected.
        /// For example, three rows with print numbers 2, 1 and 4 give 3 entries and 7 labels.
        /// </summary>
        public string SummaryText
        {
            get
            {
                if (CurrentProductList.Count == 0)
                {
                    return EmptyTipText;
                }
                return string.Format(LocalizeExtensions.Localize("共 {0} 条待打印特价码，预计生成 {1} 张标签。"), CurrentProductList.Count, CurrentProductList.Sum(o => o.PrintNumber));
            }
        }
        public string EmptyTipText
        {
            get
            {
                return LocalizeExtensions.Localize("当前没有待打印特价码，请先通过扫码、商品搜索或临期商品加入列表。");
            }
        }

        
        public bool IsPreviewVisible
        {
            get
            {
                return isPreviewVisible;
            }
            set
            {
                isPreviewVisible = value;
                RaiseNotifyPropertyChanged("IsPreviewVisible");
            }
        }
        public DiscountCodePrintItemViewModel SelectedProductItem
        {
            get
            {
                return selectedProductItem;
            }
            set
            {
                if (selectedProductItem == value)
                {
                    return;
                }
                selectedProductItem = value;
                RaiseNotifyPropertyChanged("SelectedProductItem");
            }
        }
        /// <summary>
        /// Has no equality check or range check. Every assignment raises the notification and makes
        /// each quick-rate item recompute its selected state.
        /// </summary>
        public int SelectedDiscountRate
        {
            get
            {
                return selectedDiscountRate;
            }
            set
            {
                selectedDiscountRate = value;
                RaiseNotifyPropertyChanged("SelectedDiscountRate");
                RaiseDiscountRateChanged();
            }
        }

        /// <summary>
        /// Each get creates a new command. The command passes a snapshot list of the current quick
        /// rates and the keyboard flag to the settings view model.
        /// </summary>
        public IViewCommand OpenSettingsCommand
        {
            get
            {
                return new ActionCommand(obj => SettingsViewModel.Open(QuickDiscountRates.Select(o => o.Rate).ToList(), ShowNumericKeyboard));
            }
        }

        /// <summary>
        /// Flow: empty input returns silently; a locked list shows a message; otherwise the trimmed
        /// keyword is searched. With no results, the not-found message is shown only if the helper
        /// has not shown its own. With exactly one result, the product is added and the input is
        /// cleared, but only if the add succeeded. With more results, the choice is handed to
        /// ShowProductSearchAction.
        /// </summary>
        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (InputKeyIsEmpty)
                    {
                        return;
                    }

                    if (IsCloudTaskProductLocked)
                    {
                        ShowCloudTaskProductLockedMessage();
                        return;
                    }

                    var keyword = InputKey.Trim();
                    var searchResult = DiscountCodeProductSearchHelper.Search(keyword);
                    if (searchResult.Items.Count == 0)
                    {
                        if (!searchResult.HasShownMessage)
                        {
                            LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("查无此商品！"));
                        }
                        return;
                    }

                    if (searchResult.Items.Count == 1)
                    {
                        if (!AddOrIncreaseProduct(searchResult.Items[0]))
                        {
                            return;
                        }
                        InputKey = string.Empty;
                        RefreshSummary();
                        return;
                    }

                    if (ShowProductSearchAction != null)
                    {
                        ShowProductSearchAction(keyword, searchResult.Items);
                    }
                });
            }
        }

        /// <summary>
        /// The parameter is parsed from its ToString form, so "80" becomes 80, and null or
        /// non-numeric input is ignored. Only prices computed for later additions change; existing
        /// rows keep their special prices.
        /// </summary>
        public IViewCommand ApplyGlobalDiscountCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    int discountRate;
                    if (obj == null || !int.TryParse(obj.ToString(), out discountRate))
                    {
                        return;
                    }

                    SelectedDiscountRate = discountRate;
                    // SaveDiscountCodeSettings appends the new rate if it is not already in the
                    // list. For example, applying 75 with rates 50 through 90 stores
                    // "50,60,70,80,90,75;75", but the in-memory QuickDiscountRates collection is
                    // left unchanged.
                    SaveDiscountCodeSettings(QuickDiscountRates.Select(o => o.Rate).ToList(), ShowNumericKeyboard);
                });
            }
        }

        public IViewCommand PreviewCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // SelectedProductItem is used only while it is still in the list. Otherwise
                    // OpenPreview falls back to the first selected row, then to the first row.
                    var previewItem = CurrentProductList.Contains(SelectedProductItem)
                        ? SelectedProductItem
                        : null;

                    if (!OpenPreview(previewItem))
                    {
                        LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("当前没有待预览的折扣码，请先加入商品。"));
                        return;
                    }

                    // When no template exists, the preview stays open and a message explains why.
                    if (!PreviewViewModel.HasPreviewTemplate())
                    {
                        LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("当前没有可用的新版折扣码模板，请先维护模板。"));
                    }
                });
            }
        }

        /// <summary>
        /// Closes the detail panel without calling Apply, so edits are discarded.
        /// </summary>
        public IViewCommand CloseProductDetailCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    ProductDetailItem = null;
                });
            }
        }

        public IViewCommand ConfirmProductDetailCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (ProductDetailItem == null)
                    {
                        return;
                    }

                    // If validation fails, the panel stays open so the values can be corrected.
                    if (!ProductDetailItem.Validate())
                    {
                        return;
                    }

                    ProductDetailItem.Apply();
                    ProductDetailItem = null;
                });
            }
        }

        /// <summary>
        /// Unlike SearchCommand, which returns silently on empty input, this command shows a prompt
        /// first. It then repeats the lock check and runs SearchCommand through the helper.
        /// </summary>
        public IViewCommand ScanCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (InputKeyIsEmpty)
                    {
                        LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("请先扫描或输入商品名称、商品条码、批次号。"));
                        return;
                    }

                    if (IsCloudTaskProductLocked)
                    {
                        ShowCloudTaskProductLockedMessage();
                        return;
                    }

                    LabelPricePrintHelper.RunCommand(SearchCommand, null);
                });
            }
        }

        /// <summary>
        /// Refused while a cloud task is loaded. After the list is emptied, IsSelectAll = false
        /// only resets the flag, because no rows are left to update.
        /// </summary>
        public IViewCommand ClearCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (IsCloudTaskProductLocked)
                    {
                        ShowCloudTaskProductLockedMessage();
                        return;
                    }

                    CurrentProductList.Clear();
                    SelectedProductItem = null;
                    IsSelectAll = false;
                    RefreshSummary();
                });
            }
        }

        /// <summary>
        /// Only selected rows are printed. The checks stop at the first selected row that fails,
        /// and they run in this order: special price, product quantity, print number.
        /// </summary>
        public IViewCommand PrintCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (CurrentProductList.Count == 0 || !CurrentProductList.Any(o => o.IsSelected))
                    {
                        LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("未选择任何商品，请确认！"));
                        return;
                    }

                    foreach (var item in CurrentProductList.Where(o => o.IsSelected))
                    {
                        if (item.SpecialPrice <= 0)
                        {
                            LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("特价必须大于0，请确认！"));
                            return;
                        }

                        if (item.ProductQuantity <= 0)
                        {
                            LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("商品数量必须大于0，请确认！"));
                            return;
                        }

                        if (item.PrintNumber <= 0)
                        {
                            LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("打印数量不能为0，请确认！"));
                            return;
                        }
                    }

                    StartDiscountCodePrint(CurrentProductList.Where(o => o.IsSelected).ToList());
                });
            }
        }

        /// <summary>
        /// SummaryText is computed on each read, so it must be raised whenever rows or print
        /// numbers change. This method is public so other code can request that.
        /// </summary>
        public void RefreshSummary()
        {
            RaiseNotifyPropertyChanged("SummaryText");
        }

        /// <summary>
        /// A null sequence is ignored. Each match goes through the full add path, so a weighed
        /// product may read the scale, and a match that fails is skipped without stopping the
        /// others. The input is cleared only if at least one row was added.
        /// </summary>
        internal void AddProductsFromProductSearch(IEnumerable<DiscountCodeProductSearchMatch> matches)
        {
            if (matches == null)
            {
                return;
            }

            if (IsCloudTaskProductLocked)
            {
                ShowCloudTaskProductLockedMessage();
                return;
            }

            var hasAdded = false;
            foreach (var match in matches)
            {
                if (AddOrIncreaseProduct(match))
                {
                    hasAdded = true;
                }
            }

            if (hasAdded)
            {
                InputKey = string.Empty;
                RefreshSummary();
            }
        }

        /// <summary>
        /// Replaces the whole list with the task's products and locks it. Task lines are filtered,
        /// matched to local products, and lines for the same product and price are merged before
        /// any row is created. If a step aborts early with a message, the current list and lock
        /// stay as they were.
        /// </summary>
        internal void AddProductsFromCloudTask(DiscountCodeTaskItem task, IEnumerable<DiscountCodeTaskProductItem> taskProducts)
        {
            if (taskProducts == null)
            {
                return;
            }

            // Null lines and lines with a non-positive product uid are dropped before any lookup.
            var sourceTaskProducts = taskProducts.Where(o => o != null && o.productUid > 0).ToList();
            if (sourceTaskProducts.Count == 0)
            {
                LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("当前云端任务没有可导入商品，请确认！"));
                return;
            }

            // Lookup with false may yield null; in that case a message is shown and nothing is
            // imported.
            var productRepository = ObjectsContainer.GetObject<IProductRepository>(false);
            if (productRepository == null)
            {
                LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("本地商品服务不可用，未导入云端任务商品。"));
                return;
            }

            var productUids = sourceTaskProducts.Select(o => o.productUid).Distinct().ToList();
            var localProducts = productRepository.GetPoductListByUids(productUids) ?? new List<Product>();
            // ToDictionary needs each returned uId to be unique.
            var productMap = localProducts.ToDictionary(o => o.uId, o => o);
            // Counts distinct uids, not lines. For example, task uids 5, 5, 7 and 9 with 7 missing
            // locally give 3 distinct and 2 found, so missingCount is 1.
            var missingCount = productUids.Count - productMap.Count;
            var taskProductsToImport = new List<DiscountCodeTaskProductItem>();

            foreach (var taskProduct in sourceTaskProducts)
            {
                if (productMap.ContainsKey(taskProduct.productUid))
                {
                    taskProductsToImport.Add(taskProduct);
                }
            }

            if (taskProductsToImport.Count == 0)
            {
                LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("未找到云端任务对应的本地商品，未导入。"));
                return;
            }

            // Lines with the same product and the same discountPrice collapse into one, kept at
            // the first line's position but with the last line's values. For example, (5, 9.9, qty
            // 2) and (5, 9.9, qty 3) become one line with qty 3, while (5, 8.8) stays separate.
            var uniqueTaskProducts = new List<DiscountCodeTaskProductItem>();
            foreach (var taskProduct in taskProductsToImport)
            {
                var existingIndex = uniqueTaskProducts.FindIndex(o => o.productUid == taskProduct.productUid && o.discountPrice == taskProduct.discountPrice);
                if (existingIndex >= 0)
                {
                    uniqueTaskProducts[existingIndex] = taskProduct;
                    continue;
                }

                uniqueTaskProducts.Add(taskProduct);
            }

            // The list is cleared before the lock is set. Because of the dedupe above, passing
            // false for alwaysAddNewLine below never merges rows.
            CurrentProductList.Clear();
            SelectedProductItem = null;
            cloudTaskUid = task == null ? 0 : task.uid;
            RaiseNotifyPropertyChanged("IsCloudTaskProductLocked");
            RaiseNotifyPropertyChanged("IsManualProductOperateEnabled");

            var importedCount = 0;
            foreach (var taskProduct in uniqueTaskProducts)
            {
                Product product;
                productMap.TryGetValue(taskProduct.productUid, out product);
                // Non-positive print quantities from the task become 1.
                var printQuantity = taskProduct.printQuantity > 0 ? taskProduct.printQuantity : 1;
                var added = AddOrIncreaseProduct(product, false, taskProduct.discountPrice, printQuantity);
                if (added != null)
                {
                    importedCount++;
                }
            }

            InputKey = string.Empty;
            // Selects every imported row. Indexes are renumbered after all rows are added.
            IsSelectAll = CurrentProductList.Count > 0;
            RefreshIndexes();
            RefreshSummary();

            // The warning is shown only when products were skipped; the log entry is always
            // written.
            if (missingCount > 0)
            {
                LabelPricePrintHelper.AppMessageBox_Show(string.Format(LocalizeExtensions.Localize("已导入 {0} 条云端任务商品，跳过 {1} 个本地不存在商品。"), importedCount, missingCount));
            }

            LoggerFactory.GetLogger().Info(string.Format("导入折扣码云端任务商品，任务UID：{0}，任务单号：{1}，导入行数：{2}，缺失商品数：{3}",
                task == null ? 0 : task.uid, task == null ? string.Empty : task.taskNo, importedCount, missingCount));
        }

        /// <summary>
        /// Returns false for a null match or product, or when a weighed product cannot get a
        /// weight. A price from the barcode wins over the default price. For example, with no
        /// barcode price, a sell price of 12.50 at rate 80 gives 10.00. The row is then added or
        /// merged with print quantity 1.
        /// </summary>
        private bool AddOrIncreaseProduct(DiscountCodeProductSearchMatch match)
        {
            if (match == null || match.Product == null)
            {
                return false;
            }

            bool isWeighProduct;
            decimal? productQuantity;
            decimal? specialPrice;
            if (!TryBuildProductAddValues(match, out isWeighProduct, out productQuantity, out specialPrice))
            {
                return false;
            }

            var finalSpecialPrice = specialPrice.HasValue ? specialPrice.Value : GetDefaultSpecialPrice(match.Product);
            var item = AddOrIncreaseProduct(match.Product, isWeighProduct, finalSpecialPrice, 1);
            // On a merged row, this overwrites ProductQuantity with the new barcode or scale
            // value; it does not add to it.
            ApplyProductAddValues(item, productQuantity, finalSpecialPrice);
            return item != null;
        }

        /// <summary>
        /// Rows are matched on product uid plus special price, so the same product at two prices
        /// gives two rows. A merge adds to PrintNumber and reselects the row. A new row is appended
        /// and renumbered. The caller is responsible for calling RefreshSummary.
        /// </summary>
        private DiscountCodePrintItemViewModel AddOrIncreaseProduct(Product product, bool alwaysAddNewLine, decimal finalSpecialPrice, int printQuantity)
        {
            if (product == null)
            {
                return null;
            }

            if (printQuantity <= 0)
            {
                printQuantity = 1;
            }

            if (!alwaysAddNewLine)
            {
                var existedItem = CurrentProductList.FirstOrDefault(o => o.ProductUid == product.uId && o.SpecialPrice == finalSpecialPrice);
                if (existedItem != null)
                {
                    existedItem.PrintNumber += printQuantity;
                    existedItem.IsSelected = true;
                    SelectedProductItem = existedItem;
                    return existedItem;
                }
            }

            var item = new DiscountCodePrintItemViewModel(this, product);
            item.SpecialPrice = finalSpecialPrice;
            item.PrintNumber = printQuantity;
            CurrentProductList.Add(item);
            SelectedProductItem = item;
            RefreshIndexes();
            return item;
        }

        /// <summary>
        /// Math.Round with no mode rounds half to even. For example, 9.99 at 90 gives 8.991, which
        /// becomes 8.99; 1.25 at 50 gives 0.625, which becomes 0.62.
        /// </summary>
        private decimal GetDefaultSpecialPrice(Product product)
        {
            if (product == null)
            {
                return 0;
            }

            return Math.Round(product.sellPrice * SelectedDiscountRate / 100m, 2);
        }

        /// <summary>
        /// A weighed product with no usable barcode weight must read the scale, and a failed read
        /// cancels the add. A non-weighed product without a barcode quantity returns a null
        /// quantity, and the row keeps its own default.
        /// </summary>
        private bool TryBuildProductAddValues(DiscountCodeProductSearchMatch match, out bool isWeighProduct, out decimal? productQuantity, out decimal? specialPrice)
        {
            isWeighProduct = IsWeighProduct(match.Product);
            productQuantity = GetBarcodeProductQuantity(match.BarcodeInfo, isWeighProduct);
            specialPrice = GetBarcodeSpecialPrice(match.BarcodeInfo);

            if (isWeighProduct && !productQuantity.HasValue)
            {
                decimal scaleWeight;
                if (!TryGetScaleWeight(match.Product, out scaleWeight))
                {
                    return false;
                }

                productQuantity = scaleWeight;
            }

            return true;
        }

        /// <summary>
        /// For weighed products, only a quantity from weight-barcode mode counts. For other
        /// products, any positive quantity counts.
        /// </summary>
        private decimal? GetBarcodeProductQuantity(BarcodeInfo barcodeInfo, bool isWeighProduct)
        {
            if (barcodeInfo == null)
            {
                return null;
            }

            var productQuantity = barcodeInfo.GetWeightOrQuantity();
            if (productQuantity <= 0)
            {
                return null;
            }

            if (isWeighProduct && barcodeInfo.BarcodeMode != BarcodeMode.WeightProductBarcode)
            {
                return null;
            }

            return productQuantity;
        }

        /// <summary>
        /// Sale prices that are missing or not positive give null, which lets the caller use the
        /// default price.
        /// </summary>
        private decimal? GetBarcodeSpecialPrice(BarcodeInfo barcodeInfo)
        {
            if (barcodeInfo == null)
            {
                return null;
            }

            var salePrice = barcodeInfo.GetSalePrice();
            if (!salePrice.HasValue || salePrice.Value <= 0)
            {
                return null;
            }

            return Math.Round(salePrice.Value, 2);
        }

        /// <summary>
        /// Returns false when the repository is missing, and then the scale is never consulted.
        /// </summary>
        private bool IsWeighProduct(Product product)
        {
            if (product == null)
            {
                return false;
            }

            var productRepository = ObjectsContainer.GetObject<IProductRepository>(false);
            return productRepository != null && productRepository.IsWeighProduct(product.uId);
        }

        /// <summary>
        /// Every failure shows its own message and returns false. A scale type of "-" counts as no
        /// scale; a missing setting reads as "" and passes this check. A stable weight of zero or
        /// less is rejected.
        /// </summary>
        private bool TryGetScaleWeight(Product product, out decimal scaleWeight)
        {
            scaleWeight = 0;

            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            if (systemSettingRepository == null || systemSettingRepository.GetValue(SystemSettingKey.SCALTYPE, "") == "-")
            {
                LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("当前未配置电子秤，请先配置电子秤！"));
                return false;
            }

            var scaleManagerService = InstanceFactory.Current.GetInstance<IScaleManagerService>();
            if (scaleManagerService == null)
            {
                LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("当前电子秤服务不可用，请确认电子秤模块已启用！"));
                return false;
            }

            string errorMessage;
            if (!scaleManagerService.TryGetStableWeight(out scaleWeight, out errorMessage, product == null ? null : product.baseUnitName, 3))
            {
                LabelPricePrintHelper.AppMessageBox_Show(string.IsNullOrWhiteSpace(errorMessage) ? LocalizeExtensions.Localize("获取电子秤重量失败，请确认！") : errorMessage);
                return false;
            }

            if (scaleWeight <= 0)
            {
                LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("当前重量未发生变化，请确认！"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only positive values overwrite. For merged rows the special price is the same as before,
        /// because price is part of the merge key.
        /// </summary>
        private void ApplyProductAddValues(DiscountCodePrintItemViewModel item, decimal? productQuantity, decimal? specialPrice)
        {
            if (item == null)
            {
                return;
            }

            if (productQuantity.HasValue && productQuantity.Value > 0)
            {
                item.ProductQuantity = productQuantity.Value;
            }

            if (specialPrice.HasValue && specialPrice.Value > 0)
            {
                item.SpecialPrice = specialPrice.Value;
            }
        }

        /// <summary>
        /// Renumbers rows from 1 in list order.
        /// </summary>
        internal void RefreshIndexes()
        {
            for (var i = 0; i < CurrentProductList.Count; i++)
            {
                CurrentProductList[i].Index = i + 1;
            }
        }

        internal void ShowCloudTaskProductLockedMessage()
        {
            LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("云端任务商品不允许手工增减，请重新选择云端任务。"));
        }

        /// <summary>
        /// Each rate item holds this view model and recomputes whether it matches
        /// SelectedDiscountRate.
        /// </summary>
        private void RaiseDiscountRateChanged()
        {
            foreach (var rate in QuickDiscountRates)
            {
                rate.RefreshSelectedState();
            }
        }

        /// <summary>
        /// Replaces every rate item and then refreshes their selected states.
        /// </summary>
        private void ResetQuickDiscountRates(IEnumerable<int> rates)
        {
            QuickDiscountRates.Clear();
            foreach (var rate in rates)
            {
                QuickDiscountRates.Add(new DiscountCodeQuickRateItemViewModel(this, rate));
            }
            RaiseDiscountRateChanged();
        }

        /// <summary>
        /// Rates are kept only in the range 1 to 99, without duplicates. If none remain, the whole
        /// settings object is ignored, including the keyboard flag. If the current rate is not in
        /// the new list, the last entry is selected; for example, rates [30, 50, 70] with 90
        /// selected switch to 70.
        /// </summary>
        internal void ApplyDiscountCodeSettings(DiscountCodeSettingsSaveModel settings)
        {
            if (settings == null)
            {
                return;
            }

            var rates = settings.QuickDiscountRates == null
                ? new List<int>()
                : settings.QuickDiscountRates.Where(o => o > 0 && o < 100).Distinct().ToList();
            if (rates.Count == 0)
            {
                return;
            }

            ResetQuickDiscountRates(rates);
            if (!rates.Contains(SelectedDiscountRate))
            {
                SelectedDiscountRate = rates[rates.Count - 1];
            }

            ShowNumericKeyboard = settings.ShowNumericKeyboard;
            SaveDiscountCodeSettings(rates, ShowNumericKeyboard);
            RaiseDiscountRateChanged();
        }

        /// <summary>
        /// Reads "rates=a,b,c;selected=n", where both prefixes are optional and case-insensitive.
        /// For example, "rates=40,40,85,120;selected=85" gives [40, 85] with 85 selected. With
        /// "40,85;99", 99 is not in the list, so 85 is selected. An unparsable selected value
        /// leaves 0, which also falls back to the last rate. With no valid rates, or on any
        /// exception, the defaults 50 to 90 with 90 selected are returned.
        /// </summary>
        private List<int> LoadQuickDiscountRates(out int selectedRate)
        {
            var defaultRates = new List<int> { 50, 60, 70, 80, 90 };
            selectedRate = 90;
            try
            {
                var settingValue = ObjectsContainer.GetObject<ISystemSettingRepository>(false).GetValue(SystemSettingKey.DiscountCodeQuickDiscountRate, string.Empty);
                if (string.IsNullOrWhiteSpace(settingValue))
                {
                    return defaultRates;
                }

                var sections = settingValue.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                var ratesText = sections[0].Trim();
                if (ratesText.StartsWith("rates=", StringComparison.OrdinalIgnoreCase))
                {
                    ratesText = ratesText.Substring("rates=".Length);
                }

                if (sections.Length > 1)
                {
                    var selectedText = sections[1].Trim();
                    if (selectedText.StartsWith("selected=", StringComparison.OrdinalIgnoreCase))
                    {
                        selectedText = selectedText.Substring("selected=".Length);
                    }

                    int.TryParse(selectedText, out selectedRate);
                }

                var rates = new List<int>();
                foreach (var text in ratesText.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int discountRate;
                    if (int.TryParse(text, out discountRate) && discountRate > 0 && discountRate < 100 && !rates.Contains(discountRate))
                    {
                        rates.Add(discountRate);
                    }
                }

                if (rates.Count == 0)
                {
                    selectedRate = 90;
                    return defaultRates;
                }

                if (selectedRate <= 0 || selectedRate >= 100 || !rates.Contains(selectedRate))
                {
                    selectedRate = rates[rates.Count - 1];
                }

                return rates;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("加载折扣码快捷折扣率设置失败", ex);
                selectedRate = 90;
                return defaultRates;
            }
        }

        /// <summary>
        /// Any stored value other than "0" shows the keyboard; a missing setting defaults to "1".
        /// </summary>
        private bool LoadShowNumericKeyboard()
        {
            try
            {
                return ObjectsContainer.GetObject<ISystemSettingRepository>(false).GetValue(SystemSettingKey.DiscountCodeShowNumericKeyboard, "1") != "0";
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("加载折扣码数字软键盘设置失败", ex);
                return true;
            }
        }

        private void SaveDiscountCodeSettings(IEnumerable<int> rates, bool showKeyboard)
        {
            try
            {
                // The selected rate is appended if it is missing, so the loader's check that the
                // selected rate is in the list holds on the next start.
                var rateList = rates == null ? new List<int>() : rates.Where(o => o > 0 && o < 100).Distinct().ToList();
                if (!rateList.Contains(SelectedDiscountRate))
                {
                    rateList.Add(SelectedDiscountRate);
                }

                var repository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                // Writes "a,b,c;n" without the "rates=" and "selected=" prefixes, which the loader
                // accepts. Any failure is only logged.
                repository.Set(SystemSettingKey.DiscountCodeQuickDiscountRate, string.Format("{0};{1}", string.Join(",", rateList), SelectedDiscountRate), "折扣码快捷折扣率");
                repository.Set(SystemSettingKey.DiscountCodeShowNumericKeyboard, showKeyboard ? "1" : "0", "折扣码是否显示数字软键盘");
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("保存折扣码设置失败", ex);
            }
        }
        /// <summary>
        /// If templates exist but none is chosen, the preview is opened so one can be picked. If
        /// none exist at all, only a message is shown. Everything inside StartPrintAction is a
        /// callback for the print queue, and nothing in it runs here.
        /// </summary>
        private void StartDiscountCodePrint(List<DiscountCodePrintItemViewModel> selectedItems)
        {
            long templateUid;
            bool hasAvailableTemplate;
            if (!TryGetSelectedTemplateUidForPrint(out templateUid, out hasAvailableTemplate))
            {
                if (hasAvailableTemplate)
                {
                    OpenPreview();
                    LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("请先选择折扣码标签模板，选择后再打印。"));
                }
                else
                {
                    LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("当前没有可用的折扣码标签模板，请先维护模板。"));
                }
                return;
            }

            // Builds the print models once; the queue callback uses them later together with
            // templateUid.
            var printModels = DiscountCodePrePackagePrintBuilder.BuildPrintModels(selectedItems);
            if (printModels.Count == 0)
            {
                LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("未选择任何商品，请确认！"));
                return;
            }

            LoggerFactory.GetLogger().Info(string.Format("折扣码标签打印队列已创建，模板UID：{0}，商品数：{1}", templateUid, selectedItems.Count));
            if (ShowPrintQueueAction != null)
            {
                CloudTaskPrintUpdater cloudTaskPrintUpdater = null;
                if (cloudTaskUid > 0)
                {
                    // Created before printing with the selected uids, but it uploads only after a
                    // print executor has been obtained.
                    cloudTaskPrintUpdater = new CloudTaskPrintUpdater(cloudTaskUid, selectedItems.Select(o => o.ProductUid));
                }
                var jobs = selectedItems.Select(o => new PrintQueueJobModel
                {
                    Name = o == null ? string.Empty : o.ProductName,
                    PrintNumber = o == null ? 0 : o.PrintNumber,
                    ProductUid = o == null ? 0 : o.ProductUid
                }).ToList();
                ShowPrintQueueAction(new PrintQueueOptions
                {
                    Title = LocalizeExtensions.Localize("折扣码打印"),
                    Jobs = jobs,
                    ErrorPolicy = PrintQueueErrorPolicy.PauseOnError,
                    StartPrintAction = viewModel =>
                    {
                        var dataReader = new GDIPrintDataReader(LabelType.DISCOUNT_CODE, templateUid);
                        // Labels per sheet are columns times rows from the template margin, with 1
                        // used when the margin is missing; for example, 3 columns × 2 rows gives
                        // 6.
                        viewModel.PrintQueueNumber = (dataReader.MarginWithGraphicsUnit == null ? 1 : dataReader.MarginWithGraphicsUnit.columnNum)
                            * (dataReader.MarginWithGraphicsUnit == null ? 1 : dataReader.MarginWithGraphicsUnit.rowNum);
                        if (viewModel.PrintQueueNumber <= 0)
                        {
                            viewModel.PrintQueueNumber = 1;
                        }
                        viewModel.PrintExecutor = PrintServiceFactory.Create().AddPrintTaskForQueue(PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAction.Label, printModels, dataReader);
                        if (viewModel.PrintExecutor == null)
                        {
                            LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("Key_无可用打印机，请检查配置！", "Full", "无可用打印机，请检查配置！"));
                        }
                        else
                        {
                            if (cloudTaskPrintUpdater != null)
                            {
                                cloudTaskPrintUpdater.UploadInBackground();
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Picks the row to show in this order: the given item, the first selected row, then the
        /// first row. It returns false only when the list is empty.
        /// </summary>
        private bool OpenPreview(DiscountCodePrintItemViewModel item = null)
        {
            if (item == null)
            {
                item = CurrentProductList.FirstOrDefault(o => o.IsSelected);
            }
            if (item == null)
            {
                item = CurrentProductList.FirstOrDefault();
            }
            if (item == null)
            {
                return false;
            }

            if (PreviewViewModel == null)
            {
                PreviewViewModel = new DiscountCodePreviewViewModel(ClosePreview);
            }

            PreviewViewModel.SetPreviewItem(item);
            IsPreviewVisible = true;
            return true;
        }

        /// <summary>
        /// If refreshing the product fails, the error is logged and the panel still opens with the
        /// row's current data. The edit view model gets a snapshot of the quick rates.
        /// </summary>
        internal void OpenProductDetail(DiscountCodePrintItemViewModel item)
        {
            if (item == null)
            {
                return;
            }

            LoggerFactory.GetLogger().Info(string.Format("打开折扣码商品简版详情，商品UID：{0}", item.ProductUid));
            try
            {
                item.RefreshLatestProduct();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(string.Format("刷新折扣码商品简版详情失败，商品UID：{0}", item.ProductUid), ex);
            }

            ProductDetailItem = new DiscountCodeProductEditViewModel(item, QuickDiscountRates.Select(o => o.Rate));
            if (ShowProductDetailAction != null)
            {
                ShowProductDetailAction();
            }
        }

        /// <summary>
        /// The item is cleared before Dispose. If no preview exists, only the visibility flag
        /// changes.
        /// </summary>
        private void ClosePreview()
        {
            IsPreviewVisible = false;
            if (PreviewViewModel == null)
            {
                return;
            }

            PreviewViewModel.SetPreviewItem(null);
            PreviewViewModel.Dispose();
            PreviewViewModel = null;
        }

        /// <summary>
        /// Keeps discount-code templates with non-blank JSON. The saved UID, which defaults to "0",
        /// must match one of them. hasAvailableTemplate lets the caller tell "none exist" apart
        /// from "none selected". An exception returns false, with that flag set to whatever it held
        /// when the failure happened.
        /// </summary>
        private bool TryGetSelectedTemplateUidForPrint(out long templateUid, out bool hasAvailableTemplate)
        {
            templateUid = 0;
            hasAvailableTemplate = false;

            try
            {
                var templates = ObjectsContainer.GetObject<ILabelPrintingTemplateRepository>(false).GetAllLabelPrintingTemplate()
                    .Where(o => o.labelType == (int)LabelType.DISCOUNT_CODE)
                    .Where(o => !string.IsNullOrWhiteSpace(o.templateJson))
                    .ToList();
                hasAvailableTemplate = templates.Count > 0;
                if (templates.Count == 0)
                {
                    return false;
                }

                long selectedTemplateUid;
                var settingValue = ObjectsContainer.GetObject<ISystemSettingRepository>(false).GetValue(SystemSettingKey.DiscountCodeSelectedTemplateUid, "0");
                if (long.TryParse(settingValue, out selectedTemplateUid) && templates.Any(o => o.uid == selectedTemplateUid))
                {
                    templateUid = selectedTemplateUid;
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取折扣码打印模板失败", ex);
                return false;
            }
        }

        /// <summary>
        /// Drops the host callbacks and the detail panel, then closes and disposes any open
        /// preview.
        /// </summary>
        public void Dispose()
        {
            ShowProductSearchAction = null;
            ShowPrintQueueAction = null;
            ShowProductDetailAction = null;
            ProductDetailItem = null;
            ClosePreview();
        }
    }
}
