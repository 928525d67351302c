/*
 * Sends member operations to server paths through DoJavaApiRequest and turns each reply into a
 * bool, a value, or null with a reason in msg. Birthday, expiry, coupon, shopping-card and
 * pass-product checks instead work locally on data the Customer already holds. The private helpers
 * PostApi, QueryList and QueryData share one pattern: success returns at once, a server refusal
 * falls back to a fixed message when its own is empty, and every failure is logged. Refresh
 * methods write their results onto the Customer, and ValidateCustomerPassProduct reads back what
 * RefreshValidateCustomerPassProducts stored, calling it first when nothing is stored yet.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 会员服务：会员附加信息、按Uid/支付宝UserId查询会员、线上单据详情经 JavaApi（RemoteServicePaths 中的路径），
    /// 会员次卡可用性经 ValidateCustomerPassProductServices，会员生日为本地计算。
    /// Written from its callers (PosTouch's CustomerManagerEx and the cart: attached info and its refresh onto the
    /// member, which the checkout reads as ValidateCustomerPassProducts; PaymentModule: member birthday, Alipay NFC
    /// member; ExpressServiceManage: online sale and its member). Mapped by ObjectInitializer and HostService's
    /// ObjectsContainerConfig. Members no built caller uses throw NotSupportedException.
    /// </summary>
    public class CustomerServices : ICustomerServices, IBaseServices
    {
        /// <summary>
        /// 按uid查询会员信息；请求失败时返回服务器的结果（data 为空），出错时返回 null。
        /// </summary>
        public CustomerFullInfoResult QueryCustomerByUid(long customrUid, int needFullInfo)
        {
            try
            {
                // Passes 8000 as the timeout argument, as the other member lookups here do; calls
                // without one use DoJavaApiRequest's default.
                var result = this.DoJavaApiRequest<CustomerFullInfoRequest, CustomerFullInfoResult>(RemoteServicePaths.QueryCustomerByUid, new CustomerFullInfoRequest() { customrUid = customrUid, needFullInfo = needFullInfo }, 8000);
                // A non-success response is only logged and still returned, so callers of this
                // overload must check Status themselves; the out overload further down does that.
                if (result.Status != ResponseStatus.Success)
                {
                    LoggerFactory.GetLogger().ErrorAsync("QueryCustomerByUid:" + result.GetMessage());
                }
                return result;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("QueryCustomerByUid:查询会员出错", ex);
                // Only an exception gives null; a failed request returns the response object
                // itself.
                return null;
            }
        }

        /// <summary>
        /// 查询会员附加信息（次卡、购物卡、优惠券等，按请求的 need* 标记）；失败时 msg 为服务器的原因，result 为 null。
        /// </summary>
        public bool QueryAttachedInfo(QueryAttachedInfoRequestModel queryAttachedInfoRequestModel, out CustomerAttachedInfo result, out string msg)
        {
            // Set before the call so that every failure path leaves result null.
            result = null;
            try
            {
                var response = this.DoJavaApiRequest<QueryAttachedInfoRequestModel, QueryAttachedInfoResponseModel>(RemoteServicePaths.QueryAttachedInfo, queryAttachedInfoRequestModel, 8000);
                if (response.Status == ResponseStatus.Success)
                {
                    msg = string.Empty;
                    // The server's data is passed on as sent, so result can be null even though
                    // true is returned.
                    result = response.data;
                    return true;
                }
                msg = response.GetMessage();
                // An empty server message is replaced by a fixed one, so msg is never empty on
                // failure.
                if (string.IsNullOrEmpty(msg)) msg = "查询会员附加信息失败";
            }
            catch (Exception ex)
            {
                // The exception's own message becomes msg and is what gets logged below; the stack
                // trace is not kept.
                msg = ex.Message;
            }
            // Both the refusal path and the exception path fall through to this single log line,
            // while success returns before it.
            LoggerFactory.GetLogger().ErrorAsync("QueryAttachedInfo:" + msg);
            return false;
        }

        /// <summary>
        /// 按会员的附加信息（AttachedInfoResult）刷新会员：次卡可用性（结账读取 ValidateCustomerPassProducts）。
        /// </summary>
        public void RefreshAttachedInfo(Customer customer)
        {
            // Without attached info the member's earlier pass-product results are left as they
            // were, not cleared.
            if (customer?.AttachedInfoResult == null) return;
            // Only pass products are refreshed here; coupons and shopping cards have their own
            // Refresh methods further down.
            RefreshValidateCustomerPassProducts(customer);
        }

        /// <summary>
        /// 线上校验会员附加信息中的次卡，结果放到 customer.ValidateCustomerPassProducts；没有次卡时为空列表，校验失败时为 null。
        /// </summary>
        public void RefreshValidateCustomerPassProducts(Customer customer)
        {
            // customer must not be null here. Duplicate pass-product uids are dropped before the
            // request; for example, uids 5, 5 and 9 send 5 and 9.
            var uids = (customer.AttachedInfoResult?.customerPassProducts ?? new List<CustomerPassProduct>()).Select(o => o.Uid).Distinct().ToList();
            if (uids.Count == 0)
            {
                // An empty list, not null, marks the member as checked with nothing to validate,
                // so ValidateCustomerPassProduct will not call the server again.
                customer.ValidateCustomerPassProducts = new List<ValidateCustomerPassProduct>();
                return;
            }
            // Whatever the validation service returns replaces the previous list; if that is null,
            // the next ValidateCustomerPassProduct call runs this check again.
            customer.ValidateCustomerPassProducts = new ValidateCustomerPassProductServices().ValidateCustomerPassProduct(new ValidateCustomerPassProductRequest() { customerUid = customer.UId, customerPassProductUids = uids });
        }

        /// <summary>
        /// 查询线上单据详情（可要求返回明细Uid）；失败时 msg 为服务器的原因并返回 null。
        /// </summary>
        public TicketAddRequestModel.Ticket GetTicketItemHistory(QueryTicketDetailRequestModel requestModel, out string msg)
        {
            try
            {
                var result = this.DoJavaApiRequest<QueryTicketDetailRequestModel, ApiResult<TicketAddRequestModel.Ticket>>(RemoteServicePaths.QueryTicketDetails, requestModel);
                if (result.Status == ResponseStatus.Success)
                {
                    msg = string.Empty;
                    // Data may be null on success, and the caller then gets null with an empty
                    // msg, whereas failures give null with a reason.
                    return result.Data;
                }
                msg = result.GetMessage();
                if (string.IsNullOrEmpty(msg)) msg = "查询单据详情失败";
            }
            catch (Exception ex)
            {
                // The exception message becomes msg and is logged below without the stack trace.
                msg = ex.Message;
            }
            LoggerFactory.GetLogger().ErrorAsync("GetTicketItemHistory:" + msg);
            return null;
        }

        /// <summary>
        /// 支付宝刷脸/NFC：按支付宝UserId与会员模板查询会员；失败时 msg 为服务器的原因（收银员会看到），customer 为 null。
        /// </summary>
        public bool QueryCustomerByAliUserId(string alipayUId, string templateId, out Customer customer, out string msg)
        {
            customer = null;
            try
            {
                var result = this.DoJavaApiRequest<QueryCustomerByAliUserIdRequestModel, CustomerFullInfoResult>(RemoteServicePaths.QueryCustomerByAliUserId, new QueryCustomerByAliUserIdRequestModel() { aliUserId = alipayUId, templateId = templateId }, 8000);
                if (result.Status == ResponseStatus.Success)
                {
                    msg = string.Empty;
                    // Success is reported even when data is null, so true can come back with a
                    // null customer.
                    customer = result.data;
                    return true;
                }
                msg = result.GetMessage();
                if (string.IsNullOrEmpty(msg)) msg = "查询支付宝会员失败";
            }
            catch (Exception ex)
            {
                // As in the other lookups, the exception message becomes both msg and the logged
                // text.
                msg = ex.Message;
            }
            LoggerFactory.GetLogger().ErrorAsync("QueryCustomerByAliUserId:" + msg);
            return false;
        }

        /// <summary>
        /// 本地计算会员今天是否生日：公历生日的月日，或农历生日的农历月日（闰月按所闰之月）与今天相同。
        /// </summary>
        public bool IsMemberBirthday(Customer customer)
        {
            if (customer == null) return false;
            var today = DateTime.Today;
            // The Gregorian month and day are checked first, and a match ends the method without
            // touching the lunar calendar. A birthday on February 29 only matches in leap years.
            if (customer.Birthday.HasValue && customer.Birthday.Value.Month == today.Month && customer.Birthday.Value.Day == today.Day)
            {
                return true;
            }
            var lunarBirthday = customer.LunarBirthday;
            if (!lunarBirthday.HasValue) return false;
            // ChineseLunisolarCalendar numbers months 1 to 13 in a year with a leap month.
            // GetLeapMonth gives the number of the leap month, which comes right after the month
            // it repeats.
            var calendar = new ChineseLunisolarCalendar();
            int month = calendar.GetMonth(today);
            int leapMonth = calendar.GetLeapMonth(calendar.GetYear(today));
            // Shifting every month from the leap one onward down by one maps the numbers back to 1
            // to 12. For example, with leap month 7 (a leap sixth month), months 7 and 8 become 6
            // and 7, so a sixth-month birthday matches in both the sixth and the leap sixth month.
            if (leapMonth > 0 && month >= leapMonth) month--;
            // Days are compared exactly, so a lunar birthday on day 30 only matches in years when
            // that month has 30 days.
            return lunarBirthday.Value.Month == month && lunarBirthday.Value.Day == calendar.GetDayOfMonth(today);
        }

        public CustomerFaceManageResult CustomerFaceManage(byte[] bmpBytes, CustomerFaceLogin customer, bool isAdd = true, bool isDetect = false) { throw new NotSupportedException(); }
        public IEnumerable<NeedRemindCycleProductItem> QueryPeriodicConsumptionRemind(DateTime startDate, int days, int pageNum, int pageSize, out int count) { throw new NotSupportedException(); }
        public bool AddServiceProject(AddServiceProjectRequestModel data, out string msg) { throw new NotSupportedException(); }
        public IEnumerable<QueryAddServiceProject> QueryCustomerServiceProjects(long customerUId, int pageNum, int pageSize, out int count) { throw new NotSupportedException(); }
        public CustomerCategory GetCustomerCategory(CustomerCategoryRequestModel requestModel) { throw new NotSupportedException(); }
        public IEnumerable<Customer> QueryBirthdayCustomers(ref int totalCount, int days, out string msg, int currentPage = 1, int pageSize = 10) { throw new NotSupportedException(); }
        public IEnumerable<Customer> QueryLunarBirthdayCustomers(ref int totalCount, int days, out string msg, int currentPage = 1, int pageSize = 10) { throw new NotSupportedException(); }
        public IEnumerable<CustomerBabyDto> QueryBabyBirthdayCustomers(ref int totalCount, int days, out string msg, int currentPage = 1, int pageSize = 10) { throw new NotSupportedException(); }
        public IEnumerable<CustomerPetDto> QueryPetBirthdayCustomers(ref int totalCount, int days, out string msg, int currentPage = 1, int pageSize = 10) { throw new NotSupportedException(); }
        public List<CustomerTag> RefreshCustomerTag(Customer customer) { throw new NotSupportedException(); }
        public List<CashCouponDto> RefreshCustomerCashCoupons(Customer customer) { throw new NotSupportedException(); }
        public bool CustomerPayUpgradeCategory(PayUpGradeCategory payUpGradeCategory) { throw new NotSupportedException(); }
        public IEnumerable<QueryNeedRemindServiceProjectItem> QueryNeedRemindServiceProjects(DateTime startDate, int days, int pageNum, int pageSize, out int count) { throw new NotSupportedException(); }
        public bool BuyGiftPackage(BuyGiftPackageRequestModel buyGiftPackageRequestModel, out string msg) { throw new NotSupportedException(); }
        public IEnumerable<QueryCardUsagePageResponseModel> QueryCardUsagePage(QueryCardUsagePageRequestModel model, out int count) { throw new NotSupportedException(); }
        public bool CustomerCameraCoverSave(CustomerCameraRequest customerCamera) { throw new NotSupportedException(); }
        public CustomerCameraDto QueryCustomerCameras(QueryCustomerCameraRequest queryCustomerCameraRequest) { throw new NotSupportedException(); }
        public bool UpdateCustomerNumber(long customerUid, string customerNumber, out string msg) { throw new NotSupportedException(); }
        public IEnumerable<QueryCustomerNeedRemindTicketResponseModel> QueryVaccineProjects(long customerUId, int pageNum, int pageSize, out int count) { throw new NotSupportedException(); }
        public bool ExtendExpireDate(ExtendExpireDateRequestModel extendExpireDateRequestModel, out string msg) { throw new NotSupportedException(); }
        public bool AddOwedAmount(AddOrRefundOwedAmountRequestModel addOrRefundOwedAmountRequestModel, out string msg) { throw new NotSupportedException(); }
        public bool RefundOwedAmount(AddOrRefundOwedAmountRequestModel addOrRefundOwedAmountRequestModel, out string msg) { throw new NotSupportedException(); }
        public RechargeDetailsData QueryRechargeLogDetails(QueryCustomerRechargeLogDetailsReuqestModel queryCustomerRechargeLogDetailsReuqestModel, out string msg) { throw new NotSupportedException(); }
        public List<CouponCode> QueryCustomerCouponCode(long cusotmerId, out string msg) { throw new NotSupportedException(); }
        public RechargeDetails QueryCustomerRechargeLogDetailDto(long rechargeUid, out string msg) { throw new NotSupportedException(); }
        public bool UpgradePrivilegeCard(UpgradePrivilegeCardRequestModel requestModel, out string msg) { throw new NotSupportedException(); }
        public bool CardToCardTransferCoupon(CardToCardTransferCouponRequestModel model, out string msg) { throw new NotSupportedException(); }
        public CustomerPassProduct QueryCustomerPassProductDetailByUid(QueryCustomerPassProductDetailByUidRequestModel requestModel, out string msg) { throw new NotSupportedException(); }
        public List<ExpireDateChangeLog> QueryExpireDateChangeLogsByCustomerUid(QueryExpireDateChangeLogsByCustomerUid requestModel, out string msg) { throw new NotSupportedException(); }
        public CustomerPayUpgradeDetail QueryCustomerPayUpgradeDetail(QueryCustomerPayUpgradeDetailRequestModel requestModel, out string msg) { throw new NotSupportedException(); }
        public bool BatchRecharge(BatchRechargeRequestModel model, out string msg) { throw new NotSupportedException(); }
        public bool UpdateCustomerPassword(UpdateCustomerPasswordRequestModel requestModel, out string msg) { throw new NotSupportedException(); }
        public bool TryGetCustomerBindPrepaidCards(long customerUid, out List<PrepaidCardResult> prepaidCards, out string message) { throw new NotSupportedException(); }

        /// <summary>
        /// 会员卡转账：从一张会员卡的余额转到另一张（RemoteServicePaths.CardToCard）；失败时 msg 为服务器的原因。
        /// </summary>
        public bool CardToCardRecharge(CardToCardRechargeRequestModel model, out string msg)
        {
            msg = string.Empty;
            try
            {
                // Passes 30000 as the timeout argument, larger than the 8000 used by the member
                // lookups.
                var result = this.DoJavaApiRequest<CardToCardRechargeRequestModel, ApiResult>(RemoteServicePaths.CardToCard, model, 30000);
                if (result.Status == ResponseStatus.Success)
                {
                    return true;
                }
                // A server refusal is not logged here, only returned in msg.
                msg = result.GetMessage();
                if (string.IsNullOrEmpty(msg)) msg = "会员卡转账失败";
            }
            catch (Exception ex)
            {
                // The exception is logged, but msg stays the fixed failure text rather than the
                // exception message.
                LoggerFactory.GetLogger().ErrorAsync("CardToCardRecharge:会员卡转账出错", ex);
                msg = "会员卡转账失败";
            }
            return false;
        }

        /// <summary>
        /// 分页查询会员用券记录：服务端的用券记录分页接口在各部分中都没有（RemoteServicePaths 无此路径），
        /// 故不发请求，返回 null，msg 说明查询不可用。
        /// </summary>
        public IEnumerable<CustomerPromotionCouponCodeVO> QueryCustomerCouponCodePage(QueryCustomerCouponCodePageRequestModel requestModel, out int total, out int totalUseCount, out string msg)
        {
            total = 0;
            totalUseCount = 0;
            msg = "会员用券记录查询服务不可用";
            LoggerFactory.GetLogger().ErrorAsync("QueryCustomerCouponCodePage:" + msg);
            return null;
        }

        /// <summary>
        /// 校验会员是否已冻结或已过期（本地）：没有会员或会员期限已过时返回 false，msg 说明原因。
        /// </summary>
        public bool CheckCustomer(Customer customer, out string msg)
        {
            // A uid of zero or less counts as no member.
            if (customer == null || customer.UId <= 0)
            {
                msg = "会员不存在";
                return false;
            }
            // Only the date is compared, so a member whose expiry is today still passes all day,
            // one expiring yesterday fails, and a null ExpiryDate never expires.
            if (customer.ExpiryDate.HasValue && customer.ExpiryDate.Value.Date < DateTime.Today)
            {
                msg = string.Format("会员【{0}】已过期", customer.Name);
                return false;
            }
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// 新增会员（RemoteServicePaths.AddCustomer）：返回服务器的结果；出错时返回失败结果，Message 为原因。
        /// </summary>
        public ApiResult AddCustomer(AddCustomerRequest addCustomerRequest)
        {
            try
            {
                var result = this.DoJavaApiRequest<AddCustomerRequest, ApiResult>(RemoteServicePaths.AddCustomer, addCustomerRequest);
                if (result.Status != ResponseStatus.Success)
                {
                    LoggerFactory.GetLogger().ErrorAsync("AddCustomer:" + result.GetMessage());
                }
                return result;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("AddCustomer:新增会员出错", ex);
                // Exceptions become an Error result, so callers always get a non-null ApiResult to
                // inspect.
                return new ApiResult() { Status = ResponseStatus.Error, Message = "新增会员失败" };
            }
        }

        /// <summary>
        /// 充值退款校验（RemoteServicePaths.RechargeRefundValidate）：服务器判定不可退时 msg 为其给出的原因。
        /// </summary>
        public bool RechargeRefundValidate(RechargeDetails rechargeDetails, long refundRechargeUid, out string msg)
        {
            msg = string.Empty;
            try
            {
                var result = this.DoJavaApiRequest<RechargeRefundValidateReuqestModel, RechargeRefundValidateResponeModel>(RemoteServicePaths.RechargeRefundValidate, CreateRechargeRefundRequest(rechargeDetails, refundRechargeUid));
                // On success the reply's data decides the outcome; on a failed request the server
                // message is used.
                if (result.Status == ResponseStatus.Success)
                {
                    // A success with no data counts as refundable, so only an explicit canBeRefund
                    // of false blocks the refund.
                    if (result.data == null || result.data.canBeRefund)
                    {
                        return true;
                    }
                    // Each server reason goes on its own line; a null list leaves msg empty for
                    // the fallback below.
                    msg = string.Join(Environment.NewLine, result.data.validateErrorMsgs ?? new string[0]);
                }
                else
                {
                    msg = result.GetMessage();
                }
                // Reached both for a refusal and for a failed request, and the fixed text covers
                // an empty reason in either case.
                if (string.IsNullOrEmpty(msg)) msg = "该充值记录不能退款";
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("RechargeRefundValidate:充值退款校验出错", ex);
                msg = "充值退款校验失败";
            }
            return false;
        }

        /// <summary>
        /// 充值退款（RemoteServicePaths.RechargeRefund）；失败时 msg 为服务器的原因。
        /// </summary>
        public bool RechargeRefund(RechargeDetails rechargeDetails, long refundRechargeUid, out string msg)
        {
            // Sends the same model the validation builds, so validation and refund carry identical
            // fields. The model is built before PostApi's try, so a null rechargeDetails throws to
            // the caller here, whereas RechargeRefundValidate catches it.
            return PostApi(RemoteServicePaths.RechargeRefund, CreateRechargeRefundRequest(rechargeDetails, refundRechargeUid), "RechargeRefund", "充值退款失败", out msg);
        }

        private static RechargeRefundValidateReuqestModel CreateRechargeRefundRequest(RechargeDetails rechargeDetails, long refundRechargeUid)
        {
            // A missing signed-in cashier sends cashier uid 0.
            return new RechargeRefundValidateReuqestModel()
            {
                refundDto = new RefundDto()
                {
                    cashierUid = SecurityContext.Cashier == null ? 0L : SecurityContext.Cashier.UId,
                    originalLogUid = rechargeDetails.rechargeUid,
                    originalLogUserId = rechargeDetails.rechargeUserId,
                    payMethodCode = rechargeDetails.payMethodCode,
                    rechargeChannelCode = rechargeDetails.rechargeChannelCode,
                    refundRechargeUid = refundRechargeUid,
                }
            };
        }

        /// <summary>购买权益卡前校验（RemoteServicePaths.BuyPrivilegeCardValidate）。</summary>
        public bool BuyPrivilegeCardValidate(BuyPrivilegeCardValidateRequestModel requestModel, out string msg)
        {
            return PostApi(RemoteServicePaths.BuyPrivilegeCardValidate, requestModel, "BuyPrivilegeCardValidate", "权益卡购买校验失败", out msg);
        }

        /// <summary>购买权益卡（RemoteServicePaths.BuyPrivilegeCard）。</summary>
        public bool BuyPrivilegeCard(BuyPrivilegeCardRequestModel requestModel, out string msg)
        {
            return PostApi(RemoteServicePaths.BuyPrivilegeCard, requestModel, "BuyPrivilegeCard", "购买权益卡失败", out msg);
        }

        /// <summary>激活权益卡（RemoteServicePaths.ActivatePrivilegeCard）。</summary>
        public bool ActivatePrivilegeCard(ActivatePrivilegeCardRequestModel requestModel, out string msg)
        {
            return PostApi(RemoteServicePaths.ActivatePrivilegeCard, requestModel, "ActivatePrivilegeCard", "激活权益卡失败", out msg);
        }

        /// <summary>延长权益卡有效期（RemoteServicePaths.ExtendPrivilegeCard）。</summary>
        public bool ExtendPrivilegeCard(ExtendPrivilegeCardRequestModel requestModel, out string msg)
        {
            return PostApi(RemoteServicePaths.ExtendPrivilegeCard, requestModel, "ExtendPrivilegeCard", "权益卡延期失败", out msg);
        }

        /// <summary>退权益卡（RemoteServicePaths.RefundPrPrivilegeCard）。</summary>
        public bool RefundPrivilegeCard(RefundPrPrivilegeCardRequestModel requestModel, out string msg)
        {
            return PostApi(RemoteServicePaths.RefundPrPrivilegeCard, requestModel, "RefundPrivilegeCard", "权益卡退款失败", out msg);
        }

        /// <summary>
        /// 查询会员的权益卡（RemoteServicePaths.QueryCustomerPrivilegeCards）；失败时返回 null，msg 为原因。
        /// </summary>
        public List<CustomerPrivilegeCard> QueryCustomerPrivilegeCard(long cusotmerId, out string msg)
        {
            try
            {
                var result = this.DoJavaApiRequest<QueryCustomerByUidRequestModel, ApiResult<List<CustomerPrivilegeCard>>>(RemoteServicePaths.QueryCustomerPrivilegeCards, new QueryCustomerByUidRequestModel() { customerUid = cusotmerId });
                if (result.Status == ResponseStatus.Success)
                {
                    msg = string.Empty;
                    return result.Data ?? new List<CustomerPrivilegeCard>();
                }
                msg = result.GetMessage();
                if (string.IsNullOrEmpty(msg)) msg = "查询会员权益卡失败";
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("QueryCustomerPrivilegeCard:查询会员权益卡出错", ex);
                msg = "查询会员权益卡失败";
            }
            LoggerFactory.GetLogger().ErrorAsync("QueryCustomerPrivilegeCard:" + msg);
            return null;
        }

        /// <summary>
        /// 发送消费短信验证码（RemoteServicePaths.SendConsumeSmsValidateCode）；uid 为本次发送事件的uid。
        /// </summary>
        public bool SendConsumeSmsValidateCode(long customerUId, long uid, out string msg)
        {
            return PostApi(RemoteServicePaths.SendConsumeSmsValidateCode, new SendConsumeSmsRequest() { customerUid = customerUId, uid = uid }, "SendConsumeSmsValidateCode", "发送短信验证码失败", out msg);
        }

        /// <summary>
        /// 校验会员输入的消费短信验证码（RemoteServicePaths.CheckConsumeSmsValidateCode）；不对时 msg 为服务器的原因。
        /// </summary>
        public bool CheckConsumeSmsValidateCode(long customerUId, long uid, string validateCode, out string msg)
        {
            return PostApi(RemoteServicePaths.CheckConsumeSmsValidateCode, new CheckConsumeSmsRequest() { customerUid = customerUId, uid = uid, clientInputValidateCode = validateCode }, "CheckConsumeSmsValidateCode", "短信验证码校验失败", out msg);
        }

        /// <summary>退会员次卡（RemoteServicePaths.RefundCustomerPassProduct）；失败时 msg 为服务器的原因。</summary>
        public bool RefundCustomerPassProduct(RefundCustomerPassProductRequestModel model, out string msg)
        {
            return PostApi(RemoteServicePaths.RefundCustomerPassProduct, model, "RefundCustomerPassProduct", "退次卡失败", out msg);
        }

        /// <summary>修改会员资料（RemoteServicePaths.UpdateCustomer）；失败时 message 为服务器的原因。</summary>
        public bool UpdateCustomer(UpdateCustomerRequestModel customer, out string message)
        {
            return PostApi(RemoteServicePaths.UpdateCustomer, customer, "UpdateCustomer", "修改会员失败", out message);
        }

        /// <summary>会员挂失（RemoteServicePaths.ReportTheLoss）。</summary>
        public bool ReportTheLoss(ReportTheLossRequestModel model, out string msg)
        {
            return PostApi(RemoteServicePaths.ReportTheLoss, model, "ReportTheLoss", "会员挂失失败", out msg);
        }

        /// <summary>取消会员挂失（RemoteServicePaths.CancelTheReportOfLoss）。</summary>
        public bool CancelTheReportOfLoss(ReportTheLossRequestModel model, out string msg)
        {
            return PostApi(RemoteServicePaths.CancelTheReportOfLoss, model, "CancelTheReportOfLoss", "取消挂失失败", out msg);
        }

        /// <summary>删除会员亲属关系（RemoteServicePaths.DelKinship）。</summary>
        public bool DelCustomerKinShip(DelCustomerKinShipRequestModel model, out string msg)
        {
            return PostApi(RemoteServicePaths.DelKinship, model, "DelCustomerKinShip", "删除亲属失败", out msg);
        }

        /// <summary>新增（isNew）或修改会员亲属关系（RemoteServicePaths.AddKinship / UpdateKinship）。</summary>
        public bool AddOrUpdateCustomerKinShip(CustomerKinShipRequestModel model, bool isNew, out string msg)
        {
            // isNew chooses both the path and the name used in the log; both paths take the same
            // model.
            return isNew
                ? PostApi(RemoteServicePaths.AddKinship, model, "AddCustomerKinShip", "新增亲属失败", out msg)
                : PostApi(RemoteServicePaths.UpdateKinship, model, "UpdateCustomerKinShip", "修改亲属失败", out msg);
        }

        /// <summary>付费升级退款校验（RemoteServicePaths.RefundPayUpgradeValidate）。</summary>
        public bool RefundPayUpgradeValidate(RefundPayUpgradeValidateRequestModel model, out string msg)
        {
            return PostApi(RemoteServicePaths.RefundPayUpgradeValidate, model, "RefundPayUpgradeValidate", "付费升级退款校验失败", out msg);
        }

        /// <summary>付费升级退款（RemoteServicePaths.RefundPayUpgrade）。</summary>
        public bool RefundPayUpgrade(RefundPayUpgradeValidateRequestModel model, out string msg)
        {
            return PostApi(RemoteServicePaths.RefundPayUpgrade, model, "RefundPayUpgrade", "付费升级退款失败", out msg);
        }

        /// <summary>储值卡余额转入会员（RemoteServicePaths.TransferCardBalanceToCustomer）。</summary>
        public bool TransferCardBalanceToCustomer(TransferCardBalanceToCustomerRequestModel model, out string msg)
        {
            return PostApi(RemoteServicePaths.TransferCardBalanceToCustomer, model, "TransferCardBalanceToCustomer", "余额转入会员失败", out msg);
        }

        /// <summary>
        /// 退礼包（RemoteServicePaths.RefundGiftPackage，支付服务）；失败时 msg 为服务器的原因。
        /// </summary>
        public bool RefundGiftPackage(RefundGiftPackageRequestModel requestModel, out string msg)
        {
            msg = string.Empty;
            try
            {
                // Goes through the payment request path rather than DoJavaApiRequest, with the
                // 30000 timeout argument. The cancel delegate starts null, is passed by ref, and
                // is not read after the call.
                Delegate cancel = null;
                var result = this.DoNewJavaPaymentRequest<RefundGiftPackageRequestModel, ApiResult>(RemoteServicePaths.RefundGiftPackage, requestModel, 30000, ref cancel);
                if (result.Status == ResponseStatus.Success)
                {
                    return true;
                }
                msg = result.GetMessage();
                if (string.IsNullOrEmpty(msg)) msg = "退礼包失败";
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("RefundGiftPackage:退礼包出错", ex);
                msg = "退礼包失败";
            }
            // Reached by both failure paths, so an exception is logged twice: once with the
            // exception and once with the final msg.
            LoggerFactory.GetLogger().ErrorAsync("RefundGiftPackage:" + msg);
            return false;
        }

        /// <summary>会员付费升级记录（RemoteServicePaths.QueryPayUpgradeCategoryLogs）；失败时返回 null。</summary>
        public List<PayUpgradeCategoryLog> QueryPayUpgradeCategoryLogs(QueryPayUpgradeCategoryLogRequestModel requestModel, out string msg)
        {
            // Null on failure; a success without data gives an empty list, as QueryList ensures.
            return QueryList<QueryPayUpgradeCategoryLogRequestModel, PayUpgradeCategoryLog>(RemoteServicePaths.QueryPayUpgradeCategoryLogs, requestModel, "QueryPayUpgradeCategoryLogs", "查询付费升级记录失败", out msg);
        }

        /// <summary>会员的充值记录（RemoteServicePaths.QueryCustomerRechargeLogDetails）；失败时返回 null。</summary>
        public List<RechargeDetails> QueryCustomerRechargeLogDetails(long customerUId, out string msg)
        {
            return QueryList<QueryCustomerByUidRequestModel, RechargeDetails>(RemoteServicePaths.QueryCustomerRechargeLogDetails, new QueryCustomerByUidRequestModel() { customerUid = customerUId }, "QueryCustomerRechargeLogDetails", "查询充值记录失败", out msg);
        }

        /// <summary>会员分类（RemoteServicePaths.GetCustomerCategories）；失败时为空。</summary>
        public IEnumerable<CustomerCategory> GetCustomerCategories()
        {
            string msg;
            // A failure becomes an empty list here, so callers cannot tell it apart from a store
            // with no categories; the reason only reaches the log.
            return QueryList<BaseApiModel, CustomerCategory>(RemoteServicePaths.GetCustomerCategories, new BaseApiModel(), "GetCustomerCategories", "查询会员分类失败", out msg) ?? new List<CustomerCategory>();
        }

        /// <summary>
        /// Shared by the list queries. A success with no data becomes an empty list, so null always
        /// means failure, and msg then says why. Exceptions are logged with the exception and
        /// logged again with the final msg.
        /// </summary>
        private List<TItem> QueryList<TRequest, TItem>(string path, TRequest request, string name, string failMsg, out string msg) where TRequest : PeltaLin.BaseApiModel
        {
            try
            {
                var result = this.DoJavaApiRequest<TRequest, ApiResult<List<TItem>>>(path, request);
                if (result.Status == ResponseStatus.Success)
                {
                    msg = string.Empty;
                    return result.Data ?? new List<TItem>();
                }
                msg = result.GetMessage();
                if (string.IsNullOrEmpty(msg)) msg = failMsg;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(name + ":" + failMsg, ex);
                msg = failMsg;
            }
            LoggerFactory.GetLogger().ErrorAsync(name + ":" + msg);
            return null;
        }

        /// <summary>会员消费历史（RemoteServicePaths.QueryCustomerHistoryTickets）；失败时返回 null，msg 为原因。</summary>
        public QueryCustomerHistoryTicketResponseModel GetCustomerTicketHistory(QueryCustomerHistoryTicketRequestModel requestModel, out string msg)
        {
            return QueryData<QueryCustomerHistoryTicketRequestModel, QueryCustomerHistoryTicketResponseModel>(RemoteServicePaths.QueryCustomerHistoryTickets, requestModel, "GetCustomerTicketHistory", "查询会员消费历史失败", out msg);
        }

        /// <summary>
        /// 会员消费历史的简化明细（RemoteServicePaths.QueryCustomerHistoryTicketSimpleDetails）：返回服务器的结果；失败时返回 null，msg 为原因。
        /// </summary>
        public QueryCustomerHistoryTicketSimpleDetailsResponeModel GetCustomerTicketSimpleDetailsHistory(QueryCustomerHistoryTicketSimpleDetailsRequestModel requestModel, out string msg)
        {
            try
            {
                var result = this.DoJavaApiRequest<QueryCustomerHistoryTicketSimpleDetailsRequestModel, QueryCustomerHistoryTicketSimpleDetailsResponeModel>(RemoteServicePaths.QueryCustomerHistoryTicketSimpleDetails, requestModel);
                if (result.Status == ResponseStatus.Success)
                {
                    msg = string.Empty;
                    // Returns the whole response object rather than only its data.
                    return result;
                }
                msg = result.GetMessage();
                if (string.IsNullOrEmpty(msg)) msg = "查询会员消费明细失败";
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetCustomerTicketSimpleDetailsHistory:查询会员消费明细出错", ex);
                msg = "查询会员消费明细失败";
            }
            LoggerFactory.GetLogger().ErrorAsync("GetCustomerTicketSimpleDetailsHistory:" + msg);
            return null;
        }

        /// <summary>建议退余额（RemoteServicePaths.CalculateSuggestionRefundBalance）；失败时返回 null。</summary>
        public SuggestionRefundBalanceResponseData GetSuggestionRefundBalanceResponseData(QueryCustomerByUidRequestModel model)
        {
            string msg;
            // msg is discarded, so a failure is visible only in the log and as a null result.
            return QueryData<QueryCustomerByUidRequestModel, SuggestionRefundBalanceResponseData>(RemoteServicePaths.CalculateSuggestionRefundBalance, model, "GetSuggestionRefundBalanceResponseData", "计算建议退款金额失败", out msg);
        }

        /// <summary>会员的优惠记录（RemoteServicePaths.QueryCustomerDisctountTickets，一页）；失败时返回 null。</summary>
        public IEnumerable<QueryCustomerDisctountTicket> QueryCustomerDisctountTickets(QueryCustomerDisctountTicketsRequestModel model, out string msg)
        {
            var data = QueryData<QueryCustomerDisctountTicketsRequestModel, QueryCustomerDisctountTicketsResponseModel>(RemoteServicePaths.QueryCustomerDisctountTickets, model, "QueryCustomerDisctountTickets", "查询会员优惠记录失败", out msg);
            // Null stays null to signal failure, while a success without a result list becomes an
            // empty page.
            return data == null ? null : (data.result ?? new List<QueryCustomerDisctountTicket>());
        }

        /// <summary>礼包售卖记录分页（RemoteServicePaths.QuerySellInfoPage）；失败时返回 null。</summary>
        public IEnumerable<SellInfoPage> QuerySellInfoPage(QuerySellInfoPageRequestModel requestModel, out int currPage, out int totalSize, out string msg)
        {
            var data = QueryData<QuerySellInfoPageRequestModel, QuerySellInfoPageResponseModel>(RemoteServicePaths.QuerySellInfoPage, requestModel, "QuerySellInfoPage", "查询礼包记录失败", out msg);
            // Both paging numbers are 0 when the query failed or the server left them out.
            currPage = data?.currPage ?? 0;
            totalSize = data?.totalSize ?? 0;
            return data == null ? null : (data.result ?? new List<SellInfoPage>());
        }

        /// <summary>
        /// Like QueryList, but for a single object. Success returns Data as it is, which may be
        /// null, so for these callers null can also mean a success without data, told apart only by
        /// msg being empty.
        /// </summary>
        private TData QueryData<TRequest, TData>(string path, TRequest request, string name, string failMsg, out string msg) where TRequest : PeltaLin.BaseApiModel where TData : class
        {
            try
            {
                // Every caller goes through the default timeout, since no timeout argument is
                // passed.
                var result = this.DoJavaApiRequest<TRequest, ApiResult<TData>>(path, request);
                if (result.Status == ResponseStatus.Success)
                {
                    msg = string.Empty;
                    return result.Data;
                }
                msg = result.GetMessage();
                if (string.IsNullOrEmpty(msg)) msg = failMsg;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(name + ":" + failMsg, ex);
                msg = failMsg;
            }
            LoggerFactory.GetLogger().ErrorAsync(name + ":" + msg);
            return null;
        }

        /// <summary>
        /// 按uid查询会员（QueryCustomerByUid）；失败时 msg 为服务器的原因，customer 为 null。
        /// </summary>
        public bool QueryCustomerByUid(long customrUid, int needFullInfo, out Customer customer, out string msg)
        {
            customer = null;
            // Delegates to the overload above, which has already logged any failed request.
            var result = QueryCustomerByUid(customrUid, needFullInfo);
            // A success with null data is treated as a failure here, unlike in
            // QueryCustomerByAliUserId.
            if (result != null && result.Status == ResponseStatus.Success && result.data != null)
            {
                msg = string.Empty;
                customer = result.data;
                return true;
            }
            // result is null only after an exception, and the fixed message is then used.
            msg = result?.GetMessage();
            if (string.IsNullOrEmpty(msg)) msg = "查询会员失败";
            return false;
        }

        /// <summary>
        /// 会员的优惠券：会员附加信息中的券码，名称与有效期取本机的优惠券；在有效期内的 Flag 为 0。结果放到 customer.CustomerCoupons。
        /// </summary>
        public List<CouponDto> RefreshCustomerCoupons(Customer customer)
        {
            // A null customer or null attached info passes null codes on, which the overload
            // handles.
            return RefreshCustomerCoupons(customer, customer?.AttachedInfoResult?.couponCodeDtos);
        }

        /// <summary>
        /// 同上，券码取自给定的 couponCodes（例如 QueryCustomerCouponCode 的结果）。
        /// </summary>
        public List<CouponDto> RefreshCustomerCoupons(Customer customer, List<CouponCode> couponCodes)
        {
            if (customer == null) return new List<CouponDto>();
            // Resolved from ObjectsContainer on every call; if none is registered, every coupon
            // gets no name or dates and Flag 1.
            var couponRepository = ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ICouponRepository>();
            var now = DateTime.Now;
            var list = (couponCodes ?? new List<CouponCode>()).Where(o => o != null).Select(o =>
            {
                // Looked up once per code, so several codes of the same coupon each query the
                // repository.
                var coupon = couponRepository?.GetPromotionCouponByUid(o.promotionCouponUid);
                // A coupon the local table does not know is never usable, and a null start or end
                // date leaves that side open. For example, an EndDate of yesterday gives Flag 1,
                // while a known coupon with no dates gives Flag 0.
                var usable = coupon != null && (!coupon.StartDate.HasValue || coupon.StartDate.Value <= now) && (!coupon.EndDate.HasValue || coupon.EndDate.Value >= now);
                return new CouponDto()
                {
                    Name = coupon?.Name,
                    Code = o.code,
                    sourceType = o.sourceType,
                    CouponUId = o.promotionCouponUid,
                    BeginTime = coupon?.StartDate,
                    EndTime = coupon?.EndDate,
                    Flag = usable ? 0 : 1,
                    CouponCode = o,
                };
            }).ToList();
            // The list replaces customer.CustomerCoupons even when it is empty, so coupons from an
            // earlier refresh never remain.
            customer.CustomerCoupons = list;
            return list;
        }

        /// <summary>
        /// 会员的购物卡：会员附加信息中的购物卡，名称取本机的购物卡规则；在可用期内的 Flag 为 0，可用余额为卡余额。结果放到 customer.ShoppingCards。
        /// </summary>
        public List<ShoppingCardDto> RefreshShoppingCards(Customer customer)
        {
            return RefreshShoppingCards(customer, customer?.AttachedInfoResult?.shoppingCards);
        }

        /// <summary>
        /// 同上，购物卡取自给定的 shoppingCards。
        /// </summary>
        public List<ShoppingCardDto> RefreshShoppingCards(Customer customer, List<ShoppingCard> shoppingCards)
        {
            if (customer == null) return new List<ShoppingCardDto>();
            var ruleRepository = ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.IShoppingCardRuleRepository>();
            var now = DateTime.Now;
            var list = (shoppingCards ?? new List<ShoppingCard>()).Where(o => o != null).Select(o =>
            {
                // A missing repository or rule only leaves Name null and does not affect Flag.
                var rule = ruleRepository?.GetShoppingCardRuleByUId(o.ShoppingCardRuleUid);
                // Unlike coupons, usability depends only on the card's own dates, so a card whose
                // rule is unknown locally can still get Flag 0.
                var usable = (!o.StartUseDateTime.HasValue || o.StartUseDateTime.Value <= now) && (!o.ExpireDateTime.HasValue || o.ExpireDateTime.Value >= now);
                // BalanceEx starts equal to Balance.
                return new ShoppingCardDto()
                {
                    UId = o.UId,
                    Name = rule?.Name,
                    ShoppingCardRuleUid = o.ShoppingCardRuleUid,
                    ShoppingCardRuleUserUid = o.ShoppingCardRuleUserId,
                    PurchaseDateTime = o.PurchaseDateTime,
                    createUserCompany = o.createUserCompany,
                    StartUseDateTime = o.StartUseDateTime,
                    ExpireDateTime = o.ExpireDateTime,
                    Balance = o.Balance,
                    BalanceEx = o.Balance,
                    Flag = usable ? 0 : 1,
                };
            }).ToList();
            // The list replaces customer.ShoppingCards even when it is empty.
            customer.ShoppingCards = list;
            return list;
        }

        /// <summary>
        /// 校验会员次卡可用性：按会员的次卡校验结果（ValidateCustomerPassProducts，没有时先线上校验）。不可用时
        /// canNotUseReason 为服务器给的原因；maxUseTimes 为可用次数（有次数限制时不超过限制次数减去计数后已用次数），
        /// 本次使用次数超过它时不可用。
        /// </summary>
        public bool ValidateCustomerPassProduct(Customer c, long customerPassProductUid, decimal useTimes, int? optionQuantity, out string canNotUseReason, out int maxUseTimes)
        {
            maxUseTimes = 0;
            if (c == null)
            {
                canNotUseReason = "会员不存在";
                return false;
            }
            // Only a null list triggers the server check; an empty list from an earlier refresh
            // means the product is simply not found.
            if (c.ValidateCustomerPassProducts == null)
            {
                RefreshValidateCustomerPassProducts(c);
            }
            // The first entry with that uid is used, and a uid absent from the validated list
            // fails with a fixed reason.
            var validate = c.ValidateCustomerPassProducts?.FirstOrDefault(o => o.customerPassproductUid == customerPassProductUid);
            if (validate == null)
            {
                canNotUseReason = "会员次卡校验失败";
                return false;
            }
            // maxUseTimes is set before the canUse check, so callers receive it even when the card
            // cannot be used.
            maxUseTimes = validate.availableTimes;
            // When usageLimitType is 1, the available times are capped by what is left of the
            // quota. For example, availableTimes 10, usageLimitTimes 5 and
            // useTimesFromCountStartTime 3 give 2, and an overused quota clamps to 0 instead of
            // going negative.
            if (validate.usageLimitType == 1)
            {
                maxUseTimes = Math.Min(maxUseTimes, Math.Max(0, validate.usageLimitTimes - validate.useTimesFromCountStartTime));
            }
            // canUse must equal exactly 1; any other value blocks use, with the server's reason or
            // a fixed one.
            if (validate.canUse != 1)
            {
                canNotUseReason = string.IsNullOrEmpty(validate.canNotUseReason) ? "会员次卡不可用" : validate.canNotUseReason;
                return false;
            }
            // useTimes is decimal, so fractional uses are compared directly; for example, 2.5
            // exceeds a maximum of 2.
            if (useTimes > maxUseTimes)
            {
                canNotUseReason = string.Format("会员次卡可用次数不足，最多可用{0}次", maxUseTimes);
                return false;
            }
            canNotUseReason = string.Empty;
            return true;
        }

        /// <summary>
        /// 刷新会员促销限制：向服务器查询会员在本机未结束的促销规则上已用的优惠次数
        /// （RemoteServicePaths.QueryUsePromotionRuleDisctountTimes），放到 customer.PromotionLimits；查询失败时保持原样。
        /// </summary>
        public void RefreshCustomerPromotionLimits(Customer customer)
        {
            // Members without a server uid are skipped, and their PromotionLimits are left
            // untouched.
            if (customer == null || customer.UId <= 0) return;
            try
            {
                var now = DateTime.Now;
                // Only rules whose end time has not passed are sent, as string uids with
                // duplicates removed; a missing repository counts as having no rules.
                var ruleUids = (ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.IPromotionRuleRepository>()?.GetAllPromotionRule() ?? Enumerable.Empty<PromotionRule>())
                    .Where(o => o != null && o.EndDateTime >= now).Select(o => o.UId.ToString()).Distinct().ToList();
                // With no current rules the limits are cleared without making a request.
                if (ruleUids.Count == 0)
                {
                    customer.PromotionLimits = new List<cn.dalrerio.peltalin.checkout.vo.PromotionLimit>();
                    return;
                }
                // The member uid and all current rule uids go in one request.
                var result = this.DoJavaApiRequest<QueryUsePromotionRuleDisctountTimesRequestModel, QueryUsePromotionRuleDisctountTimesResponseModel>(RemoteServicePaths.QueryUsePromotionRuleDisctountTimes,
                    new QueryUsePromotionRuleDisctountTimesRequestModel() { customerUid = customer.UId, promotionRuleUids = ruleUids });
                if (result.Status == ResponseStatus.Success)
                {
                    // Each server item becomes a PromotionLimit holding the rule uid and the total
                    // discount times used; a success with no data clears the limits.
                    customer.PromotionLimits = (result.data ?? new List<PromotionRuleDisctountTimesItem>())
                        .Select(o => new cn.dalrerio.peltalin.checkout.vo.PromotionLimit() { PromotionRuleUid = o.promotionRuleUid, UsedTimes = o.totalDiscountTimes }).ToList();
                    return;
                }
                // A failed request keeps the previous PromotionLimits, so the member carries the
                // old counts until the next successful refresh.
                LoggerFactory.GetLogger().ErrorAsync("RefreshCustomerPromotionLimits:" + result.GetMessage());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("RefreshCustomerPromotionLimits:查询会员促销限制出错", ex);
            }
        }

        /// <summary>会员分页查询（PosTouch 的 APIMethor.METHOR_QUERYCUSTOMER）；RemoteServicePaths 没有此路径。</summary>
        private const string QueryCustomerPagePath = "peltalin-api2/pos/v1/customer/queryCustomerPage";

        /// <summary>
        /// 同步会员信息：按会员号向服务器查询会员（会员号相同者优先，否则第一个）；查不到或失败时返回 null，msg 为原因。
        /// </summary>
        public Customer SyncCustomerInfo(string customerNumber, out string msg)
        {
            // Null, empty or whitespace-only numbers are rejected before any request is made.
            if (string.IsNullOrWhiteSpace(customerNumber))
            {
                msg = "会员号为空";
                return null;
            }
            try
            {
                // Only the first page of at most 10 matches is fetched, so a member beyond it
                // cannot be chosen.
                var result = this.DoJavaApiRequest<QueryCustomerPageRequestModel, ApiResult<JavaPager<Customer>>>(QueryCustomerPagePath,
                    new QueryCustomerPageRequestModel() { number = customerNumber, pageNo = 1, pageSize = 10 }, 8000);
                if (result.Status == ResponseStatus.Success)
                {
                    var customers = (result.Data?.result ?? Enumerable.Empty<Customer>()).Where(o => o != null).ToList();
                    // An exact number match wins, otherwise the first returned member is taken.
                    // For example, if searching 123 returns 1234 and 123, then 123 is picked; if
                    // it returns only 1234, then 1234 is picked.
                    var customer = customers.FirstOrDefault(o => o.Number == customerNumber) ?? customers.FirstOrDefault();
                    // An empty success returns null with a not-found msg, and unlike the failure
                    // paths below it is not logged.
                    msg = customer == null ? "查找不到该会员" : string.Empty;
                    return customer;
                }
                msg = result.GetMessage();
                if (string.IsNullOrEmpty(msg)) msg = "同步会员信息失败";
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("SyncCustomerInfo:同步会员信息出错", ex);
                msg = "同步会员信息失败";
            }
            LoggerFactory.GetLogger().ErrorAsync("SyncCustomerInfo:" + msg);
            return null;
        }

        /// <summary>
        /// Posts a request whose answer is only success or failure; on failure msg is the server's reason
        /// (failMsg when it gives none, or when the call itself fails).
        /// </summary>
        private bool PostApi<TRequest>(string path, TRequest request, string name, string failMsg, out string msg) where TRequest : PeltaLin.BaseApiModel
        {
            // msg starts empty, so success always leaves it empty.
            msg = string.Empty;
            try
            {
                var result = this.DoJavaApiRequest<TRequest, ApiResult>(path, request);
                if (result.Status == ResponseStatus.Success)
                {
                    return true;
                }
                msg = result.GetMessage();
                if (string.IsNullOrEmpty(msg)) msg = failMsg;
                // Server refusals are logged here, while exceptions are logged below together with
                // the exception itself.
                LoggerFactory.GetLogger().ErrorAsync(name + ":" + msg);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(name + ":" + failMsg, ex);
                msg = failMsg;
            }
            return false;
        }

    }
}
