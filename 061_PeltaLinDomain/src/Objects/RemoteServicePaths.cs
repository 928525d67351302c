/*
 * Holds the client's remote endpoint strings as compile-time constants: relative API paths, URL
 * and file-name format templates, file paths, and pairs of test and production hosts. Near the
 * end, static properties choose one host from each pair by reading PosClientContext.UseTestMode on
 * every get, so a change to that flag applies from the next read. ManageSiteUrl instead tries an
 * OEM localized value first, then the first area domain from the IAreaDomainServices instance,
 * then a stored fallback. Nothing in the class joins a host to a path, and the paths mix
 * leading-slash and bare forms, so callers must handle both.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Core;
using PeltaLin.Domain.Services;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 远程服务地址配置，可以优化为从Landing时动态读取
    /// 格式
    /// 域名 + 服务ID:版本
    /// serviceId:version-报文头ID 
    /// </summary>
    public class RemoteServicePaths
    {
        /// <summary>
        /// Some paths in this class begin with "/" and some do not, and some hosts end in "/".
        /// Whoever joins a host and a path must handle both forms to avoid a doubled or missing
        /// slash. For example, PeltalinHost plus AccountForgetPassword gives one slash, but
        /// PeltalinHost plus AccountRegister gives two.
        /// </summary>
        internal const string EmptyTableForPCC = "/pcc/queue/empty/table";

        /// <summary>
        /// IM发送通知
        /// path：imApi/v2/im/ws/admin/notice
        /// </summary>
        public const string IMSendNotice = "msg/commonNotice";

        #region RFID

        /// <summary>
        /// This path begins with '/support/open/api/', while the four paths after it all share
        /// '/internalhostapi/RFID/'. So it cannot be built from their common prefix, even though it
        /// sits in the same region.
        /// </summary>
        public const string WXQRCodeGenerateCode = "/support/open/api/wxqrcode/generateCode";
        /// <summary>
        /// Like every public const here, this value is copied into each assembly that references it
        /// when that assembly is compiled. Editing the string here changes those callers only after
        /// they are rebuilt against this one.
        /// </summary>
        public const string RFIDUSE = "/internalhostapi/RFID/Use";
        /// <summary>
        /// Differs from RFIDUSE only in its final segment, 'Rebind' against 'Use'. A change to
        /// either last segment points the call at a different server action, not just a different
        /// spelling.
        /// </summary>
        public const string RFIDREBIND = "/internalhostapi/RFID/Rebind";
        /// <summary>
        /// The final segment is all lower case, while its neighbours use mixed case. The constant
        /// is a literal path, so changing its casing changes the request path that is sent.
        /// </summary>
        public const string CheckUsedItems = "/internalhostapi/RFID/checkuseditems";
        /// <summary>
        /// The last segment here carries a 'ForStoreApi' suffix that the other three RFID paths
        /// lack. The CheckUsed and CheckUsedItems constants are therefore two separate endpoints,
        /// not two spellings of one.
        /// </summary>
        public const string CheckUsed = "/internalhostapi/RFID/CheckUsedForStoreApi";
        #endregion

        #region 上传作弊程序检测信息（GET）-弃用
        /// <summary>
        /// 上传作弊程序检测信息
        /// </summary>
        public const string ClientCheckCheatingProgram = "clientCheckEnv/upload";
        #endregion

        #region 检测是否有作弊程序（GET）
        /// <summary>
        /// 检测是否有作弊程序
        /// </summary>
        public const string ClientCheatingProgramTips = "/clientCheckEnv/isUpgrade";
        #endregion
        #region 上传自动备份电话
        /// <summary>
        /// 上传自动备份电话
        /// </summary>
        public const string ClientCheatingProgramUploadBackTel = "/clientCheckEnv/uploadPhone";
        #endregion
        #region 查询插件参数
        /// <summary>
        /// 插件参数
        /// </summary>
        public const string ClientQueryPluginParams = "/clientCheckEnv/getPlugParams";
        #endregion
        #region 查询插件是否有新版本
        /// <summary>
        /// 插件是否有新版本
        /// </summary>
        public const string ClientQueryGetNewlyVersion = "/clientCheckEnv/getPlugParams";
        #endregion
        #region 宠物诊所

        /// <summary>
        /// The pet-hospital paths have no leading '/', and both hosts that
        /// ActivedPetHospitalApiHost can return have no trailing '/'. A caller joining them must
        /// insert one slash, for example ActivedPetHospitalApiHost + "/" +
        /// PetHospitalOrderQueryOld. The 'Old' query ends in 'query', the newer
        /// PetHospitalOrderQuery below ends in 'page'.
        /// </summary>
        internal const string PetHospitalOrderQueryOld = "pethospital/pay/query";
        /// <summary>
        /// The paged query that sits beside PetHospitalOrderQueryOld. Both are internal, so they
        /// are not part of the assembly's public surface, and unlike the public constants a change
        /// here does not need other assemblies rebuilt.
        /// </summary>
        internal const string PetHospitalOrderQuery = "pethospital/pay/page";
        /// <summary>
        /// Shares the 'pethospital/pay/' prefix with the two query paths above. Only the last
        /// segment, 'detail', distinguishes it.
        /// </summary>
        internal const string PetHospitalOrderDetailQuery = "pethospital/pay/detail";
        /// <summary>
        /// The only 'pethospital/pay/' path whose last segment, 'callBack', names a payment
        /// callback rather than a lookup. The camel-case 'B' is part of the literal path.
        /// </summary>
        internal const string PetHospitalOrderPayComplate = "pethospital/pay/callBack";
        /// <summary>
        /// Starts the 'pethospital/register/pc/' subgroup. Here and at the cashier path below, a
        /// further 'query' segment follows the resource name.
        /// </summary>
        internal const string PetHospitalRegisterQuery = "pethospital/register/pc/register/query";
        /// <summary>
        /// Mirrors PetHospitalRegisterQuery with 'cashier' in place of 'register' as the fourth
        /// segment.
        /// </summary>
        internal const string PetHospitalCashierQuery = "pethospital/register/pc/cashier/query";
        /// <summary>
        /// Ends in 'record' with no 'query' segment after it, unlike the two paths above it in the
        /// same subgroup.
        /// </summary>
        internal const string PetHospitalRegisterRecordNumber = "pethospital/register/pc/record";
        /// <summary>
        /// The constant named PetHospitalRegister targets the 'treatment' segment, so searching by
        /// the constant's name will not find the path text on the server side.
        /// </summary>
        internal const string PetHospitalRegister = "pethospital/register/pc/treatment";
        #endregion

        #region 支付、退款、撤销、查询
        //迁移PCAsia
        public const string PCPaymentPay = "peltalin-pay/pc/payment/pay";
        /// <summary>
        /// These 'peltalin-pay/pc/payment/' paths have no leading '/', unlike the JavaPayment paths
        /// further down that start with '/peltalin-pay/'. Joined to a host with no trailing slash,
        /// they need a '/' inserted: host + "/" + PCPaymentPrePay gives one slash, while host +
        /// JavaPaymentPrePay needs nothing added.
        /// </summary>
        public const string PCPaymentPrePay = "peltalin-pay/pc/payment/prePay";
        /// <summary>
        /// Same verb, 'tradeQuery', as JavaPaymentTradeQuery, but under the extra 'pc' segment and
        /// without the leading slash. The two are separate paths, not interchangeable spellings.
        /// </summary>
        public const string PCPaymentTradeQuery = "peltalin-pay/pc/payment/tradeQuery";
        /// <summary>
        /// Cancel for the 'pc' payment route; it sits beside PCPaymentPay and PCPaymentPrePay with
        /// the same bare prefix.
        /// </summary>
        public const string PCPaymentCancel = "peltalin-pay/pc/payment/cancel";

        /// <summary>
        /// The refund pair for the 'pc' route. The 'Java' in the constant name has no counterpart
        /// in the path text, which stays under 'peltalin-pay/pc/payment/'.
        /// </summary>
        public const string PCJavaPaymentRefund = "peltalin-pay/pc/payment/refund";
        /// <summary>
        /// Differs from PCJavaPaymentRefund only by the trailing 'All' in the last segment.
        /// </summary>
        public const string PCJavaPaymentRefundAll = "peltalin-pay/pc/payment/refundAll";

        /// <summary>
        /// The '/officialpay/pc/payment/' set repeats the 'peltalin-pay/pc/payment/' verbs one for
        /// one: pay, prePay, tradeQuery, cancel, refund and refundAll. Unlike that set, it starts
        /// with '/', so it joins directly to a host that has no trailing slash.
        /// </summary>
        public const string PeltaLinPCPaymentPay = "/officialpay/pc/payment/pay";
        /// <summary>
        /// Pre-payment counterpart of PeltaLinPCPaymentPay under the same leading-slash prefix.
        /// </summary>
        public const string PeltaLinPCPaymentPrePay = "/officialpay/pc/payment/prePay";
        /// <summary>
        /// Trade query on the officialpay 'pc' route. Its peltalin-pay twin is PCPaymentTradeQuery.
        /// </summary>
        public const string PeltaLinPCPaymentTradeQuery = "/officialpay/pc/payment/tradeQuery";
        /// <summary>
        /// Cancel on the officialpay 'pc' route. Its peltalin-pay twin is PCPaymentCancel.
        /// </summary>
        public const string PeltaLinPCPaymentCancel = "/officialpay/pc/payment/cancel";

        /// <summary>
        /// Refund on the officialpay 'pc' route. As with PCJavaPaymentRefund, 'Java' appears only
        /// in the constant name.
        /// </summary>
        public const string PeltaLinPCJavaPaymentRefund = "/officialpay/pc/payment/refund";
        /// <summary>
        /// Full-refund twin of PeltaLinPCJavaPaymentRefund; only the 'All' suffix differs.
        /// </summary>
        public const string PeltaLinPCJavaPaymentRefundAll = "/officialpay/pc/payment/refundAll";


        //迁移ServiceJava
        public const string JavaPaymentPay = "/peltalin-pay/payment/pay";
        /// <summary>
        /// These paths already carry the "peltalin-pay" segment and are joined with
        /// ActivedJavaPaymentApi.
        /// </summary>
        public const string JavaPaymentRefund = "/peltalin-pay/payment/refund";
        /// <summary>
        /// Refund-all under '/peltalin-pay/payment/'. Like the other paths in this set, it starts
        /// with '/' and has no 'pc' segment.
        /// </summary>
        public const string JavaPaymentRefundAll = "/peltalin-pay/payment/refundAll";
        /// <summary>
        /// 'faceInit' appears in this set and in the officialpay non-pc set below, but in neither
        /// 'pc' set.
        /// </summary>
        public const string JavaPaymentFaceInit = "/peltalin-pay/payment/faceInit";
        /// <summary>
        /// Version-one trade query. The V2 constant on the next line is a separate path, not a
        /// parameter on this one.
        /// </summary>
        public const string JavaPaymentTradeQuery = "/peltalin-pay/payment/tradeQuery";
        /// <summary>
        /// The 'v2' segment goes after 'payment' and before 'tradeQuery', so the V2 path is not
        /// this one with a suffix added.
        /// </summary>
        public const string JavaPaymentTradeQueryV2 = "/peltalin-pay/payment/v2/tradeQuery";
        /// <summary>
        /// Cancel under the leading-slash '/peltalin-pay/payment/' prefix.
        /// </summary>
        public const string JavaPaymentCancel = "/peltalin-pay/payment/cancel";
        /// <summary>
        /// Pre-pay under the same prefix as JavaPaymentPay.
        /// </summary>
        public const string JavaPaymentPrePay = "/peltalin-pay/payment/prePay";
        /// <summary>
        /// The only path in this set with two segments after 'payment', 'confirm/pay'. The
        /// officialpay set below has no matching confirm path.
        /// </summary>
        public const string JavaPaymentconfirmPay = "/peltalin-pay/payment/confirm/pay";
        //迁移ServiceJava 正餐客通支付
        public const string PeltaLinPaymentPay = "/officialpay/payment/pay";
        /// <summary>
        /// The '/officialpay/payment/' set matches the JavaPayment set verb for verb, including
        /// faceInit and v2/tradeQuery, except that it has no 'confirm/pay' entry.
        /// </summary>
        public const string PeltaLinPaymentRefund = "/officialpay/payment/refund";
        /// <summary>
        /// Full-refund twin of PeltaLinPaymentRefund.
        /// </summary>
        public const string PeltaLinPaymentRefundAll = "/officialpay/payment/refundAll";
        /// <summary>
        /// Face-init on the officialpay route. Its peltalin-pay twin is JavaPaymentFaceInit.
        /// </summary>
        public const string PeltaLinPaymentFaceInit = "/officialpay/payment/faceInit";
        /// <summary>
        /// Version-one trade query on the officialpay route.
        /// </summary>
        public const string PeltaLinPaymentTradeQuery = "/officialpay/payment/tradeQuery";
        /// <summary>
        /// Puts 'v2' after 'payment', the same layout as JavaPaymentTradeQueryV2.
        /// </summary>
        public const string PeltaLinPaymentTradeQueryV2 = "/officialpay/payment/v2/tradeQuery";
        /// <summary>
        /// Cancel on the officialpay route.
        /// </summary>
        public const string PeltaLinPaymentCancel = "/officialpay/payment/cancel";
        /// <summary>
        /// Pre-pay on the officialpay route, the last of the eight officialpay non-pc paths.
        /// </summary>
        public const string PeltaLinPaymentPrePay = "/officialpay/payment/prePay";

        /// <summary>
        /// The 'dq' subgroup adds a 'dq' segment after 'payment' and has four verbs: pay,
        /// queryCardBalance, cancel and refund.
        /// </summary>
        public const string JavaPaymentDQPay = "/peltalin-pay/payment/dq/pay";
        /// <summary>
        /// The balance lookup uses the verb 'queryCardBalance', not 'tradeQuery' as the plain
        /// payment paths do.
        /// </summary>
        public const string JavaPaymentDQCardQuery = "/peltalin-pay/payment/dq/queryCardBalance";
        /// <summary>
        /// Cancel for the 'dq' subgroup.
        /// </summary>
        public const string JavaPaymentDQCancel = "/peltalin-pay/payment/dq/cancel";
        /// <summary>
        /// Refund for the 'dq' subgroup. There is no refundAll counterpart for 'dq'.
        /// </summary>
        public const string JavaPaymentDQRefund = "/peltalin-pay/payment/dq/refund";

        /// <summary>
        /// The only card-balance path that sits under 'payment/v2/'. It is used with its segment
        /// names as written.
        /// </summary>
        public const string JavaPaymentVelteRixCardQuery = "/peltalin-pay/payment/v2/leshan/queryCardBalance";


        //中信代金券
        public const string JavaPaymentPayCardPay = "/peltalin-pay/payment/card/pay";
        /// <summary>
        /// The 'card' subgroup mirrors the 'dq' verbs and adds 'confirm/pay', so it has five paths
        /// against four for 'dq'.
        /// </summary>
        public const string JavaPaymentPayCardQuery = "/peltalin-pay/payment/card/queryCardBalance";
        /// <summary>
        /// Balance lookup for the 'card' subgroup, with the same last segment as
        /// JavaPaymentDQCardQuery.
        /// </summary>
        public const string JavaPaymentPayCardCancel = "/peltalin-pay/payment/card/cancel";
        /// <summary>
        /// Cancel for the 'card' subgroup.
        /// </summary>
        public const string JavaPaymentPayCardRefund = "/peltalin-pay/payment/card/refund";
        /// <summary>
        /// The two-segment 'confirm/pay' ending appears only here and in JavaPaymentconfirmPay.
        /// </summary>
        public const string JavaPaymentPayCardConfirmPay = "/peltalin-pay/payment/card/confirm/pay";



        /// <summary>
        /// The member paths put 'v2' straight after 'peltalin-pay' and before 'member', a different
        /// position from the 'payment/v2/' paths above. Each last segment repeats the 'memberPay'
        /// stem.
        /// </summary>
        public const string MemberPay = "/peltalin-pay/v2/member/memberPay";
        /// <summary>
        /// Query for a member payment, named with the 'memberPay' stem plus 'Query'.
        /// </summary>
        public const string MemberPayQuery = "/peltalin-pay/v2/member/memberPayQuery";
        /// <summary>
        /// Refund for a member payment. There is no separate refund-all path for members.
        /// </summary>
        public const string MemberPayRefund = "/peltalin-pay/v2/member/memberPayRefund";
        /// <summary>
        /// Cancel for a member payment, the last of the four member paths.
        /// </summary>
        public const string MemberPayCancel = "/peltalin-pay/v2/member/memberPayCancel";
        
        
        /// <summary>
        /// Sits under 'payment' like the refunds above but is its own endpoint, 'refundAsPossible'.
        /// It is not an option of JavaPaymentRefund.
        /// </summary>
        public const string RefundAsPossible = "/peltalin-pay/payment/refundAsPossible";
        /// <summary>
        /// Shares the '/peltalin-pay/' prefix but uses 'device' rather than 'payment' as its second
        /// segment.
        /// </summary>
        public const string GetPOSDeviceConfig = "/peltalin-pay/device/pollConfig";

        /// <summary>
        /// 'pos/V1' has a capital V here, while AuthCodeToCustomer two lines down uses 'pos/v1'.
        /// The strings are sent as written, so the two differ in the path text.
        /// </summary>
        public const string GetAllowAuthMutiCode = "pos/V1/Customer/GetAllowAuthMutiCode";
        /// <summary>
        /// Like GetAllowAuthMutiCode, it uses the capital 'V1' and has no leading slash.
        /// </summary>
        public const string AuthMutiCodeToCustomer = "pos/V1/Customer/AuthMutiCodeToCustomer";
        /// <summary>
        /// Lower-case 'v1' and no leading slash. CreateFacePersonCloud and SavePhoto below do start
        /// with '/', so the paths under 'pos/v1/customer' mix both forms.
        /// </summary>
        public const string AuthCodeToCustomer = "pos/v1/Customer/AuthCodeToCustomer";

        //前端一起登记回调
        internal const string CreateFacePersonCloud = "/pos/v1/customer/CreateFacePersonCloud";
        //前端一起登记回调
        internal const string SavePhoto = "/pos/v1/customer/SavePhoto";

        #endregion

        //应该隶属ServiceOss
        public const string RestApiAuthCode = "pos/v1_02/UpyunUpload/RestApiAuthCode";

        //应该隶属ServiceAI
        public const string AIRestApiAuthCode = "pos/v1_02/UpyunUpload/AiRestApiAuthCode";

        //应该隶属ServiceOss
        public const string PurgeUrls = "pos/v1_02/UpyunUpload/PurgeUrls";

        //应该隶属ServiceOss，用于获取日志上传OSS的授权
        public const string AILogRestApiAuthCode = "pos/v1_02/UpyunUpload/AiLogRestApiAuthCode";

        //直连式支付-得留 可直接调用后端 CommandQuery POST
        public const string PayOnline = "pos/v1/payment/PayOnline";

        //直连式支付-退款 可直接调用后端 CommandQuery POST
        public const string PaymentRefund = "pos/v1/payment/refund";

        //直连式支付-刷脸密码确认 可直接调用后端 已停用 20220919
        public const string PaymentPasswordConfirm = "pos/v1/payment/PasswordConfirm";

        //直连式支付-刷脸密码确认轮询 可直接调用后端 已停用 20220919
        public const string ValidateOnlinePaymentStatus = "pos/v1/payment/ValidateOnlinePaymentStatus";


        //统一支付 扫码入口面对扫码枪 CommandQuery GET
        public const string ClientScanPos = "pos/v1/UnifiedPayment/ClientScanPos";

        //统一支付 等待用户支付 CommandQuery GET
        public const string WaitForUserPaying = "pos/v1/UnifiedPayment/WaitForUserPaying";

        //统一支付 扫码入口面对二维码 CommandQuery GET
        public const string PosScanClient = "pos/v1/UnifiedPayment/PosScanClient";

        //统一支付 撤销 CommandQuery POST
        public const string UnifiedPaymentCancel = "pos/v1/UnifiedPayment/cancel";

        //统一支付 退款 CommandQuery POST
        public const string UnifiedPaymentRefund = "pos/v1/UnifiedPayment/refund";

        /// <summary>
        /// A relative file path with no leading slash. DownloadSetupHost has no trailing slash, so
        /// if the two are joined a '/' must go between them.
        /// </summary>
        internal const string CefPluginPath = "pospaltouch/cef60.exe";

        /// <summary>
        /// Has the same 'pospaltouch/' folder as CefPluginPath, only a different executable name.
        /// </summary>
        internal const string CefPluginPathForXP = "pospaltouch/cefForXp.exe";

        /// <summary>
        /// The zip companion of CefPluginPathForXP. It is public while the two executables above
        /// are internal, so only this one is usable from other assemblies.
        /// </summary>
        public const string CefPluginPathForXPZip = "pospaltouch/cefforxp.zip";

        /// <summary>
        /// The file name itself carries a dotted version, so pointing at a newer build means
        /// editing this string. No format placeholder supplies that number.
        /// </summary>
        internal const string SelfModePluginPath = "pospaltouch/selfmode3.4.3.3016.exe";

        /// <summary>
        /// A String.Format template with one placeholder: String.Format(SDKFilePathFormantKey,
        /// "abc") gives "pospaltouch/abc.exe". The argument should not include the ".exe" itself,
        /// or the result ends in ".exe.exe".
        /// </summary>
        public const string SDKFilePathFormantKey = "pospaltouch/{0}.exe";

        //单点登录应该隶属PosStore
        public const string StoreOauthToken = "pos/v1_02/StoreSso/OauthToken";

        #region 历史扫描枪付款拉消息被信任域
        //历史 扫描枪 付款后拉 CommandQuery POST
        /// <summary>
        /// 历史 扫描枪 付款后拉
        /// </summary>
        public const string QueryNotifyData = "PushNotification/v1/Notify/QueryNotifyData";

        /// <summary>
        /// 查询历史商品销售记录
        /// </summary>
        public const string QueryHistoryOrder = "pushNotification/v1/Notify/QueryHistoryOrder";

        /// <summary>
        /// 查询历史库存记录（用于查看离线时的库存出入库消息）
        /// </summary>
        public const string QueryHistoryStockflow = "pushNotification/v1/Notify/QueryHistoryStockflow";


        #endregion

        #region 外部插件专用接口

        /// <summary>
        /// 注册外部程序
        /// </summary>
        public const string RegisterHost = "pos/v1/HostExtension/RegisterHost";

        /// <summary>
        /// 注册扩展程序
        /// </summary>
        public const string RegisterExtension = "pos/v1/HostExtension/RegisterExtension";

        /// <summary>
        /// 获取宿主程序信息
        /// </summary>
        public const string GetHost = "pos/v1/HostExtension/GetHost";

        #endregion

        #region 获取CRM会员端小程序封面
        /// <summary>
        /// 获取CRM会员端小程序封面
        /// </summary>
        public const string GetCRMMiniAppImagePathLinkToCustomer = "pos/v1_02/crmapi/GetCRMMiniAppImagePathLinkToCustomer";
        #endregion

        #region 获取美团的客服小程序码
        /// <summary>
        /// 获取美团的客服小程序码
        /// </summary>
        public const string GetKFMiniCode = "Pos/v1/store/GetKFMiniCode";
        #endregion

        #region  广播消息相关接口
        /// <summary>
        /// 广播消息
        /// </summary>
        public const string Mealnotice = "pos/v1/message/mealnotice";
        #endregion

        #region 预售订单相关接口
        /// <summary>
        /// 获取预售订单列表
        /// </summary>
        public const string QueryPreSaleOrder = "/orderService/queryPreSaleOrder";
        #endregion

        #region 门店班次结算
        /// <summary>
        /// Uses the 'pos/v1_02' version segment, not 'pos/v1'. Save and List share the
        /// 'CashierDailySettlement' resource and differ only in the last segment.
        /// </summary>
        internal const string SaveCashierDailySettlement = "pos/v1_02/CashierDailySettlement/Save";

        /// <summary>
        /// Reads the settlements written through SaveCashierDailySettlement, on the same resource
        /// path.
        /// </summary>
        internal const string GetCashierDailySettlement = "pos/v1_02/CashierDailySettlement/List";
        #endregion

        #region 用户坐标获取
        /// <summary>
        /// 获取传入地址的信息
        /// </summary>
        public const string GetUserLocation = "pos/v1/Address/UserLocation";
        /// <summary>
        /// 保存地址信息
        /// </summary>
        public const string SaveUserLocation = "pos/v1/Address/SaveUserLocation";

        #endregion
        #region 配送退货
        /// <summary>
        /// 配送红冲接口
        /// </summary>
        public const string StockFlowReturn = "/pos/v1/StockFlow/StockFlowReturn";
        #endregion

        #region 获取会员企业信息
        /// <summary>
        /// 获取会员企业信息
        /// </summary>
        public const string GetBelongerInfo = "/pos/v1/Store/GetBelongerInfo";
        #endregion

        /// <summary>
        /// Starts with '/' and has no 'pos' or API prefix, so it is a path from the root of
        /// whatever host it is joined with.
        /// </summary>
        public const string TravelerChangeEffectReportPushData = "/travelerChangeEffectReport/pushData";

        /// <summary>
        /// Bare 'pos/v1/' path with no leading slash. A host with no trailing slash needs a '/'
        /// inserted before it.
        /// </summary>
        public const string SpecialOperationSummary = "pos/v1/BusinessReport/SpecialOperationSummary";

        #region 员工链接到云台 V2 授权

        /// <summary>
        /// 创建到云台授权请求离线登录员工验证码
        /// </summary>
        public const string CashierAuthRequest = "/MyStore/V2/CashierAuth/CreateRequest";

        /// <summary>
        /// 停止车间员工攻击云台登录授权，再次扫码
        /// </summary>
        public const string StopCashierAuth = "/MyStore/V2/CashierAuth/StopRequest";

        /// <summary>
        /// The third of the '/MyStore/V2/CashierAuth/' paths. CreateRequest, StopRequest and
        /// QueryResult share that prefix and differ only in the last segment.
        /// </summary>
        public const string QueryCashierAuthResult = "/MyStore/V2/CashierAuth/QueryResult";
        #endregion

        #region 商家经理登录B端系统

        /// <summary>
        /// 列表项
        /// Key格式：{0}account/OAuthLogin?login={1}:{2}&token={3}&ReturnUrl={4}&isGoToCloud={5}
        /// </summary>
        public const string StoreCashierLoginToManagerSite = "{0}account/OAuthLogin?login={1}:{2}&token={3}&ReturnUrl={4}&isGoToCloud={5}";
        /// <summary>
        /// Key格式：login={0}:{1}&token={2}
        /// </summary>
        public const string WebTokenPath = "login={0}:{1}&token={2}";

        /// <summary>
        /// The placeholder {0} is followed by an explicit '/account/', so the host passed in should
        /// have no trailing slash. With ActivedDefualtManageSiteUrl this gives one slash, but a
        /// host ending in '/' such as PeltalinHost gives '//account'.
        /// StoreCashierLoginToManagerSite works the other way, since its {0} runs straight into
        /// 'account/'. String.Format does not escape {1}, so the return URL must be encoded before
        /// it is passed.
        /// </summary>
        public const string ManagerSiteReturnUrl = "{0}/account/signin?ReturnUrl={1}";

        #endregion

        #region B端商品申请
        /// <summary>  
        /// 商品备货单 
        /// </summary> 
        public const string SelectProductRequestTemplate = "/ClientFrame/StockFlow/SelectProductRequestTemplate";
        /// <summary>
        /// 新建单位往来订单
        /// </summary>
        public const string NewWholesaleOrder = "/ClientFrame/StoreWholesale/NewWholesaleOrder";
        /// <summary>
        /// 企业会员门店订货格式
        /// </summary>
        public const string EnterpriseStoreOrderMode = "/EnterpriseStorePrH5/Order/OrderMode";

        /// <summary>
        /// 普通商品备货单
        /// </summary>
        public const string SelectProductRequestMode = "/ClientFrame/StockFlow/SelectProductRequestMode";

        /// <summary>
        /// 通过模版创建商品申请(备货单)
        /// </summary>
        public const string CreateProductRequest = "/ClientFrame/StockFlow/CreateProductRequest";

        #endregion

        #region 忘记密码

        /// <summary>
        /// Unlike AccountRegister below, it has no query string, so the first parameter appended to
        /// it takes '?' rather than '&amp;'.
        /// </summary>
        public const string AccountForgetPassword = "account/ForgetPassword";

        #endregion

        #region 换货-专用链接

        /// <summary>
        /// Already carries 'source=pc' as a query string, so any further parameter must be appended
        /// with '&amp;'. For example, AccountRegister + "&amp;a=1" keeps both parameters, while
        /// adding "?a=1" would put a second '?' into the URL.
        /// </summary>
        public const string AccountRegister = "/account/register?source=pc";

        /// <summary>
        /// 电商售后订单查询和处理
        /// </summary>
        public const string AfterSaleEshopOrder = "/EshopOrder/Orders?refundState=1";

        #endregion

        #region 上传客户端日志
        /// <summary>
        /// 上传日志文件
        /// </summary>
        public const string UploadClientLog = "/zdwlapi/logApi/uploadLog";
        #endregion

        #region 上传人脸特征数据
        /// <summary>
        /// 上传人脸特征数据
        /// </summary>
        public const string SaveFeature = "/zdwlapi/customerFace/saveFeature";
        #endregion

        #region 分页查询用户人脸信息
        /// <summary>
        /// 分页查询用户人脸信息
        /// </summary>
        public const string PageQueryCustomerFaceInfo = "/zdwlapi/customerFace/pageQueryCustomerFaceInfo";
        #endregion

        #region 调货单列表
        /// <summary>
        /// KDS配送-配送单列表
        /// </summary>
        public const string ReceiveSheetList = "/ClientFrame/ChainStoreSupply/ReceiveSheetList";
        #endregion

        #region 分销管理
        /// <summary>
        /// 分销管理
        /// </summary>
        public const string Distributer = "/ClientFrame/Distributer/Manage";
        #endregion
        #region 员工页面

        /// <summary>
        /// 实时经营统计
        /// </summary>
        public const string RealTimeBusinessSummary = "/ClientFrame/Report/RealTimeBusinessSummary";

        /// <summary>
        /// 班期销售报表
        /// </summary>
        public const string BusinessPeriodSaleStatistics = "/ClientFrame/Report/BusinessPeriodSaleStatistics";

        /// <summary>
        /// 商品销售统计
        /// </summary>
        public const string ProductSaleStatistics = "/ClientFrame/Report/ZhengCanProductSale";

        /// <summary>
        /// 单折统计
        /// </summary>
        public const string PromotionGroupSaleStatistics = "/ClientFrame/Report/PromotionGroupStatistics";

        /// <summary>
        /// 商品库存变动统计表
        /// </summary>
        public const string EstimateProductStockLog = "/ReportV2/EstimateProductStockLog?forClientFrame=true";

        /// <summary>
        /// 自定义权益卡使用历史
        /// </summary>
        public const string CustomerPrivilegeCardUsageLog = "/CustomerPrivilegeCard/CustomerPrivilegeCardUsageLog?forClientFrame=true";
        #endregion

        #region 商品、RFID标签获取或取消绑定(get：查询品牌、折扣、尺码，支持RFID数据查询) BP新增

/// <summary>
        /// 查询sn数据，用来获取RFID数据库中的信息
        /// </summary>
        public const string GetClientRfid = "/zdwlapi/rfid/getRfid";

        /// <summary>
        /// 清除用过的RFID,用于清除店内服务器对应的RFID资源
        /// </summary>
        public const string CancelClientRfid = "/zdwlapi/rfid/cancelRfid";

        #endregion

        #region 广告

        /// <summary>
        /// The three ad paths share the '/cdpjavaapi/cdp/' prefix and begin with '/'. Hosts with no
        /// trailing slash, such as those ActiveADSystemApiHost returns, join to them without an
        /// extra separator.
        /// </summary>
        public const string GetADInfo = "/cdpjavaapi/cdp/getAdvertising";

        /// <summary>
        /// The constant named ADHide sends to the 'advertisingRead' segment. The name and the path
        /// disagree, so trace calls by the string value, not by the constant's name.
        /// </summary>
        public const string ADHide = "/cdpjavaapi/cdp/advertisingRead";

        /// <summary>
        /// ADOpen likewise maps to 'advertisingClick', not to a segment named 'open'.
        /// </summary>
        public const string ADOpen = "/cdpjavaapi/cdp/advertisingClick";

        #endregion

        #region 分类商品排序专用链接
        /// <summary>
        /// 分类商品排序专用链接
        /// </summary>
        public const string ProductSort = "/Product/Sort?forClientFrame=true";
        #endregion

        #region B端H5：组装收银台专用链接

        /// <summary>
        /// KDS
        /// </summary>
        public const string PeltalinOnline = "http://online.vendor.example/mrk/PosClientH5PeltalinOrder/Checkout?account={0}&expiredDate={1}";

        /// <summary>
        /// 查看交易详情
        /// </summary>
        public const string CBSTransDetails = "/ClientFrame/Debt/CBSTransDetails";


        /// <summary>
        /// 订单操作详情
        /// </summary>
        public const string TableOptLog = "/ClientFrame/TableOptLog/ClientLogs?clientType=pc";

        /// <summary>
        /// 盘点历史
        /// </summary>
        public const string StockTakingHistoryV2 = "/Inventory/StockTakingHistoryV2";


        /// <summary>
        /// 首页
        /// </summary>
        public const string Home = "Home";



        #region 顾客订单

        /// <summary>
        /// 免登录
        /// ({0}.Login({1},{2}))
        /// </summary>
        public const string ProductOrderOAuthLogin = "/client/account/index.html?login={0}:{1}&token={2}&ReturnUrl={3}";

        #endregion

        #endregion

        #region 支付宝NFC设备SDK
        /// <summary>
        /// 支付宝NFC设备SDK
        /// </summary>
        public const string AlipayNFCDeviceSDK = "https://file.vendor.example/peltalinTouch/abcp-6.6.106.2.exe";
        #endregion

        #region 设备管理服务
        /// <summary>
        /// 经过的URL格式：/ClientFrame/Device/DeviceConnection?localIp={0}
        /// </summary>
        public const string DeviceManageUrl = "ClientFrame/Device/DeviceConnection?localIp={0}";
        #endregion

        #region 社区拼团订单

        /// <summary>
        /// 社区拼团订单
        /// </summary>
        public const string CommunityGroupPurchaseOrder = "/ClientFrame/ProductOrder/CommunityGroupPurchaseOrder";

        #endregion
        #region Host

        /// <summary>
        /// Java测试API
        /// (/peltalin-api2/pos/v1/user/deviceBinding)
        /// </summary>

        internal const string TestJavaApiHost = "http://company.vendor.example:18080";

        /// <summary>
        /// Java正式API
        ///(/peltalin-api2/pos/v1/user/deviceBinding)
        /// </summary>

        internal const string JavaApiHost = "https://service.vendor.example";

        /// <summary>
        /// Java测试支付API
        /// (/peltalin-pay/payment/pay)
        /// </summary>
        internal const string TestJavaPaymentApi = "http://company.vendor.example:38080";

        /// <summary>
        /// Java正式支付API
        ///(/peltalin-pay/payment/pay)
        /// </summary>
        internal const string JavaPaymentApi = "https://payapi1.vendor.example";

        /// <summary>
        /// Dispatch测试环境
        /// </summary>
        internal const string DispatchTestHost = "https://dispatch-dev.vendor.example";

        /// <summary>
        /// Dispatch正式环境
        /// </summary>
        internal const string DispatchHost = "https://dispatch.vendor.example";

        /// <summary>
        /// 默认管理地址
        /// </summary>
        internal const string DefualtManageSiteUrl = "https://beta.vendor.example";

        /// <summary>
        /// 默认管理地址
        /// </summary>
        internal const string DefualtTestManageSiteUrl = "http://user.dev.vendor.example:12080";

        /// <summary>
        /// Has no trailing slash. Relative paths such as CefPluginPath, which have no leading slash
        /// either, need a '/' between them if joined with this host.
        /// </summary>
        public const string DownloadSetupHost = "https://download.vendor.example";

        /// <summary>
        /// 店长API测试服务器地址
        /// </summary>
        public const string StoreApiTestHost = "http://storeapi.dev.vendor.example:12080";

        /// <summary>
        /// 店长API正式服务器地址
        /// </summary>
        public const string StoreApiHost = "https://storeapi.vendor.example";

        /// <summary>
        /// 宠物诊所测试服务器地址
        /// </summary>
        public const string PetHospitalApiTestHost = "http://company.vendor.example:19088";

        /// <summary>
        /// 宠物诊所正式服务器地址
        /// </summary>
        public const string PetHospitalApiHost = "https://service.vendor.example";

        /// <summary>
        /// 语音合成测试服务器地址
        /// </summary>
        public const string SpeechSynthesisApiTestHost = "https://speechsynthesis-dev1.vendor.example";

        /// <summary>
        /// 语音合成正式服务器地址
        /// </summary>
        public const string SpeechSynthesisApiHost = "https://speechsynthesis1.vendor.example";

        /// <summary>
        /// 图片服务器地址，供收银机客户端拉取CRM图片
        /// </summary>
        public const string ImageServerHost = "https://storeimg.vendor.example/";

        /// <summary>
        /// 更新资讯链接，客户端启动也会拉取，有新版本时切换为红叉
        /// </summary>
        public const string UpdateNewsPath = "PosTouchVersion.json";


        /// <summary>
        /// The one general host in this class that ends in '/'. Templates whose {0} is followed
        /// directly by a path, as in StoreCashierLoginToManagerSite, expect that trailing slash,
        /// while ManagerSiteReturnUrl, with its own '/', does not.
        /// </summary>
        public const string PeltalinHost = "https://vendor.example/";

        /// <summary>
        /// 在线演示地址
        /// </summary>
        public const string DemoHost = "https://demo.vendor.example";

        /// <summary>
        /// 本机测试连云台平台接口
        /// </summary>
        public const string LocalStoreHost = "http://localstore.vendor.example";

        /// <summary>
        /// 收银机辅助功能AI服务API
        /// </summary>
        public const string AIToolApiHost = "http://aitools.vendor.example";

        /// <summary>
        /// 测试环境
        /// {0}账号与租户ID校验
        /// {1}收银机登录
        /// {2}新建部门
        /// {3}租户ID分配和任意部门就绪
        /// {4}收银机登录时加载门店信息/companyNew/queryCompanyInfo 
        /// {5}租户收营任务整体缩放 pos/v1/composite/queryRootCompositeGroup (需要带上租户ID)
        /// {6}根据租户ID和专供设备账号Token获取专供设备租户参数 POST/clientQuery/getTenantConfig {"accessToken":"","tenantId":""}
        /// </summary>
        public const string TestOrderApi = "https://orderbizforclass.vendor.example";

        /// <summary>
        /// 正式环境
        /// </summary>
        public const string OrderApi = "https://orderbiz.vendor.example";

        /// <summary>
        /// 图片文件域名，解压后的文件地址
        /// 文件格式：zip
        /// </summary>
        public const string FileHost = "http://custfile.vendor.example/";

        public const string ZipPassWrod = "ZIP_PASSWORD_PLACEHOLDER";

        /// <summary>
        /// 测试 平板卡券优化服务
        /// </summary>
        public const string TestCouponServiceApi = "https://zdcloud-gateway-dev.vendor.example";

        /// <summary>
        /// 生产 平板卡券优化服务
        /// </summary>
        public const string CouponServiceApi = "https://zdcloud-gateway.vendor.example";

        /// <summary>
        /// 测试 平板优化卡券和渠道端短时间通讯服务
        /// </summary>
        public const string TestPCCServiceApi = "https://couponchannel-dev1.vendor.example";

        /// <summary>
        /// 生产 平板优化卡券和渠道端短时间通讯服务
        /// </summary>
        public const string PCCServiceApi = "https://couponchannel2.vendor.example";

        /// <summary>
        /// 测试，平板渠道端，双收费路线短时间通讯服务
        /// </summary>
        public const string TestKDSServiceApi = "https://tsc-dev1.vendor.example";

        /// <summary>
        /// 生产，平板渠道端，双收费路线短时间通讯服务
        /// </summary>
        public const string KDSServiceApi = "https://tsc.vendor.example";

        /// <summary>
        /// 测试 收银机日志服务器
        /// </summary>
        public const string LogServerTestHost = "https://zdwlapi-dev1.vendor.example";

        /// <summary>
        /// 线上，收银机日志服务器
        /// </summary>
        public const string LogServerHost = "https://zdwlapi1.vendor.example";

        /// <summary>
        /// 线上，区域WIN卡券接口
        /// </summary>
        public const string AreaWinHost = "https://area-win.vendor.example:443";

        /// <summary>
        /// 线上，平板取号域名
        /// </summary>
        public const string OrderNumberApi = "https://couponchannel2.vendor.example";

        /// <summary>
        /// 百度收银机接口
        /// </summary>
        internal const string BaiduChannelApiHost = "https://orderbiz34.vendor.example";

        /// <summary>
        /// 百度收银机接口
        /// </summary>
        internal const string BaiduChannelApiTestHost = "https://orderbiz-dev1.vendor.example";

        /// <summary>
        /// 广告系统-内网
        /// </summary>
        internal const string ADSystemTestHost = "http://192.168.2.29";

        /// <summary>
        /// 广告系统
        /// </summary>
        internal const string ADSystemHost = "https://cdpjavaapi2.vendor.example";

        /// <summary>
        /// 收银机新系统
        /// </summary>
        internal const string NewUpgradeTestHost = "https://newupgrade-dev1.vendor.example";

        /// <summary>
        /// 收银机新系统
        /// </summary>
        internal const string NewUpgradeHost = "https://newupgrade-dev1.vendor.example";

        /// <summary>
        /// Production half of the registration pair. ActiveUserRegisterHost returns this when
        /// UseTestMode is false and UserRegisterTestHost when it is true.
        /// </summary>
        internal const string UserRegisterHost = "https://register.vendor.example";

        /// <summary>
        /// 用户注册地址
        /// </summary>     
        internal const string UserRegisterTestHost = "https://orderbiz-dev1.vendor.example";

        /// <summary>
        /// 广播消息 长连接
        /// </summary>
        internal const string WSHost = "ws.vendor.example";

        /// <summary>
        /// 广播消息 长连接 测试
        /// </summary>
        internal const string WSTestHost = "ws.dev.vendor.example";

        /// <summary>
        /// Production half of the pair that ActivedTSCHost chooses from. Both halves have no
        /// trailing slash.
        /// </summary>
        internal const string TSCHost = "https://tsc2.vendor.example";

        /// <summary>
        /// Test half of the pair behind ActivedTSCHost; it is returned when UseTestMode is true.
        /// </summary>
        internal const string TSCTestHost = "https://tsc2.vendor.example";

        /// <summary>
        /// Unlike most hosts here, this one already carries a path segment, '/im', after the domain
        /// name. A path like IMSendNotice, which has no leading slash, needs a '/' inserted to land
        /// under that segment.
        /// </summary>
        internal const string IMHost = "https://chat.vendor.example/im";

        /// <summary>
        /// Test counterpart of IMHost, with the same trailing '/im' segment, so the same joining
        /// rule applies in test mode.
        /// </summary>
        internal const string IMTestHost = "https://chat-uat.vendor.example/im";

        /// <summary>
        /// 店长API
        /// </summary>
        internal const string MyStoreApiHost = "https://mystore1.vendor.example";

        /// <summary>
        /// 店长API 测试
        /// </summary>
        internal const string MyStoreApiTestHost = "https://mystore-dev1.vendor.example";

        #region Action实际

        #region Dispatch接口

        /// <summary>
        /// 根据账号获取工作区域配置信息
        /// 返回格式：
        /// {
        /// "message": "",
        /// "status": “success”/"login_fail",
        /// "detail":{//账号所属区域信息，如果为tk租户，则获取账号为TK区域，否则取账号真实对应的区域
        ///        "areaId":0,//区域ID，大于0表示获取到，小于0表示获取不到
        ///        "areaDomains":["https://xxxxx","http://xxxxx","http://"],//区域请求域名可能有多个
        ///        "commonChannelDomains":[域名a,域名b,域名c]//取消使用
        ///   },    
        /// }
        /// dispatch.vendor.example/peltalin-dispatch/dispatch/queryAreaDomainConfig.do?account=
        /// </summary>
        internal const string DispatchAreaDomainConfig = "peltalin-dispatch/dispatch/queryAreaDomainConfig.do?account=";
        #endregion

        #region 日志上传接口

        /// <summary>
        /// 传输日志
        /// </summary>
        internal const string UploadEventLog = "peltalin-api2/pos/v1/eventLog/add/";

        #endregion

        #region 有赞对接客通案例
        /// <summary>
        /// FirstSync
        /// </summary>
        public const string FirstSync = "peltalin-api2/pos/v1/sync/sync";
        #endregion
        #region 储值卡管理
        /// <summary>
        /// 根据卡号范围查询未激活的储值卡
        /// </summary>

        internal const string QueryNoActiveCardsByNumberRange = "/peltalin-api2/pos/v1/prepaidCard/queryNoActiveCardsByNumberRange";
        #endregion

        /// <summary>
        /// 正式运营-通过真实租户ID获取用户升级版本 服务Java
        /// </summary>
        public const string QueryLatestUserUpdateVersion = "peltalin-api2/pos/v1/version/queryLatestUserUpdateVersion";
        /// <summary>
        /// .Net测试 服务Dot Net
        /// </summary>
        public const string VersionGet = "peltalin-api/api/version/get/";
        /// <summary>
        /// 根据UID批量获取会员接口
        /// </summary>
        internal const string QueryCustomerByUid = "peltalin-api2/pos/v1/customer/queryCustomerByUid";
        /// <summary>
        /// 查询需要提醒的-插件接口
        /// </summary>
        internal const string QueryNeedRemindItems = "peltalin-api2/pos/v1/cycleProduct/queryNeedRemindItems";

        /// <summary>
        /// 用户登录接口.NetFramework
        /// </summary>
        public const string UserSignIn = "peltalin-api/api/auth/user/signin/";


        /// <summary>
        /// 获取用户租户信息 .Net
        /// </summary>
        public const string UserGetInfo = "peltalin-api/api/auth/user/get/info/";

        /// <summary>
        /// 员工工号快捷登录 .Net
        /// </summary>
        public const string CashierUserSignIn = "peltalin-api/api/cashier/quick/signin";


        /// <summary>
        /// 设备绑定操作 .Net
        /// </summary>
        internal const string BindDeviceId = "peltalin-api/api/auth/user/bindDeviceUid";

        /// <summary>
        /// Java设备信息提交绑定
        /// 生产支付服务地址(/peltalin-api2/pos/v1/user/saveDeviceSnAndName)
        /// 互通互动支付专用(/peltalin-api2/pos/v1/user/saveDeviceSnAndName)
        /// </summary>
        internal const string SaveDeviceSnAndName = "peltalin-api2/pos/v1/user/saveDeviceSnAndName";


        /// <summary>
        /// 统计扫码
        /// 生产支付服务地址
        /// </summary>
        internal const string clientStartReport = "thirdpromotion/clientStartReport";
        /// <summary>
        /// 统计登录
        /// 生产支付服务地址
        /// </summary>
        internal const string clientLoginReport = "thirdpromotion/clientLoginReport";

        /// <summary>
        /// 验证客户是否有权操作某卡
        /// </summary>
        internal const string ValidateCustomerPassProduct = "peltalin-api2/pos/v1/passProduct/validateCustomerPassProduct";

        /// <summary>
        /// 根据UID查询商品信息
        /// </summary>
        internal const string QueryProductByUid = "peltalin-api2/pos/v1/product/queryProductByUid";

        /// <summary>
        /// 根据UIDS查询商品信息
        /// </summary>
        internal const string QueryByUids = "peltalin-api2/pos/v1/product/queryByUids";

        /// <summary>
        /// 查询当天生日会员
        /// </summary>
        internal const string QueryBirthdayCustomers = "peltalin-api2/pos/v1/customer/queryBirthdayCustomers";

        /// <summary>
        /// 查询当天农历生日会员
        /// </summary>
        internal const string QueryLunarBirthdayCustomers = "peltalin-api2/pos/v1/customer/queryLunarBirthdayCustomers";

        /// <summary>
        /// 获取宠物生日会员
        /// </summary>
        internal const string QueryBirthdayCustomerPets = "peltalin-api2/pos/v1/customer/queryBirthdayCustomerPetDtos";

        /// <summary>
        /// 增加宠物
        /// </summary>
        internal const string AddPet = "peltalin-api2/pos/v1/customer/addPet";

        /// <summary>
        /// 增加宝宝
        /// </summary>
        internal const string AddCustomPetType = "peltalin-api2/pos/v1/pet/addCustomPetType";

        /// <summary>
        /// 获取6岁以内宠物生日会员
        /// </summary>
        internal const string QueryBirthdayCustomerBaby = "peltalin-api2/pos/v1/customerBaby/queryBirthdayCustomerBabyDtos";

        #region 预订管理 
        /// <summary>
        /// 根据预约单统计预约的商品共有多少预约数量
        /// </summary>
        internal const string CountDepositQuantity = "peltalin-api2/pos/v1/productDeposit/countDepositQuantity";

        /// <summary>
        /// 根据会员查询可提预约商品
        /// </summary>
        internal const string QueryCustomerDeposit = "peltalin-api2/pos/v1/productDeposit/queryCustomerDeposit";

        /// <summary>
        /// 根据小票uid查询可提预约的商品
        /// </summary>
        internal const string QueryCustomerDepositByTicketCustomerUid = "peltalin-api2/pos/v1/productDeposit/queryCustomerDepositByTicketCustomerUid";

        /// <summary>
        /// 增加预约商品。
        /// </summary>
        internal const string AddDeposit = "peltalin-api2/pos/v1/productDeposit/addDeposit";

        /// <summary>
        /// 对某笔商品预约提货
        /// </summary>
        internal const string TakeDepositSupportFromChainStore = "peltalin-api2/pos/v1/productDeposit/takeDepositSupportFromChainStore";
        #endregion

        #region 服务商管理

        /// <summary>
        /// 新增服务商
        /// </summary>
        internal const string AddServiceProject = "peltalin-api2/pos/v1/serviceProject/addServiceProject";

        /// <summary>
        /// 查询会员服务业务信息
        /// </summary>
        internal const string QueryCustomerServiceProjects = "peltalin-api2/pos/v1/serviceProject/queryCustomerServiceProjects";

        #endregion
        /// <summary>
        /// 配送订单作废原因查询
        /// </summary>
        internal const string QueryCancelReasons = "peltalin-api2/pos/v1/logisticsOrder/queryCancelReasons";
        /// <summary>
        /// 配送订单站点查询
        /// </summary>
        internal const string QueryPlatformConstants = "peltalin-api2/pos/v1/logisticsOrder/queryPlatformConstants";

        /// <summary>
        /// 配送订单物流轨迹查询
        /// </summary>
        internal const string QueryOrderAllPosition = "peltalin-api2/pos/v1/logisticsOrder/queryTransporterRealTimePosition";

        /// <summary>
        /// 自取订单状态更新
        /// </summary>
        internal const string UpdateSelfServiceOrderStatus = "peltalin-api2/pos/v1/selfServiceOrder/updateSelfServiceOrderStatus";

        /// <summary>
        /// 刷新token
        /// </summary>
        internal const string RefreshAccessToken = "peltalin-api/api/auth/user/refreshAccessToken";
        /// <summary>
        /// 卡可用余额异常变动的日志(充值,消费)
        /// </summary>
        internal const string QueryPrepaidCardUsedLogs = "peltalin-api2/pos/v1/prepaidCard/queryPrepaidCardUsedLogs";

        /// <summary>
        /// 根据卡组ID和储值卡号后五位查询最近的激活记录（用于充值流程）
        /// </summary>
        internal const string QueryLastSameGroupActiveLogs = "peltalin-api2/pos/v1/prepaidCard/queryLastSameGroupActiveLogs";

        /// <summary>
        /// 批量解除储值卡激活
        /// </summary>
        internal const string BatchUnActivateCard = "peltalin-api2/pos/v1/prepaidCard/batchUnActivateCard";

        /// <summary>
        /// 查询会员分类 .Net
        /// </summary>
        internal const string GetCustomerCategories = "peltalin-api/api/auth/customercategories/get/";

        /// <summary>
        /// 根据UID查询会员类型和名称
        /// </summary>
        internal const string QueryCustomerCategory = "peltalin-api2/pos/v1/customer/queryCustomercategory";

        /// <summary>
        /// 查询会员已经使用的优惠券的抵扣次数
        /// </summary>
        internal const string QueryUsePromotionRuleDisctountTimes = "peltalin-api2/pos/v1/customer/queryUsePromotionRuleDisctountTimes";

        /// <summary>
        /// 查询会员兄弟门店信息
        /// </summary>
        internal const string QueryAllBrotherUsers = "peltalin-api2/pos/v1/user/queryAllBrotherUsers";

        /// <summary>
        /// 查询用户是否存在分店信息 .Net 登录后调用
        /// </summary>
        internal const string GetChainStoreInfos = "peltalin-api/api/auth/user/getChainStoreInfos/";

        /// <summary>
        /// 查询会员关联驿站服务商信息
        /// </summary>
        internal const string QueryParentAndBrothersAndChildrenUsers = "peltalin-api2/pos/v1/user/queryParentAndBrothersAndChildrenUsers";

        /// <summary>
        /// 通过子租户ID查找类型1800、名称会员的父级租户的VIP租户信息
        /// </summary>
        internal const string QueryParentUserType1800VipUser = "peltalin-api2/pos/v1/user/queryParentUserType1800VipUser";

        /// <summary>
        /// 查询会员绑定的设备信息
        /// </summary>
        internal const string QueryParentUserType6200VipUser = "peltalin-api2/pos/v1/user/queryParentUserType6200VipUser";

        /// <summary>
        /// 核销专用终端-查询是否可绑定
        /// </summary>
        internal const string QueryVipTypeTerminalDeviceBinding = "peltalin-api2/pos/v1/user/queryVipTypeTerminalDeviceBinding";

        /// <summary>
        /// 核销专用终端-绑定专用核销设备到会员上
        /// </summary>
        internal const string BindVipTypeTerminalDevice = "peltalin-api2/pos/v1/user/bindVipTypeTerminalDevice";
        /// <summary>
        /// 查询促销券码信息
        /// </summary>
        internal const string QueryPromotionCouponCode = "peltalin-api/api/auth/promotioncoupon/queryPromotionCouponCode";

        /// <summary>
        /// 批量查询促销券码
        /// </summary>
        internal const string BatchQueryPromotionCouponCode = "peltalin-api/api/auth/promotioncoupon/batchQueryPromotionCouponCode";

        /// <summary>
        /// 批量激活券
        /// </summary>
        internal const string BatchActivePromotionCouponCode = "peltalin-api/api/auth/promotioncoupon/batchActivePromotionCouponCode";

        /// <summary>
        /// 核查激活券
        /// </summary>
        internal const string BatchActivePromotionCouponCodeValidate = "peltalin-api/api/auth/promotioncoupon/batchActivePromotionCouponCodeValidate";

        /// <summary>
        /// 批量抵扣券核销
        /// </summary>
        internal const string BatchValidatePromotionCoupon = "peltalin-api/api/auth/promotioncoupon/batchValidate";

        /// <summary>
        /// 课程系统 查询课程
        /// </summary>
        internal const string QueryCourses = "peltalin-api2/pos/v1/course/queryCourses";

        /// <summary>
        /// 课程系统 查询预订记录
        /// </summary>
        internal const string QueryAttendances = "peltalin-api2/pos/v1/course/queryAttendances";

        /// <summary>
        /// 课程系统 创建并预约课程
        /// </summary>
        internal const string CreateAndBookingCourse = "peltalin-api2/pos/v1/course/createAndBookingCourse";

        /// <summary>
        /// 课程系统 预约课程
        /// </summary>
        internal const string BookingCourse = "peltalin-api2/pos/v1/course/bookingCourse";

        /// <summary>
        /// 课程系统 取消预约课程
        /// </summary>
        internal const string CancelBookingCourse = "peltalin-api2/pos/v1/course/cancelBookingCourse";

        /// <summary>
        /// 课程系统 退卡退课
        /// </summary>
        internal const string RefundCustomerPassProduct = "peltalin-api2/pos/v1/passProduct/refundCustomerPassProduct";

        /// <summary>
        /// 上传小票
        /// </summary>
        internal const string TicketAdd = "peltalin-api2/pos/v1/ticket/add";

        /// <summary>
        /// 上传操作日志
        /// </summary>
        internal const string AddOperateLogs = "peltalin-api2/pos/v1/ticket/addOperateLogs";

        /// <summary>
        /// 根据商品uid数组批量查询商品销售预设价
        /// </summary>
        internal const string QueryProductPreSetPriceWithEndDateGreaterOrEqToday = "peltalin-api2/pos/v1/product/queryProductPreSetPriceWithEndDateGreaterOrEqToday";

        /// <summary>
        /// 批量计算会员余额返现金额
        /// </summary>
        internal const string CalculateSuggestionRefundBalance = "peltalin-api2/pos/v1/customer/calculateSuggestionRefundBalance";

        /// <summary>
        /// 通过颜色码或者尺码码或者规格码查询属性信息集
        /// </summary>
        internal const string QueryProductColorSizeBaseByName = "peltalin-api2/pos/v1/product/queryProductColorSizeBaseByName";

        /// <summary>
        /// 新增商品颜色属性，尺码属性，规格 属性
        /// </summary>
        internal const string AddProductColorSizeBaseByName = "peltalin-api2/pos/v1/product/addProductColorSizeBaseByName";

        /// <summary>
        /// 查询会员的共享门店
        /// </summary>
        internal const string QueryCustomerShareUserIds = "peltalin-api2/pos/v1/customer/queryCustomerShareUserIds";

        /// <summary>
        /// 新增商品信息
        /// </summary>
        internal const string AddProducts = "peltalin-api/api/auth/pad/products/insertorupdate/";

        /// <summary>
        /// 修改商品销售价
        /// </summary>
        internal const string UpdateProductSellPrice = "peltalin-api2/pos/v1/product/updateProductSellPrice";

        /// <summary>
        /// 升级等级会员
        /// </summary>
        internal const string CustomerPayUpgradeCategory = "peltalin-api/api/auth/customer/payUpgradeCategory";

        /// <summary>
        /// 模拟升级
        /// </summary>
        internal const string CustomerPayUpgradeCategoryValidate = "peltalin-api/api/auth/customer/payUpgradeCategoryValidate";

        /// <summary>
        /// 查询商品在指定仓库在指定时间前的可用库存
        /// </summary>
        internal const string EstimateProductStock = "peltalin-api2/pos/v1/product/estimateProductStock";

        /// <summary>
        /// 全店为煞停状态时打开某分类的商品关闭煞停状态不更新库存数据
        /// </summary>
        internal const string UpdateCateSellStateToNormal = "peltalin-api2/pos/v1/product/updateCateSellStateToNormal";

        /// <summary>
        /// 全店为煞停状态时打开某分类的商品关闭煞停状态并将盘点库存变为调整库存
        /// </summary>
        internal const string UpdateCateSellStateToNormalAndUpdateStock = "peltalin-api2/pos/v1/product/updateCateSellStateToNormalAndUpdateStock";

        /// <summary>
        /// 升级昆明周转率快闪活动需要-服务商获取收银机弹出广告-插件接口
        /// </summary>
        internal const string QueryClientSplashScreen = "peltalin-api2/posClient/queryClientSplashScreen";

        /// <summary>
        /// 查询需要提醒的-服务商提醒我接口
        /// </summary>
        internal const string QueryNeedRemindServiceProjects = "peltalin-api2/pos/v1/serviceProject/queryNeedRemindServiceProjects";

        /// <summary>
        /// 礼包卡购卡发卡
        /// </summary>
        internal const string BuyGiftPackage = "peltalin-api2/pos/v1/customer/buyGiftPackage";

        /// <summary>
        /// 会员增加欠款金额
        /// </summary>
        internal const string AddOwedAmount = "peltalin-api2/pos/v1/customer/addOwedAmount";

        /// <summary>
        /// 会员还款欠款金额
        /// </summary>
        internal const string RefundOwedAmount = "peltalin-api2/pos/v1/customer/refundOwedAmount";

        /// <summary>
        /// 查询暂存订单
        /// </summary>
        internal const string QueryHangOrderTempByTableNo = "peltalin-api2/pos/v1/hangOrder/queryHangOrderTempByTableNo";

        /// <summary>
        /// 回退订单商品数量，前提是只要1个消费者使用了该桌台（isQueue=0），未结帐订单的商品数量可以回退
        /// </summary>
        internal const string ReturnBackItemQuantity = "peltalin-api2/pos/v1/hangOrder/returnBackItemQuantity";
        /// <summary>
        /// 配送资源独立KDS出单-跨门店KDS打印
        /// </summary>
        internal const string AddCrossStorePrintInfo = "peltalin-api2/pos/v1/crossStorePrint/addCrossStorePrintInfo";
        /// <summary>
        /// 配送资源独立KDS出单-查询跨门店KDS设置
        /// </summary>
        internal const string QueryCanUseCrossStoreKdsSettings = "peltalin-api2/pos/v1/crossStorePrint/queryCanUseCrossStoreKdsSettings";

        /// <summary>
        /// 代金券券码使用
        /// </summary>
        internal const string UseCashCouponCode = "peltalin-api2/pos/v1/cashCoupon/useCashCouponCode";



        /// <summary>
        /// 员工卡号密码登录和替代舍弃掉UserSignIn
        /// Net服务
        /// </summary>
        internal const string CashierSignIn = "peltalin-api/api/auth/pad/cashier/signin/";

        /// <summary>
        /// 根据多商品批次查询批次信息
        /// </summary>
        internal const string QueryProductBatchByProductUids = "peltalin-api2/pos/v1/productBatch/queryProductBatchByProductUids";

        #endregion

        #region V1拉取日志使用
        /// <summary>
        /// 查询体验版演示账号
        /// </summary>
        internal const string QueryDemoAccount = "peltalin-api2/posClient/queryDemoAccount";
        /// <summary>
        /// 已弃用-小票是否提醒
        /// </summary>
        internal const string QueryNeedRemindTickets = "peltalin-api2/pos/v1/ticket/queryNeedRemindTickets";

        /// <summary>
        /// 卡被操作/手写卡片 V1无接口，仅供传参
        /// </summary>
        internal const string QueryCardUsagePage = "peltalin-api2/pos/v1/passProduct/queryCardUsagePage";
        /// <summary>
        /// 查询订单信息服务器
        /// 生产支付服务地址
        /// </summary>
        internal const string QueryOrderByNo = "peltalin-api2/pos/v1/productOrder/queryOrderByNo";

        /// <summary>
        /// 判断顾客订单是否已超时支付-获取系统时间0
        /// 生产支付服务地址
        /// </summary>
        internal const string CompleteOrder = "peltalin-api2/pos/v1/productOrder/completeOrder";
        #endregion

        #region 预订菜单订单详情 查询

        /// <summary>
        /// 查询砍价预订菜单订单详情
        /// </summary>
        internal const string QueryBargainOrderDetail = "peltalin-api2/pos/v1/bargain/queryBargainOrderDetail";

        /// <summary>
        /// 核销砍价预订菜单订单
        /// </summary>
        internal const string BargainVerification = "peltalin-api2/pos/v1/bargain/verification";

        /// <summary>
        /// 查询拼团团购预订菜单详情
        /// </summary>
        internal const string QueryGroupPurchaseOrderDetail = "peltalin-api2/grouppurchase/v1/groupPurchase/queryGroupPurchaseOrderDetail";

        /// <summary>
        /// 核销拼团团购预订菜单
        /// </summary>
        internal const string GroupPurchaseVerification = "peltalin-api2/grouppurchase/v1/groupPurchase/verification";

        /// <summary>
        /// 自定义摄像头封面图
        /// </summary>
        internal const string CustomerCameraCoverSave = "peltalin-api2/pos/v1/customerCamera/coverSave";

        /// <summary>
        /// 查询站点摄像头信息列表
        /// </summary>
        internal const string QueryCustomerCameras = "peltalin-api2/pos/v1/customerCamera/queryCustomerCameras";

        /// <summary>
        /// 上传收银机端抓拍记录
        /// </summary>
        internal const string AddCustomerImageRecognition = "peltalin-api2/pos/v1/imageRecognition/addCustomerImageRecognition";

        #endregion

        /// <summary>
        /// 安防AI-上传收银机抓拍记录
        /// /peltalin-api2/pos/v1/imageRecognition/addByVipTypeTerminal
        /// </summary>
        internal const string AddByVipTypeTerminal = "peltalin-api2/pos/v1/imageRecognition/addByVipTypeTerminal";
        /// <summary>
        /// 已弃用-接口迁移-会员编号修改 .NetFramework
        /// </summary>
        internal const string UpdateCustomerNumber = "peltalin-api2/pos/v1/customer/updateCustomerNumber";

        /// <summary>
        /// 创建或修改补差价记录
        /// </summary>
        internal const string AdjustProductPrice = "peltalin-api2/pos/v1/product/adjustProductPrice";

        /// <summary>
        /// 获取商品关联品列表
        /// </summary>
        internal const string ProductGuessGet = "peltalin-api/api/auth/pad/productguess/get/";

        /// <summary>
        /// 根据商品uid取该商品在每个仓库的库存
        /// </summary>
        internal const string QueryByProductUids = "peltalin-api2/pos/v1/productSync/queryByProductUids";

        /// <summary>
        /// 添加会员 .Net scanandpay使用
        /// </summary>
        internal const string AddCustomer = "peltalin-api/api/auth/pad/customer/add/";

        /// <summary>
        /// 发送销售提醒短信验证码
        /// </summary>
        internal const string SendConsumeSmsValidateCode = "peltalin-api2/pos/v1/customer/sendConsumeSmsValidateCode";

        /// <summary>
        /// 校验销售提醒短信验证码
        /// </summary>
        internal const string CheckConsumeSmsValidateCode = "peltalin-api2/pos/v1/customer/checkConsumeSmsValidateCode";

        /// <summary>
        /// 卡到卡转赠券
        /// </summary>
        internal const string CardToCardTransferCoupon = "/zdcloud-gateway/coupon-service/coupon/customer/cardToCardTransferCoupon";

        /// <summary>
        /// 已弃用-卡到卡充值 .Net未使用
        /// </summary>
        internal const string CardToCard = "peltalin-api/api/auth/pad/customer/card2card/recharge/";

        /// <summary>
        /// 已废弃-批量充值 .Net未使用
        /// </summary>
        internal const string BatchRecharge = "peltalin-api/api/auth/pad/customer/batchRecharge/";

        #region 小票和客户接口



        /// <summary>
        /// 查询会员的体验卡已消费的小票
        /// </summary>
        internal const string QueryCustomerNeedRemindTickets = "peltalin-api2/pos/v1/ticket/queryCustomerNeedRemindTickets";

        /// <summary>
        /// 查询某客户账户的优惠券使用记录 Java
        /// </summary>
        internal const string QueryCustomerDisctountTickets = "peltalin-api2/pos/v1/ticket/queryCustomerDisctountTickets";

        /// <summary>
        /// 查询客户历史消费记录
        /// </summary>
        internal const string QueryCustomerHistoryTickets = "peltalin-api2/pos/v1/ticket/queryCustomerHistoryTickets";

        /// <summary>
        /// 查询客户历史消费记录
        /// </summary>
        internal const string QueryCustomerHistoryTicketSimpleDetails = "peltalin-api2/pos/v1/ticket/queryCustomerHistoryTicketSimpleDetails";

        /// <summary>
        /// 查询会员充值计划详情
        /// </summary>
        internal const string QueryRechargeLogDetails = "peltalin-api2/pos/v1/customer/queryRechargeLogDetails";

        /// <summary>
        /// 查询会员额外赠送详情
        /// </summary>
        internal const string QueryCustomerRechargeLogDetails = "peltalin-api2/pos/v1/customer/queryCustomerRechargeLogDetails";

        /// <summary>
        /// 礼包卡查询礼包卡出售情况 Net
        /// 增加 BranchOfficeUid/0
        /// </summary>
        internal const string QuerySellInfoPage = "peltalin-api2/pos/v1/giftPackage/querySellInfoPage";


        /// <summary>
        /// 礼包卡退礼包卡 Pos 
        /// 生产支付服务地址/
        /// </summary>
        internal const string RefundGiftPackage = "/ticketRefund/refundGiftPackage";
        #endregion
        #region 查询客户是否存在T标
        /// <summary>
        /// 已废弃-按[number]或卡片号+卡密码 进行客户查询
        /// </summary>
        internal const string GetCustomerForNumber = "peltalin-api/api/auth/customer/get/";
        #endregion
        #region 新增查询宝宝数量
        /// <summary>
        /// 新增宝宝
        /// </summary>
        internal const string AddBabyInfo = "peltalin-api2/pos/v1/customerBaby/addBabyInfo";
        #endregion
        #region 绑定宝宝
        /// <summary>
        /// 绑定宝宝
        /// </summary>
        internal const string PasteTags = "peltalin-api2/pos/v1/customerBaby/pasteTags";
        #endregion
        /// <summary>
        /// 修改会员
        /// </summary>
        internal const string UpdateCustomer = "peltalin-api2/pos/v1/customer/updateCustomer";
        /// <summary>
        /// 已弃用-模拟退卡
        /// </summary>
        internal const string RechargeRefundValidate = "peltalin-api2/pos/v1/customer/rechargeRefundValidate";
        /// <summary>
        /// 已弃用-退卡
        /// </summary>
        internal const string RechargeRefund = "peltalin-api2/pos/v1/customer/rechargeRefund";

        /// <summary>
        /// 根据会员UID查找与会员绑定的储值卡
        /// </summary>
        internal const string QueryCustomerBindPrepaidCards = "peltalin-api2/pos/v1/prepaidCard/queryCustomerBindPrepaidCards";

        internal const string QueryAttachedInfo = "peltalin-api2/pos/v1/customer/queryAttachedInfo";

        internal const string QueryCustomerCouponCode = "peltalin-api2/pos/v1/promotionCoupon/queryCustomerCouponCode";

        /// <summary>
        /// 查询卡操作
        /// </summary>
        internal const string QueryCustomerPassProductDetailByUid = "peltalin-api2/pos/v1/passProduct/queryCustomerPassProductDetailByUid";

        /// <summary>
        /// 查询充值详情
        /// </summary>
        internal const string QueryRechargeResultDetailDto = "peltalin-api2/pos/v1/customer/queryRechargeResultDetailDto";

        /// <summary>
        /// 查询订单信息 .Net
        /// </summary>
        internal const string QueryTicketDetails = "peltalin-api2/pos/v1/ticket/queryTicketDetails";

        /// <summary>
        /// 会员卡挂失
        /// </summary>
        internal const string ReportTheLoss = "peltalin-api2/pos/v1/customer/reportTheLoss";

        /// <summary>
        /// 解挂失
        /// </summary>
        internal const string CancelTheReportOfLoss = "peltalin-api2/pos/v1/customer/cancelTheReportOfLoss";

        /// <summary>
        /// 会员增加亲友属性信息
        /// </summary>
        internal const string AddKinship = "peltalin-api2/pos/v1/customerKinship/addKinship";

        /// <summary>
        /// 会员删除亲友属性信息
        /// </summary>
        internal const string DelKinship = "peltalin-api2/pos/v1/customerKinship/delKinship";

        /// <summary>
        /// 会员更新亲友属性信息
        /// </summary>
        internal const string UpdateKinship = "peltalin-api2/pos/v1/customerKinship/updateKinship";

        /// <summary>
        /// 会员卡修改到期
        /// </summary>
        internal const string QueryExpireDateChangeLogsByCustomerUid = "peltalin-api2/pos/v1/passProduct/queryExpireDateChangeLogsByCustomerUid";

        /// <summary>
        /// 查询会员升级和等级返现记录
        /// </summary>
        internal const string QueryPayUpgradeCategoryLogs = "peltalin-api2/pos/v1/customer/queryPayUpgradeCategoryLogs";

        /// <summary>
        /// 升级等级会员记录
        /// </summary>
        internal const string QueryCustomerPayUpgradeDetail = "peltalin-api2/pos/v1/customer/queryCustomerPayUpgradeDetails";

        /// <summary>
        /// 已弃用-会员等级返现退款-风控未放行
        /// </summary>
        internal const string RefundPayUpgradeValidate = "peltalin-api2/pos/v1/customer/refundPayUpgradeValidate";

        /// <summary>
        /// 已弃用-会员等级返现退款-风控未放行
        /// </summary>
        internal const string RefundPayUpgrade = "peltalin-api2/pos/v1/customer/refundPayUpgrade";

        /// <summary>
        /// 把储值卡余额转移到其他会员上
        /// </summary>
        internal const string TransferCardBalanceToCustomer = "peltalin-api2/pos/v1/prepaidCard/transferCardBalanceToCustomer";


        #endregion



        #region 商品方案服务
        /// <summary>
        /// 查询商品阶价方案列表(阶梯定价)
        /// </summary>
        internal const string QueryProductPriceSchedules = "peltalin-api2/pos/v1/product/queryProductPriceSchedules";

        /// <summary>
        /// 查询商品阶价方案详情
        /// </summary>
        internal const string QueryProductPriceScheduleDetail = "peltalin-api2/pos/v1/product/queryProductPriceScheduleDetail";

        /// <summary>
        /// 批量查询商品阶价方案详情
        /// </summary>
        internal const string QueryProductPriceScheduleDetails = "peltalin-api2/pos/v1/product/queryProductPriceScheduleDetails";
        #endregion


        #region 创建促销规则时使用

        /// <summary>
        /// 创建促销规则时查询商品是否已经被领用
        /// </summary>
        internal const string QueryProductCollect = "peltalin-api2/pos/v1/product/queryProductCollect";
        #endregion


        #region 创建促销规则完成时

        /// <summary>
        /// 创建促销规则完成时更新商品领用状态
        /// </summary>
        internal const string UpdateProductCollect = "peltalin-api2/pos/v1/product/updateProductCollect";

        #endregion


        #region 发券操作

        /// <summary>
        /// 领券操作
        /// </summary>
        internal const string AddOrderOperateHistories = "peltalin-api2/pos/v1/log/addOrderOperateHistories";

        #endregion
        #region 全球当家
        /// <summary>
        /// 三官网商品详情调用
        /// </summary>
        internal const string QueryStockByProductUids = "peltalin-api2/pos/v1/product/queryStockByProductUids";

        /// <summary>
        /// 已弃用-通过品牌库商品uid查询产品面信息
        /// </summary>
        internal const string QueryProductSnVOs = "peltalin-api2/pos/v1/product/queryProductSnVOs";

        /// <summary>
        /// 根据条码或外码查询商品信息
        /// </summary>
        internal const string QueryByBarcodeOrExtCodes = "peltalin-api2/pos/v1/productSync/queryByBarcodeOrExtCodes";
        /// <summary>
        /// 客户领取的优惠券中使用预约方案
        /// </summary>
        internal const string UseByAppointment = "peltalin-api/api/auth/promotioncouponcode/useByAppointment/";
        #endregion

        #region 预约管理
        /// <summary>
        /// 创建预约
        /// </summary>
        internal const string AddAppomient = "peltalin-api2/pos/v1/appointment/addappomient";
        /// <summary>
        /// 查询预约单列表（不限日期）
        /// </summary>
        internal const string QueryAppointment = "peltalin-api2/pos/v1/appointment/queryappointment";
        /// <summary>
        /// 分页查询预约单列表
        /// </summary>
        internal const string QueryAppointmentV2 = "peltalin-api2/pos/v1/appointment/queryAppointmentV2";
        /// <summary>
        /// 更新预约单的性别、预约人数、预约人名称信息。(pad in as_out参数必传，提交 estimatedStaff 则必传，否则以下接口不返回 estimatedStaff ，pad ver in as_out 参数必传)
        /// </summary>
        internal const string UpdateAppointment = "peltalin-api2/pos/v1/appointment/updateAppointment";
        /// <summary>
        /// 删除预约单
        /// </summary>
        internal const string DelAppointment = "peltalin-api2/pos/v1/appointment/delAppointment";

        /// <summary>
        /// 删除预约单
        /// </summary>
        internal const string DelAppointmentV2 = "peltalin-api2/pos/v1/appointment/delAppointmentV2";

        /// <summary>
        /// 开台
        /// </summary>
        internal const string AppointmentOpenTable = "peltalin-api2/pos/v1/appointment/openTable";

        /// <summary>
        /// 清台
        /// </summary>
        internal const string AppointmentClearTable = "peltalin-api2/pos/v1/appointment/clearTable";

        /// <summary>
        /// 酒店预约单条件查询
        /// </summary>
        internal const string QueryAppointmentByPage = "peltalin-api2/pos/v1/appointment/queryAppointmentByPage";

        /// <summary>
        /// 查询用户的VIP类型
        /// </summary>
        internal const string PosVipType = "peltalin-api/api/auth/user/posVipType";

        /// <summary>
        /// 可自提商品列表
        /// </summary>
        internal const string AcrossStorePickup = "peltalin-api2/pos/v1/appointment/acrossStorePickup";

        /// <summary>
        /// 预约单详情查询
        /// </summary>
        internal const string QueryAppointmentDetail = "peltalin-api2/pos/v1/appointment/queryAppointmentDetail";

        /// <summary>
        /// 查询已取预约单的消费完成的预约单
        /// </summary>
        internal const string QueryCancelStateAppointment = "peltalin-api2/pos/v1/appointment/queryCancelStateAppointment";

        /// <summary>
        /// 直接兑换通道中使用 POST
        /// </summary>
        internal const string PromotionCouponCodeUse = "peltalin-api/api/auth/promotioncouponcode/use/";
        #endregion

        #region 搭配套餐
        /// <summary>
        /// 加工/拆解-搭配套餐-开始加工
        /// </summary>
        internal const string PackProduct = "peltalin-api2/pos/v1/product/packProduct";

        /// <summary>
        /// 手动拆解搭配套餐
        /// </summary>
        internal const string UnpackManually = "peltalin-api2/pos/v1/product/unpackManually";
        #endregion

        /// <summary>
        /// 兑换商品预约
        /// </summary>
        internal const string ExchangeDeposit = "peltalin-api2/pos/v1/productDeposit/exchangeDeposit";

        #region 协同票息
        //	场景1
        /// <summary>
        /// 官网会员券查询接口
        /// </summary>
        internal const string QueryAlliancePromotionCoupons = "peltalin-api2/pos/v1/promotionCouponAlliance/queryAlliancePromotionCoupons";

        //场景2
        /// <summary>
        /// 客户点击【立即领取】时调用
        /// </summary>
        internal const string GenerateCouponCode = "peltalin-api2/pos/v1/promotionCouponAlliance/generateCouponCode";
        //	场景3
        /// <summary>
        /// 购物结算完成后，实时查询是否有分佣记录
        /// </summary>
        internal const string QueryCommisionDistributedInfo = "peltalin-api2/pos/v1/promotionCouponAlliance/queryCommisionDistributedInfo";


        //	场景4
        /// <summary>
        /// 查询异地地区的官网会员可领取的券
        /// </summary>
        internal const string QueryAlliancePromotionCouponsByAreaId = "peltalin-api2/pos/v1/promotionCouponAlliance/queryAlliancePromotionCouponsByAreaId";
        //	场景5
        /// <summary>
        /// 客户点击【立即领取】时调用
        /// </summary>
        internal const string GenerateCouponCodeByAreaId = "peltalin-api2/pos/v1/promotionCouponAlliance/generateCouponCodeByAreaId";
        #endregion

        #region 续期储值卡
        /// <summary>
        /// 储值卡续期
        /// </summary>
        internal const string ExtendExpireDate = "peltalin-api2/pos/v1/shoppingCard/extendExpireDate";
        #endregion

        #region 调货单
        /// <summary>
        /// 当前门店分布关系可调数量
        /// </summary>
        internal const string QueryTransferStore = "peltalin-api2/pos/v1/user/queryTransferStore";

        /// <summary>
        /// 查询调货仓库
        /// </summary>
        internal const string QueryTransferWarehourse = "peltalin-api2/pos/v1/user/queryTransferWarehourse";

        /// <summary>
        /// 查询某个收银机在上一次日结（交接班）之后【投入现金】的总额
        /// </summary>
        internal const string QueryClientDeviceLastHandoverInputCashAmount = "peltalin-api2/pos/v1/handover/queryClientDeviceLastHandoverInputCashAmount";
        #endregion

        #region 报损单
        /// <summary>
        /// 配送报损查询列表
        /// </summary>
        internal const string QueryDiscardInventories = "peltalin-api2/pos/v1/discardInventory/queryDiscardInventories";
        #endregion

        #region 店助手API
        /// <summary>
        /// 店助手API，根据ID顺序获取销售统计（分页）
        /// </summary>
        internal const string QueryProductSaleSummary = "peltalin-api/api/auth/mobile/shop/product/sale/summary/get/";
        #endregion

        /// <summary>
        /// 汇美团顾客点击立即领取时调用smart云POS，用于后续核销
        /// </summary>
        internal const string CallBackCouponByWeb = "/coupon/meituan/callBackCouponByWeb";

        #region 权益卡
        /// <summary>
        /// 添加权益卡购卡记录
        /// </summary>
        internal const string BuyPrivilegeCard = "peltalin-api2/pos/v1/CustomerPrivilegeCard/buyPrivilegeCard";
        /// <summary>
        /// 激活领用权益卡
        /// </summary>
        internal const string ActivatePrivilegeCard = "peltalin-api2/pos/v1/CustomerPrivilegeCard/activatePrivilegeCard";

        /// <summary>
        /// 续费权益卡
        /// </summary>
        internal const string ExtendPrivilegeCard = "peltalin-api2/pos/v1/CustomerPrivilegeCard/extendPrivilegeCardAvaliableEndTime";

        /// <summary>
        /// 权益卡退卡成功
        /// </summary>
        internal const string RefundPrPrivilegeCard = "peltalin-api2/pos/v1/CustomerPrivilegeCard/refundPrPrivilegeCard";

        /// <summary>
        /// 会员权益卡的升级服务
        /// </summary>
        internal const string UpgradePrivilegeCard = "peltalin-api2/pos/v1/CustomerPrivilegeCard/upgradePrivilegeCard";

        /// <summary>
        /// 查询客户权益卡信息V2
        /// </summary>
        internal const string QueryCustomerPrivilegeCards = "peltalin-api2/pos/v1/customer/queryCustomerPrivilegeCards";

        /// <summary>
        /// 不启用限制规则购买权益卡
        /// </summary>
        internal const string BuyPrivilegeCardValidate = "peltalin-api2/pos/v1/customerPrivilegeCard/buyPrivilegeCardValidate";

        #endregion

        /// <summary>
        /// 用户注册-服务Java-phoneNumber #COU-5590 收银机新建租户-客户经理也转移到后台（这样客户经理SaaS移动工单端会去录工单
        /// /userRegister/userRegisterForClient
        /// userRegisterForClient
        /// </summary>
        internal const string UserRegister = "/userRegister/userRegisterForClient";
        /// <summary>
        /// 已弃用-营业状态修改-同名接口-服务Net
        /// </summary>
        internal const string UserInfoUpdate = "peltalin-api/api/auth/user/update/info/";

        /// <summary>
        /// 登录后调用，充门户域名
        /// </summary>
        internal const string QueryStoreWebSizeFullDomain = "peltalin-api2/pos/v1/user/queryStoreWebSizeFullDomain";


        /// <summary>
        /// 保存RFID绑定关系
        /// </summary>
        internal const string RFIDProductBindingsSave = "peltalin-api2/pos/v1/rfidProductBinding/save";

        /// <summary>
        /// 清除RFID绑定关系
        /// </summary>
        internal const string RFIDProductBindingsClear = "peltalin-api2/pos/v1/rfidProductBinding/clearBindings";

        /// <summary>
        /// uhfrfid 接口，用来保存rfid
        /// </summary>
        internal const string RFIDUhfProductBindingsSave = "peltalin-api2/pos/v1/uhfRfidProductBinding/binding";

        /// <summary>    
        /// 清除RFID绑定关系
        /// </summary>
        internal const string RFIDUhfProductBindingsClear = "peltalin-api2/pos/v1/uhfRfidProductBinding/clearBindings";

        /// <summary>
        /// 更改标签状态
        /// </summary>
        internal const string ChangeUhfRFIDBindingStatus = "peltalin-api2/pos/v1/uhfRfidProductBinding/changeBindingStatus";

        /// <summary>
        /// 根据EPC查询标签使用情况
        /// </summary>
        internal const string QueryUhfRFIDProductBindingByEpcs = "peltalin-api2/pos/v1/uhfRfidProductBinding/queryBindingByEpcs";



        #region 存酒服务

        #region 待优化
        /// <summary>
        /// 根据桌台号 订单编号 存酒单号 查询订单的存酒单号
        /// </summary>
        internal const string QueryLatestTakeDepositOrder = "/peltalin-api2/pos/v1/beverageDeposit/queryLatestTakeDepositOrder";
        #endregion


        /// <summary>
        /// 根据存酒单号查看存酒单详情
        /// </summary>
        internal const string QueryBeverageDepositOrderDetails = "/peltalin-api2/pos/v1/beverageDeposit/queryOrderDetails";


        /// <summary>
        /// 根据存酒单UID 查看存酒单详情
        /// </summary>
        internal const string QueryBeverageDepositOrderDetailByUid = "/peltalin-api2/pos/v1/beverageDeposit/queryBeverageDepositOrderDetailByUid";

        /// <summary>
        ///  根据存酒uid  返回存酒信息 和存酒订单  
        /// </summary>
        internal const string QueryBeverageDepositOrderDetailByUids = "/peltalin-api2/pos/v1/beverageDeposit/queryOrderDetailsByUids";

        /// <summary>
        /// 酒店存酒时保存单据 将已提取/图片保存后回调
        /// </summary>
        internal const string AddBeverageDepositOrder = "/peltalin-api2/pos/v1/beverageDeposit/addDeposit";

        /// <summary>
        /// 新增存酒订单的某个项目的信息 将项目保存后回调创建单据
        /// </summary>
        internal const string AddBeverageDepositOrderItem = "/peltalin-api2/pos/v1/beverageDeposit/addBeverageDepositItem";

        /// <summary>
        /// 更新存酒单信息 主要是更新备注已经图片的信息
        /// </summary>
        internal const string UpdateBeverageDepositOrder = "/peltalin-api2/pos/v1/beverageDeposit/updateBeverageDepositOrder";

        /// <summary>
        /// 员工提货存酒-该方法会判断存酒是否已过期，过期自动还酒
        /// </summary>
        internal const string TakeOutBeverageDepositOrderItem = "/peltalin-api2/pos/v1/beverageDeposit/takeDepoist";

        /// <summary>
        /// 员工提货存酒-该方法会判断存酒是否已过期，过期自动还酒
        /// </summary>
        internal const string ChangeBeverageDepositOrderItemExpiredDateTime = "/peltalin-api2/pos/v1/beverageDeposit/changeExpiredDateTime";

        /// <summary>
        /// 存酒还酒(此接口已弃用，新接口见下面的参数)
        /// </summary>
        internal const string TakeBeverageDepositToBack = "/peltalin-api2/pos/v1/beverageDeposit/takeDepositToBack";

        /// <summary>
        /// 弃酒列表查询
        /// </summary>
        internal const string QueryItemsForBack = "/peltalin-api2/pos/v1/beverageDeposit/queryItemsForBack";

        /// <summary>
        /// 删除存酒单
        /// </summary>
        internal const string DelBeverageDepositOrder = "/peltalin-api2/pos/v1/beverageDeposit/delBeverageDepositOrder";

        #endregion


        #region 通用券预校验，券核销，券抵扣撤销
        /// <summary>
        /// 通用卡券-预校验
        /// </summary>
        internal const string CommonCouponPrepare = "thirdPartyCoupon/prepare";

        /// <summary>
        /// 通用卡券 已经废弃
        /// </summary>
        internal const string CommonCouponBeforeConsume = "thirdPartyCoupon/beforeConsume";

        /// <summary>
        /// 通用卡券-核销
        /// </summary>
        internal const string CommonCouponConsume = "thirdPartyCoupon/consume";

        /// <summary>
        /// 通用卡券-核销v2
        /// </summary>
        internal const string CommonCouponConsumeV2 = "thirdPartyCoupon/consumeV2";

        /// <summary>
        /// 通用卡券-撤销
        /// </summary>
        internal const string CommonCouponCancel = "thirdPartyCoupon/cancel";

        /// <summary>
        /// "通用卡券-撤销v2
        /// </summary>
        internal const string CommonCouponCancelV2 = "thirdPartyCoupon/cancelV2";


        /// <summary>
        /// 扫码核销
        /// </summary>
        internal const string ScanAndConsume = "thirdPartyCoupon/scanAndConsume";

        /// <summary>
        /// 扫码核销V2
        /// </summary>
        internal const string ScanAndConsumeV2 = "thirdPartyCoupon/scanAndConsumeV2";

        /// <summary>
        /// 获取卡券抵扣方案表
        /// 美团发券时使用，验证发品里的发送配比顺序是否和平台一致
        /// </summary>
        internal const string queryCouponSuitableDetails = "/thirdPartyCoupon/queryCouponSuitableDetails";
        #endregion

        #region 通用券预校验，券核销，券抵扣撤销
        /// <summary>
        /// 通用卡券-预校验（新动态支付方式）
        /// </summary>
        internal const string ThirdPartyCouponV2Prepare = "thirdPartyCouponV2/prepare";

        /// <summary>
        /// 通用卡券 已经废弃
        /// </summary>
        internal const string ThirdPartyCouponV2BeforeConsume = "thirdPartyCouponV2/beforeConsume";

        /// <summary>
        /// 通用卡券-核销（新动态支付方式）
        /// </summary>
        internal const string ThirdPartyCouponV2Consume = "thirdPartyCouponV2/consume";

        /// <summary>
        /// 活规则取消接口
        /// </summary>
        internal const string ThirdPartyCouponV2Cancel = "thirdPartyCouponV2/cancel";

        /// <summary>
        /// 活规则支付方式是否支持接口
        /// </summary>
        internal const string ThirdPartyCouponV2Support = "thirdPartyCouponV2/queryPayMethodSupport";
        #endregion
       
        /// <summary>
        /// 权益卡作废退款
        /// </summary>
        internal const string CancelOrder = "/thirdPartyCoupon/customer/cancelOrder";

        #region 门店外卖服务（区别于大物流配送，是商户自己的运村货人员）
        /// <summary>
        /// 收银机接受订单
        /// </summary>
        public const string OrderReceived = "orderService/orderReceived";

        /// <summary>
        /// 收银机拒绝订单
        /// </summary>
        public const string OrderRefuse = "orderService/orderRefuse";

        /// <summary>
        /// 收银机出餐完成
        /// </summary>
        public const string PrepareOrder = "orderService/prepareOrder";

        /// <summary>
        /// 收银机主动取消订单
        /// </summary>
        public const string OrderCancel = "orderService/orderCancel";

        /// <summary>
        /// 收银机主动退款订单
        /// </summary>
        public const string OrderRefund = "orderService/orderRefund";

        /// <summary>
        /// 已配送订单变更为配送中
        /// </summary>
        public const string OrderShipping = "orderService/orderShipping";

        /// <summary>
        /// 已配送订单变更为配送中
        /// </summary>
        public const string OrderComplete = "orderService/orderComplete";

        /// <summary>
        /// 订单退款数量
        /// </summary>
        public const string OrderRefundingQuantity = "orderService/orderRefundingQuantity";

        /// <summary>
        /// 订单通知可以开始做餐
        /// </summary>
        public const string KitchenCompleteNotice = "orderService/kitchen/complete/notice";

        /// <summary>
        /// 通知第三方订单已自动接单
        /// </summary>
        public const string  StatusLog = "orderService/status/log";

        /// <summary>
        /// 退款提交到第三方平台
        /// </summary>
        public const string RefundGoodsForPos = "orderService/refundGoodsForPos";

        /// <summary>
        /// 查询外卖订单的基本信息
        /// </summary>
        public const string QueryProductOrderInfoForClient = "orderService/queryProductOrderInfoForClient";

        /// <summary>
        /// 查询预计出餐时间
        /// </summary>
        public const string QueryWaiMaiOrderTime = "orderService/waiMaiOrderTime";

        /// <summary>
        /// 外卖-开始打包
        /// </summary>
        public const string MealComplete = "orderService/mealComplete";

        /// <summary>
        /// 外卖-打包完成
        /// </summary>
        public const string MealCompleteByCode = "orderService/mealCompleteByCode";

        /// <summary>
        /// 外卖-餐厅降级审核
        /// </summary>
        public const string OrderDeliveryDowngradeAudit = "orderService/orderDeliveryDowngradeAudit";
        /// <summary>
        /// 各设备的网单平台接单开关 (queried and saved by the platform settings window)
        /// </summary>
        public const string QueryAllOrderSourceSwitch = "orderService/queryAllOrderSourceSwitch";
        /// <summary>
        /// The write partner of QueryAllOrderSourceSwitch. Like the other 'orderService/' paths in
        /// that region it has no leading slash, unlike QueryProductOrderLogistics and the
        /// ticket-refund paths that start with '/orderService/'.
        /// </summary>
        public const string SaveProductOrderSourceSwitch = "orderService/saveProductOrderSourceSwitch";
        /// <summary>
        /// 查询订单是否已经开通
        /// </summary>
        public const string QueryProductOrderStatus = "peltalin-api2/pos/v1/user/queryStoreWebSite";

        /// <summary>
        /// 修改订单是否已经开通
        /// </summary>
        public const string SetProductOrderStatus = "peltalin-api2/pos/v1/user/updateStoreWebSiteStatus";

        /// <summary>
        /// 出餐打包完成提醒自提顾客
        /// </summary>
        public const string NotifyPickUp = "peltalin-api2/pos/v1/productOrder/notifyPickUp";

        /// <summary>
        ///  未出餐配送单重量修改
        /// </summary>
        internal const string UpdateUserOption = "/peltalin-api2/pos/v1/userOption/updateUserOption";


        /// <summary>
        ///  配送单配送备注补充
        /// </summary>
        internal const string SaveUserConfig = "/peltalin-api2/pos/v1/userconfig/save";

        /// <summary>
        ///  调度配置读取
        /// </summary>
        internal const string QueryTopLevelUserConfigs = "/peltalin-api2/pos/v1/userconfig/queryTopLevelUserConfigs";

        /// <summary>
        /// 讯飞订单完成前端调用出餐或打包完成处理订单
        /// </summary>
        [Obsolete("请使用orderService/mealComplete接口")]
        internal const string PreparationMealComplete = "peltalin-api2/pos/v1/productOrder/preparationMealComplete";
        #endregion

        #region 物流配送
        /// <summary>
        /// 物流配送获取订单详情
        /// </summary>
        internal const string LogisticsOrder_QueryOrderDetail = "peltalin-api2/pos/v1/logisticsOrder/queryOrderDetail";

        /// <summary>
        /// PC POS单个配送订单物流轨迹接口
        /// </summary>
        public const string QueryProductOrderLogistics = "/orderService/queryProductOrderLogistics";

        /// <summary>
        /// 获取订单物流状态-普通版物流
        /// </summary>
        public const string GetLogisticsCode_Cainiao = "/logisticalService/cainiao/getLogisticsCode";

        /// <summary>
        /// 切换物流公司，取消物流订单
        /// </summary>
        public const string CancelLogisticsCode_Cainiao = "/logisticalService/cainiao/cancelLogisticsCode";

        /// <summary>
        /// 获取订单物流取消原因-普通版物流
        /// </summary>
        public const string CancelLogisticsReason_Cainiao = "/logisticalService/cainiao/cancelLogisticsReason";

        /// <summary>
        /// 定时查询配送订单物流轨迹-普通版物流
        /// </summary>
        public const string GetLogisticsInfo_Cainiao = "/logisticalService/cainiao/getLogisticsInfo";

        /// <summary>
        /// 点我达外卖订单接单
        /// </summary>
        public const string Tallenor_NeworderReceived = "waimaiservice/neworderReceived";

        /// <summary>
        /// 重试线上点我达原路退
        /// </summary>
        public const string Tallenor_NeworderConfirm = "waimaiservice/neworderConfirm";

        /// <summary>
        /// 点我达外卖订单开始配送
        /// </summary>
        public const string Tallenor_OrderShip = "waimaiservice/orderShip";

        /// <summary>
        /// 点我达外卖订单配送完成
        /// </summary>
        public const string Tallenor_OrderComplete = "waimaiservice/orderComplete";

        /// <summary>
        /// 点我达外卖订单取消
        /// </summary>
        public const string Tallenor_OrderCancel = "waimaiservice/orderCancel";
        #endregion

        #region 客户端自动更新
        /// <summary>
        /// 查询客户端升级最新版本号
        /// </summary>
        public const string QueryClientUpgradeVersion = "clientUpgrade/queryUpgradeVersion";

        /// <summary>
        /// 客户端开始下载升级版本
        /// </summary>
        public const string StartClientDownload = "clientUpgrade/startDownload";


        /// <summary>
        /// 客户端下载最新升级版本完成
        /// </summary>
        public const string FinishClientDownload = "clientUpgrade/finishDownload";

        /// <summary>
        /// 客户端开始安装升级版本地址
        /// </summary>
        public const string StartClientInstall = "clientUpgrade/startInstall";

        /// <summary>
        /// 客户端最新升级版本安装完成
        /// </summary>

        public const string FinishClientInstall = "clientUpgrade/finishInstall";
        #endregion

        #region 三方卡券定制需求 调用三方定制服务器接口

        /// <summary>
        /// 给会员账户余额增加钱（三方卡券定制需求）
        /// </summary>
        internal const string ThirdCouponFindCoupon = "/ThirdCoupon/findCoupon";


        /// <summary>
        /// 使用团购券（三方卡券定制需求）
        /// </summary>
        internal const string ThirdCouponUseCoupon = "/ThirdCoupon/useCoupon";

        /// <summary>
        /// 团购券撤销（三方卡券定制需求）
        /// </summary>
        internal const string ThirdCouponCancelCoupon = "/ThirdCoupon/cancelCoupon";

        /// <summary>
        /// 团购券余额查询（三方卡券定制需求）
        /// </summary>
        internal const string ThirdCouponGetCouponSourceType = "/ThirdCoupon/getCouponSourceType";
        /// <summary>
        /// 团购券查询优惠券使用情况
        /// </summary>
        internal const string ThirdCouponGetCouponSourceTypeV2 = "/ThirdCoupon/getCouponSourceTypeV2";

        /// <summary>
        /// 通用千牛开放平台接口，用于（美团，饿了么）发券，验券，撤券
        /// </summary>
        internal const string ThirdPeltalinCouponCommonUseCoupon = "/thirdPeltalinCouponV2/commonUseCoupon";

        /// <summary>
        /// 通用取消记录接口，取消发券
        /// </summary>
        internal const string ThirdPeltalinCouponCommonCancelCoupon = "/thirdPeltalinCouponV2/commonCancelCoupon";
        /// <summary>
        /// 卡券来源查询（2.1.118.202404130独有）
        /// </summary>
        public const string GetCouponOriginType = "/thirdPeltalinCouponV2/getCouponOriginType";

        #endregion

        #region 百度收银机对接用

        /// <summary>
        /// 百度上线接口
        /// </summary>
        internal const string BaiduStartUpload = "/thirdpromotion/clientStartReport";

        /// <summary>
        /// 百度登录接口
        /// </summary>
        internal const string BaiduLoginUpload = "/thirdpromotion/clientLoginReport";
        #endregion


        #region 万店掌
        /// <summary>
        /// 查询卡券
        /// </summary>       
        internal const string QueryCouponOrderByCouponCode = "/zdcloud-gateway/coupon-service/coupon_code/queryCouponOrderByCouponCode";

        /// <summary>
        /// 卡券撤销退券
        /// </summary>
        internal const string RefundCouponCodeOfCouponOrder = "/zdcloud-gateway/coupon-service/coupon_code/refundCouponCodeOfCouponOrder";


        #endregion

        #region 赊账相关

        /// <summary>
        /// 根据租户UID、会员UID获取赊账超期的欠款主题及欠款条目信息
        /// </summary>
        public const string GetDebtSubjectForClient = "/debt/getPersonDebtSubjectForClient";

        /// <summary>
        /// 根据租户UID、会员UID、余额使用类型，获取赊账超期的欠款主题及欠款条目信息
        /// </summary>
        public const string GetDebtSubjectForClientV2 = "/debt/getPersonDebtSubjectForClientV2";

        /// <summary>
        /// 查询赊账账户交易信息
        /// </summary>
        public const string QueryDebtInfo = "/debt/queryDebtInfo";

        /// <summary>
        /// 获取赊账主题的还款详情
        /// </summary>
        public const string GetPersonDebtSubjectDetail = "/debt/getPersonDebtSubjectDetail";

        /// <summary>
        /// 指定金额还款(总欠款金额)
        /// </summary>
        public const string RefundForTotal = "/debt/refundForTotal";

        /// <summary>
        /// 指定金额还款(子欠款)
        /// </summary>
        public const string RefundForSubSubject = "/debt/refundForSubSubject";

        /// <summary>
        /// 订单逐笔归还
        /// </summary>
        public const string RefundForTickets = "/debt/refundForTickets";

        /// <summary>
        /// 根据还款UID查询当次还款记录
        /// </summary>
        public const string QueryRefundRecord = "/debt/queryRefundRecord";

        /// <summary>
        /// 单笔还款退款(撤销)
        /// </summary>
        public const string CancelRefund = "/debt/cancelRefund";

        /// <summary>
        /// 前台-查询欠款会员账户逾期账户信息
        /// </summary>
        public const string GetExpiredOrderStatisticsInfo = "/debt/getExpiredOrderStatisticsInfo";

        /// <summary>
        /// 查询赊账余额变动记录
        /// </summary>
        public const string QuerySubjectBalanceChangeLog = "/debt/querySubjectBalanceChangeLog";


        /// <summary>
        /// 作废还款还款
        /// </summary>
        public const string DebtRecharge = "/debt/debtRecharge";

        /// <summary>
        /// 作废还款退款
        /// </summary>

        public const string DebtRechargeRefund = "/debt/debtRechargeRefund";

        /// <summary>
        /// 赊账查看明细发送验证码
        /// </summary>
        public const string SendPhoneVerification = "/debt/sendPhoneVerification";

        /// <summary>
        /// 根据欠款条目UID查询欠款主题信息和赊账过期天数等
        /// </summary>
        public const string QuerySubSubjectInfoBySubUid = "/debt/querySubSubjectInfoBySubUid";
        #endregion



        #region AI商品识别服务相关接口
        /// <summary>
        /// /zdcloud-gateway/base-service/ai/addStudyLogs
        /// </summary>
        internal const string AddStudyLogs = "peltalin-api2/pos/v1/aiStudy/addStudyLogs";

        /// <summary>
        /// Same 'peltalin-api2/pos/v1/aiStudy/' prefix as AddStudyLogs. The pair reads results and
        /// deletes one result.
        /// </summary>
        internal const string QueryAiStudyResults = "peltalin-api2/pos/v1/aiStudy/queryAiStudyResults";

        /// <summary>
        /// The delete counterpart of QueryAiStudyResults, on the same resource prefix.
        /// </summary>
        internal const string DelAiStudyResult = "peltalin-api2/pos/v1/aiStudy/delAiStudyResult";

        /// <summary>
        /// These AI paths use the "pos/v1" prefix, unlike the "peltalin-api2" ones above them, so
        /// they are joined with a different host.
        /// </summary>
        internal const string LoadAiImages = "pos/v1/Product/LoadAiImages";

        /// <summary>
        /// The upload sits beside LoadAiImages under 'pos/v1/Product/', with no leading slash.
        /// </summary>
        internal const string AiImageUpload = "pos/v1/Product/AiImageUpload";

        /// <summary>
        /// Reads the store's AI configuration through the same 'pos/v1/Product/' prefix as the
        /// image paths.
        /// </summary>
        internal const string LoadStoreAiConfig = "pos/v1/Product/LoadStoreAiConfig";

        /// <summary>
        /// Delete partner of AiImageUpload; the last of the four 'pos/v1/Product/' AI paths.
        /// </summary>
        internal const string DelStoreAiImage = "pos/v1/Product/DelStoreAiImage";
        #endregion

        #region 库存流水

        /// <summary>
        /// 查询商品出入库记录
        /// </summary>
        internal const string QueryStockFlowPages = "peltalin-api2/pos/v1/stockFlow/queryStockFlowPages";

        /// <summary>
        /// 库存流水详情查询-服务Java
        /// </summary>
        internal const string QueryStockFlowDetails = "peltalin-api2/pos/v1/stockFlow/queryStockFlowDetails";
        /// <summary>
        /// 根据出入库流水uid查询商品申请
        /// </summary>
        internal const string QueryProductRequestByStockFlowUid = "peltalin-api2/pos/v1/stockFlow/queryProductRequestByStockFlowUid";

        /// <summary>
        /// 根据UID获取调货单信息
        /// </summary>
        internal const string QueryProductRequestByUid = "peltalin-api2/pos/v1/stockFlow/queryProductRequestByUid";

        /// <summary>
        /// 查询商品出入库记录-已弃用-该接口 按upfrom的服务器的id查询之后的库存流水
        /// </summary>
        internal const string QueryStockFlowPagesByStartOfSet = "/peltalin-api2/pos/v1/stockFlow/queryStockFlowPagesByStartOfSet";

        /// <summary>
        /// 已弃用-推送日志在用
        /// </summary>
        [Obsolete]
        internal const string QueryStockFlowByUid = "/peltalin-api2/pos/v1/stockflow/queryStockFlowBySyncUid";


        /// <summary>
        /// 已弃用-推送日志在用
        /// </summary>
        [Obsolete]
        internal const string QueryStockFlowByUids = "/peltalin-api2/pos/v1/stockFlow/queryStockFlowBySyncUids";

        /// <summary>
        /// 根据流水订单uids查询流水记录
        /// </summary>
        internal const string QueryStockFlowByIds = "/peltalin-api2/pos/v1/stockFlow/queryStockFlowByIds";
        /// <summary>
        /// 根据单号查询
        /// </summary>
        internal const string QueryBydeliveryNO = "/peltalin-api2/pos/v1/stockFlow/queryBydeliveryNO";

        #endregion

        /// <summary>
        /// 根据客户端等级查询商品报价
        /// </summary>
        internal const string QueryOutPrice = "/peltalin-api2/pos/v1/product/queryOutPrice";

        /// <summary>
        /// 根据门店ID和商品ID查询商品状态
        /// </summary>
        internal const string QueryProductStateInTargetStore = "/peltalin-api2/pos/v1/stockflow/queryProductStateInTargetStore";

        #region 供应商商品供货范围

        /// <summary>
        /// 根据商品uid和供应商uid查询供货范围信息
        /// </summary>
        internal const string QueryByProductUidAndSupplierUid = "/peltalin-api2/pos/v1/productSupplieRrange/queryByProductUidAndSupplierUid";

        /// <summary>
        /// 根据商品uid和供应商分页查询供货范围信息
        /// </summary>
        internal const string QueryPageByProductUid = "/peltalin-api2/pos/v1/productSupplieRrange/queryPageByProductUid";

        #endregion

        /// <summary>
        /// The three '/cloud-erp/productPlan/' paths start with '/'. ActiveCloudERPHost returns
        /// hosts with no trailing slash, so host + path yields exactly one slash.
        /// </summary>
        internal const string CloudErp_ProductPlanListForPC = "/cloud-erp/productPlan/productPlanListForPC";
        /// <summary>
        /// Generates card EPC values on the same productPlan resource as the list path above.
        /// </summary>
        internal const string CloudErp_GeneratorRFIDCardEpc = "/cloud-erp/productPlan/generatorRFIDCardEpc";
        /// <summary>
        /// The constant is named UpdateRFIDStatus, but its last segment is 'updatePlanInfoForPC'.
        /// Go by the string when matching it to server behaviour.
        /// </summary>
        internal const string CloudErp_UpdateRFIDStatus = "/cloud-erp/productPlan/updatePlanInfoForPC";
        #region 暂存单
        /// <summary>
        /// 根据台位查询或者和某台位关联的餐台暂存单信息
        /// </summary>
        internal const string QueryHangOrderTempByGroupUid = "peltalin-api2/pos/v1/hangOrder/queryHangOrderTempByGroupUid";

        /// <summary>
        /// 已结单详情查询
        /// </summary>

        internal const string QueryHangorderTempFullInfoPage = "peltalin-api2/pos/v1/hangOrder/queryHangorderTempFullInfoPage";

        /// <summary>
        /// 释放餐台
        /// </summary>
        internal const string ReleasePosClientLock = "peltalin-api2/pos/v1/hangOrder/releasePosClientLock";

        /// <summary>
        /// 查询会员信息
        /// </summary>
        internal const string QueryVipUser = "peltalin-api2/pos/v1/user/queryVipUser";

        /// <summary>
        /// 更新餐台状态
        /// </summary>
        internal const string UdpaterTableState = "peltalin-api2/pos/v1/hangOrder/udpaterTableState";


        /// <summary>
        /// 查询自助消费订单记录
        /// </summary>
        internal const string QuerySelfServiceOrderPage = "peltalin-api2/pos/v1/selfServiceOrder/querySelfServiceOrderPage";

        /// <summary>
        /// 处理完成后经小票信息写入服务器
        /// </summary>
        internal const string HangOrderCompletePay = "peltalin-api2/pos/v1/hangOrder/completePay";

        /// <summary>
        /// 删除暂存单
        /// </summary>
        internal const string DelHangOrderTempByUid = "peltalin-api2/pos/v1/hangOrder/delHangOrderTempByUid";
        #endregion

        #region 占用库存

        /// <summary>
        /// 分页查询占用库存
        /// </summary>
        internal const string QueryStockOccupation = "/peltalin-api2/pos/v1/productStock/queryStockOccupation";

        /// <summary>
        /// 新增占用库存
        /// </summary>
        internal const string AddStockOccupation = "/peltalin-api2/pos/v1/productStock/addStockOccupation";

        #endregion

        #region 商品拆分

        /// <summary>
        /// 分割拆分商品
        /// </summary>
        public const string SeperateProduct = "/peltalin-api2/pos/v1/productSeparate/seperateProduct";

        /// <summary>
        /// 已弃用-商品拆分记录
        /// </summary>
        public const string QueryProductSeparateLogs = "/peltalin-api2/pos/v1/productSeparate/queryProductSeparateLogs";

        #endregion

        #region 消息通知
        /// <summary>
        /// 菜单费用更改消息提醒
        /// </summary>
        internal const string MessageNotifyList = "/pos/v1/Message/MessageNotifyList";
        #endregion

        #region 邮寄单

        /// <summary>
        /// 邮寄单 已经忽略起订（1.1.56.201812202319后使用）
        /// </summary>
        public const string QueryMailingGetAddressList = "/zdwlapi/mailing/getAddressList";

        /// <summary>
        /// 已经忽略起订（1.1.56.201812202319后使用）
        /// </summary>
        public const string SureMailing = "/zdwlapi/mailing/sureMailing";

        /// <summary>
        /// 取消微邮费邮寄单（1.1.56.201812202319后使用
        /// </summary>
        public const string CancelMailing = "/zdwlapi/mailing/cancelDelivery";

        /// <summary>
        /// 已经忽略起订（1.1.56.201812202319后使用）
        /// </summary>
        public const string DelMailingAddressList = "/zdwlapi/mailing/delAddressList";

        /// <summary>
        /// 获取微信电子发票二维码 主要给邮寄单开发
        /// </summary>
        internal const string AskForTicketReceipt = "/zdwlapi/wxreceipts/askForTicketReceipt";
        #endregion
        #region 电子秤断线重连提示

        /// <summary>
        /// 更新电子秤订单推送状态
        /// </summary>
        public const string UpdateScaleSyncOrderTaskStatus = "peltalin-api2/pos/v1/scale/updateScaleSyncOrderTaskStatus";

        /// <summary>
        /// 更新电子秤IP用
        /// </summary>
        public const string UpdateScaleIpPort = "peltalin-api2/pos/v1/scale/updateScaleIpPort";
        #endregion




        #region 清屏UDP消息远程服务器保存

        /// <summary>
        /// 登记清屏记录
        /// </summary>
        public const string RegisterSellClearDetail = "/kds/registerSellClearDetail";


        /// <summary>
        /// 上传KDS设备信息
        /// </summary>
        public const string UploadKdsDeviceInfo = "/kds/uploadDeviceInfo";
        #endregion

        #region 预约金管理

        /// <summary>
        /// 创建定金
        /// </summary>
        public const string DepositSave = "/pcc/down/payment/save";

        /// <summary>
        /// 定金分页查询
        /// </summary>
        public const string QueryDepositList = "/pcc/down/payment/list";

        /// <summary>
        /// 定金支付
        /// </summary>
        public const string DepositPay = "/pcc/down/payment/pay";

        /// <summary>
        /// 撤销
        /// </summary>
        public const string DepositCancel = "/pcc/down/payment/cancel";

        /// <summary>
        /// 退定金
        /// </summary>
        public const string DepositRefund = "/pcc/down/payment/refund";

        /// <summary>
        /// 退充值卡余额
        /// </summary>
        public const string DepositRefundToCustomer = "/pcc/down/payment/return/balance";

        /// <summary>
        /// 定金分页可用
        /// </summary>
        public const string DepositPage = "/pcc/down/payment/page";


        /// <summary>
        /// 定金详情
        /// </summary>
        public const string DepositDetail = "/pcc/down/payment/detail";

        /// <summary>
        /// 订单分页查询
        /// </summary>
        public const string QueryTicketPages = "peltalin-api2/openapi/v1/ticketOpenApi/queryTicketPagesForInner";


        #endregion

        #region 批量验餐，转台，退订单

        /// <summary>
        /// 如果新转的台桌没有订单，则生成新的订单，会使用[table_no]替换台桌的uid
        /// 但如果该台桌原本就有订单，直接使用该订单的uid，旧的台桌的订单的uid作废
        /// </summary>
        internal const string BatchUpdateTable = "/peltalin-api2/pos/v1/hangOrder/batchUpdateTable";
        #endregion

        #region 快捷键

        /// <summary>
        /// 组装同步设备
        /// </summary>
        public const string SaveShortcutkey = "/peltalin-api2/pos/v1/shortcutkey/save";

        #endregion

        #region 支付通道支付方式查询

        /// <summary>
        /// 查询商品领取负责人的网关网络支持的支付方式
        /// </summary>        
        internal const string QueryProductReqeustTargetUserPayMethodTypes = "/peltalin-api2/pos/v1/payMethod/queryProductReqeustTargetUserPayMethodTypes";

        /// <summary>
        /// 查询商品领取会员的网关支付支持的支付方式
        /// </summary>        
        internal const string QueryProductReqeustTargetUserPayMethodSwitchs = "/peltalin-api2/pos/v1/payMethod/queryProductReqeustTargetUserPayMethodSwitchs";



        /// <summary>
        /// 已弃用-验证登录账户是否在线
        /// </summary>        
        internal const string QuerySystemTime = "peltalin-api/api/system/querySystemTime";

        /// <summary>
        /// 已弃用
        /// </summary>        
        internal const string QueryInoviceAmount = "peltalin-api2/pos/v1/invoice/queryInoviceAmount";

        #endregion


        #region 订单操作记录

        /// <summary>
        /// 已弃用
        /// </summary>        
        public const string BatchUploadTableOptLog = "/peltalin-api2/pos/v1/hangOrderLog/batchUpload";

        #endregion

        #region 会员关联小票
        /// <summary>
        /// 更新订单会员UID
        /// </summary>        
        internal const string UpdateAffiliateInfo = "peltalin-api2/pos/v1/ticket/updateAffiliateInfo";

        #endregion

        #region 入库单

        /// <summary>
        /// 采购单入库--SyncUid是追加使用的
        /// </summary>
        internal const string InvertoryStockflows = "peltalin-api/api/auth/pad/stockflows/in/";

        #endregion

        #region 外部积分

        /// <summary>
        /// 查询积分接口
        /// </summary>
        public const string ExternalPointsQueryPoint = "/point/queryPoint";


        /// <summary>
        /// 积分核销接口
        /// </summary>
        public const string ExternalPointsUsePoint = "/point/usePoint";

        /// <summary>
        /// 撤销核销接口
        /// </summary>
        public const string ExternalPointsCancelPoint = "/point/cancelPoint";


        /// <summary>
        /// 积分退还接口
        /// </summary>
        public const string ExternalPointsRefundPoint = "/point/refundPoint";


        /// <summary>
        /// 预查询抵扣接口
        /// </summary>
        public const string ExternalPointsQueryDeduction = "/point/queryDeduction";

        #endregion


        #region 会员卡券

        /// <summary>
        /// 已弃用-挂单卡券重新兑换
        /// </summary>        
        public const string UseCouponByHangOrder = "peltalin-api/api/auth/promotioncouponcode/useByHangOrder";

        /// <summary>
        /// 已弃用-挂单卡券重新兑换批量-pos
        /// </summary>        
        public const string BatchUseByHangOrder = "peltalin-api/api/auth/promotioncouponcode/batchUseByHangOrder";

        #endregion

        #region 核销验证小票

        /// <summary>
        /// 反向耗卡进行非实物型商品积分计算
        /// </summary>
        public const string ReverseValidateTicket = "/couponUniversal/valid";
        /// <summary>
        /// Starts with '/orderService/', while OrderReceived and the other store-delivery paths use
        /// 'orderService/' without the slash. The same prefix therefore appears in both forms, and
        /// joining code has to cope with each.
        /// </summary>
        public const string PartRefundValidateTicket = "/orderService/ticketRefund/partRefund/valid";
        /// <summary>
        /// Full-refund validation. It differs from PartRefundValidateTicket by dropping the
        /// 'partRefund' segment in favour of 'refund'.
        /// </summary>
        public const string RefundValidateTicket = "/orderService/ticketRefund/refund/valid";
        #endregion

        #region 会员修改密码

        /// <summary>
        /// 会员修改密码
        /// </summary>
        public const string UpdateCustomerPassword = "peltalin-api2/pos/v1/customer/updateCustomerPassword";
        #endregion

        #region 蚂蚁桌位号绑定

        /// <summary>
        /// 蚂蚁桌位号绑定
        /// </summary>
        public const string BindingAlipayTouchDevice = "peltalin-api2/pos/v1/alipayTouchDevice/binding";
        #endregion

        #region 向IMKP请求指定行业领域的桌位号
        /// <summary>
        /// 向IMKP请求指定行业领域的桌位号
        /// </summary>        
        public const string GenerateOrderTableNumber = "/orderNumber/generateOrderTableNumber";

        #endregion

        #region 桌位号获取会员



        /// <summary>
        /// 通过smart租户系统中支付方式中配置的alipay_identity获取会员信息
        /// </summary>
        public const string QueryCustomerByAliUserId = "peltalin-api2/pos/v1/customer/queryCustomerByAliUserId";

        #endregion

        #region 支付宝中台对接POS

        /// <summary>
        /// 会员账务信息同步（新增或修改）到支付宝中台
        /// 支付金额小于收款金额的情况下下单时使用
        /// </summary>
        public const string QueryCustomerByNumber = "peltalin-api2/pos/v1/customer/queryCustomerByNumber";

        #endregion

        #region 

        /// <summary>
        /// 入驻商户桌台变更
        /// </summary>
        public const string UpdateTableNo = "peltalin-api2/pos/v1/hangOrder/updateTableNo";

        #endregion

        #region 设备管理上报

        /// <summary>
        /// 设备状态上报：每分钟上报一次
        /// </summary>
        public const string AddStateReportLog = "/peltalin-api2/pos/v1/TerminalDevice/addStateReportLog";
        #endregion


        #region 打印日志上报
        /// <summary>
        /// 在线运维/打印日志上报
        /// </summary>
        public const string AddClientPrintLogs = "/peltalin-api2/pos/v1/clientPrintLog/addClientPrintLogs";
        #endregion

        #region 美业提成

        /// <summary>
        /// 保存暂存单
        /// </summary>
        internal const string SaveHangOrder = "peltalin-api2/pos/v1/hangOrder/saveHangOrder";

        /// <summary>
        /// 保存暂存单
        /// </summary>
        internal const string SaveHangOrderV3 = "peltalin-api2/pos/v1/hangOrder/saveHangOrderExtensionVersionV3";

        #endregion

        #region 酒店行业，搭台

        /// <summary>
        /// 保存已占用台号的暂存单信息
        /// </summary>
        internal const string JoinOccupiedTable = "peltalin-api2/pos/v1/hangOrder/joinOccupiedTable";

        /// <summary>
        /// 清台
        /// </summary>
        public const string ClearTable = "peltalin-api2/pos/v1/hangOrder/clearTable";
        #endregion

        /// <summary>
        /// 已经忽略待优化
        /// </summary>       
        internal const string ProductImageRecognition = "/upload/";
        #region 重构的接口地址，带环境判断

        /// <summary>
        /// 工具类，获取激活的Java接口地址用
        /// </summary>
        public static string ActivedJavaApiHost
        {
            // Computed on each access rather than stored, so the host tracks the current test-mode
            // flag. No value is cached between calls.
            get
            {
                // If UseTestMode is true, this yields TestJavaApiHost, otherwise JavaApiHost.
                // Neither ends in '/', so the bare 'peltalin-api2/...' paths such as
                // QueryCustomerByUid need a '/' inserted, while '/peltalin-api2/...' paths such as
                // QueryOutPrice do not.
                return PosClientContext.UseTestMode ? TestJavaApiHost : JavaApiHost;
            }
        }

        /// <summary>
        /// 工具类，获取激活的Java支付接口地址用
        /// </summary>
        public static string ActivedJavaPaymentApi
        {
            // Re-evaluated on every get, like the other environment selectors. Flipping the mode
            // mid-session sends the next payment request to the other host.
            get
            {
                // Both candidates have no trailing slash. A leading-slash path such as
                // JavaPaymentPay joins as host + path with one '/', while a bare one such as
                // PCPaymentPay needs host + "/" + path.
                return PosClientContext.UseTestMode ? TestJavaPaymentApi : JavaPaymentApi;
            }
        }

        /// <summary>
        /// .Net
        /// 工具类，获取激活的Dispatch版本用
        /// </summary>
        internal static string ActivedDispatchHost
        {
            // Internal, so only code in this assembly reads the dispatch host through here.
            get
            {
                // DispatchAreaDomainConfig has no leading slash and ends in 'account=', so a full
                // request is host + "/" + DispatchAreaDomainConfig + account. With the account
                // "demo01" the path ends '.../queryAreaDomainConfig.do?account=demo01', and
                // String.Format is not involved, so nothing escapes the account.
                return PosClientContext.UseTestMode ? DispatchTestHost : DispatchHost;
            }
        }

        /// <summary>
        /// Besides serving callers directly, this property feeds the initializer of the private
        /// manageSiteUrl field below. That initializer reads it only once, when the type's static
        /// fields are set up.
        /// </summary>
        public static string ActivedDefualtManageSiteUrl
        {
            // Evaluated afresh on every read, unlike the manageSiteUrl field it initializes, whose
            // value is fixed at type initialization.
            get
            {
                // Test mode gives DefualtTestManageSiteUrl and production gives
                // DefualtManageSiteUrl. Neither ends in '/', which fits ManagerSiteReturnUrl's
                // '{0}/account' layout.
                return PosClientContext.UseTestMode ? DefualtTestManageSiteUrl : DefualtManageSiteUrl;
            }
        }

        /// <summary>
        /// 工具类，获取激活的Java店长API接口地址用
        /// </summary>
        public static string ActivedStoreApiHost
        {
            // Read each time the property is accessed. Test mode is not cached here.
            get
            {
                // Neither store API host ends in '/', so the same rule holds as for the Java host:
                // bare paths need a '/' inserted, leading-slash paths do not.
                return PosClientContext.UseTestMode ? StoreApiTestHost : StoreApiHost;
            }
        }

        /// <summary>
        /// Public, with no doc comment. It follows the same test-or-production choice as the
        /// properties above.
        /// </summary>
        public static string ActivedPetHospitalApiHost
        {
            // Evaluated on each access, so it follows the current test-mode flag.
            get
            {
                // The production value is the same string as JavaApiHost, while the test value is
                // a different port on the test machine. Both lack a trailing slash, as the
                // pet-hospital paths' joining rule requires.
                return PosClientContext.UseTestMode ? PetHospitalApiTestHost : PetHospitalApiHost;
            }
        }

        /// <summary>
        /// 工具类，获取激活的Java，语音合成 API接口地址用
        /// </summary>
        public static string ActivedSpeechSynthesisApiHost
        {
            // Evaluated on every read; nothing is cached.
            get
            {
                // Chooses SpeechSynthesisApiTestHost or SpeechSynthesisApiHost by the current
                // mode. Both have no trailing slash.
                return PosClientContext.UseTestMode ? SpeechSynthesisApiTestHost : SpeechSynthesisApiHost;
            }
        }

        /// <summary>
        /// Public, with no doc comment. It picks between TestOrderApi and OrderApi.
        /// </summary>
        public static string ActivedOrderApi
        {
            // Computed on each access, so it follows the current test-mode flag.
            get
            {
                // With UseTestMode true this returns TestOrderApi, otherwise OrderApi. Neither
                // ends in '/', so a bare 'orderService/...' path needs a '/' between host and
                // path.
                return PosClientContext.UseTestMode ? TestOrderApi : OrderApi;
            }
        }

        /// <summary>
        /// Public, with no doc comment; the selector for the coupon service pair.
        /// </summary>
        public static string ActivedCouponServiceApi
        {
            // Re-evaluated on each read.
            get
            {
                // Test mode returns TestCouponServiceApi, production returns CouponServiceApi;
                // neither has a trailing slash.
                return PosClientContext.UseTestMode ? TestCouponServiceApi : CouponServiceApi;
            }
        }
        /// <summary>
        /// Public, with no doc comment; the selector for the PCC pair.
        /// </summary>
        public static string ActivedPCCServiceApi
        {
            // Re-evaluated on each read.
            get
            {
                // Chooses TestPCCServiceApi or PCCServiceApi. The production value is the same
                // string as OrderNumberApi, so in production both selectors lead to one host.
                return PosClientContext.UseTestMode ? TestPCCServiceApi : PCCServiceApi;
            }
        }

        /// <summary>
        /// The name is ActivedKDServiceApi, while the constants it chooses between are
        /// TestKDSServiceApi and KDSServiceApi. Search for both spellings when tracing use.
        /// </summary>
        public static string ActivedKDServiceApi
        {
            // Evaluated on each access.
            get
            {
                // Test mode returns TestKDSServiceApi, otherwise KDSServiceApi.
                return PosClientContext.UseTestMode ? TestKDSServiceApi : KDSServiceApi;
            }
        }

        /// <summary>
        /// Public, with no doc comment; the selector for the log server pair.
        /// </summary>
        public static string ActivedLogServerHost
        {
            // Evaluated on each access.
            get
            {
                // Chooses LogServerTestHost or LogServerHost. The '/zdwlapi/...' paths such as
                // UploadClientLog start with '/', so they join to either host without an extra
                // separator.
                return PosClientContext.UseTestMode ? LogServerTestHost : LogServerHost;
            }
        }
        /// <summary>
        /// Named like the other selectors, but it has no test branch.
        /// </summary>
        public static string ActivedAreaWinServerHost
        {
            // The getter reads no mode flag.
            get
            {
                // Returns AreaWinHost in both modes. That host string includes an explicit port
                // after the domain name, so a path appended to it goes after the port.
                return AreaWinHost;
            }
        }

        /// <summary>
        /// 云ERP (the dispatch handler's default host for "/cloud-erp/"; a placeholder host like the other .example hosts)
        /// </summary>
        public static string ActiveCloudERPHost
        {
            // Evaluated on each access, like the constant-backed selectors.
            get
            {
                // The two hosts are written inline here rather than as named constants, so this
                // line is the only place to change them. Neither ends in '/', matching the
                // leading-slash '/cloud-erp/' paths.
                return PosClientContext.UseTestMode ? "https://clouderp-test.example" : "https://clouderp.example";
            }
        }

        /// <summary>
        /// 烘焙服务 (the dispatch handler's default host for "/peltalin-baking/"; a placeholder host like the other .example hosts)
        /// </summary>
        public static string ActivedBakingServiceApiHost
        {
            // Re-evaluated on each read.
            get
            {
                // Inline literals again, chosen by the same flag. Neither host has a trailing
                // slash.
                return PosClientContext.UseTestMode ? "https://baking-test.example" : "https://baking.example";
            }
        }

        /// <summary>
        /// Public, with no doc comment. Like ActivedAreaWinServerHost, it ignores test mode.
        /// </summary>
        public static string ActivedOrderNumberApi
        {
            // The getter reads no mode flag.
            get
            {
                // Returns OrderNumberApi whatever the mode. Its value is the same string as
                // PCCServiceApi.
                return OrderNumberApi;
            }
        }

        /// <summary>
        /// .Net
        /// </summary>
        private static string manageSiteUrl = ActivedDefualtManageSiteUrl;

        /// <summary>
        /// Resolves in three steps and returns the first step that gives a value. First, in OEM
        /// mode, a localized override; second, the first domain the area-domain service returns for
        /// "/newUserbase/"; last, the stored manageSiteUrl. The service is asked on every read, so
        /// the result can change between reads as the service's answer changes.
        /// </summary>
        public static string ManageSiteUrl
        {
            // No result is cached. Each read repeats the OEM check and the service lookup.
            get
            {
                // The localized override is consulted only when UseOemMode is true. Otherwise
                // resolution goes straight to the area-domain lookup.
                if (PosClientContext.UseOemMode)
                {
                    // Looks up the text for the key "ManageSiteUrl" through the Localize
                    // extension.
                    var url = "ManageSiteUrl".Localize();
                    // A result equal to the key itself counts as no override. Only a different
                    // string is taken as the OEM URL, and in that case the area-domain service is
                    // never queried.
                    if (url != "ManageSiteUrl")
                    {
                        // Returned as given, with no check of its form and no trailing-slash
                        // adjustment.
                        return url;
                    }
                }

                // The service is fetched from InstanceFactory.Current on each read. A null result
                // skips the area-domain step rather than throwing.
                var dispatchService = InstanceFactory.Current.GetInstance<IAreaDomainServices>();
                // Passing the "/newUserbase/" key asks the service for the domains registered for
                // that path. When the service is null, areaDomains stays null and the next check
                // falls through.
                var areaDomains = dispatchService != null ? dispatchService.DispatchAreaDomains("/newUserbase/") : null;

                // Both a null list and an empty list fall through to the stored value. For
                // example, a service that returns no domains leads to manageSiteUrl.
                if (areaDomains != null && areaDomains.Count > 0)
                {
                    // Only the first entry is used, converted with ToString. With two domains in
                    // the list, the second is ignored.
                    return areaDomains[0].ToString();
                }
                // The last resort. It holds whatever the setter stored, or else the value
                // ActivedDefualtManageSiteUrl had when the type's static fields were initialized;
                // later changes to UseTestMode do not update it.
                return manageSiteUrl;
            }
            // Replaces only the fallback. When OEM mode yields an override, or the service returns
            // at least one domain, the getter returns that instead, so a value set here is not
            // visible until both earlier steps produce nothing.
            set { manageSiteUrl = value; }
        }

        #endregion

        #region 百度收银机对接用
        /// <summary>
        /// 百度收银机接口
        /// </summary>
        public static string ActivedBaiduChannelApiHost
        {
            // Evaluated on each access.
            get
            {
                // Test mode returns BaiduChannelApiTestHost, otherwise BaiduChannelApiHost. Both
                // are internal constants, so only this public property exposes them outside the
                // assembly.
                return PosClientContext.UseTestMode ? BaiduChannelApiTestHost : BaiduChannelApiHost;
            }
        }
        /// <summary>
        /// 广告系统
        /// </summary>
        public static string ActiveADSystemApiHost
        {
            // Evaluated on each access.
            get
            {
                // Chooses ADSystemTestHost or ADSystemHost. The ad paths start with '/', and
                // neither host ends in '/', so they join directly.
                return PosClientContext.UseTestMode ? ADSystemTestHost : ADSystemHost;
            }
        }

        /// <summary>
        /// 新的收银机升级体系
        /// </summary>
        public static string ActiveNewUpgradeHost
        {
            // Evaluated on each access.
            get
            {
                // Returns NewUpgradeTestHost in test mode, otherwise NewUpgradeHost. The
                // 'clientUpgrade/...' paths have no leading slash, so a '/' is needed between host
                // and path.
                return PosClientContext.UseTestMode ? NewUpgradeTestHost : NewUpgradeHost;
            }
        }

        /// <summary>
        /// 用户注册
        /// </summary>
        public static string ActiveUserRegisterHost
        {
            // Evaluated on each access.
            get
            {
                // Test mode gives UserRegisterTestHost, otherwise UserRegisterHost. UserRegister
                // starts with '/', so it joins to either host with one slash.
                return PosClientContext.UseTestMode ? UserRegisterTestHost : UserRegisterHost;
            }
        }

        /// <summary>
        /// 广播消息 长连接-待优化
        /// </summary>
        public static string ActivedWSHost
        {
            // Evaluated on each access.
            get
            {
                // Unlike every other selector here, both candidates are bare domain names with no
                // scheme. Whoever builds a connection address from the result must add the scheme
                // and any port or path.
                return PosClientContext.UseTestMode ? WSTestHost : WSHost;
            }
        }
        /// <summary>
        /// 广播消息 已弃用
        /// </summary>
        public static string ActivedTSCHost
        {
            // Evaluated on each access.
            get
            {
                // Test mode returns TSCTestHost, otherwise TSCHost.
                return PosClientContext.UseTestMode ? TSCTestHost : TSCHost;
            }
        }
        /// <summary>
        /// 社区拼团订单
        /// </summary>
        public static string ActivedIMHost
        {
            // Evaluated on each access.
            get
            {
                // Both candidates end in the '/im' path segment, not a bare domain. A bare path
                // such as IMSendNotice needs a '/' inserted to produce '.../im/msg/commonNotice'.
                return PosClientContext.UseTestMode ? IMTestHost : IMHost;
            }
        }
        /// <summary>
        /// 店长API
        /// </summary>
        public static string ActivedMyStoreApiHost
        {
            // Evaluated on each access.
            get
            {
                // Test mode returns MyStoreApiTestHost, otherwise MyStoreApiHost. The
                // '/MyStore/V2/CashierAuth/' paths start with '/', so they join directly to either
                // host.
                return PosClientContext.UseTestMode ? MyStoreApiTestHost : MyStoreApiHost;
            }
        }

        #endregion

    }
}
