/*
 * Hosts a product selector inside an inventory window and routes product picks from it into an
 * InventoryViewModel through the nested InventoryHandler. The constructor configures the selector,
 * Loaded sizes the grid page and may ask for a supplier, and ShowWindow may require a supplier
 * before the modal dialog opens. Grid edit buttons and selector picks both open
 * InventoryEditQuantityWindow on an edit model built by the view model, then write results into
 * AllInventoryItems and call Refresh. Closing saves a temporary file unless submission cleared
 * isSaveTemp, and it detaches the selector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using PeltaLin.Core;
using PeltaLin.ProductModule.ViewModels;
using PeltaLin.UIKit.Controls;
using PeltaLin.Persistence;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PosTouch;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Domain.Repositories;
using PeltaLin.UIKit.ShortcutKey;
using PeltaLin.UIKit;

namespace PeltaLin.ProductModule.Views.Inventory
{
    /// <summary>
    /// 盘点界面
    /// </summary>
    public partial class InventoryWindow : WindowEx
    {
        /// <summary>
        /// Shared view model; the same instance is also handed to InventoryHandler, so grid edits
        /// and selector picks update one AllInventoryItems list.
        /// </summary>
        private InventoryViewModel _inventoryViewModel;
        /// <summary>
        /// Cleared only when the summary dialog returns Custom1, so the Closed handler then skips
        /// SaveTempFile; every other close path keeps it true.
        /// </summary>
        private bool isSaveTemp = true;
        /// <summary>
        /// Created in the constructor, passed to the handler so it can clear the search keyword,
        /// and removed from productCenter and nulled on Closed.
        /// </summary>
        ProductSelectorView productSelectorView;
        public InventoryWindow(InventoryViewModel inventoryViewModel)
        {
            InitializeComponent();
            this.DataContext = inventoryViewModel;

            this._inventoryViewModel = inventoryViewModel;
            productSelectorView = new ProductSelectorView();
            // Hides creation, combo, no-barcode and no-stock options. ExcludeStopSupplyProduct is
            // true only for agricultural or retail versions that also use product life cycle. The
            // handler receives this same selector instance and window.
            ProductSelectorViewSetting setting = new ProductSelectorViewSetting()
            {
                EnableShowCreateCategoryNode = false,
                EnableShowCreateProductNode = false,
                EnableShowPassProductCategoryNode = false,
                EnableShowPromotionComboNode = false,
                EnableShowNullBarcodeProductNode = false,
                SearchPromotionComboEnabled = false,
                EnableSearchNoStock = false,
                EnableSearchAttribute9 = false,
                EnableCaseProduct = false,
                EnableCategoryHideFromClient = false,
                LimitProductAuth = true,
                ExcludeStopSupplyProduct = IsFreshOrRetail() && PosClientContext.IsUseProductLifeCycle,
                StartMode = ProductSelectorMode.Standard,
                ProductHandler = new InventoryHandler(productSelectorView, inventoryViewModel, this),
            };
            // Applied after the settings object is built, so the agricultural start mode overrides
            // Standard.
            if (PosClientContext.IndustryVersion == IndustryVersion.Agricultural)
            {
                setting.StartMode = ProductSelectorMode.NoStockProductPriority;
            }

            productSelectorView.SetProductHandler(setting);
            // The AI selector may be absent; its data type is set only when it exists.
            if (productSelectorView.aiSearchProductSelector != null)
            {
                productSelectorView.aiSearchProductSelector.AIProductDataType = AIProductDataType.InventoryAI;
            }
            // Adding the selector here pairs with its removal in WindowEx_Closed.
            productCenter.Children.Add(productSelectorView);
        }
        /// <summary>
        /// True for both the agricultural and retail industry versions.
        /// </summary>
        static bool IsFreshOrRetail()
        {
            return PosClientContext.IndustryVersion == IndustryVersion.Agricultural || PosClientContext.IndustryVersion == IndustryVersion.Retail;
        }
        private void WindowEx_Loaded(object sender, RoutedEventArgs e)
        {
            // Binds the clear-order hotkey to the same command used after a confirmed submit.
            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(HotKeyActionType.InventoryClear, _inventoryViewModel.ClearOrderCommand));
            // Rows that fit below 256 pixels of chrome at 46 pixels each; e.g. Height 900 gives
            // floor(644 / 46) = 14, so PageSzie becomes 13.
            var pageSize = (int)Math.Floor((this.Height - 256) / 46);//46是提示输入框为：1行时的高度
            _inventoryViewModel.PageSzie = pageSize - 1;//修改添加数据条数后需要-1
            // The load-time prompt runs only when syncStock returns true and suppliers are not
            // unique; the unique case was already handled by ShowWindow before the dialog opened,
            // and the return value is ignored here.
            if (_inventoryViewModel.syncStock())
            {
                if (!_inventoryViewModel.StockFlowSupplierUnique)
                {
                    ShowSupplier(_inventoryViewModel);
                }
            }

            // The history button is shown only for the KToB industry version.
            if (PosClientContext.IndustryVersion == IndustryVersion.KToB)
            {
                btnInventoryHistory.Visibility = Visibility.Visible;    
            }
        }

        private void WindowEx_Closed(object sender, EventArgs e)
        {
            // Saving is skipped both when submission chose Custom1 and when the view model forbids
            // changes.
            if (isSaveTemp)
            {
                if (!this._inventoryViewModel.IsForbidChange)
                {
                    this._inventoryViewModel.SaveTempFile(0);
                }
            }
            productCenter.Children.Remove(productSelectorView);
            productSelectorView = null;
        }
        public void ShowWindow()
        {
            // Without supplier uniqueness the dialog always opens; with it, ShowSupplier must
            // return true first.
            var result = true;
            if (_inventoryViewModel.StockFlowSupplierUnique)
            {
                result = ShowSupplier(_inventoryViewModel);
            }
            if (result)
            {
                ShowDialog();
            }
        }

        /// <summary>
        /// Returns true at once when suppliers are not unique and the SelectSupplierInAddInventory
        /// setting is not "1" (default ""). Otherwise it asks for a supplier and returns true only
        /// when the selection dialog is confirmed.
        /// </summary>
        public bool ShowSupplier(InventoryViewModel inventoryViewModel)
        {
            bool returnResult = false;
            ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            if (!inventoryViewModel.StockFlowSupplierUnique && !systemSettingRepository.EqualsValue(SystemSettingKey.SelectSupplierInAddInventory, "1", ""))
            {
                return true;
            }

            // Supplier list loaded with argument 0; an empty list clears the selection instead of
            // opening the dialog.
            SelectedSupplierViewModel selectedSupplier = new SelectedSupplierViewModel(0);
            if (selectedSupplier != null)
            {
                if (selectedSupplier.SupplierList?.Count() > 0)
                {
                    var win = new SelectSupplierWindow(selectedSupplier);
                    win.SetOwner(MenuRegisterManager.GetOwnerHandle());
                    // A cancelled dialog leaves the previous SelectedSupplier untouched and the
                    // result false.
                    if (win.ShowDialog() == true)
                    {
                        returnResult = true;
                        inventoryViewModel.SelectedSupplier = win.SelectedSupplier;
                    }
                }
                else
                {
                    inventoryViewModel.SelectedSupplier = null;
                }
            }

            // With uniqueness required, a missing supplier shows a message and blocks opening,
            // whether the list was empty or the dialog was cancelled.
            if (inventoryViewModel.StockFlowSupplierUnique && inventoryViewModel.SelectedSupplier == null)
            {
                AppMessageBox.Show(LocalizeExtensions.Localize("设置供应商唯一，未选中供应商，无法继续操作！"), System.Windows.Forms.FormStartPosition.CenterScreen);
                return false;
            }
            return returnResult;
        }

        /// <summary>
        /// Builds one print entry per inventory row, using Stock as quantity or 0 when Stock is
        /// null, and raises it as an event owned by this window's handle.
        /// </summary>
        private void BarcodePrint_Click(object sender, RoutedEventArgs e)
        {
            List<V_BarcodePrint> BarcodePrintList = new List<V_BarcodePrint>();
            foreach (var item in _inventoryViewModel.AllInventoryItems)
            {
                var printProduct = new V_BarcodePrint();
                printProduct.P = item.BelongProduct;
                printProduct.Qty = item.Stock ?? 0;
                BarcodePrintList.Add(printProduct);
            }
            LabelPriceTagModuleEvent.Current.RaiseEvent(new LabelPriceTagModuleArgs(BarcodePrintList)
            {
                OwnerHandle = this.Handle
            }); 
        }
        private void BtnItem_Click(object sender, RoutedEventArgs e)
        {
            // Editing is refused up front when the view model's CheckEdit fails.
            if (!_inventoryViewModel.CheckEdit())
            {
                return;
            }
            if (sender is Button)
            {
                object dataContext = (sender as Button).DataContext;
                // The button's DataContext is the row; it is typed as object, so == compares
                // references and only that exact row instance matches.
                InventoryItemViewModel girdItem = _inventoryViewModel.AllInventoryItems.FirstOrDefault(t => t == dataContext);
                if (girdItem != null)
                {
                    EditDomainViewModel data = _inventoryViewModel.BulidEditDomainViewModel(girdItem);
                    var box = new InventoryEditQuantityWindow(data);
                    box.SetOwner(this);
                    if (box.ShowDialog() == true)
                    {
                        // Only the first edit item is written back to the row, even if the model
                        // holds several.
                        if (data.Items?.Count() > 0)
                        {
                            EditDomainItemViewModel editDomainItemViewModel = data.Items.ToList()[0];
                            // When both quantity and gift quantity are zero the row is left
                            // unchanged, though Refresh still runs below.
                            if (editDomainItemViewModel.Quantity > 0 || editDomainItemViewModel.GiftQuantity > 0)
                            {
                                girdItem.BatchNo = editDomainItemViewModel.AddInventoryOptionComponent.BatchNumber;
                                // Dates are stored as yyyy-MM-dd strings on the row.
                                girdItem.ExpiryDate = editDomainItemViewModel.AddInventoryOptionComponent.ExpiryDate.ToString("yyyy-MM-dd");
                                girdItem.ProductionDate = editDomainItemViewModel.AddInventoryOptionComponent.ProductionDate.ToString("yyyy-MM-dd");
                                // An empty shelf life keeps the row's previous value; a
                                // non-numeric one makes Convert.ToInt64 throw FormatException.
                                if (!string.IsNullOrEmpty(editDomainItemViewModel.AddInventoryOptionComponent.ShelfLife))
                                {
                                    girdItem.ShelfLife = Convert.ToInt64(editDomainItemViewModel.AddInventoryOptionComponent.ShelfLife);
                                }
                                girdItem.UnitUId = editDomainItemViewModel.UnitUid;
                                girdItem.Unit = editDomainItemViewModel.Unit;
                                girdItem.Stock = editDomainItemViewModel.Quantity;
                                girdItem.GiftUnitQuantity = editDomainItemViewModel.GiftQuantity;
                                girdItem.BuyPrice = editDomainItemViewModel.BuyPrice;
                                // When repeated products get separate rows, several rows can share
                                // a UId; each of them receives the new buy price so they stay
                                // consistent.
                                if (_inventoryViewModel.IsRepeatPAddNewRow)
                                {
                                    _inventoryViewModel.AllInventoryItems.ForEach(o =>
                                    {
                                        if (o.UId == girdItem.UId)
                                        {
                                            o.BuyPrice = girdItem.BuyPrice;
                                        }
                                    });
                                }
                            }
                            _inventoryViewModel.Refresh();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the summary dialog for a non-empty list. Yes clears the order and closes, and
        /// Closed may still save the now-cleared temp file. Custom1 closes without saving. Any
        /// other result calls SaveAfterInventorySummary and keeps the window open. A null or empty
        /// list shows an alert.
        /// </summary>
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            if (_inventoryViewModel != null)
            {
                if (_inventoryViewModel.AllInventoryItems?.Count > 0)
                {
                    var addInventorySummaryViewModel = _inventoryViewModel.BulidAddInventorySummaryViewModel();
                    InventorySummaryWindow inventorySummaryWindow = new InventorySummaryWindow(addInventorySummaryViewModel);
                    inventorySummaryWindow.Owner = this;
                    inventorySummaryWindow.ShowDialog();
                    if (inventorySummaryWindow.DialogResultEx == PeltaLin.UIKit.Controls.MessageBoxResult.Yes)
                    {
                        _inventoryViewModel.ClearOrderCommand.Execute(null);
                        this.Close();
                    }
                    else if (inventorySummaryWindow.DialogResultEx == PeltaLin.UIKit.Controls.MessageBoxResult.Custom1)
                    {
                        isSaveTemp = false;
                        this.Close();
                    }
                    else
                    {
                        _inventoryViewModel.SaveAfterInventorySummary(addInventorySummaryViewModel);
                    }
                    return;
                }
            }
            InstanceFactory.Current.GetInstance<IMessageController>().Alert("进货列表没有商品，请先添加商品!");
        }

        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            // The popup is 400 wide, as tall as the window, and positioned by the callback below.
            PopupSetting.Width = 400;
            PopupSetting.Height = this.RenderSize.Height;
            PopupSetting.PlacementTarget = this;
            PopupSetting.Placement = PlacementMode.Custom;
            PopupSetting.CustomPopupPlacementCallback += OnSetPopupSettingLocation;
            this.PopupSettingTitle.CloseCommand = new ActionCommand(OnCloseSettings);
            this.PopupSetting.IsOpen = true;
        }

        private CustomPopupPlacement[] OnSetPopupSettingLocation(Size popupSize, Size targetSize, Point offset)
        {
            // Aligns the popup's right edge with the window's; e.g. target width 1280 and popup
            // width 400 give x = 880 at the top.
            var x = targetSize.Width - popupSize.Width;
            CustomPopupPlacement placement1 = new CustomPopupPlacement(new Point(x, 0), PopupPrimaryAxis.Horizontal);
            return new CustomPopupPlacement[] { placement1 };
        }

        private void OnCloseSettings(object obj)
        {
            // Invoked through the title bar's close command set in btnSetting_Click.
            PopupSetting.IsOpen = false;
        }
        private void btnInventoryHistory_Click(object sender, RoutedEventArgs e)
        {
            // Reachable only when the button was made visible in Loaded.
            AddInventoryHistoryView.ShowDialogEx();
        }


        /// <summary>
        /// 搜索库存选择类别
        /// </summary>
        public class InventoryHandler : IProductHandler
        {
            /// <summary>
            /// Window used as owner of the quantity dialog opened from a selector pick.
            /// </summary>
            public InventoryWindow currentWinow;
            ProductSelectorView productSelectorView;
            InventoryViewModel _inventoryViewModel;
            /// <summary>
            /// Bridges selector events to the shared view model; only OnSelected does work.
            /// </summary>
            public InventoryHandler(ProductSelectorView productSelectorView, InventoryViewModel inventoryViewModel, InventoryWindow winow)
            {
                this.productSelectorView = productSelectorView;
                _inventoryViewModel = inventoryViewModel;
                this.currentWinow = winow;
            }

            /// <summary>
            /// Removals from the selector are not handled.
            /// </summary>
            public void OnRemoved(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected)
            {
            }

            public bool OnSearchKeyChanged(string keyword)
            {
                // Always false, so search key changes are left to the selector.
                return false;
            }
            /// <summary>
            /// Handles only Product nodes that are ProductSelectedResult. After CheckEdit it builds
            /// an edit model from the first product, adds directly in scan mode or after the
            /// quantity dialog, and clears the keyword on success.
            /// </summary>
            public void OnSelected(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected)
            {
                // Maximum quantity for a KToB barcode scan, used as maxValue below.
                int sn = 1; //有限制的扫条码商品输入最大数量
                if (productSelected.NodeType.Equals("Product") && productSelected is ProductSelectedResult)
                {
                    if (!_inventoryViewModel.CheckEdit())
                    {
                        return;
                    }
                    IEnumerable<Product> products;

                    decimal? maxValue = null;
                    // Scan mode starts from the view model's setting and is forced on for KToB
                    // barcode entry (max 1) or for specified-quantity barcodes (max from the
                    // barcode's weight or quantity).
                    bool scanMode = this._inventoryViewModel.ScanMode;
                    bool selectedProductHasLimit = false; //关联商品设置，如果限制了商品数量，则关联商品为单个商品时，默认添加库存成功并退出
                    //快返扫描 默认数量为1
                    if (PosClientContext.IndustryVersion == IndustryVersion.KToB && entry == ProductSelectorEntry.Barcode)
                    {
                        scanMode = true;
                        maxValue = sn;
                    }

                    if (productSelected is BarcodeProductSelectedResult)
                    {
                        var barcodeProductSelectedResult = productSelected as BarcodeProductSelectedResult;
                        products = barcodeProductSelectedResult.Products;

                        // The limit flag is set whenever the barcode has an associated UseProduct,
                        // even if it is not a specified-quantity barcode.
                        selectedProductHasLimit = barcodeProductSelectedResult.BarcodeInfo?.UseProduct != null;
                        if (selectedProductHasLimit)
                        {
                            if (barcodeProductSelectedResult.BarcodeInfo?.IsSpecifiedQuantityBarcode ?? false)
                            {
                                scanMode = true;
                                maxValue = barcodeProductSelectedResult.BarcodeInfo?.GetWeightOrQuantity();
                            }
                        }
                    }
                    else
                    {
                        products = (productSelected as ProductSelectedResult).Products;
                    }

                    if (products != null && products.Count() > 0 && this._inventoryViewModel != null)
                    {
                        // Only the first product of the result is used; others are ignored.
                        var firstProduct = products.ToList()[0];
                        EditDomainViewModel model = this._inventoryViewModel.BulidEditDomainViewModel(firstProduct, maxValue, selectedProductHasLimit);
                        if (model != null)
                        {
                            bool isAddInventoryItemSuccess = false;
                            // The dialog is skipped only in scan mode with exactly one edit item;
                            // otherwise the user confirms quantities first.
                            if (scanMode && model.Items?.Count() == 1)
                            {
                                isAddInventoryItemSuccess = AddInventoryItem(model);
                            }
                            else
                            {
                                var box = new InventoryEditQuantityWindow(model);
                                box.Owner = currentWinow;
                                if (box.ShowDialog() == true)
                                {
                                    isAddInventoryItemSuccess = AddInventoryItem(model);
                                }
                            }
                            // The keyword stays in the search box when nothing was added, e.g.
                            // after cancelling the dialog.
                            if (ShouldClearKeywordAfterAddInventoryItem(isAddInventoryItemSuccess))
                            {
                                this.productSelectorView.ClearKeyWord();
                            }
                        }
                        //学习图片和品名
                        if (PosClientContext.IndustryVersion == IndustryVersion.Agricultural && productSelectorView != null && productSelectorView.freshAiSearchProductSelectorView != null)
                        {
                            // Invoke on the current thread's dispatcher runs synchronously. It
                            // trains the AI match on the selector's bitmap and first product, and
                            // reads the name aloud when FreshProductAISearchVoice is "1" (default
                            // "0"). This runs even if the edit model was null.
                            Dispatcher.CurrentDispatcher.Invoke(new Action(() =>
                            {
                                var aiAssociationService = ObjectsContainer.GetObject<IAIAssociationServices>();
                                var bitmap = productSelectorView.freshAiSearchProductSelectorView.GetBitmap();
                                aiAssociationService.AIProductStudy(bitmap, firstProduct);

                                if (ObjectsContainer.GetObject<ISystemSettingRepository>().EqualsValue(SystemSettingKey.FreshProductAISearchVoice, "1", "0"))
                                {

                                    ObjectsContainer.GetObject<IVoiceServices>().GetVoice(firstProduct.name);
                                }
                            }));
                        }
                    }

                }
            }

            /// <summary>
            /// 处理添加完库存成功后是否需要清空商品搜索框
            /// </summary>
            /// <param name="isAddInventoryItemSuccess">添加库存是否成功</param>
            /// <returns></returns>
            public static bool ShouldClearKeywordAfterAddInventoryItem(bool isAddInventoryItemSuccess)
            {
                // Currently returns its input unchanged, so clearing follows success exactly.
                return isAddInventoryItemSuccess;
            }

            /// <summary>
            /// 添加库存项
            /// </summary>
            /// <param name="model">选中的商品创建的EditDomainViewModel，需要包含BelongProduct</param>
            /// <returns></returns>
            private bool AddInventoryItem(EditDomainViewModel model)
            {
                // True if at least one edit item yields a non-null inventory item from
                // CompleteEditItemQuantity.
                bool isAddInventoryItemSuccess = false;
                if (model != null)
                {
                    if (model.Items?.Count() > 0)
                    {
                        foreach (var item in model.Items)
                        {
                            var inventoryItem = _inventoryViewModel.CompleteEditItemQuantity(item);
                            if (inventoryItem != null)
                            {
                                isAddInventoryItemSuccess = true;
                                // A returned item is appended only when no row shares its UId, or
                                // when it is a weighed product and repeated adds get new rows.
                                // Otherwise it is not appended here.
                                if (_inventoryViewModel.AllInventoryItems.FirstOrDefault(t => t.UId == inventoryItem.UId) == null
                                    //如果为称重商品且配置设置重复添加商品单独成行
                                    || (_inventoryViewModel.IsRepeatPAddNewRow && inventoryItem.IsWeighProduct))
                                {
                                    _inventoryViewModel.AllInventoryItems.Add(inventoryItem);
                                }
                            }
                        }
                        // Refresh runs once after all items, and only when the model had items.
                        _inventoryViewModel.Refresh();
                    }
                }
                return isAddInventoryItemSuccess;
            }
        }
    }
}
