/*
 * Handles host action items and messages for the table-management view model. It records stock
 * occupation, replaces sold set products with their material lines, clears tables in the PCC flow,
 * opens message-center screens and provides theme brushes. DoStockAction gets its payload by
 * action type, passes it through BuildMaterialStockOccupationDetails, uploads it and then
 * broadcasts the change. All three BuildMaterialStockOccupationDetails overloads end in the
 * four-argument one, which builds each material line through CreateMaterialStockOccupationDetail.
 * InitMessageHandler and InitEventAction subscribe this instance, so later notifications and host
 * events reach IMessageHandler.Handle and EventActionHandle. The brush properties and
 * RefreshTableMainBackgroundMode all read the stored TableMainBackgroundMode setting to choose
 * light or dark colours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PeltaLin;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using System.Windows.Forms;
using PeltaLin.UIKit;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.HostExtension.Objects;
using Newtonsoft.Json;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.Core;
using PeltaLin.HostExtension.Communication.Common;
using System.Windows.Media;
using System.Windows.Controls;
using PosTouch.Views.ChildViews.ChineseFoodPage;
using PosTouch.Views.Pages;
using PosTouch.Models;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication.Entity;
using Microsoft.Win32;
using PeltaLin.HostExtension.Communication;
using System.Collections;
using PeltaLin.HostExtension;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using PeltaLin.MsgFramework.Core.Models;
using PeltaLin.Domain.Objects.PCC;
using PeltaLin.Domain.Events;
using PosTouch.ViewModels.ChineseFoodPage;
using Message = PeltaLin.MsgFramework.Core.Models.Message;
using PeltaLin.MsgFramework.Core.Interfaces;
using PosTouch.Views.ChildViews.MessageCenter;
using System.Windows;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.Core;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch.Models;
using PosTouch.ViewModels.ChineseFoodPage;
using PosTouch.ViewModels.ChineseFoodPage.Print;
using PosTouch.Views.Pages;
using PosTouch.ViewModels.MessageCenter;
using MessageCenterMessageType = PosTouch.ViewModels.MessageCenter.MessageType;
using PosTouch.ViewModels.Appointment.ChineseFood;
using PosTouch.Views.ChildViews.MessageCenter;
using PosTouch.Views.ChildViews.ChineseFoodPage;
using System.Security.Authentication;
using PosTouch.ViewModels.ChineseFoodPage.OpenTableProduct;
using PosTouch.Views.ChildViews.ChineseFoodPage.OpenTableProduct;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Media;
using PosTouch.ViewModels.Common;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public partial class ChineseFoodSpaceManageViewModel : BaseWinFormViewModel<ChineseFoodSpaceManageViewModel>, IMessageHandler, IDisplayRefresh
    {
        /// <summary>
        /// Records or applies stock occupation for one action item. It exits at once when the
        /// inventory-lock feature is off or the item is null. Otherwise the work runs on a
        /// background task that the caller does not wait for.
        /// </summary>
        private void DoStockAction(ActionItem actionItem, object actionData, ActionRequestCallbackData requestCallbackData = null, string notifyData = null)
        {
            var msg = string.Empty;
            // The inventory service is resolved before the feature check, but it is used only
            // inside the task.
            var inventoryService = ObjectsContainer.GetObject<IInventoryService>(false);
            if (!PosClientContext.IsUseInventoryLock)
            {
                return;//没开启库存占用功能，不处理
            }

            if (actionItem == null)
            {
                return;
            }
            // Every exception inside the task is caught and logged below, so a failed upload or
            // sync never reaches the caller.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Only actions raised by this device upload occupation details. Actions from
                    // other devices skip to the action type 5002 branch.
                    if (actionItem.FromDeviceId == PosClientContext.DeviceId)
                    {
                        List<ProductStockOccupationDetail> details = null;
                        // Each group of action types carries its details on a different payload
                        // type. An action type not listed, or a payload of another type (the `as`
                        // cast yields null), leaves details null, and nothing is uploaded.
                        switch (actionItem.ActionType)
                        {
                            case 2001:
                            case 2002:
                            case 2015:
                                details = (actionData as SyncHostData)?.ProductStockOccupationDetails?.ToList();
                                break;
                            case 2007:
                            case 2009:
                            case 2011:
                            case 2016:
                            case 2020:
                            case 2021:
                            case 2022:
                            case 2104:
                            case 4010:
                            case 4012:
                                details = (actionData as ChangeTableStatusAndPendingOrderSimpleDto)?.ProductStockOccupationDetails?.ToList();
                                break;
                            case 2006:
                                details = (actionData as DeletePendingOrderSyncModel)?.ProductStockOccupationDetails?.ToList();
                                break;
                        }

                        if (details != null && details.Count > 0)
                        {
                            // Set products are expanded into their material lines before upload,
                            // so the occupation is recorded against the materials and not the sold
                            // item.
                            details = BuildMaterialStockOccupationDetails(details).ToList();
                            // An upload failure is only logged. The device sync below is still
                            // sent with the same details.
                            if (!inventoryService.UploadStockOccupation(details, out msg))
                            {
                                LoggerFactory.GetLogger().ErrorAsync("库存占用写入失败：".Localize() + msg);
                            }

                            var syncChangeService = ObjectsContainer.GetObject<IStoreDeviceSyncService>(false);
                            // Sends the product uids of all expanded lines, but only the OrderSn
                            // of the first line.
                            syncChangeService.Send(StoreDeviceSyncType.ProductStockOccupation, details.Select(T => T.ProductUid), details.FirstOrDefault().OrderSn);
                        }

                    }

                    // Action type 5002 is handled whichever device raised it. It applies stock
                    // levels and occupation records pushed in a ProductStockRequestModel.
                    if (actionItem.ActionType == 5002)
                    {
                        var model = actionData as ProductStockRequestModel;
                        if (model != null)
                        {
                            if (model.ProductStocks != null && model.ProductStocks.Count() > 0)
                            {
                                var productService = ObjectsContainer.GetObject<IProductServices>(false);
                                // Copies each product stock pair into the product service's own
                                // type before the bulk stock update.
                                var pss = new List<PeltaLin.WinClient.Product.ProductUidWithStock>();
                                foreach (var item in model.ProductStocks)
                                {
                                    pss.Add(new PeltaLin.WinClient.Product.ProductUidWithStock() { productUid = item.productUid, stock = item.stock });
                                }
                                productService.ModifyStockByProductIds(pss);
                            }

                            // Occupation records are stored only when both the stock list and the
                            // detail list are non-empty. The order number comes from the first
                            // detail.
                            if (model.ProductStockList != null && model.ProductStockList.Count() > 0
                                && model.ProductStockOccupationDetailList != null && model.ProductStockOccupationDetailList.Count() > 0)
                            {
                                var orderSn = model.ProductStockOccupationDetailList.FirstOrDefault().OrderSn;
                                var psRepository = ObjectsContainer.GetObject<IProductStockOccupationRepository>(false);
                                psRepository.AddRange(orderSn, model.ProductStockList, model.ProductStockOccupationDetailList, out msg, true);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("库存同步失败！".Localize(), ex);
                }
            });
        }

        /// <summary>
        /// 根据销售流水中的商品明细数据生成实际的物料流水数据
        /// </summary>
        public static IEnumerable<ProductStockOccupationDetail> BuildMaterialStockOccupationDetails(IEnumerable<ProductStockOccupationDetail> productStockOccupationDetails)
        {
            // Turns the input into a list so it can be enumerated more than once. A null input
            // becomes an empty list, and the result is then empty.
            productStockOccupationDetails = productStockOccupationDetails?.ToList() ?? new List<ProductStockOccupationDetail>();

            // Distinct string uids of the non-null details, used for a single product lookup.
            var productUids = productStockOccupationDetails.Where(o => o != null).Select(o => o.ProductUid.ToString()).Distinct().ToList();
            // Skips the lookup when there are no uids. A null lookup result is treated as no
            // products.
            var products = productUids.Count == 0
                ? new List<Product>()
                : ProductManager.GetProductByUIds(productUids) ?? new List<Product>();
            // Only products whose isCaseProduct equals 1 are marked for expansion. Every other
            // product passes through unchanged.
            var productsWithSaleableMaterials = new HashSet<long>(products.Where(o => o != null && o.isCaseProduct == 1).Select(o => o.uId));

            // Uses the global set-item table and the unit exchange table as the sources for the
            // expansion.
            return BuildMaterialStockOccupationDetails(productStockOccupationDetails,
                GlobalProperty.CURRENTCASEPRODUCTITEM,
                ProductUnitManager.ProductUnitExchange,
                productsWithSaleableMaterials);
        }

        /// <summary>
        /// Overload for callers that pass their own tables. Every product that has a key in
        /// caseProductItems is marked for expansion, and a null dictionary marks none.
        /// </summary>
        public static IEnumerable<ProductStockOccupationDetail> BuildMaterialStockOccupationDetails(
            IEnumerable<ProductStockOccupationDetail> productStockOccupationDetails,
            IDictionary<long, List<CaseProductItem>> caseProductItems,
            IDictionary<string, decimal> productUnitExchange)
        {
            var productsWithSaleableMaterials = caseProductItems == null
                ? new HashSet<long>()
                : new HashSet<long>(caseProductItems.Keys);
            return BuildMaterialStockOccupationDetails(productStockOccupationDetails, caseProductItems, productUnitExchange, productsWithSaleableMaterials);
        }

        /// <summary>
        /// Maps each non-null detail either to itself or to one generated line per valid material
        /// item, keeping the input order. Null details are dropped.
        /// </summary>
        public static IEnumerable<ProductStockOccupationDetail> BuildMaterialStockOccupationDetails(
            IEnumerable<ProductStockOccupationDetail> productStockOccupationDetails,
            IDictionary<long, List<CaseProductItem>> caseProductItems,
            IDictionary<string, decimal> productUnitExchange,
            ISet<long> productsWithSaleableMaterials)
        {
            var result = new List<ProductStockOccupationDetail>();
            if (productStockOccupationDetails == null)
                return result;

            foreach (var detail in productStockOccupationDetails)
            {
                if (detail == null)
                    continue;

                // Products not marked for expansion, or all products when the set is null, are
                // kept as they are.
                if (productsWithSaleableMaterials == null || !productsWithSaleableMaterials.Contains(detail.ProductUid))
                {
                    result.Add(detail);
                    continue;
                }

                // A marked product with no item list or an empty one is also kept as is, so its
                // stock change is not lost.
                if (caseProductItems == null || !caseProductItems.TryGetValue(detail.ProductUid, out var items) || items == null || items.Count == 0)
                {
                    result.Add(detail);
                    continue;
                }

                // Ignores items with a non-positive material uid or a zero quantity. For example,
                // items (uid 10, qty 0.5) and (uid 11, qty 0) give one line, for uid 10.
                var generated = items
                    .Where(o => o != null && o.caseItemProductUid > 0 && o.caseItemProductQuantity != decimal.Zero)
                    .Select(o => CreateMaterialStockOccupationDetail(detail, o, productUnitExchange))
                    .ToList();

                // When every item was filtered out, the original detail is kept rather than
                // dropping the stock change.
                if (generated.Count > 0)
                    result.AddRange(generated);
                else
                    result.Add(detail);
            }

            return result;
        }

        private static ProductStockOccupationDetail CreateMaterialStockOccupationDetail(
            ProductStockOccupationDetail source,
            CaseProductItem materialItem,
            IDictionary<string, decimal> productUnitExchange)
        {
            // Material quantity is the sold quantity times the quantity per set, then times the
            // unit exchange rate when one exists. For example, 2 sold × 0.5 per set = 1, and with
            // a rate of 1000 the line is 1000.
            var changedQuantity = source.StockChangeNum * materialItem.caseItemProductQuantity;
            // The exchange table is keyed as "materialUid-unitUid". When the key is missing, the
            // rate is taken as 1.
            var unitKey = $"{materialItem.caseItemProductUid}-{materialItem.caseItemProductUnitUid}";
            if (productUnitExchange != null && productUnitExchange.TryGetValue(unitKey, out var exchangeRate))
            {
                changedQuantity *= exchangeRate;
            }

            // Each generated line gets a new UId and the material's uid and quantity. Every other
            // field is copied from the sold-product detail, so it stays linked to the same order
            // and batch.
            return new ProductStockOccupationDetail
            {
                UId = PeltaLin.Infrastructure.Data.UIdGenerator.CreateNew(),
                UserId = source.UserId,
                ProductUid = materialItem.caseItemProductUid,
                BatchNO = source.BatchNO,
                OperationType = source.OperationType,
                OrderType = source.OrderType,
                OrderSn = source.OrderSn,
                StockChangeNum = changedQuantity,
                CreateDatetime = source.CreateDatetime,
                State = source.State
            };
        }

        /// <summary>
        /// Runs PCC clear-table handling after a callback. It does nothing when the item is null or
        /// the callback context carries no PCCData.
        /// </summary>
        private void DoPCCAction(ActionItem actionItem, object actionData, ActionRequestCallbackData requestCallbackData)
        {
            if (actionItem == null)
            {
                return;
            }
            var PCCData = (requestCallbackData.ContextData as ClientContextData)?.PCCData;
            if (PCCData == null)
            {
                return;
            }
            // Only the four action types listed continue. Every other type returns before any
            // table is touched.
            switch (actionItem.ActionType)
            {
                // 现金支付、微信二维码，有可能会进入这段代码
                case 1002:
                // POS端：UniqueCode支付类型，返回本金或者占用的支付也会进入这段代码
                case 2007:
                case 4005:
                case 4012:
                    break;
                default:
                    return;
            }

            // Both services are resolved once and used for the whole loop and the final clear.
            var restaurantTableRepository = ObjectsContainer.GetObject<IRestaurantTableRepository>(false);
            var hangOrderService = ObjectsContainer.GetObject<IHangOrderService>(false);
            // 清台消息
            foreach (var clearTableItem in PCCData.ClearTableItems)
            {
                // Tables linked to a queue table rule are first emptied through EmptyTableForPCC,
                // using the id and name from the repository record.
                if (restaurantTableRepository.IsExistQueueTableRuleItemRelate(clearTableItem.tableUid))
                {
                    var restaurantTable = restaurantTableRepository.GetRestaurantTableByUId(clearTableItem.tableUid);
                    hangOrderService.EmptyTableForPCC(new PeltaLin.Domain.Objects.PCC.EmptyTableRequestModel
                    {
                        tableUid = restaurantTable.UId,
                        tableName = restaurantTable.Name
                    });
                }
            }
            var message = string.Empty;
            // All clear-table items are then cleared in one request under the cashier from
            // PCCData. The returned message is not used.
            hangOrderService.ClearTable(new ClearTableRequestModel { cashierUid = PCCData.CashierUid, clearTableItems = PCCData.ClearTableItems }, out message);
        }

        /// <summary>
        /// True only when the message type is in _handledMessageTypes. A null message passes a null
        /// type to that lookup.
        /// </summary>
        public bool CanHandle(Message message) => _handledMessageTypes.Contains(message?.Type);

        /// <summary>
        /// Registers this instance as the handler for each type in _handledMessageTypes, so
        /// notifications of those types are sent to Handle.
        /// </summary>
        private void InitMessageHandler()
        {
            var notificationService = InstanceFactory.Current.GetInstance<INotificationService>();
            foreach (var messageType in _handledMessageTypes)
            {
                notificationService.RegisterHandler(messageType, null, handler: this);
            }
        }

        /// <summary>
        /// Dispatches on the message type string. Types not listed are ignored.
        /// </summary>
        void IMessageHandler.Handle(Message message)
        {
            switch (message.Type)
            {
                case "WebOrder":
                    {
                        // Shows the order form as a modal on top of other windows. After it
                        // closes, the current customer is reset to an empty Customer.
                        using (var form = new ProductOrder.frmProductOrder())
                        {
                            form.TopMost = true;
                            form.ShowDialogEx();
                            GlobalProperty.CURRENTCUSTOMER = new Customer();
                        }
                        break;
                    }
                case "SelfServiceOrder":
                    {
                        SelectSelfOrder();
                        break;
                    }
                case "ProductRequest":
                    {
                        // Sets the default message-center view first, so the reload and the select
                        // command below act on the product-request reminder view.
                        MessageCenterViewModel.Current.SetDefualtOpenView(MessageCenterMessageType.ProductRequestRemind);
                        var remindVM = MessageCenterViewModel.Current.DefualtOpenView?.ViewModel as ProductRequestRemindViewModel;
                        remindVM?.ReLoad();
                        Views.ViewCommandExecutor.RunCommand(MessageCenterViewModel.Current.DefualtOpenView.SelectCommand, null);
                        break;
                    }
                case "ProductTransfer":
                    {
                        // Dispatches again on the business key. Any other key does nothing.
                        switch (message.BusinessKey)
                        {
                            case "acceptanceNotice":
                                {
                                    // 新增跳转到门店验收页往来单
                                    var tabItemVM = MessageCenterViewModel.Current.GetTabItemViewModel(MessageCenterMessageType.AcceptanceNotice);
                                    // The acceptance sheet opens only when the tab's view model is
                                    // an AcceptanceNoticeViewModel.
                                    if (tabItemVM.ViewModel is AcceptanceNoticeViewModel acceptanceVM)
                                    {
                                        acceptanceVM.ShowChainStoreReceiveSheet();
                                    }
                                    break;
                                }
                            case "productRequest":
                            case "productTransfer":
                                {
                                    using (var form = new frmArrival())
                                    {
                                        form.ShowDialogEx();
                                    }
                                    break;
                                }
                        }
                        break;
                    }
                case "Appointment":
                    {
                        // 处理预约消息
                        using (var messageForm = Views.ViewLocatorFactory.GetViewLocator().GoWithForm(new Views.Pages.ChineseFoodAppointmentPage(new AppointmentViewModel())))
                        {
                            messageForm.ShowDialogEx();
                        }
                        break;
                    }
                case "ProductPriceSchedule":
                    {
                        //商品价格审核抄送消息处理
                        if (!PosClientContext.UseOemMode)
                        {
                            MessageCenterViewModel.Current.SetDefualtOpenView(MessageCenterMessageType.ProductPriceSchedule);
                            var remindVM = MessageCenterViewModel.Current.DefualtOpenView?.ViewModel as ProductPriceScheduleViewModel;
                            remindVM?.ReLoad();
                            Views.ViewCommandExecutor.RunCommand(MessageCenterViewModel.Current.DefualtOpenView.SelectCommand, null);
                        }
                    }
                    break;
            }

        }

        #region UI属性
        /// <summary>
        /// 区域面板背景
        /// </summary>
        public System.Windows.Media.Brush AreaListBackgroundBrush
        {
            // Built lazily on first read from the current light or dark setting. The setter raises
            // a change notification so bound views redraw.
            get
            {
                if (areaListBackgroundBrush == null)
                {
                    areaListBackgroundBrush = CreateTableMainBackgroundBrush("#003A59", "#012E50");
                }
                return areaListBackgroundBrush;
            }
            set
            {
                areaListBackgroundBrush = value;
                NotifyPropertyChanged(T => T.AreaListBackgroundBrush);
            }
        }

        /// <summary>
        /// 区域选中背景
        /// </summary>
        public System.Windows.Media.Brush AreaListSelectedBackgroundBrush
        {
            get
            {
                if (areaListSelectedBackgroundBrush == null)
                {
                    areaListSelectedBackgroundBrush = CreateAreaListSelectedBackgroundBrush();
                }
                return areaListSelectedBackgroundBrush;
            }
            set
            {
                areaListSelectedBackgroundBrush = value;
                NotifyPropertyChanged(T => T.AreaListSelectedBackgroundBrush);
            }
        }

        /// <summary>
        /// 区域数据页码背景
        /// </summary>
        public System.Windows.Media.Brush AreaListPagerBackgroundBrush
        {
            get
            {
                if (areaListPagerBackgroundBrush == null)
                {
                    areaListPagerBackgroundBrush = CreateTableMainBackgroundBrush("#FFFFFF", "#102331");
                }
                return areaListPagerBackgroundBrush;
            }
            set
            {
                areaListPagerBackgroundBrush = value;
                NotifyPropertyChanged(T => T.AreaListPagerBackgroundBrush);
            }
        }

        /// <summary>
        /// 区域数据页码字体
        /// </summary>
        public System.Windows.Media.Brush AreaListPagerForegroundBrush
        {
            get
            {
                if (areaListPagerForegroundBrush == null)
                {
                    //在浅色背景模式，应该相对应的换#333333的字体颜色
                    areaListPagerForegroundBrush = CreateTableMainBackgroundBrush("#333333", "#FFFFFF");
                }
                return areaListPagerForegroundBrush;
            }
            set
            {
                areaListPagerForegroundBrush = value;
                NotifyPropertyChanged(T => T.AreaListPagerForegroundBrush);
            }
        }

        /// <summary>
        /// 区域数据背景
        /// </summary>
        public System.Windows.Media.Brush TableMainBackgroundBrush
        {
            get
            {
                if (tableMainBackgroundBrush == null)
                {
                    tableMainBackgroundBrush = CreateTableMainBackgroundBrush("#FFFFFF", "#062E61");
                }
                return tableMainBackgroundBrush;
            }
            set
            {
                tableMainBackgroundBrush = value;
                NotifyPropertyChanged(T => T.TableMainBackgroundBrush);
            }
        }
        /// <summary>
        /// Like the other brushes, it is created lazily with a light and a dark colour, and the
        /// setter raises a change notification.
        /// </summary>
        public System.Windows.Media.Brush TableMainLorroDorBackgroundBrush
        {
            get
            {
                if (tableMainLorroDorBackgroundBrush == null)
                {
                    tableMainLorroDorBackgroundBrush = CreateTableMainBackgroundBrush("#F5F5F5", "#062E61");
                }
                return tableMainLorroDorBackgroundBrush;
            }
            set
            {
                tableMainLorroDorBackgroundBrush = value;
                NotifyPropertyChanged(T => T.TableMainLorroDorBackgroundBrush);
            }
        }

        /// <summary>
        /// 刷新餐位图所有背景画刷（切换浅色/暗色模式时调用）
        /// </summary>
        public void RefreshTableMainBackgroundMode()
        {
            AreaListBackgroundBrush = CreateTableMainBackgroundBrush("#003A59", "#012E50");
            AreaListSelectedBackgroundBrush = CreateAreaListSelectedBackgroundBrush();
            AreaListPagerBackgroundBrush = CreateTableMainBackgroundBrush("#FFFFFF", "#102331");
            AreaListPagerForegroundBrush = CreateTableMainBackgroundBrush("#333333", "#FFFFFF");
            TableMainBackgroundBrush = CreateTableMainBackgroundBrush("#FFFFFF", "#062E61");
            TableMainLorroDorBackgroundBrush = CreateTableMainBackgroundBrush("#F5F5F5", "#062E61");
        }

        /// <summary>
        /// Reads the mode setting on every call and picks the light or dark hex colour. If the
        /// conversion fails or throws, white is returned.
        /// </summary>
        private System.Windows.Media.Brush CreateTableMainBackgroundBrush(string lightColor, string darkColor)
        {
            try
            {
                var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                var tableMainBackgroundMode = systemSettingRepository.GetValue(SystemSettingKey.TableMainBackgroundMode, string.Empty);
                var isDarkMode = TableMainBackgroundModeSettingHelper.IsDarkMode(tableMainBackgroundMode);
                var color = isDarkMode ? darkColor : lightColor;
                // BrushConverter parses the hex string into a solid brush. A null result falls
                // back to white.
                return new BrushConverter().ConvertFromString(color) as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.White;
            }
            catch
            {
                return System.Windows.Media.Brushes.White;
            }
        }

        /// <summary>
        /// In dark mode, uses solid #1D77F2. Otherwise, and on any exception, uses white with alpha
        /// 0x21 (33 of 255, about 13% opacity).
        /// </summary>
        private System.Windows.Media.Brush CreateAreaListSelectedBackgroundBrush()
        {
            try
            {
                var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                var tableMainBackgroundMode = systemSettingRepository.GetValue(SystemSettingKey.TableMainBackgroundMode, string.Empty);
                var isDarkMode = TableMainBackgroundModeSettingHelper.IsDarkMode(tableMainBackgroundMode);

                if (isDarkMode)
                {
                    return new BrushConverter().ConvertFromString("#1D77F2") as System.Windows.Media.Brush ?? System.Windows.Media.Brushes.White;
                }
                return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0x21, 0xFF, 0xFF, 0xFF));
            }
            catch
            {
                return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0x21, 0xFF, 0xFF, 0xFF));
            }
        }
        #endregion

        /// <summary>
        /// Subscribes to host client events and combo reminders on the publisher thread. It also
        /// subscribes to print-error events with the callback from PrintFailedCallBack.
        /// </summary>
        private void InitEventAction()
        {
            new HostClientEvent().AddEventHandler(EventActionHandle, ThreadOption.PublisherThread, true);
            EventAggregatorFactory.GetInstance().GetEvent<PubSubEvent<PrintErrorEventArgs>>().Subscribe(PrintFailedCallBack());

            //开台套餐内的商品提醒
            new ComboGroupForOpenTableRemindEvent().AddEventHandler(OpenComboGroupForOpenTableRemind, ThreadOption.PublisherThread, false);
        }

        /// <summary>
        /// Shows the combo reminder only when the user config value is "1" and the shopping cart
        /// has a table with a positive uid.
        /// </summary>
        private void OpenComboGroupForOpenTableRemind(ComboGroupForOpenTableRemindArgs args)
        {
            var repo = InstanceFactory.Current.GetInstance<IUserConfigRepository>();
            if (repo.EqualsValue(UserConfigKeys.ComboGroupForOpenTableRemind, "1"))
            {
                var tableStatus = ShoppingcartViewModel.Current.CurrentTableStatus;
                if (tableStatus?.TableUid > 0)
                {
                    var vm = new ComboGroupForOpenTableRemindViewModel(tableStatus, ShoppingcartViewModel.Current.ShoppingcartInstance, args.ComboGroupItems);
                    // An empty RefundInfo means there is nothing to remind, so no window is shown.
                    if (string.IsNullOrEmpty(vm.RefundInfo))
                    {
                        return;
                    }
                    var view = new ComboGroupForOpenTableRemindWindow() { DataContext = vm };
                    view.SetOwner(ShoppingcartViewModel.Current.shoppingCartWindow);
                    // Shown modally and owned by the shopping cart window, so it stays in front of
                    // that window.
                    view.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Sends each host client event type to its static handler. Null arguments and types not
        /// listed are ignored.
        /// </summary>
        private void EventActionHandle(HostClientEventArgs args)
        {
            if (args == null)
            {
                return;
            }
            switch (args.AtionType)
            {
                case HostClientEventAtionType.OpenHostSettingTool:
                    ClientActionManager.TryOpenHostSettingTool();
                    break;
                case HostClientEventAtionType.SyncHostData:
                    ClientActionManager.SyncHostData(args);
                    break;
                case HostClientEventAtionType.HostRoute:
                    ClientActionManager.OpenHostRouteManage(args);
                    break;
                case HostClientEventAtionType.HostPrint:
                    HostPrintManager.DoHostPrint(args);
                    break;

                // Ticket
                case HostClientEventAtionType.SavePaymentStatus:
                    ClientActionManager.SavePaymentStatus(args);
                    break;
                // 支付
                case HostClientEventAtionType.RefundDeposit:
                    ClientActionManager.RefundDeposit(args);
                    break;
                case HostClientEventAtionType.UpdateConnMode:
                    BaseClientAction.UpdateConnMode(args);
                    break;
                case HostClientEventAtionType.AddOrderReplenishment:
                    AddOrderReplenishment();
                    break;
                //西餐会使用
                case HostClientEventAtionType.SavePaymentStatusForWestFood:
                    // The west-food payment status is recognised but has no handler here.
                    break;
                case HostClientEventAtionType.ClearAbnormalPendingOrder:
                    ClientActionManager.ClearAbnormalPendingOrder(args);
                    break;
                case HostClientEventAtionType.HandleAbnormalCouponConsume:
                    ClientActionManager.HandleAbnormalCouponConsume(args);
                    break;
                case HostClientEventAtionType.FuTai:
                    ClientActionManager.FuTai(args);
                    break;
                //kds
                case HostClientEventAtionType.DoKDS:
                    // The KDS call's output message is not used after the call.
                    var msg = string.Empty;
                    HostPrintHelper.DoKDS(args.PrintId, args.KitchenOrder, args.Data, out msg);
                    break;
            }
        }

    }
}
