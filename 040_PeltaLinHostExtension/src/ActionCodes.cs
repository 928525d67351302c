/*
 * Defines the integer action codes that name each request type handled by the host. Actions
 * compare ActionItem.ActionType against these constants to pick a branch,
 * CouponPendingOrderActionCodePolicy returns one of them, and a successful table or order change
 * is answered with ChangeTableStatusAndPendingOrderSimpleDtoSync. The values are grouped by their
 * thousands digit. 1xxx covers table status, 2xxx covers pending orders and their joined-table,
 * bell and table-lock variants, and 3xxx covers queries and printing. 4xxx covers self-service
 * ordering, 5xxx stock, 6xxx table data and sync, and 7xxx order locks and cache.
 */
namespace PeltaLin.HostExtension
{
    /// <summary>
    /// Every member is a public const int, so each value is copied into calling code as a literal
    /// when that code is compiled. Changing a number here takes effect only in assemblies rebuilt
    /// against this class.
    /// </summary>
    public class ActionCodes
    {
        /// <summary>
        /// No two constants share a value, and the numbers are not contiguous. Actions branch on
        /// exact equality, so a new code must use a number not already listed.
        /// </summary>
        public const int KaiTai = 1001;
        public const int CheTai = 1002;
        public const int HuanTai = 1003;

        public const int LorroDor = 1004;

        public const int ModifyTableStatus = 1005;

        /// <summary>
        /// 拆台(拆分)
        /// </summary>
        public const int ChaiTai = 1006;

        public const int CancelLorroDor = 1007;

        /// <summary>
        /// 批量修改桌台状态
        /// </summary>
        public const int BatchModifyTableStatus = 1008;

        /// <summary>
        /// 复台(将已结账并没有清台的桌台，还原为待点单状态，目前限制为：只能处理没有挂单的桌台)
        /// </summary>
        public const int FuTai = 1009;

        /// <summary>
        /// Start of the 2xxx group. For the plain-items route, CouponPendingOrderActionCodePolicy
        /// chooses ModifyPendingOrder when a pending order already exists and AddPendingOrder when
        /// it does not.
        /// </summary>
        public const int AddPendingOrder = 2001;

        public const int ModifyPendingOrder = 2002;

        public const int ModifyDishesStatus = 2003;

        public const int LockPendingOrderState = 2004;

        public const int UnlockPendingOrderState = 2005;

        public const int DeletePendingOrder = 2006;

        public const int ConfirmPendingOrder = 2007;

        public const int ZhuanCai = 2008;

        public const int KaiTaiAndAddPendingOrder = 2009;

        /// <summary>
        /// 换台并修改挂单
        /// </summary>
        public const int HuanTaiAndModifyPendingOrder = 2010;
        public const int AddPendingOrderByAppointment = 2011;

        public const int SavePaymentStatus = 2012;

        /// <summary>
        /// 修改挂单及桌台状态
        /// </summary>
        public const int ModifyTableStatusAndPendingOrder = 2015;

        public const int DianDanAndShouYin = 2016;

        public const int ShouKuan = 2017;

        public const int TuiKuan = 2018;

        /// <summary>
        /// 第三方优惠挂单创建
        /// </summary>
        public const int AddPendingOrderByThirdCoupon = 2020;

        /// <summary>
        /// 删除第三方优惠，并取消订单
        /// </summary>
        public const int DeleteAddPendingOrderByThirdCoupon = 2021;

        /// <summary>
        /// Returned by CouponPendingOrderActionCodePolicy for combined or multiple coupon batches.
        /// A single coupon batch gets AddPendingOrderByThirdCoupon instead.
        /// </summary>
        public const int AddOrderByCouponAndNormal = 2022;

        #region 联台

        /// <summary>
        /// 联台追菜
        /// </summary>
        public const int LorroDorZhuiCaiOrder = 2100;
        /// <summary>
        /// 联台退菜
        /// </summary>
        public const int LorroDorTuiCaiOrder = 2101;
        /// <summary>
        /// 联台修改
        /// </summary>
        public const int LorroDorModifyOrder = 2102;
        /// <summary>
        /// 联台菜品上菜
        /// </summary>
        public const int LorroDorModifyDishesStatus = 2103;
        /// <summary>
        /// 联台开台点单
        /// </summary>
        public const int LorroDorKaiTaiDianDan = 2104;

        /// <summary>
        /// 联台删除订单
        /// </summary>
        public const int LorroDorDeletePendingOrder = 2106;

        #endregion

        /// <summary>
        /// Service bell add and delete use adjacent codes in the 22xx range, separate from the
        /// table lock codes that follow.
        /// </summary>
        public const int AddServiceBell = 2200;
        public const int DelServiceBell = 2201;

        /// <summary>
        /// UnlockTableStatusAction deletes the lock row only when the request carries
        /// UnlockTableStatus. For any other action type routed to it, that action only logs and
        /// returns an empty success.
        /// </summary>
        public const int LockTableStatus = 2210;
        public const int UnlockTableStatus = 2211;
        public const int GrantUnlockTableStatus = 2212;

        public const int QueryPendingOrderByTableStatusUidAndPendingOrderUid = 3002;

        /// <summary>
        /// QueryPrintLogAction answers from the default PrintReceiptService history.
        /// PrintReceiptCommonAction forwards to PrintReceiptCommonService.
        /// </summary>
        public const int PrintReceipt = 3501;

        public const int QueryPrintLog = 3502;

        /// <summary>
        /// 主机通用打印
        /// </summary>
        public const int PrintReceiptCommon = 3503;

        /// <summary>
        /// [手机自助点单]指定空桌生成订单
        /// </summary>
        public const int SelfServiceOrderPendingOnEmptyTable = 4001;

        /// <summary>
        /// [手机自助点单]指定非空桌追加订单
        /// </summary>
        public const int SelfServiceOrderPendingOnTable = 4002;

        /// <summary>
        /// [手机自助点单]追加菜品至已有未结订单中
        /// </summary>
        public const int SelfServiceOrderAppending = 4003;

        /// <summary>
        /// [手机自助点单]先付再吃生成订单
        /// </summary>
        public const int SelfServicePrePayOrderPending = 4004;

        /// <summary>
        /// [手机自助点单]先付再吃结账后自动清台
        /// </summary>
        public const int SelfServicePrePayAutoClear = 4005;

        /// <summary>
        /// 在线支付 订单去支付
        /// [手机自助点单]在线支付 订单去支付
        /// </summary>
        public const int SelfServicePayOnline = 4010;

        /// <summary>
        /// [手机自助点单]在线支付 订单部分不支付
        /// </summary>
        public const int SelfServicePartPayOnline = 4011;

        /// <summary>
        /// [手机自助点单]在线支付 支付后自动清台
        /// </summary>
        public const int SelfServicePayOnlineAutoClear = 4012;

        /// <summary>
        /// 开启手机自助点单功能
        /// </summary>
        public const int OpenSelfServiceOrder = 4013;

        /// <summary>
        /// 关闭手机自助点单功能
        /// </summary>
        public const int CloseSelfServiceOrder = 4014;

        public const int QueryStockOccupation = 5002;

        public const int QueryPendingOrderByTableUidAction = 6001;
        public const int DeleteTableData = 6002;

        /// <summary>
        /// Used as the success code by the payment, FuTai, LorroDorKaiTaiDianDan, self-service
        /// toggle and unlock actions, paired with a ChangeTableStatusAndPendingOrderSimpleDto
        /// payload.
        /// </summary>
        public const int ChangeTableStatusAndPendingOrderSimpleDtoSync = 6004;

        /// <summary>
        /// 订单编辑锁
        /// </summary>
        public const int OrderEditLock = 7001;

        /// <summary>
        /// 订单编辑锁
        /// </summary>
        public const int OrderEditUnLock = 7002;

        /// <summary>
        /// 订单结账编辑锁
        /// </summary>
        public const int OrderPayLock = 7005;

        /// <summary>
        /// 订单结账编辑锁
        /// </summary>
        public const int OrderPayUnLock = 7006;

        /// <summary>
        /// 是否有锁并且不是当前台位
        /// </summary>
        public const int CheckOrderEditLock = 7003;

        /// <summary>
        /// 订单锁
        /// </summary>
        public const int CheckOrderEditLockOnEmptyTable = 7004;

        /// <summary>
        /// 订单去支付锁
        /// </summary>
        public const int QueryLockByPayOnline = 7007;

        /// <summary>
        /// 清理后台业务缓存
        /// </summary>
        public const int ClearCache = 7101;
    }
}
