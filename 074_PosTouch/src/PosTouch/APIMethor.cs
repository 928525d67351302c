/*
 * Collects the request paths the client sends, as const strings on a struct with no fields, so
 * nothing is ever constructed: callers read APIMethor.NAME and prepend a base address. Members
 * fall into families that share a root and a version segment, such as peltalin-api/api/auth/...,
 * peltalin-api2/pos/v1/..., pos/v1/... and pos/v1_02/order/..., plus one peltalin-dispatch path
 * that ends in a query string. Trailing slashes, letter case and spelling vary between members and
 * are sent exactly as written, so match a neighbour's form rather than normalising one.
 */
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace PosTouch
{
    /// <summary>
    /// Holds relative service paths only. Callers must join each one to a base address, and none of
    /// these strings carries a scheme or host. The paths fall under four prefixes: "peltalin-api/",
    /// "peltalin-api2/", "pos/" and "notification/". Keep a new path under the same prefix as its
    /// neighbours. Members are const, so the value is copied into every place that uses it at
    /// compile time.
    /// </summary>
    internal struct APIMethor
    {
        /// <summary>
        /// This is the only path under peltalin-dispatch/ and the only one ending in a query
        /// string. The caller appends the account value right after the equals sign, so
        /// BASEAREADOMAINCONFIG + "A1" yields ".../queryAreaDomainConfig.do?account=A1". A value
        /// containing &amp; or spaces would alter the query unless it is escaped first. The name
        /// also lacks the METHOR_ prefix, so a search for that prefix misses it.
        /// </summary>
        internal const string BASEAREADOMAINCONFIG = "peltalin-dispatch/dispatch/queryAreaDomainConfig.do?account=";

        /// <summary>
        /// Several paths under "peltalin-api/" end with a slash and others do not. The exact ending
        /// is part of the path as sent, so keep it when editing. A caller that appends a segment
        /// depends on the slash already being there.
        /// </summary>
        internal const string METHOR_USER_SIGNIN = "peltalin-api/api/auth/user/signin/";
        /// <summary>
        /// METHOR_PLU_CK begins with this exact text and extends it with update/confirmed/, so any
        /// prefix test against this value also matches that path.
        /// </summary>
        internal const string METHOR_USER_SYNC = "peltalin-api/api/auth/pad/sync/";
        /// <summary>
        /// There is no trailing slash here, although the sign-in path under the same auth/user/
        /// stem has one. A caller appending a segment must add the slash itself.
        /// </summary>
        internal const string METHOR_BINDDEVICEUID = "peltalin-api/api/auth/user/bindDeviceUid";

        internal const string METHOR_HANDOVER = "peltalin-api/api/auth/pad/cashier/handover/";//交班

        /// <summary>
        /// Customer add and both recharge paths sit under auth/pad/customer/. The lookup below
        /// omits pad/, and METHOR_EXCHANGELOG has no trailing slash even though it shares this
        /// stem.
        /// </summary>
        internal const string METHOR_MEMBER_ADD = "peltalin-api/api/auth/pad/customer/add/";
        internal const string METHOR_MEMBER_INFO = "peltalin-api/api/auth/customer/get/";
        /// <summary>
        /// The trailing slash keeps this value from being a prefix of the rechargeToShoppingCard
        /// path on the next line, because the two diverge right after recharge.
        /// </summary>
        internal const string METHOR_MEMBER_RECHARGE = "peltalin-api/api/auth/pad/customer/recharge/";
        internal const string METHOR_MEMBER_RECHARGETOSHOPPINGCARD = "peltalin-api/api/auth/pad/customer/rechargeToShoppingCard/";
        
        /// <summary>
        /// This path uses tickets (plural) and ends with a v2 version segment.
        /// METHOR_REVERSE_VALIDATE uses ticket (singular) with no version, so the two share no stem
        /// past auth/.
        /// </summary>
        internal const string METHOR_RECEIPT_UPDATE = "peltalin-api/api/auth/tickets/reverse/v2";

        internal const string METHOR_REVERSE_VALIDATE = "peltalin-api/api/auth/ticket/reverse/validate";

        internal const string METHOR_PLU_CK = "peltalin-api/api/auth/pad/sync/update/confirmed/";

        /// <summary>
        /// Uses the "peltalin-api2/pos/v1/" prefix. It is looked up by stock flow id and is not
        /// under the older "pad/stockflows/" path.
        /// </summary>
        internal const string METHOR_DELIVERY_CK = "peltalin-api2/pos/v1/stockFlow/queryCheckDeliveryByStockFlowId";//查询关联门店的调拨出库单信息(调拨总部进货但门店未进货的订单提示)

        /// <summary>
        /// Reads sit under user/info/get/, while METHOR_COMPLETEREGISTER writes under
        /// user/update/info/, so the segment order differs between the two.
        /// </summary>
        internal const string METHOR_USER_INFO = "peltalin-api/api/auth/user/info/get/";//查询子账号信息

        internal const string METHOR_GETSOTRE = "peltalin-api/api/auth/pad/usergroups/users/get/";

        internal const string METHOR_CHAINSTORE_INFO = "peltalin-api/api/auth/user/getChainStoreInfos/";

        internal const string METHOR_STOCKFLOWS = "peltalin-api/api/auth/pad/stockflows/in/";

        /// <summary>
        /// METHOR_PRODUCTREQUESTCANCEL shares this productrequest/ stem, with cancel/ in place of
        /// add/.
        /// </summary>
        internal const string METHOR_PRODUCTREQUEST = "peltalin-api/api/auth/productrequest/add/";//发货请求

        internal const string METHOR_CASHIER_SIGNIN = "peltalin-api/api/auth/pad/cashier/signin/";

        internal const string METHOR_PROMOTION_COUPON = "peltalin-api/api/auth/promotioncoupon/validate/";

        internal const string METHOR_COUPON_ADD = "peltalin-api/api/auth/promotioncouponcode/add/";//通兑券添加折扣券

        /// <summary>
        /// Two stock lookups follow each other: this one under peltalin-api/ ends with a slash, and
        /// the next, under peltalin-api2/pos/v1/product/, does not.
        /// </summary>
        internal const string METHOR_GET_STOCK = "peltalin-api/api/auth/pad/products/get/stock/";

        internal const string METHOR_GET_STOCKBYPRODUCTUIDS = "peltalin-api2/pos/v1/product/queryStockByProductUids";

        internal const string METHOR_ADD_STOCK = "peltalin-api/api/auth/pad/stocktaking/add/";

        /// <summary>
        /// The segment insertorupdate is all lower case, unlike the camelCase segments used under
        /// peltalin-api2/.
        /// </summary>
        internal const string METHOR_ADD_PRODUCTS = "peltalin-api/api/auth/pad/products/insertorupdate/";//推送商品给云端

        /// <summary>
        /// This path has no "auth/" segment, unlike the other user calls under "peltalin-api/api/".
        /// </summary>
        internal const string METHOR_REGISTER = "peltalin-api/api/pad/user/add/";

        /// <summary>
        /// Unlike its customer neighbours under auth/pad/customer/, this path has no trailing
        /// slash.
        /// </summary>
        internal const string METHOR_EXCHANGELOG = "peltalin-api/api/auth/pad/customer/pointexchange";

        /// <summary>
        /// This and the next two paths start with "pos/" and have no "peltalin-" segment. Their
        /// base address therefore has to supply whatever root the other groups name explicitly.
        /// </summary>
        internal const string METHOR_LOGFILE="pos/v1/Log/SendFile";//日志发送

        internal const string METHOR_LOGRECORD = "pos/v1/Log/Record";//pos 日志记录
        
        /// <summary>
        /// The same segment appears as address here and as Address in the UserLocation paths. Case
        /// is sent as written, so keep each member's casing.
        /// </summary>
        internal const string METHOR_ADDRESS = "pos/v1/address/detect";//客户端连接状态监测
        
        internal const string METHOR_COMPLETEREGISTER = "peltalin-api/api/auth/user/update/info/";//完善注册信息

        /// <summary>
        /// Both shift-summary paths end with a slash, while METHOR_LASTDAILYSUMMARYENDDATETINE
        /// under the same mobile/shop/ stem does not.
        /// </summary>
        internal const string METHOR_DAILYCASHISERSUMMARIES = "peltalin-api/api/auth/mobile/shop/dailycashiersummaries/get/";

        internal const string METHOR_SAVEDAILYCASHISERSUMMARIES = "peltalin-api/api/auth/mobile/shop/dailycashiersummaries/add/"; //添加交班备注

        internal const string METHOR_PRODUCTREQUESTCANCEL = "peltalin-api/api/auth/productrequest/cancel/";//发货单取消
        
        /// <summary>
        /// This is one of two paths under peltalin-api/api/ without auth/; the other is
        /// METHOR_REGISTER.
        /// </summary>
        internal const string METHOR_QUERYSERVERTIME = "peltalin-api/api/system/querySystemTime/"; //查询服务器当前日期时间

        /// <summary>
        /// The prepaid-card calls share peltalin-api2/pos/v1/prepaidCard/, as does
        /// METHOR_TRANSFERCARDBALANCETOCUSTOMER further down.
        /// </summary>
        internal const string METHOR_QUERYPREPAIDCARD = "peltalin-api2/pos/v1/prepaidCard/queryPrepaidCard"; //查询预制卡

        internal const string METHOR_ACTIVATEPREPAIDCARD = "peltalin-api2/pos/v1/prepaidCard/batchActivateCard"; //激活预制卡

        /// <summary>
        /// Every order/ path under pos/ uses the version segment v1_02 instead of v1, while the
        /// payment and UnifiedPayment paths stay on v1.
        /// </summary>
        internal const string METHOR_ORDER_SHIP = "pos/v1_02/order/ship"; //订单收货人信息修改（预约单转外卖）

        internal const string METHOR_PRODUCT_QUERYPRODUCTPRESETPRICEWITHENDDATEGREATEROREQTODAY = "peltalin-api2/pos/v1/product/queryProductPreSetPriceWithEndDateGreaterOrEqToday"; //查询有效期在今天及以后的特价列表


        /// <summary>
        /// Three distinct cancel paths exist: this one under pos/v1_02/order/, METHOR_POSCANCEL
        /// under UnifiedPayment/, and METHOR_TAKEAWAYORDERCANCEL under the peltalin-api2
        /// productOrder/. They are not interchangeable strings.
        /// </summary>
        internal const string METHOR_ORDER_CANCEL = "pos/v1_02/order/cancel"; //订单作废
        /// <summary>
        /// From here on most members are public rather than internal. Because APIMethor itself is
        /// internal, public does not make them reachable outside the assembly.
        /// </summary>
        public const string METHOR_PAYMENTALIPAY_N = "pos/v1/payment/PayOnline"; //支付宝支付
        public const string METHOR_WEBORDERSTATUS = "pos/v1_02/order/complete"; //订单-完成订单
        /// <summary>
        /// The name is close to METHOR_VALIDATEPAYMENTSTATUS, but that one sits under
        /// ExternalOrder/ while this one is under payment/.
        /// </summary>
        public const string METHOR_VALIDATEONLINEPAYMENTSTATUS_N = "pos/v1/payment/ValidateOnlinePaymentStatus";//查询订单状态

        public const string METHOR_RECHARGEONLINE = "pos/v1/customer/RechargeOnline"; //pos 线上会员充值
        /// <summary>
        /// Two refund paths follow: payment/refund here and UnifiedPayment/refund on the next line.
        /// Stored-value refunds use a third path, METHOR_RECHARGEREFUND.
        /// </summary>
        public const string METHOR_PAYMENTREFUND = "pos/v1/payment/refund"; //第三方支付退款
        public const string METHOR_UnifiedPaymentRefund = "pos/v1/UnifiedPayment/refund"; //统一支付退款
        public const string METHOR_VALIDATEPAYMENTSTATUS = "pos/v1/ExternalOrder/ValidatePaymentStatus";//查询外部订单状态

        public const string METHOR_ADDRUSRLOC = "pos/v1/Address/UserLocation";
        public const string METHOR_SAVEUSRLOC = "pos/v1/Address/SaveUserLocation";
        /// <summary>
        /// This is the only member under notification/, so its base address has to resolve that
        /// root. It is unrelated to METHOR_QUERYNOTIFICATIONS under peltalin-api2.
        /// </summary>
        public const string METHOR_NOTIFICATION = "notification/v1/notification/invoke"; //note 通知消息
        public const string METHOR_QRCODEPAYMENTGENERATE = "pos/v1/QrCodePayment/Generate"; //note  自助扫码备餐

        /// <summary>
        /// This ends in the same WaitForUserPaying segment as METHOR_WAITFORUSERPAYING, but under
        /// QrCodePayment/ instead of UnifiedPayment/, so the two constants are different paths.
        /// </summary>
        public const string METHOR_QRCODEPAYMENTWAITFORUSERPAYING = "pos/v1/QrCodePayment/WaitForUserPaying";   //检测二维码是否已被手机扫码

        //自助扫码枪备单
        public const string METHOR_CLIENTSCANPOS = "pos/v1/UnifiedPayment/ClientScanPos"; //自助扫码扣款
        /// <summary>
        /// This sits under UnifiedPayment/ together with ClientScanPos, PosScanClient, refund and
        /// cancel.
        /// </summary>
        public const string METHOR_WAITFORUSERPAYING = "pos/v1/UnifiedPayment/WaitForUserPaying"; //等待用户支付

        /// <summary>
        /// The segment neworderconfirm is all lower case, while NewOrderReceived on the next line
        /// is PascalCase; both are sent as written.
        /// </summary>
        public const string METHOR_PRODUCTORDERCONFIRM = "pos/v1_02/order/neworderconfirm";
        public const string METHOR_PRODUCTORDERRECEIVED = "pos/v1_02/order/NewOrderReceived";

        /// <summary>
        /// PasswordConfirm sits under payment/, beside PayOnline and refund, not under
        /// UnifiedPayment/.
        /// </summary>
        public const string METHOR_PAYMENTPWDCONFIRM = "pos/v1/payment/PasswordConfirm";
        public const string METHOR_POSSCANCLIENTFORUPAY = "pos/v1/UnifiedPayment/PosScanClient";  //POS机主扫

        public const string METHOR_POSCANCEL = "pos/v1/UnifiedPayment/cancel"; //取消订单



        /// <summary>
        /// This group of sync paths all sit under "peltalin-api2/pos/v1/sync/".
        /// </summary>
        public const string METHOR_QUERYSYNC = "peltalin-api2/pos/v1/sync/querySync";
        /// <summary>
        /// METHOR_QUERYSYNC has no trailing slash, so its text is a prefix of this path and of
        /// METHOR_QuerySyncEntityKeys. An exact comparison is needed to tell them apart.
        /// </summary>
        public const string METHOR_QuerySyncByEntityKeys = "peltalin-api2/pos/v1/sync/querySyncByEntityKeys"; //根据主键查询潜在数据 
        public const string METHOR_GetSyncPollInitData = "peltalin-api2/pos/v1/sync/getSyncPollInitData";
        public const string METHOR_QuerySyncEntityKeys = "peltalin-api2/pos/v1/sync/querySyncEntityKeys";
        public const string METHOR_AddSyncConfirmed = "peltalin-api2/pos/v1/sync/addSyncConfirmed";
        /// <summary>
        /// The _N suffix appears on both pos/v1/ and peltalin-api2/ paths in this struct, so it
        /// does not indicate which root a member uses.
        /// </summary>
        public const string METHOR_SYNC_N = "peltalin-api2/pos/v1/sync/sync";
        public const string METHOR_TICKETHISTORY_N = "peltalin-api2/pos/v1/customer/ticketHistory";
        /// <summary>
        /// The segment is passproduct here but passProduct in the other pass-product paths; keep
        /// each as written.
        /// </summary>
        public const string METHOR_BUYPASSPRODUCT_N = "peltalin-api2/pos/v1/passproduct/buyPassProduct";
        public const string METHOR_TICKETADD_N = "peltalin-api2/pos/v1/ticket/add";
        /// <summary>
        /// This path is a prefix of the pet-name search on the next line, for the same reason as
        /// the sync paths above.
        /// </summary>
        public const string METHOR_QUERYCUSTOMER = "peltalin-api2/pos/v1/customer/queryCustomerPage";//note查询会员（支持模糊匹配））
        public const string METHOR_QUERYCUSTOMERBYPETNAME = "peltalin-api2/pos/v1/customer/queryCustomerPageByPetName";//note查询客户（支持按照宠物名称模糊匹配）
        /// <summary>
        /// Coupon calls are spread across promotioncoupon/, promotioncouponcode/,
        /// promotionCouponAlliance/ and promotionCoupon/. Use the segment of the call being made,
        /// not a neighbour's.
        /// </summary>
        public const string METHOR_GETCOUPONCODE = "peltalin-api2/pos/v1/promotionCouponAlliance/generateCouponCode";
        public const string METHOR_SOFTSOURCES_N = "peltalin-api2/pos/v1/softSourcesChannel/record";

        public const string METHOR_STOCKINBROTHERSTORE_N = "peltalin-api2/pos/v1/product/queryStockInBrotherStore";
        public const string METHOR_STOCKINTRANSFERSTORE_N = "peltalin-api2/pos/v1/product/querySrockInTransferStore";

        /// <summary>
        /// The user/ segment under peltalin-api2/pos/v1/ is separate from the
        /// peltalin-api/api/auth/user/ paths near the top; the two roots share no stem.
        /// </summary>
        public const string METHOR_ISCHILDSTORE_N = "peltalin-api2/pos/v1/user/isChildStore"; //查询当前登陆账套是否属于子门店账套
        public const string METHOR_QUERYPRODUCTBYCATEGORY_N = "peltalin-api2/pos/v1/product/queryByCategory";//查询商品 note
        public const string METHOR_SAVECATEGORY_N = "peltalin-api2/pos/v1/product/saveCategory"; //note 更新商品
        public const string METHOR_BATCHADDCATEGORY_N = "peltalin-api2/pos/v1/product/batchAddCategory"; //note 批量添加商品到分类
        /// <summary>
        /// This is keyed by product uids like METHOR_GET_STOCKBYPRODUCTUIDS, but it sits under
        /// productBatch/ rather than product/.
        /// </summary>
        public const string METHOR_QUERYPRODUCTBATCH = "peltalin-api2/pos/v1/productBatch/queryProductBatchByProductUids";//note 查询商品批量信息

        public const string METHOR_UPDATECUSTOMER_N = "peltalin-api2/pos/v1/customer/updateCustomer";
        public const string METHOR_DELETECUSTOMERPASSPRODUCT_N = "peltalin-api2/pos/v1/passProduct/deleteCustomerPassProduct";

        /// <summary>
        /// Among the peltalin-api2/ paths, this is the only one ending with a slash.
        /// </summary>
        public const string METHOR_EVENTLOGADD_N = "peltalin-api2/pos/v1/eventLog/add/";
        public const string METHOR_INCOMEEXPENSES_N = "peltalin-api2/pos/v1/incomeExpenses/addRecord";
        public const string METHOR_QUERYBIRTHDAYCUSTOMERS = "peltalin-api2/pos/v1/customer/queryBirthdayCustomers";//note 查询生日客户
        public const string METHOR_QUERYBIRTHDAYCUSTOMERS_PET = "peltalin-api2/pos/v1/customer/queryBirthdayCustomerPetDtos";//note 查询宠物生日客户
        /// <summary>
        /// The baby birthday query lives under customerBaby/, while the two birthday queries above
        /// it are under customer/.
        /// </summary>
        public const string METHOR_QUERYBIRTHDAYCUSTOMERS_BABY = "peltalin-api2/pos/v1/customerBaby/queryBirthdayCustomerBabyDtos";//note 查询宝宝生日客户

        public const string METHOR_LASTDAILYSUMMARYENDDATETINE = "peltalin-api/api/auth/mobile/shop/getLastDailySummaryEndDatetine"; //查询上次交班日志数据

        /// <summary>
        /// The card2card/recharge/ path keeps the trailing slash used by most of the peltalin-api/
        /// customer paths.
        /// </summary>
        public const string METHOR_C2CRECHARGE = "peltalin-api/api/auth/pad/customer/card2card/recharge/";

        /// <summary>
        /// 店铺废弃盘点记录
        /// </summary>
        public const string METHOR_DISCARDINVENTORY_N = "peltalin-api2/pos/v1/discardInventory/add"; 

        /// <summary>
        /// 查询客户卡余额
        /// </summary>
        public const string METHOR_QUERYCUSTOMERSHOPPINGCARDS = "peltalin-api2/pos/v1/shoppingCard/queryCustomerShoppingCards";

        /// <summary>
        /// 查询半成品商品下的制作配置及相关信息
        /// </summary>
        public const string METHOR_QUERYSEMIFINISHEDPRODUCT = "peltalin-api2/pos/v1/product/queryProduceConfig";

        /// <summary>
        /// 生产/还原半成品商品
        /// </summary>
        public const string METHOR_SEMIFINISHEDPRODUCE = "peltalin-api2/pos/v1/product/produce";

        /// <summary>
        /// 查询可用耗卡次数
        /// </summary>
        public const string METHOR_QUERYCARDAVAILABLETIMES = "peltalin-api2/pos/v1/passProduct/queryCardAvailableTimes";

        /// <summary>
        /// 查询付费会员折扣券信息(包含特定折扣券和通兑券)
        /// </summary>
        public const string METHOR_QUERYCUSTOMERCOUPONCODE = "peltalin-api2/pos/v1/promotionCoupon/queryCustomerCouponCode";

        /// <summary>
        /// 客户历史订单交易记录查询
        /// </summary>
        public const string METHOR_QUERYCUSTOMERHISTORYTICKETS = "peltalin-api2/pos/v1/ticket/queryCustomerHistoryTickets";

        /// <summary>
        /// 客户历史交易订单简化明细查询
        /// </summary>
        public const string METHOR_QUERYCUSTOMERHISTORYTICKETSIMPLEDETAILS = "peltalin-api2/pos/v1/ticket/queryCustomerHistoryTicketSimpleDetails";

        /// <summary>
        /// 订单详情查询
        /// </summary>
        public const string METHOR_QUERYTICKETDETAILS = "peltalin-api2/pos/v1/ticket/queryTicketDetails";

        /// <summary>
        /// 短信通知日志查询
        /// </summary>
        public const string METHOR_QUERYNOTIFICATIONS = "peltalin-api2/pos/v1/notifiCation/queryNotifiCations";

        /// <summary>
        /// 查询客户配偶及宝宝信息
        /// </summary>
        public const string METHOR_QUERYCUSTOMERATTACHEDINFO = "peltalin-api2/pos/v1/customer/queryAttachedInfo";

        /// <summary>
        /// 添加宝宝信息,更新宝宝信息,删除宝宝信息,编辑宝宝标签,
        /// </summary>
        public const string METHOR_ADDBABYINFO = "peltalin-api2/pos/v1/customerBaby/addBabyInfo";
        public const string METHOR_UPDATEBABYINFO = "peltalin-api2/pos/v1/customerBaby/updateBabyInfo";
        /// <summary>
        /// Deletion uses delBabyInfo, a shortened verb, while add and update spell theirs out.
        /// METHOR_BABYPASTETAGS below shares its pasteTags segment with METHOR_PASTETAGS, which is
        /// under customer/.
        /// </summary>
        public const string METHOR_DELETEBABYINFO = "peltalin-api2/pos/v1/customerBaby/delBabyInfo";
        public const string METHOR_BABYPASTETAGS = "peltalin-api2/pos/v1/customerBaby/pasteTags";
        
        /// <summary>
        /// 添加宝宝生长记录
        /// </summary>
        public const string METHOR_ADDBABYGROWUPRECORD = "peltalin-api2/pos/v1/customerBaby/addBabyGrowUpRecord";
        
        /// <summary>
        /// 批量给会员标签
        /// </summary>
        public const string METHOR_PASTETAGS = "peltalin-api2/pos/v1/customer/pasteTags";

        /// <summary>
        /// 批量记录日志
        /// </summary>
        public const string METHOR_ADDOPERATELOGS = "peltalin-api2/pos/v1/ticket/addOperateLogs";

        /// <summary>
        /// 推荐品类产品
        /// </summary>
        public const string METHOR_RECOMMENDPRODUCTS = "peltalin-api2/pos/v1/product/queryRecommendProducts";

        /// <summary>
        /// 外卖订单拒绝
        /// </summary>
        public const string METHOR_TAKEAWAYORDERCANCEL = "peltalin-api2/pos/v1/productOrder/cancel";

        /// <summary>
        /// 查询未完成订单--接单
        /// </summary>
        public const string METHOR_QUERYUNCOMPLETEORDERS = "peltalin-api2/pos/v1/productOrder/queryUnCompleteOrders";

        /// <summary>
        /// 查询未完成订单--接单,线上已支付，未接单的订单，不管作废不作废状态，都查询出来。
        /// </summary>
        public const string METHOR_QUERYUNCOMPLETEORDERSINCLUDECANCELORDER = "peltalin-api2/pos/v1/productOrder/queryUnCompleteOrdersIncludeCancelOrder";

        /// <summary>
        /// 新建库存盘点变更记录分组
        /// </summary>
        public const string METHOR_SOTCKTAKINGCREATEGROUP = "peltalin-api2/pos/v1/sotckTaking/createGroup";

        /// <summary>
        /// 完成库存盘点变更记录分组
        /// </summary>
        public const string METHOR_SOTCKTAKINGCOMPLETEGROUP = "peltalin-api2/pos/v1/sotckTaking/completeGroup";

        /// <summary>
        /// 存入押金
        /// </summary>
        public const string METHOR_ADDDEPOSIT = "peltalin-api2/pos/v1/productDeposit/addDeposit";

        /// <summary>
        /// 取出押金
        /// </summary>
        public const string METHOR_TAKEDEPOSIT = "peltalin-api2/pos/v1/productDeposit/takeDeposit";

        /// <summary>
        /// 查询当前账套该客户押金账户
        /// </summary>
        public const string METHOR_QUERYCUSTOMERDEPOSIT = "peltalin-api2/pos/v1/productDeposit/queryCustomerDeposit";

        /// <summary>
        /// 查询押金历史记录
        /// </summary>
        public const string METHOR_QUERYDEPOSITHISTORY = "peltalin-api2/pos/v1/productDeposit/qureyDepositHistory";

        /// <summary>
        /// 查询客户分类
        /// </summary>
        public const string METHOR_QUERYCUSTOMERCATEGORY = "peltalin-api2/pos/v1/customer/queryCustomercategory";

        /// <summary>
        /// 新建预约单--外卖单
        /// </summary>
        public const string METHOR_ADDAPPOINTMENT = "peltalin-api2/pos/v1/appointment/addappomient";

        /// <summary>
        /// 更新预约单制作状态
        /// </summary>
        public const string METHOR_UPDATEPRODUCESTATUS = "peltalin-api2/pos/v1/appointment/updateProduceStatus";

        /// <summary>
        /// 更改预约单
        /// </summary>
        public const string METHOR_UPDATEAPPOINTMENT = "peltalin-api2/pos/v1/appointment/updateAppointment";

        /// <summary>
        /// 预约单添加定金
        /// </summary>
        public const string METHOR_ADDPREPAYAMOUNT = "peltalin-api2/pos/v1/appointment/addPrepayAmount";

        /// <summary>
        /// 查询预约单
        /// </summary>
        public const string METHOR_QUERYAPPOMIENT = "peltalin-api2/pos/v1/appointment/queryappointment";

        // 查询预约单::自提取货版
        public const string METHOR_QUERYAPPOMIENTV2 = "peltalin-api2/pos/v1/appointment/queryAppointmentV2";
        // 查询门店对应自提门店的预约单::自提取货版
        public const string METHOR_QUERYAppointmentByPickupStoreId = "peltalin-api2/pos/v1/appointment/queryAppointmentByPickupStoreId";
        // 查询当前门店需要自提送过来的预约单::自提取货版
        public const string METHOR_QUERYPickupFromCurrentStoreAppointment = "peltalin-api2/pos/v1/appointment/queryPickupFromCurrentStoreAppointment";
        // 查询自提门店不是当前门店的预约单::自提取货版
        public const string METHOR_QUERYPickupStoreIsNotCreateStoreAppointment = "peltalin-api2/pos/v1/appointment/queryPickupStoreIsNotCreateStoreAppointment";


        /// <summary>
        /// 查询某天预约单数量
        /// </summary>
        public const string METHOR_QUERYAPPOMIENTCOUNT = "peltalin-api2/pos/v1/appointment/countByDate";

        /// <summary>
        /// 删除预约单
        /// </summary>
        public const string METHOR_DELAPPOMIENT = "peltalin-api2/pos/v1/appointment/delAppointment";

        /// <summary>
        /// 预约单转销售
        /// </summary>
        public const string METHOR_COMPLETEAPPOMIENT = "peltalin-api2/pos/v1/appointment/completeAppointment";

        /// <summary>
        /// 查询订单详情
        /// </summary>
        public const string METHOR_QUERYORDERDETAIL = "peltalin-api2/pos/v1/selfServiceOrder/queryOrderDetail";

        //查询购价
        public const string METHOR_QUERYBUYPRICE = "peltalin-api2/pos/v1/product/queryBuyPrice";

        //余量商品加工
        public const string METHOR_UNPACKBYNEEDSTOCK = "peltalin-api2/pos/v1/product/unPackByNeedStock";

        //添加宠物

        public const string METHOR_ADDPET = "peltalin-api2/pos/v1/customer/addPet";
        //修改宠物
        public const string METHOR_UPDATEPET = "peltalin-api2/pos/v1/customer/updatePet";
        //删除宠物
        public const string METHOR_DELPET = "peltalin-api2/pos/v1/customer/delPet";
        //添加宠物种类
        public const string METHOR_ADDPETTYPE = "peltalin-api2/pos/v1/pet/addCustomPetType";
        
        //宠物医院挂号查询
        public const string PETHOSPITAL_REGISTER_QUERY = "peltalin-api2/pos/v1/pethospital/register/query";

        //宠物医院挂号收银查询
        public const string PETHOSPITAL_CASHIER_QUERY = "peltalin-api2/pos/v1/pethospital/cashier/query";
        
        //宠物医院挂号号数
        public const string PETHOSPITAL_REGISTER_RECORD_NUMBER = "peltalin-api2/pos/v1/pethospital/register/record/number";

        //宠物医院创建挂号
        public const string PETHOSPITAL_REGISTER = "peltalin-api2/pos/v1/pethospital/register";

        //计次产品过期时间
        public const string METHOR_CUSTOMERPASSPRODUCTEXPIREDATE = "peltalin-api2/pos/v1/passProduct/extendCustomerPassproductExpireDate";

        //查询会员次卡购买、进销存记录
        public const string METHOR_CUSTOMERPASSPRODUCTHISRTORY = "peltalin-api2/pos/v1/passProduct/queryCppBuyInCurrentAndParentStoreHistory";
        
        //挂单删除
        public const string METHOR_DELHANGEORDER = "peltalin-api2/pos/v1/hangOrder/delHangOrderTempByUid";
        //挂单存储
        public const string METHOR_SAVEHANGEORDER = "peltalin-api2/pos/v1/hangOrder/saveHangOrder";


        //查询订单对应充值记录
        public const string METHOR_QUERYCUSTOMERRECHARGELOG = "peltalin-api2/pos/v1/customer/queryCustomerRechargeLog";

        //查询储值卡订单充值详情
        public const string METHOR_QUERYRECHARGELOGDETAILS = "peltalin-api2/pos/v1/customer/queryRechargeLogDetails";

        //查询储值卡订单充值结果
        public const string METHOR_QUERYRECHARGERESULTDETAILDTO = "peltalin-api2/pos/v1/customer/queryRechargeResultDetailDto";

        /// <summary>
        /// 查询储值卡充值详情-按账套UID串联
        /// </summary>
        public const string METHOR_QUERYCUSTOMERRECHARGELOGDETAILS = "peltalin-api2/pos/v1/customer/queryCustomerRechargeLogDetails";

        /// <summary>
        /// 查询最新的系统更新公告
        /// </summary>
        public const string METHOR_QUERYLATESTUSERUPDATEVERSION = "peltalin-api2/pos/v1/version/queryLatestUserUpdateVersion";

        /// <summary>
        /// 分页查询取货区的取货号的未完成的预约单信息
        /// </summary>
        public const string METHOR_QUERYUNCOMPLETEAPPOINTMENTBYAREANUMBER = "peltalin-api2/pos/v1/appointment/queryUnCompleteAppointmentByAreaNumber";

        /// <summary>
        /// 统计取货区的取货号的未完成的预约单数量
        /// </summary>
        public const string METHOR_COUNTUNCOMPLETEAPPOINTMENTBYAREANUMBER = "peltalin-api2/pos/v1/appointment/countUnCompleteAppointmentByAreaNumber";

        /// <summary>
        /// 预制卡余额转入客户储值卡
        /// </summary>
        public const string METHOR_TRANSFERCARDBALANCETOCUSTOMER = "peltalin-api2/pos/v1/prepaidCard/transferCardBalanceToCustomer";

        /// <summary>
        /// 线下会员储值卡退款
        /// </summary>
        public const string METHOR_RECHARGEREFUNDVALIDATE = "peltalin-api2/pos/v1/customer/rechargeRefundValidate"; 
        /// <summary>
        /// METHOR_RECHARGEREFUNDVALIDATE is this path with Validate appended, so a prefix test on
        /// this value also matches that one.
        /// </summary>
        public const string METHOR_RECHARGEREFUND = "peltalin-api2/pos/v1/customer/rechargeRefund";

        // 线上配送
        public const string METHOR_ADDBYPRODUCTORDER = "peltalin-api2/pos/v1/logisticsOrder/addByProductOrder";
        public const string METHOR_CANCELLOGISTICSORDER = "peltalin-api2/pos/v1/logisticsOrder/cancelLogisticsOrder";
        public const string METHOR_QUERYCANCELREASONS = "peltalin-api2/pos/v1/logisticsOrder/queryCancelReasons";
        /// <summary>
        /// This shares the queryOrderDetail segment with METHOR_QUERYORDERDETAIL, which is under
        /// selfServiceOrder/ instead of logisticsOrder/.
        /// </summary>
        public const string METHOR_QUERYDADAORDERDETAIL = "peltalin-api2/pos/v1/logisticsOrder/queryOrderDetail";
        /// <summary>
        /// This sits under productOrder/ with the takeaway cancel and uncompleted-order queries,
        /// not under logisticsOrder/ like the delivery paths above it.
        /// </summary>
        public const string METHOR_PRODUCTORDERSUMMARY = "peltalin-api2/pos/v1/productOrder/productOrderItemAmountDailySummary";//访问线上订单相关信息

        #region 堂食优化
        /// <summary>
        /// The addHangOrder and cancelHangOrder paths are prefixes of addHangOrderItem and
        /// cancelHangOrderItem below. The saveHangOrder and delHangOrderTempByUid paths earlier use
        /// the same hangOrder/ stem.
        /// </summary>
        public const string METHOR_ADDHANGORDER = "peltalin-api2/pos/v1/hangOrder/addHangOrder";//增加一个挂单
        public const string METHOR_CANCELHANGORDER = "peltalin-api2/pos/v1/hangOrder/cancelHangOrder";//取消一个挂单
        public const string METHOR_CANCELHANGORDERITEM = "peltalin-api2/pos/v1/hangOrder/cancelHangOrderItem";//取消一个挂单里面的一个商品 
        public const string METHOR_ADDHANGORDERITEM = "peltalin-api2/pos/v1/hangOrder/addHangOrderItem";//新增挂单的一个商品项目  挂单中存在该商品则更新商品数量及备注
        public const string METHOR_CHANGEHANGORDERITEM = "peltalin-api2/pos/v1/hangOrder/changeHangeOrderItem";//合并两个挂单

        #endregion 

        #region 增加AB拆分单查询商品的API
        /// <summary>
        /// 查询商品对应的工单销售量
        /// </summary>
        internal const string METHOR_QUERYPRODUCTSALECOUNT = "peltalin-api2/pos/v1/product/queryProductSaleCount";
        #endregion

        #region  填写发票信息API
        /// <summary>
        /// 保存发票信息内容
        /// </summary>
        internal const string METHOR_SAVEINVOICECONTENT = "peltalin-api2/pos/v1/invoice/saveInvoiceContent";
        #endregion

        #region 通过UID查询客户信息
        /// <summary>
        /// 通过客户UID查询客户
        /// </summary>
        internal const string METHOR_QUERYCUSTOMERBYUID = "peltalin-api2/pos/v1/customer/queryCustomerByUid";
        #endregion

        #region 通过客户号码查询客户信息
        /// <summary>
        /// 查询客户信息
        /// </summary>
        internal const string METHOR_QUERYCUSTOMERBYNUMBER = "peltalin-api2/pos/v1/customer/queryCustomerByNumber";
        #endregion

        /// <summary>
        /// This sits under ticket/ with the other ticket queries, such as
        /// METHOR_QUERYCUSTOMERHISTORYTICKETS.
        /// </summary>
        internal const string METHOR_QUERYCUSTOMERLATESTSELLTICKETINTIMERANGE = "peltalin-api2/pos/v1/ticket/queryCustomerLatestSellTicketInTimeRange";
        

        /// <summary>
        /// 无配方生产（赠送）
        /// </summary>
        public const string METHOR_GIFTPLATTER = "peltalin-api2/pos/v1/product/produceWithoutFormula";

    }
}
