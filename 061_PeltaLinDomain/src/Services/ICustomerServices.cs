using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 会员服务
    /// </summary>
    public partial interface ICustomerServices : IBaseServices
    {
        /// <summary>
        /// 新增/编辑人脸
        /// </summary>
        /// <param name="bmpBytes"></param>
        /// <param name="customer"></param>
        /// <param name="isAdd"></param>
        /// <param name="isDetect"></param>
        /// <returns></returns>
        CustomerFaceManageResult CustomerFaceManage(byte[] bmpBytes, CustomerFaceLogin customer, bool isAdd = true, bool isDetect = false);

        /// <summary>
        /// 按uid查询会员信息
        /// </summary>
        /// <param name="customrUid"></param>
        /// <param name="needFullInfo">0 需要基础信息、1 需要完整信息、-1 仅需要ui展示的基础信息无价格相关</param>
        /// <returns></returns>
        CustomerFullInfoResult QueryCustomerByUid(long customrUid, int needFullInfo = 0);

        /// <summary>
        /// 按uid查询会员信息
        /// </summary>
        /// <param name="customrUid"></param>
        /// <param name="needFullInfo">0 需要基础信息、1 需要完整信息、-1 仅需要ui展示的基础信息无价格相关</param>
        /// <param name="msg"></param>
        /// <returns></returns>
        [Obsolete("与现QueryCustomerByUid重复请勿使用")]
        bool QueryCustomerByUid(long customrUid, int needFullInfo, out Customer customer, out string msg);

        /// <summary>
        /// 查询周期性消费提醒
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="days"></param>
        /// <param name="pageNum"></param>
        /// <param name="pageSize"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        IEnumerable<NeedRemindCycleProductItem> QueryPeriodicConsumptionRemind(DateTime startDate, int days, int pageNum, int pageSize, out int count);

        /// <summary>
        /// 添加服务项目
        /// </summary>
        /// <param name="data"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool AddServiceProject(AddServiceProjectRequestModel data, out string msg);

        /// <summary>
        /// 查询会员服务项目
        /// </summary>
        /// <param name="customerUId"></param>
        /// <param name="pageNum"></param>
        /// <param name="pageSize"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        IEnumerable<QueryAddServiceProject> QueryCustomerServiceProjects(long customerUId, int pageNum, int pageSize, out int count);

        /// <summary>
        /// 获取会员分类
        /// </summary>
        /// <returns></returns>
        IEnumerable<CustomerCategory> GetCustomerCategories();

        /// <summary>
        /// 根据会员、等级获取分类
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        CustomerCategory GetCustomerCategory(CustomerCategoryRequestModel requestModel);

        /// <summary>
        /// 查询百岁包生日会员
        /// </summary>
        /// <param name="totalCount"></param>
        /// <param name="days"></param>
        /// <param name="msg"></param>
        /// <param name="currentPage">当前页码 默认为1</param>
        /// <param name="pageSize">每页数据个数 默认10</param>
        /// <returns></returns>
        IEnumerable<Customer> QueryBirthdayCustomers(ref int totalCount, int days, out string msg, int currentPage = 1, int pageSize = 10);

        /// <summary>
        /// 查询百岁包生日会员-农历
        /// </summary>
        /// <param name="totalCount"></param>
        /// <param name="days"></param>
        /// <param name="msg"></param>
        /// <param name="currentPage">当前页码 默认为1</param>
        /// <param name="pageSize">每页数据个数 默认10</param>
        /// <returns></returns>
        IEnumerable<Customer> QueryLunarBirthdayCustomers(ref int totalCount, int days, out string msg, int currentPage = 1, int pageSize = 10);

        /// <summary>
        /// 查询宝贝生日会员
        /// </summary>
        /// <param name="totalCount"></param>
        /// <param name="days"></param>
        /// <param name="msg"></param>
        /// <param name="currentPage">当前页码 默认为1</param>
        /// <param name="pageSize">每页数据个数 默认10</param>
        /// <returns></returns>
        IEnumerable<CustomerBabyDto> QueryBabyBirthdayCustomers(ref int totalCount, int days, out string msg, int currentPage = 1, int pageSize = 10);

        /// <summary>
        /// 查询宠物生日会员
        /// </summary>
        /// <param name="totalCount"></param>
        /// <param name="days"></param>
        /// <param name="msg"></param>
        /// <param name="currentPage">当前页码 默认为1</param>
        /// <param name="pageSize">每页数据个数 默认10</param>
        /// <returns></returns>
        IEnumerable<CustomerPetDto> QueryPetBirthdayCustomers(ref int totalCount, int days, out string msg, int currentPage = 1, int pageSize = 10);

        /// <summary>
        /// Refreshes the attached info held on the given customer. There is no return value, so any
        /// result lands on the customer object passed in.
        /// </summary>
        void RefreshAttachedInfo(Customer customer);
        /// <summary>
        /// Refreshes the customer's tags and returns the resulting list.
        /// </summary>
        List<CustomerTag> RefreshCustomerTag(Customer customer);
        /// <summary>
        /// Refreshes which of the customer's pass products are valid. There is no return value, so
        /// the result lands on the customer object passed in.
        /// </summary>
        void RefreshValidateCustomerPassProducts(Customer customer);
        /// <summary>
        /// Refreshes the customer's coupons and returns them as coupon DTOs.
        /// </summary>
        List<CouponDto> RefreshCustomerCoupons(Customer customer);
        /// <summary>
        /// Overload of the coupon refresh that takes explicit coupon codes, for example from
        /// QueryCustomerCouponCode, as the source to refresh from.
        /// </summary>
        List<CouponDto> RefreshCustomerCoupons(Customer customer, List<CouponCode> couponCodes);
        /// <summary>
        /// Refreshes the customer's cash coupons. These come back as a separate DTO type from the
        /// discount coupons above.
        /// </summary>
        List<CashCouponDto> RefreshCustomerCashCoupons(Customer customer);
        /// <summary>
        /// Refreshes the customer's shopping cards and returns them as DTOs.
        /// </summary>
        List<ShoppingCardDto> RefreshShoppingCards(Customer customer);
        /// <summary>
        /// Overload of the shopping card refresh that takes explicit shopping cards as the source
        /// to refresh from.
        /// </summary>
        List<ShoppingCardDto> RefreshShoppingCards(Customer customer, List<ShoppingCard> shoppingCards);

        /// <summary>
        /// 退款服务项目
        /// </summary>
        /// <param name="model"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool RefundCustomerPassProduct(RefundCustomerPassProductRequestModel model, out string msg);

        /// <summary>
        /// 获取建议返回金额
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        SuggestionRefundBalanceResponseData GetSuggestionRefundBalanceResponseData(QueryCustomerByUidRequestModel model);

        /// <summary>
        /// 会员支付升级卡
        /// </summary>
        /// <param name="payUpGradeCategory"></param>
        /// <returns></returns>
        bool CustomerPayUpgradeCategory(PayUpGradeCategory payUpGradeCategory);

        /// <summary>
        /// 查询需提醒的服务项目
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="days"></param>
        /// <param name="pageNum"></param>
        /// <param name="pageSize"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        IEnumerable<QueryNeedRemindServiceProjectItem> QueryNeedRemindServiceProjects(DateTime startDate, int days, int pageNum, int pageSize, out int count);

        /// <summary>
        /// 购买礼品套餐
        /// </summary>
        /// <param name="buyGiftPackageRequestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool BuyGiftPackage(BuyGiftPackageRequestModel buyGiftPackageRequestModel, out string msg);

        /// <summary>
        /// 查询会员卡使用分页查询
        /// </summary>
        /// <param name="model"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        IEnumerable<QueryCardUsagePageResponseModel> QueryCardUsagePage(QueryCardUsagePageRequestModel model, out int count);

        /// <summary>
        /// 添加或修改会员摄像头封面
        /// </summary>
        /// <param name="customerCamera"></param>
        /// <returns></returns>
        bool CustomerCameraCoverSave(CustomerCameraRequest customerCamera);

        /// <summary>
        /// 查询会员的摄像头
        /// </summary>
        /// <param name="queryCustomerCameraRequest"></param>
        /// <returns></returns>
        CustomerCameraDto QueryCustomerCameras(QueryCustomerCameraRequest queryCustomerCameraRequest);

        /// <summary>
        /// 更新会员编号
        /// </summary>
        /// <param name="customerUid"></param>
        /// <param name="customerNumber"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool UpdateCustomerNumber(long customerUid, string customerNumber, out string msg);

        /// <summary>
        /// 新增会员
        /// </summary>
        /// <param name="addCustomerRequest"></param>
        /// <returns></returns>
        ApiResult AddCustomer(AddCustomerRequest addCustomerRequest);

        /// <summary>
        /// 查询疫苗提醒
        /// </summary>
        /// <param name="customerUId"></param>
        /// <param name="pageNum"></param>
        /// <param name="pageSize"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        IEnumerable<QueryCustomerNeedRemindTicketResponseModel> QueryVaccineProjects(long customerUId, int pageNum, int pageSize, out int count);

        /// <summary>
        /// 延期会员
        /// </summary>
        /// <param name="extendExpireDateRequestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool ExtendExpireDate(ExtendExpireDateRequestModel extendExpireDateRequestModel, out string msg);

        /// <summary>
        /// 新增会员欠款
        /// </summary>
        /// <param name="addOrRefundOwedAmountRequestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool AddOwedAmount(AddOrRefundOwedAmountRequestModel addOrRefundOwedAmountRequestModel, out string msg);

        /// <summary>
        /// 退款会员欠款
        /// </summary>
        /// <param name="addOrRefundOwedAmountRequestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool RefundOwedAmount(AddOrRefundOwedAmountRequestModel addOrRefundOwedAmountRequestModel, out string msg);

        /// <summary>
        /// 会员优惠券批量生成查询
        /// </summary>
        /// <param name="model"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        IEnumerable<QueryCustomerDisctountTicket> QueryCustomerDisctountTickets(QueryCustomerDisctountTicketsRequestModel model, out string msg);

        /// <summary>
        /// 校验会员是否已冻结或已过期
        /// </summary>
        /// <param name="customer"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool CheckCustomer(Customer customer, out string msg);

        /// <summary>
        /// 刷新会员促销限制
        /// </summary>
        /// <param name="customer"></param>
        void RefreshCustomerPromotionLimits(Customer customer);

        /// <summary>
        /// 查询会员消费历史详情
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        QueryCustomerHistoryTicketResponseModel GetCustomerTicketHistory(QueryCustomerHistoryTicketRequestModel requestModel, out string msg);

        /// <summary>
        /// 查询会员消费历史详情-简化明细
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        QueryCustomerHistoryTicketSimpleDetailsResponeModel GetCustomerTicketSimpleDetailsHistory(QueryCustomerHistoryTicketSimpleDetailsRequestModel requestModel, out string msg);

        /// <summary>
        /// 查询会员充值详情
        /// </summary>
        /// <param name="queryCustomerRechargeLogDetailsReuqestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        RechargeDetailsData QueryRechargeLogDetails(QueryCustomerRechargeLogDetailsReuqestModel queryCustomerRechargeLogDetailsReuqestModel, out string msg);

        /// <summary>
        /// Returns the recharge log details for one customer. RechargeRefundValidate and
        /// RechargeRefund take these same RechargeDetails.
        /// </summary>
        List<RechargeDetails> QueryCustomerRechargeLogDetails(long customerUId, out string msg);

        /// <summary>
        /// 充值退款验证
        /// </summary>
        /// <param name="rechargeDetails"></param>
        /// <param name="refundRechargeUid">退款时填写, 关联退款的充值记录</param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool RechargeRefundValidate(RechargeDetails rechargeDetails, long refundRechargeUid, out string msg);

        /// <summary>
        /// 充值退款（需提前请求RechargeRefundValidate）
        /// </summary>
        /// <param name="rechargeDetails"></param>
        /// <param name="refundRechargeUid">退款时填写, 关联退款的充值记录</param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool RechargeRefund(RechargeDetails rechargeDetails, long refundRechargeUid, out string msg);

        /// <summary>
        /// Queries a customer's attached info. The result is returned through an out parameter and
        /// the bool reports success; msg carries the reason when it fails.
        /// </summary>
        bool QueryAttachedInfo(QueryAttachedInfoRequestModel queryAttachedInfoRequestModel, out CustomerAttachedInfo result, out string msg);

        /// <summary>
        /// 查询会员统一优惠券
        /// </summary>
        /// <param name="cusotmerId"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        List<CouponCode> QueryCustomerCouponCode(long cusotmerId, out string msg);

        /// <summary>
        /// 获取充值记录详情
        /// </summary>
        /// <param name="rechargeUid"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        RechargeDetails QueryCustomerRechargeLogDetailDto(long rechargeUid, out string msg);

        /// <summary>
        /// 获取会员消费详情
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        TicketAddRequestModel.Ticket GetTicketItemHistory(QueryTicketDetailRequestModel requestModel, out string msg);

        /// <summary>
        /// 同步会员信息
        /// </summary>
        /// <param name="customerNumber"></param>
        /// <param name="msg"></param>
        Customer SyncCustomerInfo(string customerNumber, out string msg);

        /// <summary>
        /// 修改会员
        /// </summary>
        /// <param name="customer"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool UpdateCustomer(UpdateCustomerRequestModel customer, out string message);

        /// <summary>
        /// 购买特权卡
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool BuyPrivilegeCard(BuyPrivilegeCardRequestModel requestModel, out string msg);

        /// <summary>
        /// 购买特权卡（支付后调用）
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool ActivatePrivilegeCard(ActivatePrivilegeCardRequestModel requestModel, out string msg);

        /// <summary>
        /// Extends a privilege card. It follows the same pattern as the buy, activate, refund and
        /// upgrade calls: the bool reports success and msg carries the reason.
        /// </summary>
        bool ExtendPrivilegeCard(ExtendPrivilegeCardRequestModel requestModel, out string msg);

        /// <summary>
        /// 退款卡
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool RefundPrivilegeCard(RefundPrPrivilegeCardRequestModel requestModel, out string msg);

        /// <summary>
        /// 升级卡
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool UpgradePrivilegeCard(UpgradePrivilegeCardRequestModel requestModel, out string msg);

        /// <summary>
        /// 发送会员消费验证码
        /// </summary>
        /// <param name="customerUId"></param>
        /// <param name="uid"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool SendConsumeSmsValidateCode(long customerUId, long uid, out string msg);

        /// <summary>
        /// 验证会员消费验证码
        /// </summary>
        /// <param name="customerUId"></param>
        /// <param name="uid"></param>
        /// <param name="validateCode"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool CheckConsumeSmsValidateCode(long customerUId, long uid, string validateCode, out string msg);

        /// <summary>
        /// 会员卡卡转卡转让优惠券
        /// </summary>
        /// <param name="model"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool CardToCardTransferCoupon(CardToCardTransferCouponRequestModel model, out string msg);

        /// <summary>
        /// 会员卡卡转卡挂失
        /// </summary>
        /// <param name="model"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool ReportTheLoss(ReportTheLossRequestModel model, out string msg);

        /// <summary>
        /// 会员卡卡转卡取消挂失
        /// </summary>
        /// <param name="model"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool CancelTheReportOfLoss(ReportTheLossRequestModel model, out string msg);

        /// <summary>
        /// 查询会员特权卡订单
        /// </summary>
        /// <param name="cusotmerId"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        List<CustomerPrivilegeCard> QueryCustomerPrivilegeCard(long cusotmerId, out string msg);

        /// <summary>
        /// 会员关系删除
        /// </summary>
        /// <param name="model"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool DelCustomerKinShip(DelCustomerKinShipRequestModel model, out string msg);

        /// <summary>
        /// 添加或修改会员关系
        /// </summary>
        /// <param name="model"></param>
        /// <param name="isNew"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool AddOrUpdateCustomerKinShip(CustomerKinShipRequestModel model, bool isNew, out string msg);

        /// <summary>
        /// 会员里程卡详情查询
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        CustomerPassProduct QueryCustomerPassProductDetailByUid(QueryCustomerPassProductDetailByUidRequestModel requestModel, out string msg);

        /// <summary>
        /// 查询延期会员日志
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        List<ExpireDateChangeLog> QueryExpireDateChangeLogsByCustomerUid(QueryExpireDateChangeLogsByCustomerUid requestModel, out string msg);

        /// <summary>
        /// 查询升级卡支付历史记录
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        List<PayUpgradeCategoryLog> QueryPayUpgradeCategoryLogs(QueryPayUpgradeCategoryLogRequestModel requestModel, out string msg);

        /// <summary>
        /// 查询会员支付升级卡记录详情
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        CustomerPayUpgradeDetail QueryCustomerPayUpgradeDetail(QueryCustomerPayUpgradeDetailRequestModel requestModel, out string msg);

        /// <summary>
        /// 退款支付升级卡验证
        /// </summary>
        /// <param name="model"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool RefundPayUpgradeValidate(RefundPayUpgradeValidateRequestModel model, out string msg);

        /// <summary>
        /// 退款支付升级卡
        /// </summary>
        /// <param name="model"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool RefundPayUpgrade(RefundPayUpgradeValidateRequestModel model, out string msg);

        /// <summary>
        /// 卡余额转到会员
        /// </summary>
        /// <param name="model"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool TransferCardBalanceToCustomer(TransferCardBalanceToCustomerRequestModel model, out string msg);

        /// <summary>
        /// 批量充值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool BatchRecharge(BatchRechargeRequestModel model, out string msg);

        /// <summary>
        /// 会员转储物卡充值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool CardToCardRecharge(CardToCardRechargeRequestModel model, out string msg);

        /// <summary>
        /// 校验会员客单项目可用性
        /// </summary>
        /// <param name="c">会员</param>
        /// <param name="customerPassProductUid">会员客单项目UId</param>
        /// <param name="useTimes">使用次数</param>
        /// <param name="optionQuantity">产品数量，备注的加价项中使用到</param>
        /// <param name="canNotUseReason">不可用时的不可用的原因</param>
        /// <returns>是否可用</returns>
        bool ValidateCustomerPassProduct(Customer c, long customerPassProductUid, decimal useTimes, int? optionQuantity, out string canNotUseReason, out int maxUseTimes);

        /// <summary>
        /// 支付宝刷脸支付查询会员信息
        /// </summary>
        /// <param name="alipayUId"></param>
        /// <param name="templateId"></param>
        /// <param name="customer"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool QueryCustomerByAliUserId(string alipayUId, string templateId, out Customer customer, out string msg);

        /// <summary>
        /// 购买特权卡验证
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool BuyPrivilegeCardValidate(BuyPrivilegeCardValidateRequestModel requestModel, out string msg);

        /// <summary>
        /// 修改会员密码
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool UpdateCustomerPassword(UpdateCustomerPasswordRequestModel requestModel, out string msg);

        /// <summary>
        /// 本地调用计算会员是否在生日当天
        /// 相应属性不为空时方可使用本方法 QueryCustomerByUid(c.CustomerUid, (int)NeedFullInfo.CustomerSimpleInfo, out c, out msg);
        /// </summary>
        /// <param name="customer"></param>
        /// <returns></returns>
        bool IsMemberBirthday(Customer customer);

        /// <summary>
        /// 分页查询售卡记录
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        IEnumerable<SellInfoPage> QuerySellInfoPage(QuerySellInfoPageRequestModel requestModel, out int currPage, out int totalSize, out string msg);

        /// <summary>
        /// 退款会员礼品套餐
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool RefundGiftPackage(RefundGiftPackageRequestModel requestModel, out string msg);

        /// <summary>
        /// 查询会员绑定的储值消费卡
        /// </summary>
        /// <param name="customerUid"></param>
        /// <param name="prepaidCards"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool TryGetCustomerBindPrepaidCards(long customerUid, out List<PrepaidCardResult> prepaidCards, out string message);
    }

}
