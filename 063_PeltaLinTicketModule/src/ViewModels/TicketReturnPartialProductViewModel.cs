/*
 * Runs a partial product return for a sale ticket. After a cashier permission check and an online
 * validation, it lists the ticket's returnable items and remaining fees as editable rows, then
 * submits the chosen quantities. ExecuteCore creates the ReturnPartialProductTicketProcess, fills
 * _returnedProducts through BuildReturnProductsInfo and UpdateReturnProductsInfo, and opens the
 * return view bound to this object. The view's start command calls StartReturnProductProcess,
 * which either hands off to a whole-order refund or feeds products and fees into that same process
 * instance before executing it. Changes to row properties keep the total quantity and total amount
 * up to date.
 */
using cn.dalrerio.peltalin.checkout.vo;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.TicketModule.Models;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace PeltaLin.TicketModule.ViewModels
{
    internal class TicketReturnPartialProductViewModel : TicketOperationViewModel
    {
        /// <summary>
        /// Serial number of the current ticket, shown in the return view; it is cleared and reset
        /// on every ticket change.
        /// </summary>
        private string _orderSn;
        /// <summary>
        /// Running sums over all rows, recomputed in full by ReturnedProductInfoPropertyChanged
        /// rather than adjusted by deltas.
        /// </summary>
        private decimal _totalReturnQuantity;
        private decimal _totalReturnAmount;
        /// <summary>
        /// Backing list for the rows; only this class mutates it, while ReturnedProducts exposes a
        /// read-only wrapper over the same instance.
        /// </summary>
        private readonly ObservableCollection<ReturnedProductInfoViewModel> _returnedProducts = new ObservableCollection<ReturnedProductInfoViewModel>();
        private readonly TicketPartialRefundService _ticketPartialRefundService = new TicketPartialRefundService();
        /// <summary>
        /// Created in ExecuteCore and reused by StartReturnProductProcess, so the view must be
        /// opened through ExecuteCore before the start command can run.
        /// </summary>
        private ReturnPartialProductTicketProcess _returnPartialProductTicketProcess;
        /// <summary>
        /// Online validation result taken from the process; StartReturnProductProcess reads
        /// isRefunded from it and does not check it for null, relying on ExecuteCore's early exit
        /// when it is null.
        /// </summary>
        private ValidateTicketResponseModel _refundTicketInfo;
        /// <summary>
        /// Set to true only by the start command after a successful return; ExecuteCore clears it
        /// first and returns it after the view is shown.
        /// </summary>
        private bool _returnProductResult;
        /// <summary>
        /// Passed on to TicketRefundOrderViewModel when a whole-order refund is chosen, and used to
        /// hide this operation for non-sale tickets.
        /// </summary>
        private readonly TicketSelectorViewModel ticketSelector;

        public TicketReturnPartialProductViewModel(TicketSelectorViewModel ticketSelector)
        {
            ShortcutKey = new UIKit.ShortcutKey.ShortcutKey(Key.R, ModifierKeys.Control) { DisplayString = "Ctrl+R" };
            ShortcutKeyDescription = "退款".Localize();
            // The wrapper tracks _returnedProducts live, so clearing or adding rows later is
            // reflected in the bound view without replacing this property.
            ReturnedProducts = new ReadOnlyObservableCollection<ReturnedProductInfoViewModel>(_returnedProducts);

            ShowTicketDetailCommand = new ActionCommand(
                () => TicketViewModel != null,
                ShowTicketDetailHandler);

            // Enabled only while at least one row has a positive ReturnedQuantity;
            // StartReturnProductProcess still repeats that check because it can be reached with
            // stale state.
            StartReturnProductProcessCommand = new ActionCommand(
                () => ReturnedProducts.Any(o => o.ReturnedQuantity > 0),
                () =>
                {
                    var message = string.Empty;
                    if (!StartReturnProductProcess(out message))
                    {
                        // The view is closed before the alert in both branches, so the message
                        // appears over the ticket screen rather than over the return dialog.
                        Controller.CloseReturnProductView();
                        if (string.IsNullOrEmpty(message))
                        {
                            // StartReturnProductProcess leaves message empty for several failures
                            // (no rows selected, failed CheckReturnProducts), so a generic failure
                            // text is substituted here.
                            message = "退货失败！".Localize();
                        }
                        MessageController?.Alert(message);
                        return;
                    }
                    // Must be set before the view closes, because ExecuteCore returns this field
                    // once ShowReturnProductView returns.
                    _returnProductResult = true;
                    Controller.CloseReturnProductView();
                    MessageController.Alert("退货成功！".Localize());
                });

            this.ticketSelector = ticketSelector;
        }

        public ReadOnlyObservableCollection<ReturnedProductInfoViewModel> ReturnedProducts { get; private set; }

        public string OrderSn
        {
            get { return _orderSn; }
            private set
            {
                _orderSn = value;
                RaiseNotifyPropertyChanged("OrderSn");
            }
        }

        public decimal TotalReturnQuantity
        {
            get { return _totalReturnQuantity; }
            private set
            {
                _totalReturnQuantity = value;
                RaiseNotifyPropertyChanged("TotalReturnQuantity");
            }
        }

        public decimal TotalReturnAmount
        {
            get { return _totalReturnAmount; }
            private set
            {
                _totalReturnAmount = value;
                RaiseNotifyPropertyChanged("TotalReturnAmount");
            }
        }

        public ICommand ShowTicketDetailCommand { get; private set; }

        public ICommand StartReturnProductProcessCommand { get; private set; }

        /// <summary>
        /// Handlers are detached before Clear so rows from the previous ticket no longer update
        /// this object's totals.
        /// </summary>
        protected override void OnTicketChanged(TicketViewModel3 oldTicket, TicketViewModel3 newTicket)
        {
            OrderSn = string.Empty;
            foreach (var item in _returnedProducts)
            {
                item.PropertyChanged -= ReturnedProductInfoPropertyChanged;
            }
            _returnedProducts.Clear();
            if (newTicket != null)
            {
                OrderSn = newTicket.Sn;
            }
        }

        /// <summary>
        /// Three gates run in order and the first failure's message is returned: base rules,
        /// payment-method rules, then the partial-refund precheck.
        /// </summary>
        protected override bool CanExecuteOperation(TicketViewModel3 ticket, out string message)
        {
            if (!base.CanExecuteOperation(ticket, out message))
            {
                return false;
            }

            if (!CanOperateWithTicketPayments(ticket, out message))
            {
                return false;
            }

            // Built from the TicketViewModel property rather than the ticket argument, with Mode
            // set to PartialRefund so the precheck applies partial-refund rules.
            var refundServiceModel = new TicketRefundServiceRequestModel
            {
                Mode = TicketRefundServiceMode.PartialRefund,
                TicketSource = TicketViewModel.Ticket,
                TicketItemsSource = TicketViewModel.TicketItems,
                TicketPaymentsSource = TicketViewModel.TicketPayments
            };

            if (!_ticketPartialRefundService.PrecheckRefund(refundServiceModel, out message))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The operation is shown only for sale tickets, and is hidden when the refund-mode setting
        /// is "1" or when the ticket's order source matches the fixed code checked by
        /// IsPreSaleWebOrder.
        /// </summary>
        protected override bool CanVisibleOperation(TicketViewModel3 ticket)
        {
            if (!base.CanVisibleOperation(ticket))
            {
                return false;
            }

            if (ticketSelector.TicketType != TicketType.Sale)
            {
                return false;
            }

            if (IsRefundMode() || IsPreSaleWebOrder(ticket))
            {
                return false;
            }
            return true;
        }

        private bool IsRefundMode()
        {
            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            // True only when the stored user config value equals "1"; any other value, including
            // an absent one, keeps the operation visible.
            return userConfigRepository.EqualsValue(UserConfigKeys.BusinessManagerRefundMode, "1");
        }

        private bool IsPreSaleWebOrder(TicketViewModel3 ticket)
        {
            // A null ticket or inner ticket yields an empty source, which never matches, so such
            // tickets are not treated as this order type.
            var orderSource = (ticket == null || ticket.Ticket == null) ? string.Empty : ticket.Ticket.orderSource;
            // The comparison upper-cases the source first, so a lower-case or mixed-case value
            // from the server still matches.
            return (!string.IsNullOrEmpty(orderSource)) && (orderSource.ToUpper() == "ZIYING_YUSHOU");
        }

        /// <summary>
        /// Returns true only when the return view was shown and the start command then completed; a
        /// denied permission, a failed validation, a missing refund info or no returnable rows all
        /// return false.
        /// </summary>
        protected override bool ExecuteCore()
        {
            // Usage counter is reported before the permission check, so attempts are counted even
            // when they are denied.
            DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.部分退, 1);
            _returnProductResult = false;
            //执行退部分退前，先检查下该账号是否有退货的权限
            var requestCashierAuthEventArgs = new RequestCashierManagerEventArgs
            {
                CashierAuthVerify = new CashierAuthVerify(CashierAuthKey.OrderPartialRefund, false, 1L),
                EnableUseCashierManagerAuth = true
            };
            BaseEvent<RequestCashierManagerEventArgs> requestCashierManagerEvent = new RequestCashierManagerEvent();
            // The event is raised synchronously and its handlers fill IsSuccessed on the same args
            // object, which is read right after.
            requestCashierManagerEvent.RaiseEvent(requestCashierAuthEventArgs);
            // Cleared before the permission result is checked, so a denied attempt never leaves
            // refund info from an earlier ticket behind.
            _refundTicketInfo = null;
            if (requestCashierAuthEventArgs.IsSuccessed)
            {
                var message = string.Empty;
                // A fresh process is created per attempt from the current ticket, its items and
                // its payments.
                _returnPartialProductTicketProcess = new ReturnPartialProductTicketProcess(TicketViewModel.Ticket, TicketViewModel.TicketItems, TicketViewModel.TicketPayments);
                // CanExecute runs behind a loading window; a null result is treated like false,
                // and message is captured through the closure.
                var tipResult = MessageController.LoadingWindow("正在验证部分退条件……".Localize(), () => _returnPartialProductTicketProcess.CanExecute(out message));
                if (!(tipResult.HasValue && tipResult.Value))
                {
                    MessageController.Alert(message);
                    WriteInfoLog("校验失败：" + (message ?? ""));
                    return false;
                }

                // RefundTicketInfo is only read after CanExecute succeeds, and a null value aborts
                // silently with just a log entry.
                _refundTicketInfo = _returnPartialProductTicketProcess.RefundTicketInfo;
                if (_refundTicketInfo == null)
                {
                    WriteInfoLog("未能从线上获取到退款相关信息");
                    return false;
                }

                // Rows are built from all ticket items and the remaining fees, then pruned and
                // updated against the online refund data; the order of these two calls matters
                // because the update works on the built rows.
                BuildReturnProductsInfo(this.TicketViewModel?.TicketItemViewModels, _refundTicketInfo);
                UpdateReturnProductsInfo(_returnPartialProductTicketProcess.RefundTicketInfo);
                // The view opens only if some row can still be returned; for example a ticket
                // whose items were all returned earlier gives zero ReturnableQuantity everywhere
                // and shows the alert instead.
                if (_returnedProducts.Any(o => o.ReturnableQuantity > 0))
                {
                    WriteInfoLog("显示退货界面");
                    Controller.ShowReturnProductView(this);
                    // The value is whatever the start command has set by the time
                    // ShowReturnProductView returns; it stays false if the view is closed without
                    // a successful return.
                    return _returnProductResult;
                }
                MessageController.Alert("当前单据没有可退货的商品！".Localize());
                WriteInfoLog("当前单据没有可退货的商品！");
            }
            return false;
        }

        private void ShowTicketDetailHandler()
        {
            if (TicketViewModel == null)
            {
                return;
            }
            WriteInfoLog("显示订单详情");
            Controller.ShowTicketDetailView(TicketViewModel);
        }

        /// <summary>
        /// Each change recomputes the full sum over every row; for example rows returning 1 and 2
        /// give TotalReturnQuantity 3, and lowering the second to 0 recomputes it as 1.
        /// </summary>
        private void ReturnedProductInfoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ReturnedQuantity")
            {
                TotalReturnQuantity = ReturnedProducts.Sum(o => o.ReturnedQuantity);
            }

            if (e.PropertyName == "TotalReturnedAmount")
            {
                TotalReturnAmount = ReturnedProducts.Sum(o => o.TotalReturnedAmount);
            }
        }

        /// <summary>
        /// Returns false with message left empty for silent failures; the caller then shows a
        /// generic failure text.
        /// </summary>
        private bool StartReturnProductProcess(out string message)
        {
            message = string.Empty;
            if (this.TicketViewModel.Ticket == null)
            {
                WriteInfoLog("ticket为空");
                return false;
            }

            if (!ReturnedProducts.Any(o => o.ReturnedQuantity > 0))
            {
                WriteInfoLog("未选择退货商品！");
                return false;
            }

            // Any row outside 0..SellQuantity rejects the whole submission, even if the other rows
            // are valid.
            if (ReturnedProducts.Any(o => o.ReturnedQuantity < 0 || o.ReturnedQuantity > o.SellQuantity))
            {
                WriteInfoLog("退货数量异常！");
                message = "退货数量异常！";
                return false;
            }

            // Only rows that allow returns and have a quantity in 1..SellQuantity are submitted;
            // rows with AllowReturnProduct false are dropped here without an error.
            var returnedProducts = ReturnedProducts.Where(o => o.AllowReturnProduct).Where(o => o.ReturnedQuantity > 0 && o.ReturnedQuantity <= o.SellQuantity).ToList();
            if (!returnedProducts.Any())
            {
                WriteInfoLog("未选择退货商品");
                return false;
            }

            // Fee rows cannot be returned on their own: if no selected row is a product or package
            // item, the first row's name is reported.
            if (returnedProducts.All(o => o.Type != "product" && o.Type != "package_item"))
            {
                message = string.Format("无法单独退：{0}".Localize(), returnedProducts.FirstOrDefault()?.Name);
                WriteInfoLog(message);
                return false;
            }

            // Checked over every row, fee rows and non-returnable rows included. For example, sold
            // quantities 2 and 1 with returned quantities 2 and 1 give true; returning 2 and 0
            // gives false and stays a partial return.
            var isAllRefund = ReturnedProducts.All(o => o.ReturnedQuantity > 0 && o.ReturnedQuantity == o.SellQuantity);
            // When the online data says no refund has happened yet and everything is selected, the
            // work is delegated to the whole-order refund flow with the same ticket, controllers
            // and selector.
            if (!_refundTicketInfo.isRefunded && isAllRefund)
            {
                WriteInfoLog("开始退所有商品（整单退）");
                var refundOrder = new TicketRefundOrderViewModel(ticketSelector)
                {
                    MessageController = MessageController,
                    Controller = Controller,
                    TicketViewModel = this.TicketViewModel,
                };

                if (!refundOrder.CanExecute)
                {
                    message = "整单退失败！".Localize();
                    return false;
                }
                return refundOrder.Execute();
            }

            WriteInfoLog("开始部分退");

            // Reset clears entries from any earlier submission on this process, so retries in the
            // same view do not add products twice.
            _returnPartialProductTicketProcess.Reset();
            RefundFeeInfo refundFee = null;
            // Products and package items become separate ReturnProductInfo entries; every other
            // row type is folded into a single RefundFeeInfo that is created on demand.
            foreach (var item in returnedProducts)
            {
                if (item.Type == "product")
                {
                    _returnPartialProductTicketProcess.AddReturnedProduct(
                        new ReturnProductInfo(item.TicketItemViewModel.TicketItem, item.TicketItemId, item.ReturnedQuantity, item.TotalReturnedAmount, item.ConsumeByPassPayment));
                }
                else if (item.Type == "package_item")
                {
                    _returnPartialProductTicketProcess.AddReturnedProduct(
                        ReturnProductInfo.CreatePackageItem(item.TicketItemViewModel.TicketItem, item.TicketPackageItemId, item.ReturnedQuantity, item.TotalReturnedAmount));
                }
                else
                {
                    // refundFee stays null when no fee row is selected, and SetRefundFeeInfo is
                    // then skipped.
                    if (refundFee == null)
                    {
                        refundFee = new RefundFeeInfo();
                    }

                    // Each fee type writes its own fields, keeping both the returned amount and
                    // the original amount; the packaging fee stores only the returned amount.
                    if (item.Type == "tax_fee")
                    {
                        refundFee.TaxFee = item.TotalReturnedAmount;
                        refundFee.OriginTaxFee = item.OriginTotalReturnedAmount;
                    }

                    if (item.Type == "service_fee")
                    {
                        refundFee.ServiceFee = item.TotalReturnedAmount;
                        refundFee.OriginServiceFee = item.OriginTotalReturnedAmount;
                    }

                    if (item.Type == "shipping_fee")
                    {
                        refundFee.ShippingFee = item.TotalReturnedAmount;
                        refundFee.OriginShippingFee = item.OriginTotalReturnedAmount;
                    }

                    if (item.Type == "packaging_fee")
                    {
                        refundFee.PackagingFee = item.TotalReturnedAmount;
                    }

                    if (item.Type == "meal_fee")
                    {
                        // The meal fee also carries a quantity, because its row is built from a
                        // remaining meal-fee quantity as well as an amount.
                        refundFee.MealFee = new RefundFeeInfo.MealFeeInfo { TotalAmount = item.TotalReturnedAmount, Quantity = item.ReturnedQuantity, OriginTotalAmount = item.OriginTotalReturnedAmount };
                    }
                }
            }

            WriteInfoLog("退货商品：" + string.Join(" ", _returnPartialProductTicketProcess.ReturnedProductInfos.Select(o => o.ToString()).ToList()));
            if (refundFee != null)
            {
                _returnPartialProductTicketProcess.SetRefundFeeInfo(refundFee);
                WriteInfoLog("退费：" + refundFee.ToString());
            }
            // The assembled products and fees are validated by the process before any refund is
            // attempted, and a failure logs the process message or a default text.
            if (!_returnPartialProductTicketProcess.CheckReturnProducts(out message))
            {
                WriteInfoLog(string.IsNullOrWhiteSpace(message) ? "存在不支持退货的商品！".Localize() : message);
                return false;
            }

            // The process calls this callback before refunding: it shows the pending refund
            // payments for confirmation and then the remark page, and returning false cancels the
            // refund.
            _returnPartialProductTicketProcess.BeforeStartRefundCallback = (TicketPartialRefundContext context) =>
            {
                if (this.Controller.ShowConfirmRefundInfoView(context.PendingRefundPayments))
                {
                    var ticketRefundRemarkViewModel = GetTicketRefundRemarkViewModel(this.TicketPayments);
                    var value = Controller?.ShowTicketRefundRemarkPage(ticketRefundRemarkViewModel);
                    if (value != MessageBoxResult.OK)
                    {
                        WriteInfoLog("退出部分退：取消备注");
                        return false;
                    }
                    // The remark entered by the cashier is copied onto the process only after OK,
                    // so a cancelled remark page leaves the process remark unchanged.
                    _returnPartialProductTicketProcess.Remark = ticketRefundRemarkViewModel.RemarkMessage;
                    return true;
                }
                WriteInfoLog("退出部分退：退款金额确认时取消");
                return false;
            };

            WriteInfoLog("开始部分退");
            var tmpMsg = string.Empty;
            // Execute runs behind a loading window with tmpMsg captured by the closure; as with
            // validation, a null result counts as failure.
            var result = MessageController.LoadingWindow("退货中...".Localize(), () => _returnPartialProductTicketProcess.Execute(out tmpMsg));
            if (!(result.HasValue && result.Value))
            {
                if (string.IsNullOrEmpty(tmpMsg))
                {
                    tmpMsg = "退货失败！".Localize();
                }
                message = tmpMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The second parameter is not read; the remaining fees come from the _refundTicketInfo
        /// field, which ExecuteCore sets just before calling this.
        /// </summary>
        private void BuildReturnProductsInfo(IEnumerable<TicketItemViewModel3> ticketItemViewModels, ValidateTicketResponseModel validateTicketResponseModel)
        {
            var index = 0;
            // Old rows are detached and cleared first, so rebuilding never leaves duplicate rows
            // or stale handlers.
            foreach (var item in _returnedProducts)
            {
                item.PropertyChanged -= ReturnedProductInfoPropertyChanged;
            }
            _returnedProducts.Clear();
            foreach (var v in (ticketItemViewModels ?? new List<TicketItemViewModel3>()))
            {
                var ticketItem = v.TicketItem;
                // DiscountTypes is parsed as a JSON list of names, and items that carry the
                // ZEROISING or SUITE discount type get no row.
                if (!string.IsNullOrEmpty(ticketItem.DiscountTypes))
                {
                    var discountTypes = ticketItem.DiscountTypes.ToObject<List<string>>();
                    if (discountTypes.Contains(DiscountType.ZEROISING.ToString()))
                    {
                        continue;
                    }

                    if (discountTypes.Contains(DiscountType.SUITE.ToString()))
                    {
                        continue;
                    }
                }

                // Items whose ProductUId equals either of these two fixed values get no row.
                if (ticketItem.ProductUId != 999912388869479999 && ticketItem.ProductUId != 88881238886947888)
                {
                    // Number is a running 1-based index shared by product rows and the fee rows
                    // added below, so skipped items leave no gaps.
                    var returnedProductInfoViewModel = new ReturnedProductInfoViewModel(v) { Number = ++index };
                    // Detaching before attaching keeps a single subscription per row even if this
                    // row instance was attached before.
                    returnedProductInfoViewModel.PropertyChanged -= ReturnedProductInfoPropertyChanged;
                    returnedProductInfoViewModel.PropertyChanged += ReturnedProductInfoPropertyChanged;
                    _returnedProducts.Add(returnedProductInfoViewModel);
                }
            }

            // Fee rows are added only when the server reports a remaining fee above zero together
            // with its source value.
            var remainTicketRemark = _refundTicketInfo?.refundInfos?.remainTicketRemark;
            if (remainTicketRemark != null)
            {
                if (remainTicketRemark.remainedTaxFee is decimal remainedTaxFee
                    && remainedTaxFee > decimal.Zero
                    && remainTicketRemark.sourceTaxFee is decimal sourceTaxFee)
                {
                    var returnProductInfoViewModel = new ReturnedProductInfoViewModel("tax_fee", remainTicketRemark) { Number = ++index };
                    returnProductInfoViewModel.PropertyChanged -= ReturnedProductInfoPropertyChanged;
                    returnProductInfoViewModel.PropertyChanged += ReturnedProductInfoPropertyChanged;
                    _returnedProducts.Add(returnProductInfoViewModel);
                }

                if (remainTicketRemark.remainedServiceFee is decimal remainedServiceFee
                    && remainedServiceFee > decimal.Zero
                    && remainTicketRemark.sourceServiceFee is decimal sourceServiceFee)
                {
                    var returnProductInfoViewModel = new ReturnedProductInfoViewModel("service_fee", remainTicketRemark) { Number = ++index };
                    returnProductInfoViewModel.PropertyChanged -= ReturnedProductInfoPropertyChanged;
                    returnProductInfoViewModel.PropertyChanged += ReturnedProductInfoPropertyChanged;
                    _returnedProducts.Add(returnProductInfoViewModel);
                }

                if (remainTicketRemark.remainedShippingFee is decimal remainedShippingFee
                    && remainedShippingFee > decimal.Zero
                    && remainTicketRemark.sourceShippingFee is decimal sourceShippingFee)
                {
                    var returnProductInfoViewModel = new ReturnedProductInfoViewModel("shipping_fee", remainTicketRemark) { Number = ++index };
                    returnProductInfoViewModel.PropertyChanged -= ReturnedProductInfoPropertyChanged;
                    returnProductInfoViewModel.PropertyChanged += ReturnedProductInfoPropertyChanged;
                    _returnedProducts.Add(returnProductInfoViewModel);
                }

                // A meal-fee row needs a non-null remaining meal fee with positive remaining and
                // source quantities and amounts; a zero in any of them means nothing is
                // returnable.
                if (remainTicketRemark.remainTicketMealFee != null
                    && remainTicketRemark.remainTicketMealFee.remainedQuantity > decimal.Zero
                    && remainTicketRemark.remainTicketMealFee.remainedTotalMealFee > decimal.Zero
                    && remainTicketRemark.remainTicketMealFee.sourceTotalMealFee > decimal.Zero
                    && remainTicketRemark.remainTicketMealFee.sourceQuantity > decimal.Zero)
                {
                    var returnProductInfoViewModel = new ReturnedProductInfoViewModel("meal_fee", remainTicketRemark) { Number = ++index };
                    returnProductInfoViewModel.PropertyChanged -= ReturnedProductInfoPropertyChanged;
                    returnProductInfoViewModel.PropertyChanged += ReturnedProductInfoPropertyChanged;
                    _returnedProducts.Add(returnProductInfoViewModel);
                }
            }
        }

        /// <summary>
        /// Product rows are matched to online refund items by product id and package-item rows by
        /// package-item id, falling back to product id; unmatched rows are dropped, and fee rows
        /// are left unchanged.
        /// </summary>
        private void UpdateReturnProductsInfo(ValidateTicketResponseModel data)
        {
            if (data == null)
            {
                return;
            }

            if (_returnedProducts == null || !_returnedProducts.Any())
            {
                return;
            }

            var deltaProducts = new List<ReturnedProductInfoViewModel>();
            foreach (var item in this._returnedProducts)
            {
                if (item.Type == "product")
                {
                    // The ticket item's ProductUId is compared as a string, ignoring case; a
                    // missing item gives an empty string, which normally matches nothing.
                    var refundItem = data?.refundInfos?.RefundItems?.FirstOrDefault(o => string.Equals(o.productUid, item.TicketItemViewModel?.TicketItem?.ProductUId.ToString() ?? string.Empty, StringComparison.InvariantCultureIgnoreCase));
                    if (refundItem == null)
                    {
                        deltaProducts.Add(item);
                    }
                    else
                    {
                        // Each matched row is updated with the full row list and the stored refund
                        // info, rather than with only the single matched item.
                        item.UpdateRefundInfo(_returnedProducts, _refundTicketInfo);
                    }
                }
                else if (item.Type == "package_item")
                {
                    var refundPackageItem = data?.refundInfos?.RefundPackageItems?.FirstOrDefault(o => string.Equals(o.ticketPackageItemId, item.TicketPackageItemId.ToString(), StringComparison.InvariantCultureIgnoreCase));
                    var refundItem = refundPackageItem ?? data?.refundInfos?.RefundPackageItems?.FirstOrDefault(o => string.Equals(o.productUid, item.TicketItemViewModel?.TicketItem?.ProductUId.ToString() ?? string.Empty, StringComparison.InvariantCultureIgnoreCase));
                    if (refundItem == null)
                    {
                        deltaProducts.Add(item);
                    }
                    else
                    {
                        item.UpdateRefundInfo(_returnedProducts, _refundTicketInfo);
                    }
                }
            }
            // Removal is deferred until after the loop because removing from the collection while
            // enumerating it would throw.
            deltaProducts.ForEach(o => _returnedProducts.Remove(o));
        }

        /// <summary>
        /// The checkbox starts checked unless the stored setting is something other than "1" (the
        /// default is "1"), and it is shown only for the Catering and RestaurantBill industry
        /// versions.
        /// </summary>
        private TicketRefundRemarkViewModel GetTicketRefundRemarkViewModel(IEnumerable<TicketPayment> ticketPaymentsSource)
        {
            if (ticketPaymentsSource == null)
            {
                ticketPaymentsSource = new List<TicketPayment>();
            }
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            return new TicketRefundRemarkViewModel
            (new RemarkDetail
            {
                CheckBoxText = "打印退货厨打".Localize(),
                FormType = 1,
                ConfirmText = "退货".Localize(),
                IsChecked = systemSettingRepository.GetValue(SystemSettingKey.IsRefundPrintKitchenReceipt, "1") == "1",
                IsShowCheckBox = PosClientContext.IndustryVersion == IndustryVersion.Catering || PosClientContext.IndustryVersion == IndustryVersion.RestaurantBill,
                RemarkTitle = "确认操作退货，退货金额将原路退回给顾客！".Localize(),
                CheckAction = EditIsKitchenPrint
            }
            );
        }

        /// <summary>
        /// Runs when the remark page checkbox is toggled, and stores the choice as "1" or "0" so
        /// the next return starts with the same choice.
        /// </summary>
        private void EditIsKitchenPrint(bool isPrint)
        {
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            systemSettingRepository.Set(SystemSettingKey.IsRefundPrintKitchenReceipt, isPrint ? "1" : "0");
        }

        /// <summary>
        /// Empty messages are dropped; other entries are tagged with the current ticket's serial
        /// number and a fixed partial-return description.
        /// </summary>
        protected override void WriteInfoLog(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }
            Logger.Info(LogBuilder.Create(Ticket?.Sn).AddDescriptionTag("部分退").AddMessage(message ?? string.Empty));
        }
    }
}
