/*
 * Runs a partial product refund against a sold ticket. The caller first runs CanExecute, then
 * collects products with AddReturnedProduct and optional fees with SetRefundFeeInfo. Execute
 * checks the selection, builds a refund context whose total is the products plus fees, and plans
 * per-method refund payments. It then lets BeforeStartRefundCallback cancel, refunds on the local
 * device, submits the partial refund to the server under a new serial number, pulls the resulting
 * return ticket through PullTicket and raises TicketHasBeenRefundedEvent. The selection and fee
 * info persist across calls until Reset clears them.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;

namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// 商品 部分退
    /// </summary>
    class ReturnPartialProductTicketProcess:RefundTicketProcess
    {
        /// <summary>
        /// Optional fees added on top of the product total; null means no fees are refunded and all
        /// fee fields in the request stay null.
        /// </summary>
        private RefundFeeInfo _refundFeeInfo;
        /// <summary>
        /// Server answer stored by CanExecute; its refundable flag gates execution, and it is
        /// passed into the refund context.
        /// </summary>
        private ValidateTicketResponseModel _ticketRefundInfo;
        /// <summary>
        /// Selected lines, at most one per source ticket item UId, as enforced by
        /// AddReturnedProduct.
        /// </summary>
        private List<ReturnProductInfo> _returnedProductInfos = new List<ReturnProductInfo>();
        private TicketPartialRefundService _ticketPartialRefundService = new TicketPartialRefundService();
        /// <summary>
        /// True only after a fully passing CanExecute; Execute clears it when it starts.
        /// </summary>
        private bool _canExecute;

        public ReturnPartialProductTicketProcess(Ticket ticketSource, IEnumerable<TicketItem> ticketItemsSource, IEnumerable<TicketPayment> ticketPaymentsSource) : base(ticketSource, ticketItemsSource, ticketPaymentsSource)
        {
        }

        /// <summary>
        /// Operator remark, joined with the payment remark from the refund context when submitting.
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 正式请求退款前的回调
        /// 如果该回调返回结果为false,则将中断退单，并认为是用户取消了操作
        /// </summary>
        public System.Func<TicketPartialRefundContext, bool> BeforeStartRefundCallback { get; set; }

        /// <summary>
        /// Checks run in order and stop at the first failure: local precheck, re-upload of the sale
        /// when needed, server validation, then the refundable flag. Any failure that leaves a
        /// blank message gets a default text.
        /// </summary>
        public override bool CanExecute(out string message)
        {
            message = string.Empty;
            _canExecute = false;
            var precheckRequest = new TicketRefundServiceRequestModel
            {
                Mode = TicketRefundServiceMode.Normal,
                TicketSource = TicketSource,
                TicketItemsSource = TicketItemsSource,
                TicketPaymentsSource = TicketPaymentsSource,
            };
            if (!_ticketPartialRefundService.PrecheckRefund(precheckRequest, out message))
            {
                if (string.IsNullOrEmpty(message))
                {
                    message = "当前单据不支持部分退！".Localize();
                }
                return false;
            }

            if (!ReTicketAddIfNecessary(TicketSource, out message))
            {
                if (string.IsNullOrEmpty(message))
                {
                    message = "部分退失败：单据上传失败！".Localize();
                }
                return false;
            }

            if (!ObjectsContainer.GetObject<ITicketServices>().PartRefundValidateTicketV2(TicketSource.UId, out _ticketRefundInfo, out message))
            {
                if (string.IsNullOrEmpty(message))
                {
                    message = "当前单据不支持部分退！".Localize();
                }
                return false;
            }

            // A null response counts as not refundable because the comparison with true fails.
            if (_ticketRefundInfo?.refundable != true)
            {
                message = "当前单据不支持部分退！".Localize();
                return false;
            }

            _canExecute = true;
            return true;
        }

        /// <summary>
        /// Fails with a prompt when nothing is selected; otherwise the service checks the selection
        /// against the source items and supplies the message.
        /// </summary>
        public bool CheckReturnProducts(out string message)
        {
            if (_returnedProductInfos == null || !_returnedProductInfos.Any())
            {
                message = "请先选择需要退货的商品！".Localize();
                return false;
            }

            if (!_ticketPartialRefundService.CheckReturnProducts(TicketItemsSource, _returnedProductInfos, out message))
            {
                return false;
            }

            return true;
        }

        public override bool Execute(out string message)
        {
            message = "";

            // A successful CanExecute just before Execute is reused; otherwise validation runs
            // here.
            if (!_canExecute && !this.CanExecute(out message))
            {
                return false;
            }

            // Cleared so that a later Execute, such as a retry, validates again.
            _canExecute = false;

            if (!this.CheckReturnProducts(out message))
            {
                WriteInfoLog($"[校验选中的商品] 失败：{message ?? string.Empty}");
                return false;
            }

            // The refund total is the sum of RefundTotalAmount over the selected products plus the
            // fee total; e.g. products of 30 and 20 with fees of 5 give 55, and with no fee info
            // the total is just 50.
            var context = this.CreateTicketRefundContext(_returnedProductInfos.Sum(o => o.RefundTotalAmount) + (_refundFeeInfo?.GetTotalRefundAmount() ?? 0));
            // The service fills context.PendingRefundPayments; an empty plan stops the refund
            // before the callback or any device refund.
            _ticketPartialRefundService.GeneratePendingRefundPaymentInfo(context);
            if (context.PendingRefundPayments == null || !context.PendingRefundPayments.Any())
            {
                message = "生成退款方案出错！".Localize();
                WriteInfoLog("生成退款方案出错！");
                return false;
            }
            WriteInfoLog($"生成退款方案：{string.Join(" ", context.PendingRefundPayments.Select(o => o.ToString()).ToList())}");


            // The callback sees the planned payments; returning false ends the refund and leaves
            // message unchanged.
            if (BeforeStartRefundCallback != null && !BeforeStartRefundCallback(context))
            {
                WriteInfoLog("[BeforeStartRefundCallback] 失败！");
                return false;
            }

            // The device refund runs before the server request is built; a blank failure message
            // gets a default text.
            if (!_ticketPartialRefundService.LocalRefund(context, out message))
            {
                if (string.IsNullOrEmpty(message))
                {
                    message = "本地设备退款失败！".Localize();
                }
                WriteInfoLog($"客户端退款失败：{message}");
                return false;
            }

            // The new serial number goes into the request and is later used to fetch and look up
            // the return ticket.
            var newTicketSn = TicketSNBuilder.GetStoreOrderSn();
            long clientTicketId = default;
            var ticketService = ObjectsContainer.GetObject<ITicketServices>();
            bool isSaleRefund = false;
            var remark = MergeRemark(this.Remark, context.PaymentRemark);
            // Package and plain lines go into separate lists, split by IsPackageItem, and payments
            // come from the planned methods with their amounts as strings. The per-unit meal fee
            // is the total divided by the quantity, e.g. 12 over 3 gives 4. The meal fee part is
            // null when the quantity is 0, which avoids dividing by zero.
            var serviceRequest = new TicketPartialRefundRequestModel
            {
                uid = this.TicketSource.UId,
                cashierUid = Cashier.Current.UId,
                refundComment = remark,
                newTicketSn = newTicketSn,
                clientRefundTicketItemList = this._returnedProductInfos.Where(o => !o.IsPackageItem).Select(o => new TicketPartialRefundRequestModel.RefundTicketItem
                {
                    ticketItemId = o.TicketItemId,
                    refundQuantity = o.ReturnQuantity,
                    isCustomerPassProduct = o.ConsumeByPassPayment,
                }).ToList(),
                clientRefundTicketPackageItemList = this._returnedProductInfos.Where(o => o.IsPackageItem).Select(o => new TicketPartialRefundRequestModel.RefundTicketPackageItem
                {
                    ticketPackageItemId = o.TicketPackageItemId,
                    refundQuantity = o.ReturnQuantity
                }).ToList(),
                clientRefundTicketPaymentList = context.PendingRefundPayments.Select(o => new TicketPartialRefundRequestModel.RefundTicketPayment
                {
                    payMethodCode = o.PayMethodCode,
                    amount = o.RefundAmount.ToString(),
                }).ToList(),
                refundCoverCharge = this._refundFeeInfo?.MealFee?.TotalAmount,
                refundCoverChargeOrign = this._refundFeeInfo?.MealFee?.OriginTotalAmount,
                refundMealFee = (this._refundFeeInfo?.MealFee != null && this._refundFeeInfo.MealFee.Quantity != 0) ? new TicketPartialRefundRequestModel.RefundMealFee()
                {
                    mealFee = this._refundFeeInfo.MealFee.TotalAmount / this._refundFeeInfo.MealFee.Quantity,
                    quantity = this._refundFeeInfo.MealFee.Quantity,
                    totalMealFee = this._refundFeeInfo.MealFee.TotalAmount,
                } : null,
                refundServiceFee = this._refundFeeInfo?.ServiceFee,
                refundServiceFeeOrign = this._refundFeeInfo?.OriginServiceFee,
                refundShippingFee = this._refundFeeInfo?.ShippingFee,
                refundShippingFeeOrign = this._refundFeeInfo?.OriginShippingFee,
                refundTaxFee = this._refundFeeInfo?.TaxFee,
                refundTaxFeeOrign = this._refundFeeInfo?.OriginTaxFee
            };
            // When the server call fails but reports isSaleRefund, the flow goes on to pull the
            // return ticket instead of returning false.
            if (!ticketService.PartialRefund(serviceRequest, out clientTicketId, out isSaleRefund, out message))
            {
                if (string.IsNullOrEmpty(message))
                {
                    message = "部分退失败！".Localize();
                }
                WriteInfoLog($"失败！{message}");
                if (!isSaleRefund)
                {
                    return false;
                }
            }

            // PullTicket stores the return ticket through context.Request, which then carries it
            // into the event.
            if (!PullTicket(context.Request, newTicketSn, out message))
            {
                WriteInfoLog($"AddTicket失败：{message}");
                return false;
            }
            // Success also requires the return ticket to be found in the local repository by its
            // serial number.
            if (ObjectsContainer.GetObject<ITicketRepository>().GetByTicketSn(newTicketSn) == null)
            {
                return false;
            }

            // Refund info for the sale is fetched for the event; errMessage is not used.
            var ticketQueryRefundInfoResultModel = new TicketService().GetTicketRefundInfoBySellTicket(this.TicketSource.UId, out var errMessage);
            TicketHasBeenRefundedEvent.Current.RaiseEvent(new TicketHasBeenRefundedEventArgs
            {
                IsBackgroundRefund = false,
                IsRefundOrder = false,
                Ticket = context.Request.Ticket,
                TicketItems = context.Request.TicketItems,
                TicketPayments = context.Request.TicketPayments,
                TicketQueryRefundInfoResultModel = ticketQueryRefundInfoResultModel,
                TicketSource = context.Request.TicketSource,
                TicketItemsSource = context.Request.TicketItemsSource,
                TicketPaymentsSource = context.Request.TicketPaymentsSource,
            });
            WriteInfoLog("成功！");
            return true;
        }

        /// <summary>
        /// Clears the selection and the fees, but not the validation state, the remark or the
        /// callback.
        /// </summary>
        public void Reset()
        {
            this._returnedProductInfos.Clear();
            this._refundFeeInfo = null;
        }

        public void SetRefundFeeInfo(RefundFeeInfo refundFeeInfo)
        {
            this._refundFeeInfo = refundFeeInfo;
        }

        /// <summary>
        /// Silently ignores null input, non-positive quantities, items not on the source ticket,
        /// quantities above the sold quantity and repeats of an already selected item. For example,
        /// with 3 sold a request for 4 is dropped, and a second entry for the same item is dropped
        /// even if its quantity differs.
        /// </summary>
        public void AddReturnedProduct(ReturnProductInfo returnProductInfo)
        {
            if (returnProductInfo == null)
            {
                return;
            }

            var qty = returnProductInfo.ReturnQuantity;
            if (returnProductInfo.ReturnQuantity <= 0)
            {
                return;
            }

            var ticketItemSource = this.TicketItemsSource.FirstOrDefault(o => o.UId == returnProductInfo.TicketItem.UId);
            if (ticketItemSource == null)
            {
                return;
            }

            if (qty > ticketItemSource.Quantity)
            {
                return;
            }

            if (this._returnedProductInfos.Any(o => o.TicketItem.UId == returnProductInfo.TicketItem.UId))
            {
                return;
            }

            this._returnedProductInfos.Add(returnProductInfo);
        }

        /// <summary>
        /// Returns a new list, so changes to the result do not alter the selection.
        /// </summary>
        public IEnumerable<ReturnProductInfo> ReturnedProductInfos => this._returnedProductInfos.ToList();

        /// <summary>
        /// Throws when nothing is selected; on the Execute path, CheckReturnProducts has already
        /// ruled that out.
        /// </summary>
        private TicketPartialRefundContext CreateTicketRefundContext(decimal refundTotalAmount)
        {
            if (!this._returnedProductInfos.Any())
            {
                throw new System.InvalidOperationException();
            }

            return new TicketPartialRefundContext(new TicketRefundServiceRequestModel
            {
                Mode = TicketRefundServiceMode.Normal,
                TicketSource = TicketSource,
                TicketItemsSource = TicketItemsSource,
                TicketPaymentsSource = TicketPaymentsSource,
                RefundTotalAmount = refundTotalAmount,
            }, _returnedProductInfos, _ticketRefundInfo);
        }

        /// <summary>
        /// Blank messages are skipped; entries are tagged with the source ticket serial number.
        /// </summary>
        protected override void WriteInfoLog(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }
            Logger.Info(LogBuilder.Create(TicketSource?.Sn).AddDescriptionTag("部分退").AddMessage(message ?? string.Empty));
        }

        public ValidateTicketResponseModel RefundTicketInfo => this._ticketRefundInfo;

        /// <summary>
        /// Returns whichever remark is non-blank, or both joined by a full-width semicolon; e.g. A
        /// and B give A；B. When the remark is blank, the payment remark is returned, or an empty
        /// string when it is null.
        /// </summary>
        private static string MergeRemark(string remark, string paymentRemark)
        {
            if (string.IsNullOrWhiteSpace(remark))
            {
                return paymentRemark ?? string.Empty;
            }

            if (string.IsNullOrWhiteSpace(paymentRemark))
            {
                return remark;
            }

            return string.Format("{0}；{1}", remark, paymentRemark);
        }
    }
}
