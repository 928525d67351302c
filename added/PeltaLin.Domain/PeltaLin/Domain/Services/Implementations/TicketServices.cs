/*
 * Gives the till its brand numbers, line-up numbers, order sequence and print texts, and uploads
 * and refunds tickets. Brand numbers come from the number service through
 * GenerateOrderTableNumber. GetLineUp uses them for web orders; for store tickets it counts on
 * from the day's last line-up number in the local ticket table. Uploads convert tickets with
 * ConvertTicketsToRequest, reading lines and payments from ITicketRepository, and post them
 * through SubmitTicketRequest; SubmitAbnormalTicket then marks the local ticket as sent and
 * complete. Refunds go to a new TicketRefundWorkspace on each call, and members without a body
 * throw NotSupportedException.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Tickets;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 订单服务：牌号（桌位号）经取号服务（RemoteServicePaths.GenerateOrderTableNumber）生成。
    /// Written from its callers: the online brand number of OnlineBrandService (Domain and
    /// PaymentModule) for a ticket and for a web order; mapped by ObjectInitializer and HostService's
    /// ObjectsContainerConfig. ConvertRequestToTicket (ExpressServiceManage's OrderViewModel) is not
    /// written: the built TicketAddRequestModel.Ticket holds only sourceOrderInfo and customerUid,
    /// none of the ticket's own fields, items or payments it would convert. Members no built caller
    /// uses throw NotSupportedException.
    /// </summary>
    public partial class TicketServices : ITicketServices
    {
        /// <summary>
        /// 按小票号生成牌号；失败时 msg 说明原因并返回 false（调用方按本地规则取号）。
        /// </summary>
        public bool GenerateOrderTableNumber(string ticketSn, out string brandNumber, out string msg)
        {
            // A till ticket fills only sn in the request; the web-order overload fills webNo and
            // deliveryPlatform instead.
            return GenerateOrderTableNumber(new GenerateOrderTableNumberRequestModel() { sn = ticketSn }, out brandNumber, out msg);
        }

        /// <summary>
        /// 按网单号与订单来源（外卖平台）生成牌号；失败时 msg 说明原因并返回 false。
        /// </summary>
        public bool GenerateOrderTableNumber(string orderNo, string orderSource, out string brandNumber, out string msg)
        {
            // orderSource is sent as the delivery platform together with the web order number.
            return GenerateOrderTableNumber(new GenerateOrderTableNumberRequestModel() { webNo = orderNo, deliveryPlatform = orderSource }, out brandNumber, out msg);
        }

        private bool GenerateOrderTableNumber(GenerateOrderTableNumberRequestModel request, out string brandNumber, out string msg)
        {
            // Both outs start empty, so any failure returns an empty brandNumber.
            brandNumber = string.Empty;
            msg = string.Empty;
            try
            {
                var result = this.DoOrderNumberApiRequest<GenerateOrderTableNumberRequestModel, ApiResult<string>>(RemoteServicePaths.GenerateOrderTableNumber, request);
                // A success status with an empty number still counts as a failure; the server's
                // message is then logged and returned.
                if (result.Status == ResponseStatus.Success && !string.IsNullOrEmpty(result.Data))
                {
                    brandNumber = result.Data;
                    return true;
                }
                msg = result.GetMessage();
                LoggerFactory.GetLogger().ErrorAsync("GenerateOrderTableNumber:" + msg);
            }
            catch (Exception ex)
            {
                // Exceptions are logged, and their message becomes msg instead of being thrown to
                // the caller.
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("GenerateOrderTableNumber:获取牌号出错", ex);
            }
            return false;
        }

        /// <summary>
        /// A ticket the server returns (the ticket module pulls a return ticket after a refund) as
        /// the till's ticket with its lines and payments, the counterpart of ConvertTicketToRequest;
        /// it is uploaded already (sent state 0) and complete. Lines the server gives no id get a
        /// new one.
        /// </summary>
        public Ticket ConvertRequestToTicket(TicketAddRequestModel.Ticket ticketModel, out List<TicketItem> ticketItems, out List<TicketPayment> ticketPayments)
        {
            // Both lists are null only when ticketModel is null; otherwise they are built, and may
            // be empty.
            ticketItems = null;
            ticketPayments = null;
            if (ticketModel == null)
            {
                return null;
            }
            var ticketUid = ticketModel.uid;
            // A line ID of 0 means the server gave none, so UIdGenerator makes a fresh uid; every
            // line is linked to the model's ticket uid.
            ticketItems = (ticketModel.ticketItems ?? new List<TicketAddRequestModel.TicketItem>()).Select(o => new TicketItem
            {
                UId = o.ID != 0 ? o.ID : PeltaLin.Infrastructure.Data.UIdGenerator.CreateNew(),
                TicketUId = ticketUid,
                ProductUId = o.productUid,
                Name = o.name,
                SellPrice = o.sellPrice,
                Discount = o.discount,
                Quantity = o.quantity,
                TotalAmount = o.totalAmount,
                Remark = o.remark?.remark,
                batchNO = o.batchNo,
                batchCosts = o.batchCosts,
                saleGuiderList = o.saleGuiderList,
                PackageUid = o.PackageUid,
                SellPriceWithoutTax = o.SellPriceWithoutTax,
                TaxFee = o.TaxFee,
                discountDetails = o.discountDetails,
                tagWeighLogSns = o.tagWeighLogSns,
                ticketItemNextConsumptionReminder = o.ticketItemNextConsumptionReminder,
            }).ToList();
            // Payments always get fresh uids, so converting the same model twice gives different
            // payment ids.
            ticketPayments = (ticketModel.ticketpayments ?? new List<TicketAddRequestModel.TicketPayment>()).Select(o => new TicketPayment
            {
                UId = PeltaLin.Infrastructure.Data.UIdGenerator.CreateNew(),
                TicketUId = ticketUid,
                PayMethodCode = o.payMethodCode,
                PayMethod = o.payMethod,
                Amount = o.amount,
            }).ToList();
            // A null userId becomes 0. IsComplete 1 and SentState 0 are the same values
            // SubmitAbnormalTicket writes after a successful upload.
            return new Ticket
            {
                UId = ticketUid,
                UserId = ticketModel.userId ?? 0,
                Sn = ticketModel.sn,
                Datetime = ticketModel.datetime,
                CashierId = ticketModel.cashierUid,
                TotalAmount = ticketModel.totalAmount,
                Discount = ticketModel.discount,
                TaxFee = ticketModel.taxFee,
                ServiceFee = ticketModel.serviceFee,
                CustomerPoint = ticketModel.customerPoint,
                Remark = ticketModel.remark,
                WebOrderNO = ticketModel.webOrderNo,
                Refund = ticketModel.refund,
                Reversed = ticketModel.reversed,
                saleGuiderList = ticketModel.saleGuiderList,
                discountDetails = ticketModel.discountDetails,
                IsComplete = 1,
                SentState = 0,
            };
        }

        /// <summary>
        /// 反结账前经服务器校验（ReverseValidateTicketV2）；不可反结账时 msg 为服务器的原因。
        /// </summary>
        public bool ReverseValidateTicket(Ticket ticket, out string msg)
        {
            if (ticket == null)
            {
                msg = "单据不存在！";
                return false;
            }
            // These locals exist only because ReverseValidateTicketV2 takes ref parameters.
            ValidateTicketResponseModel refundInfo = null;
            string message = null;
            if (!ReverseValidateTicketV2(ticket.UId, ref refundInfo, ref message))
            {
                // An empty server message is replaced with a generic failure text, so msg is never
                // empty on false.
                msg = string.IsNullOrEmpty(message) ? "反结账校验失败" : message;
                return false;
            }
            msg = string.Empty;
            return true;
        }

        public bool PartRefundValidateTicket(long ticketUid, out string msg)
        {
            throw new NotSupportedException("called by no built file");
        }

        public bool RefundValidateTicket(long ticketUid, out string msg)
        {
            throw new NotSupportedException("called by no built file");
        }

        /// <summary>
        /// The till's tickets, each with its lines and payments read from the till's database, as one
        /// upload request (ConvertTicketToRequest per ticket).
        /// </summary>
        public TicketAddRequestModel ConvertTicketsToRequest(List<Ticket> tickets, bool isUsingCustomerPoint)
        {
            if (tickets == null)
            {
                return null;
            }
            // The repository is fetched once for all tickets. Null tickets are dropped, and each
            // remaining ticket costs two reads, with null results turned into empty lists.
            var ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();
            return new TicketAddRequestModel
            {
                tickets = tickets.Where(o => o != null).Select(o => ConvertTicketToRequest(o,
                    (ticketRepository.GetTicketItemByTicketId(o.UId) ?? Enumerable.Empty<TicketItem>()).ToList(),
                    (ticketRepository.GetTicketPaymentByTicketId(o.UId) ?? Enumerable.Empty<TicketPayment>()).ToList(),
                    isUsingCustomerPoint)).ToList(),
            };
        }

        public bool SubmitTicket_new(List<Ticket> tickets, bool needUploadTicket, out string msg, bool isUsingCustomerPoint = false)
        {
            throw new NotSupportedException("called by no built file");
        }

        /// <summary>
        /// 订单提交：把本机单据（含明细与支付）上传到服务器（RemoteServicePaths.TicketAdd）；失败时 msg 为服务器的原因。
        /// 调用方在成功后改本机的上传状态。
        /// </summary>
        public bool SubmitTicket_new(List<Ticket> tickets, out string msg, bool isUsingCustomerPoint = false)
        {
            // An empty or null list is rejected before anything is converted or sent.
            if (tickets == null || tickets.Count == 0)
            {
                msg = "没有要上传的单据";
                return false;
            }
            return SubmitTicketRequest(ConvertTicketsToRequest(tickets, isUsingCustomerPoint), out msg);
        }

        /// <summary>
        /// 异常订单提交：单据以给定的支付（明细读自本机）上传（RemoteServicePaths.TicketAdd）；成功后本机单据记为已上传、已完成。
        /// </summary>
        public bool SubmitAbnormalTicket(Ticket ticket, IEnumerable<TicketPayment> ticketPayments, out string msg)
        {
            if (ticket == null)
            {
                msg = "单据不存在！";
                return false;
            }
            var ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();
            // Lines come from the local database, but payments come from the caller.
            var items = (ticketRepository.GetTicketItemByTicketId(ticket.UId) ?? Enumerable.Empty<TicketItem>()).ToList();
            // Customer points are sent only when the ticket has a positive
            // appliedCustomerMoneyFromPoint.
            var request = new TicketAddRequestModel
            {
                tickets = new List<TicketAddRequestModel.Ticket> { ConvertTicketToRequest(ticket, items, (ticketPayments ?? Enumerable.Empty<TicketPayment>()).ToList(), ticket.appliedCustomerMoneyFromPoint > 0) },
            };
            if (!SubmitTicketRequest(request, out msg))
            {
                return false;
            }
            // Local state changes only after the server accepts the ticket: sent state is set to 0
            // first, then complete is set to 1.
            ticketRepository.UpdateTicketSentState(ticket.UId, 0);
            ticketRepository.UpdateTicketIsComplete(ticket.UId, 1);
            return true;
        }

        private bool SubmitTicketRequest(TicketAddRequestModel request, out string msg)
        {
            msg = string.Empty;
            try
            {
                // The non-generic ApiResult is used because only the reply's status matters here.
                var result = this.DoJavaApiRequest<TicketAddRequestModel, ApiResult>(RemoteServicePaths.TicketAdd, request);
                if (result.Status == ResponseStatus.Success)
                {
                    return true;
                }
                msg = result.GetMessage();
                // An empty server message is replaced, so msg is never empty on failure.
                if (string.IsNullOrEmpty(msg)) msg = "单据上传失败";
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("SubmitTicket:单据上传出错", ex);
                // The exception's own text is logged but not returned; both failure paths then log
                // the final msg below.
                msg = "单据上传失败";
            }
            LoggerFactory.GetLogger().ErrorAsync("SubmitTicket:" + msg);
            return false;
        }

        public IEnumerable<NeedRemindTicketSimpleInfo> QueryNeedRemindTickets(DateTime startDate, int days, int pageNum, int pageSize, out int count)
        {
            throw new NotSupportedException("called by no built file");
        }

        /// <summary>
        /// 牌号: the line-up number a ticket is called by (frmCashier's checkout, the ticket conversion). A
        /// number already given (the table's label, a number keyed in) is kept. A web order takes the
        /// number service's number for its order when brand numbers are used (UseBrandNumber). A store
        /// ticket, with line-up numbers on (IsLineUp), takes the number after the day's last one, from
        /// LineupMin to LineupMax and round again, behind LineupPrefix. Otherwise it has none.
        /// </summary>
        public string GetLineUp(string markNo, TicketType ticketType, string orderSource, string orderNo = "")
        {
            // A whitespace-only markNo does not count as given and falls through to numbering.
            if (!string.IsNullOrWhiteSpace(markNo))
            {
                return markNo;
            }
            // Any ticket with a non-empty orderNo follows the web-order rule. Without orderNo, or
            // with brand numbers off or failing, it gets an empty number and never a line-up
            // number.
            if (ticketType == TicketType.WebOrder || !string.IsNullOrEmpty(orderNo))
            {
                // Passing true lets GetObject give null, which the condition below treats as brand
                // numbers being off.
                var userConfig = ObjectsContainer.GetObject<IUserConfigRepository>(true);
                string brandNumber;
                string msg;
                if (!string.IsNullOrEmpty(orderNo) && userConfig != null && userConfig.EqualsValue(UserConfigKeys.UseBrandNumber, "1")
                    && GenerateOrderTableNumber(orderNo, orderSource, out brandNumber, out msg))
                {
                    return brandNumber;
                }
                return string.Empty;
            }
            var settings = ObjectsContainer.GetObject<ISystemSettingRepository>(true);
            // IsLineUp defaults to "0", so numbering is off unless the setting is exactly "1".
            if (settings == null || settings.GetValue(SystemSettingKey.IsLineUp, "0") != "1")
            {
                return string.Empty;
            }
            var prefix = settings.GetValue(SystemSettingKey.LineupPrefix, "");
            int min, max;
            // A missing, unreadable or negative minimum falls back to 1.
            if (!int.TryParse(settings.GetValue(SystemSettingKey.LineupMin, "1"), out min) || min < 0) min = 1;
            // An unreadable maximum, or one below min, becomes the larger of min and 999; for
            // example min 1200 and max 1000 give max 1200.
            if (!int.TryParse(settings.GetValue(SystemSettingKey.LineupMax, "999"), out max) || max < min) max = Math.Max(min, 999);
            // The count restarts at min when there is no usable last number.
            int next = min;
            var last = LastLineUpOfToday();
            int lastNumber;
            // The last number counts only if it has the prefix and lies in min up to but excluding
            // max. For example, with prefix "A", "A12" gives A13, while "A999" with max 999 wraps
            // to A1, and "B5" starts again at min.
            if (last != null && last.StartsWith(prefix) && int.TryParse(last.Substring(prefix.Length), out lastNumber) && lastNumber >= min && lastNumber < max)
            {
                next = lastNumber + 1;
            }
            // There is no padding: prefix "A" and next 7 give "A7".
            return prefix + next;
        }

        /// <summary>The line-up number of the day's last ticket, or null.</summary>
        private static string LastLineUpOfToday()
        {
            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.MAIN))
                {
                    // datetime is compared with today's "yyyy-MM-dd" string, so only rows from
                    // midnight on count. Null and empty tabletNO values are skipped, and uId
                    // breaks ties between equal times.
                    var value = connection.ExecuteScalar("SELECT tabletNO FROM ticket WHERE datetime >= @today AND IFNULL(tabletNO, '') <> '' ORDER BY datetime DESC, uId DESC LIMIT 1",
                        new[] { new System.Data.SQLite.SQLiteParameter("@today", DateTime.Today.ToString("yyyy-MM-dd")) });
                    return value == null || value == DBNull.Value ? null : Convert.ToString(value);
                }
            }
            catch (Exception ex)
            {
                // A read error is logged and treated as having no last number, so GetLineUp starts
                // again at min.
                LoggerFactory.GetLogger().ErrorAsync("GetLineUp:读取今日牌号出错", ex);
                return null;
            }
        }

        /// <summary>
        /// 网单的牌号 (the kitchen ticket of a web order): the order's own number, its day sequence
        /// (daySeq, where the web-order module also keeps a generated brand number); without one, the
        /// number service's number for the order when brand numbers are used; else empty (the kitchen
        /// ticket then takes the ticket's own).
        /// </summary>
        public string GetLineUp(SocketOrder socketOrder)
        {
            // daySeq is passed as markNo, so a non-blank day sequence is returned as is and no
            // number is requested.
            return socketOrder == null ? string.Empty : GetLineUp(socketOrder.daySeq, TicketType.WebOrder, socketOrder.OrderSource, socketOrder.OrderNO);
        }

        /// <summary>退款退单：061 TicketRefundWorkspace (source check, conditions, refund ticket, refund channel, source state).</summary>
        public bool DoRefund(TicketRefundServiceMode mode, TicketRefundServiceRequestModel data, Action<ProgressStep> callBack)
        {
            // A new workspace is made for every call, so nothing carries over between refunds.
            return new TicketRefundWorkspace().DoRefund(mode, data, callBack);
        }

        /// <summary>退款预检查：061 TicketRefundWorkspace (source check and the refund conditions).</summary>
        public bool PrecheckRefund(TicketRefundServiceMode mode, TicketRefundServiceRequestModel data, Action<ProgressStep> callBack)
        {
            // As with DoRefund, each precheck uses its own new workspace.
            return new TicketRefundWorkspace().PrecheckRefund(mode, data, callBack);
        }

        /// <summary>
        /// 订单序号：单据在今天本机单据中的序号（按时间从 1 起），只在今天最后 range 张单据中按小票号（或网单号）查找；
        /// 找不到时返回 -1（打印为空）。
        /// </summary>
        public int GetTicketOrderIndex(string ticketSn, string weborderNo, int range = 100)
        {
            // With neither key there is nothing to look up, and -1 is returned without reading the
            // database.
            if (string.IsNullOrEmpty(ticketSn) && string.IsNullOrEmpty(weborderNo))
            {
                return -1;
            }
            try
            {
                // All of today's rows are read in time order, so a row's list position plus 1 is
                // its sequence number.
                var rows = new List<KeyValuePair<string, string>>();
                using (var connection = DBConnectionFactory.Create(Databases.MAIN))
                using (var reader = connection.ExecuteReader("SELECT sn, webOrderNO FROM ticket WHERE datetime >= @today ORDER BY datetime, uId",
                    new System.Data.SQLite.SQLiteParameter("@today", DateTime.Today.ToString("yyyy-MM-dd"))))
                {
                    while (reader.Read())
                    {
                        rows.Add(new KeyValuePair<string, string>(
                            reader.IsDBNull(0) ? null : Convert.ToString(reader.GetValue(0)),
                            reader.IsDBNull(1) ? null : Convert.ToString(reader.GetValue(1))));
                    }
                }
                // The search runs backwards over at most the last range rows. For example, with
                // 250 tickets today and range 100, positions 249 down to 150 are checked; a match
                // at position 200 returns 201, and a ticket at position 10 gives -1.
                for (int i = rows.Count - 1; i >= 0 && i >= rows.Count - range; i--)
                {
                    if ((!string.IsNullOrEmpty(ticketSn) && rows[i].Key == ticketSn)
                        || (!string.IsNullOrEmpty(weborderNo) && rows[i].Value == weborderNo))
                    {
                        return i + 1;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged; the caller gets -1, the same as not found.
                LoggerFactory.GetLogger().ErrorAsync("GetTicketOrderIndex:读取订单序号出错", ex);
            }
            return -1;
        }

        /// <summary>
        /// 订单用券的凭证标识：所用优惠券的名称一行（补打小票时放在备注前）；没有用券时为空。
        /// </summary>
        public string GetConsumePromotionCoupon(List<PromotionCoupon> usedCoupons)
        {
            // Null coupons and empty names are skipped; for example, two coupons named X and Y
            // give "优惠券：X，Y" followed by a line break.
            var names = (usedCoupons ?? new List<PromotionCoupon>()).Where(o => o != null).Select(o => o.Name).Where(o => !string.IsNullOrEmpty(o)).ToList();
            if (names.Count == 0)
            {
                return string.Empty;
            }
            return "优惠券：" + string.Join("，", names) + Environment.NewLine;
        }

        /// <summary>
        /// 会员剩余优惠券：会员的券中本单没有用掉的（按券码），每张一行（名称与到期日）；没有时为空。
        /// </summary>
        public string GetUnUsedCouponInfo(List<CouponDto> allCoupons, List<PromotionCoupon> usedCoupons)
        {
            // A coupon counts as used when its code matches either Code or ActualCode of a used
            // coupon.
            var usedCodes = new HashSet<string>((usedCoupons ?? new List<PromotionCoupon>()).Where(o => o != null)
                .SelectMany(o => new[] { o.Code, o.ActualCode }).Where(o => !string.IsNullOrEmpty(o)));
            // The end date is appended only when it is set; coupons with neither a name nor a date
            // are dropped.
            var lines = (allCoupons ?? new List<CouponDto>()).Where(o => o != null && !usedCodes.Contains(o.Code))
                .Select(o => o.EndTime.HasValue ? o.Name + " " + o.EndTime.Value.ToString("yyyy-MM-dd") : o.Name)
                .Where(o => !string.IsNullOrEmpty(o)).ToList();
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// 订单分页查询（RemoteServicePaths.QueryTicketPages）：postBackParameter 为下一页的游标；失败时返回 null 且游标不变。
        /// </summary>
        public IEnumerable<TicketPageModel> QueryTicketPages(QueryTicketPagesRequestModel requestModel, out PostBackParameter postBackParameter)
        {
            // The cursor starts as the request's own, so a failed call leaves it unchanged; a null
            // request gives a null cursor.
            postBackParameter = requestModel?.postBackParameter;
            try
            {
                var result = this.DoJavaApiRequest<QueryTicketPagesRequestModel, ApiResult<QueryTicketPagesResponseModel>>(RemoteServicePaths.QueryTicketPages, requestModel);
                if (result.Status == ResponseStatus.Success)
                {
                    postBackParameter = result.Data?.postBackParameter;
                    // A success reply without data gives an empty list and a null cursor, and null
                    // is returned only on failure.
                    return result.Data?.result ?? new List<TicketPageModel>();
                }
                LoggerFactory.GetLogger().ErrorAsync("QueryTicketPages:" + result.GetMessage());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("QueryTicketPages:订单分页查询出错", ex);
            }
            return null;
        }

        /// <summary>
        /// 商品名后的优惠类型标识：赠品为【赠】。餐饮与休闲版按手工赠送的优惠明细，其他版本按商品的赠品标记且实价为 0。
        /// </summary>
        public string GetDiscountTypeFlag(TicketItem item)
        {
            if (PosClientContext.IndustryVersion == IndustryVersion.Restaurant || PosClientContext.IndustryVersion == IndustryVersion.Leisure)
            {
                // In these versions only a discount detail of type ITEM_MANUAL_GIFT marks the item
                // as a gift; a null item gives no flag.
                if (item?.discountDetails?.Any(o => o.discountType == "ITEM_MANUAL_GIFT") == true)
                {
                    return "【赠】";
                }
            }
            else if (item?.SdkProduct?.isGift == 1 && item.RealPrice == 0)
            {
                // Other versions need both the product's isGift flag of 1 and a RealPrice of 0; a
                // null item or SdkProduct gives no flag.
                return "【赠】";
            }
            return string.Empty;
        }

        public bool QueryInoviceAmount(string sn, out decimal inoviceAmount, out string msg)
        {
            throw new NotSupportedException("called by no built file");
        }

        /// <summary>
        /// 订单信息编辑：服务端的编辑接口在各部分中都没有（RemoteServicePaths 无此路径），故不发请求，返回 false，msg 说明服务不可用
        /// （调用方据此不改本机单据）。
        /// </summary>
        public bool UpdateTicketInfo(Ticket ticket, List<UpdateTicketPayment> updateTicketPayments, out string msg)
        {
            // No request is made; the message is logged, and the call always returns false.
            msg = "订单信息编辑服务不可用";
            LoggerFactory.GetLogger().ErrorAsync("UpdateTicketInfo:" + msg);
            return false;
        }

        public bool QueryServerPrint(string openid, long customerUid, string sn, out string msg)
        {
            throw new NotSupportedException("called by no built file");
        }
    }
}
