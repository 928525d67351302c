/*
 * Declares the cashier permission keys as a long-backed enum with one member per right, compared
 * by numeric value. Many members carry an EnumDescription label that names the right and an
 * EnumOpenWay text that tells where in the cashier's settings the right is ticked. Members without
 * EnumOpenWay have no such instruction, and some members have no attributes at all. Values sit in
 * blocks: large scattered numbers first, then runs that count up by one under a shared prefix. A
 * few names share a value with another name, so they are one enum value under two names.
 */
using PeltaLin.Infrastructure.Attributes;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The long base type is required, because nearly every value is far beyond int's range of
    /// about 2.1 billion, e.g. 1818881192022051101. Casting a key to int, or storing it in an int
    /// field, would truncate it and make distinct keys collide, so keep keys as long or as this
    /// enum end to end.
    /// </summary>
    public enum CashierAuthKey : long
    {
        /// <summary>
        /// Explicit values decide each key, not declaration order, so members can be moved freely.
        /// Only GlobalAllowNoHostBarcodeProduct and IpadAddProduct take implicit values from the
        /// member above them. Any long converts to this enum even when no member declares it, so
        /// Enum.IsDefined is how to tell whether a number names a known key.
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("通用券码权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在【通用券码使用权限】中勾选通用券码")]
        UseCustomCodeCoupon = 202403081123,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("自定义支付方式权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在【自定义支付方式权限】中勾选支付方式")]
        CustomPayMethod = 202312271735,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("系统管理权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在系统设置权限下勾选【系统管理】权限")]
        AuthBackend = 202204121037,
        /// <summary>
        /// Renaming a member keeps its value, so numeric comparisons still match, but the string
        /// forms from ToString and Enum.Parse follow the name. Changing a value changes which
        /// number the key equals, and the attributes go with the new value.
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("会员余额充值权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在会员操作权限下勾选【会员充值】权限")]
        CUSTOMERCHARGE = 1376285462371437378,
        /// <summary>
        /// CUSTOMEREDIT ends in 937 and LIMITEDADDCUSTOMER, further down, ends in 938. They are
        /// neighbouring but distinct values, so holding one right never satisfies a check for the
        /// other.
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("会员信息编辑权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在会员操作权限下勾选【编辑会员】权限")]
        CUSTOMEREDIT = 1369619075620716937,
        /// <summary>
        /// STOCKTAKINGLOOKORIGINAL has the same value as SHOWSTOCKED below, 1369619075620456481, so
        /// the two names are one enum value. A check for either passes for both, a switch cannot
        /// hold case labels for both, and ToString on that value may return either name. Giving one
        /// of them a new number separates the two rights.
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("查看原有库存权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在盘点与库存权限下勾选【明盘】")]
        STOCKTAKINGLOOKORIGINAL = 1369619075620456481,
        /// <summary>
        /// READONLYIC has a description but no EnumOpenWay, so no enabling instruction is attached
        /// to it. The same holds for the other members that carry EnumDescription alone.
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("会员卡输入权限")]
        READONLYIC = 1369619075620577562,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("次卡退卡权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在会员操作权限下勾选【退次卡/购物卡】权限")]
        PASSPRODUCTBACKCARD = 1369619075620298463,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("整单改价/整单折扣权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在价格权限下勾选【整单改价】权限")]
        TICKETDISCOUNT = 1356752344715408820,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("单品改价权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在价格权限下勾选【单品改价】权限")]
        TICKETITEMCHANGEPRICE = 1356752322002306705,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("单品折扣权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在价格权限下勾选【单品折扣】权限")]
        TICKETITEMDISCOUNT = 1356752328991462543,
        /// <summary>
        /// The name reads as a prohibition, while the description names the daily settlement right
        /// itself. No EnumOpenWay text here states whether the right is granted by ticking or by
        /// unticking a box.
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("日结权限")]
        CANNOTDAILYCASHIERSUMMARY = 1356752338915953766,
        /// <summary>
        /// The name says cannot, while the description names the right. The open-way text settles
        /// it by telling the user to untick the prohibition box, so the right is granted when that
        /// box is clear. CANNOTPRESENT, HIDENONEBARCODE, FORBINHANGORDER, ForbinRefusePurchase and
        /// ProhibitEditCustomerLevel follow the same pattern.
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("报损权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在盘点与库存权限下去掉勾选【禁止报损】权限")]
        CANNOTDISCARDINVENTORY = 1401955886445701772,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("赠送商品权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在价格权限下去掉勾选【禁止赠送商品】")]
        CANNOTPRESENT = 1473430314500210927,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("显示交接班明细权限")]
        SHOWHANDOVERDETAIL = 1369619075620681065,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("禁用无码收银权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在收银员常规操作去掉勾选【禁止无码收银】")]
        HIDENONEBARCODE = 1369635735297559806,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("确认进货权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在商品与货流权限下勾选【确认进货】权限")]
        ADDINVENTORY = 1356752396878970742,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("退货权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在单据权限下勾选【前台退货】权限")]
        LIMITEDREFUND = 1382324675028800625,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("盘点权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在收银员常规操作去勾选【盘点权限】")]
        STOCKTAKING = 1393235705915497972,
        /// <summary>
        /// Submitting and confirming a stocktaking are separate keys, so a cashier may hold one
        /// without the other. STOCKTAKING and PROHIBITSUBMITINVENTORYCHECK are further distinct
        /// values in the same area.
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("提交盘点权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在收银员常规操作去勾选【提交盘点】")]
        SUBMITSTOCKTAKING = 1604401832021562101,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("确认盘点权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在收银员常规操作去勾选【确认盘点】")]
        AUDITCOMMITSTOCKTAKING = 1604401588414652841,
        /// <summary>
        /// DISPATCHING and SUBINVENTORY differ only in the last digits, 815 and 816. Values one
        /// apart are easy to swap when edited, and a swapped value grants the other right with no
        /// compile error.
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("配送/订货权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在商品与货流权限下勾选【前台订货】权限")]
        DISPATCHING = 1393235742745002815,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("商品编辑权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在商品与货流权限下勾选【编辑商品资料】权限")]
        PRODUCTLIST = 1393235727077015344,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("启用禁用商品权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在商品与货流权限下勾选【启用禁用商品】权限")]
        EDITPRODUCTENABLE = 1625045733895762729,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("删除挂单单据权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在单据权限下勾选【删除挂单单据】权限")]
        DELETEHANGORDER = 1383290484018525230,
        /// <summary>
        /// ==桌台挂单退菜权限==
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("桌台挂单退菜权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在单据权限下勾选【桌台挂单退菜】权限")]
        DELETEHANGORDERITEM = 1708658137864599448,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("编辑货流价权限")]
        EDITPRICEFORPRODUCTREQUEST = 1350603183915852799,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("查看库存权限")]
        SHOWSTOCKED = 1369619075620456481,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("查看门店库存权限")]
        SHOWSTOCKEDOFOTHERSTORE = 1369619075620859455,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("新增会员权限")]
        LIMITEDADDCUSTOMER = 1369619075620716938,
        /// <summary>
        /// LIMITEDPASSPRODUCTPOSTPONE and ExtensionShoppingCard share 1359303148917950927, so they
        /// are one enum value under two names with different description texts. Which text a lookup
        /// by value reaches depends on which name the value resolves to, and ToString may give
        /// either.
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("延期次卡/购物卡权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在会员操作权限下勾选【延期次卡/购物卡】权限")]
        LIMITEDPASSPRODUCTPOSTPONE = 1359303148917950927,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("调货权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在商品与货流权限下勾选【前台调货】权限")]
        TRANSFERGOODS = 1369620170904171735,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("提交进货权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在商品与货流权限下勾选【提交进货】权限")]
        SUBINVENTORY = 1393235742745002816,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("提交盘点数据权限")]
        PROHIBITSUBMITINVENTORYCHECK = 1473430314500210940,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("手动提成权限")]
        ManualBonusRate = 1356752338915953790,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("输入预付卡权限")]
        ALLOWWRITEPREPAIDCARD = 1356752201808131018,

        [PeltaLin.Infrastructure.Attributes.EnumDescription("查看调货价格权限")]
        LOOKTRANSFERPRICE = 1487215197754462327,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("修改商品库存权限")]
        AllowUpdateStock = 1369619075620503731,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("显示进货价/利润权限")]
        ShowBuyPrice = 1376879633495704861,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("卡对卡充值权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在会员操作权限下勾选【卡对卡充值】")]
        CustomerRechargeFormCardToCard = 1546936744130384099,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("负数反向充值权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在会员操作权限下勾选【负数反向充值】")]
        CustomerRechargeRefund = 1546936769524765052,
        /// <summary>
        /// 修改小计权限
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("修改小计权限")]
        EnableEditTicketItemTotalAmount = 1356752337446494220,

        /// <summary>
        /// 开启钱箱
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("开启钱箱权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在收银员常规操作下勾选【开启钱箱】权限")]
        OpenCashBox = 1356752315528154852,
        /// <summary>
        /// 批发权限
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("批发权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在系统设置权限下勾选【批发模式】权限")]
        WholeSale = 1356752375023624497,
        /// <summary>
        /// 查看销售商品报表权限
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("查看销售商品报表权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("去掉勾选【盲交】权限")]
        CashierInputAmount = 1382324675028873891,
        /// <summary>
        /// 进入后台权限
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("进入后台权限")]
        OpenManageSite = 1369619075620833381,
        /// <summary>
        /// 反结账权限
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("反结账权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在单据权限下勾选【撤销单据】权限")]
        Reversed = 1377242648924369935,
        /// <summary>
        /// 直接反结账权限
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("直接反结账权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在单据权限下勾选【直接反结账】权限")]
        DirectReversed = 160004469954579202,
        /// <summary>
        /// 作废并复用权限
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("作废并复用权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在单据权限下勾选【作废并复用】权限")]
        ReversedAndReuse = 146312116024161518,
        /// <summary>
        /// 网单作废权限
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("网单作废权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在单据权限下勾选【网单作废】权限")]
        NetScrap = 1487628314963362472,
        /// <summary>
        /// 重新打印
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("重新打印权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在单据权限下勾选【补打单据】权限")]
        RePrint = 1369619075620792870,
        /// <summary>
        /// 退出当前账户
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("退出当前账号权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在系统设置权限下勾选【退出当前账号】权限")]
        Reset = 1369619075620445801,
        /// <summary>
        /// 生产制作权限
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("生产制作负数录入权限")]
        ProductionNegativeInput = 1356752338915774807,
        /// <summary>
        /// 手动兑换积分
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("手动兑换积分权限")]
        ExchangePoints = 1546936201905271241,
        /// <summary>
        /// 编辑会员等级
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("编辑会员等级权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在会员操作权限下不要勾选【禁止编辑会员等级】")]
        ProhibitEditCustomerLevel = 1565232655475777109,
        /// <summary>
        /// 购物车删除商品权限
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("购物车删减商品权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在收银员常规操作下勾选【购物车删减商品】权限")]
        UpdateShoppingcart = 1533391464052506157,
        /// <summary>
        /// 订货作废权限
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("订货作废权限")]
        IsEnableDeleteProductRequest = 1574822766437458848,
        /// <summary>
        /// 预订单作废权限
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("预订单作废权限")]
        DeleteAppointment = 1387886773785860014,
        /// <summary>
        /// 调拨退货权限
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("调拨退货权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在商品与货流权限下勾选【前台调拨退货】权限")]
        AllocationReturns = 1592378149779266915,
        /// <summary>
        /// Same value as LIMITEDPASSPRODUCTPOSTPONE. A switch that lists both fails to compile as a
        /// duplicate case, and changing this number splits the two rights apart.
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("购物卡延期")]
        ExtensionShoppingCard = 1359303148917950927,
        /// <summary>
        /// 充值赠送权限
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("充值赠送权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在会员操作权限勾选【编辑赠送金额】")]
        EnableRechargeGiftAmuntEdit = 1597596779113425240,

        /// <summary>
        /// 售后权限
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("网单售后权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在员工云端工号权限下勾选【处理网单售后】")]
        AfterSaleWebOrder = 1599132058682344916,
        /// <summary>
        /// 拒绝货流进货权限
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("拒绝货流进货权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在商品与货流权限下去掉勾选【禁止拒绝进货】权限")]
        ForbinRefusePurchase = 1599639415973965160,
        /// <summary>
        /// 提交报损权限
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("提交报损权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在盘点与库存权限下勾选【提交报损】")]
        OnlySubmitDiscardInventory = 1618890087942351499,
        /// <summary>
        /// 确认报损权限
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("确认报损权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在盘点与库存权限下勾选【确认报损】")]
        ConfirmSubmitDiscardInventory = 1618890091548638272,
        /// <summary>
        /// 次卡改价
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("次卡改价")]
        PassProductPriceModify = 1315305673240937462,
        /// <summary>
        /// 快速调价权限
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("快速调价权限")]
        QUICKPRICEADJUSTMENT = 1623053330421410274,
        /// <summary>
        /// 充值作废
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在会员操作权限下勾选【充值作废】权限")]
        [PeltaLin.Infrastructure.Attributes.EnumDescription("充值作废权限")]
        RechargeLogRefund = 1618890091953060318,
        /// <summary>
        /// 合伙人编辑权限
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("合伙人编辑权限")]

        Distributer = 1635845133418500281,
        /// <summary>
        /// 禁止置零
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在盘点与库存权限操作权限下勾选【禁止置零】权限")]
        [PeltaLin.Infrastructure.Attributes.EnumDescription("禁止置零权限")]
        ForbinTakingNone = 1604401832022021415,
        /// <summary>
        /// The open-way text holds an escaped line break (\n), so the string has a break between
        /// its two parts, as does RFIDManualBindAuther's text below. This value,
        /// 1818881192022051101, starts a run continued by the unattributed keys 查看沽清剩余数量 (…102) to
        /// SupplyChainBuyPrice (…106), and then by SalesForceSearchCheckMemberByCard (…107).
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("前台出库权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("如需此权限,请登陆后台-员工-收银员资料-编辑,在商品与货流权\n限下勾选【前台出库】权限")]
        AllowOutboudOrder = 1818881192022051101,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("确认出货权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在商品与货流权限下勾选【确认出货】权限")]
        OUTINVENTORY = 1718891192022030901,
        /// <summary>
        /// ManualCompletion and UpdateTicketCustomPayment carry descriptions only, so no enabling
        /// instruction text is attached to them.
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("强制完成单据权限")]
        ManualCompletion = 1688714267188261259,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("修改销售单据的自定义支付方式")]
        UpdateTicketCustomPayment = 1708658137864589347,

        [PeltaLin.Infrastructure.Attributes.EnumDescription("免单")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在价格权限下勾选【免单】权限")]
        FreeOrder = 1629167536291338275,

        /// <summary>
        /// The line comment sits between the attributes and the member, which C# allows; both
        /// attributes still apply to RFIDManualBindAuther.
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("RFID手动绑定")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("如需此权限,请登陆后台-员工-收银员资料-编辑,在商品与货流权\n限下勾选【RFID手动绑定】权限")]
        //完全使用收银员工号自定义权限作为这广义权限的使用指标
        RFIDManualBindAuther = 1712133586900486823,
        /// <summary>
        /// As with CANNOTDISCARDINVENTORY, the right is granted when the prohibition box named in
        /// the open-way text is unticked.
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("挂单/取单权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在单据操作权限下取消勾选【禁止挂单/取单】权限")]
        FORBINHANGORDER = 1721804323489124745,

        [PeltaLin.Infrastructure.Attributes.EnumDescription("修改会员密码权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在会员操作权限下勾选【修改会员密码】权限")]
        CUSTOMERUPDATEPASSWORD = 1726726486186448645,
        /// <summary>
        /// TableLock and MealStandard have descriptions but no open-way text. TableLock is a
        /// separate value from the OpenTable to SetTableGuider keys further down.
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("锁台权限")]
        TableLock = 1724741289235589481,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("餐标")]
        MealStandard = 1719911092641785068,
        /// <summary>
        /// CHANGEPROMOTIONCOMBOGROUPPRODUCT and ChangePromotionComboGroupProductPermission
        /// (2700000000000000201) are different values despite similar names, so holding one does
        /// not pass a check for the other. GroupItemReplace is a third, separate key.
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("换套餐外商品权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在收银员常规操作权限下勾选【换套餐外商品】权限")]
        CHANGEPROMOTIONCOMBOGROUPPRODUCT = 1732242217188899742,
        /// <summary>
        /// 礼品包反结账
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("礼品包反结账")]
        RefundGiftPackage = 1008658202412261234,
        /// <summary>
        /// 无单退货
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("无单退货权限")]
        [PeltaLin.Infrastructure.Attributes.EnumOpenWay("在单据权限下勾选【无单退货】权限")]
        NoTicketForRefund = 1744250207960727621,
        /// <summary>
        /// Non-ASCII identifiers like this one are valid C#. These keys have no EnumDescription
        /// attached, and their values count up by one from 1818881192022051102 to …106.
        /// </summary>
        查看沽清剩余数量 = 1818881192022051102,
        ChargeManage_Cancel001 = 1818881192022051103,
        Ticket_ChargeRepay001 = 1818881192022051104,
        OrderCouponDiscount = 1818881192022051105,
        SupplyChainBuyPrice = 1818881192022051106,

        // Permissions the payment module checks.
        AddAddDiscountOrder=1818881192029000001,
        /// <summary>
        /// AddAddDiscountOrder through StarterManuallyConfirmPayment count up from
        /// 1818881192029000001 to …005, a block with its own prefix apart from the
        /// 1818881192022051… run.
        /// </summary>
        AuthDisplayKeyboard=1818881192029000002,
        Discount=1818881192029000003,
        PAYMENT_RECHARGE=1818881192029000004,
        StarterManuallyConfirmPayment=1818881192029000005,
        /// <summary>
        /// This member has no explicit value, so C# gives it the previous value plus one:
        /// 1818881192029000005 + 1 = 1818881192029000006. Inserting a member above it, or changing
        /// StarterManuallyConfirmPayment, changes this key too.
        /// </summary>
        GlobalAllowNoHostBarcodeProduct,
        /// <summary>
        /// This key returns to the other run at …107, so IpadAddProduct below gets
        /// 1818881192022051107 + 1 = 1818881192022051108. A member inserted after IpadAddProduct
        /// without a value would take …109.
        /// </summary>
        SalesForceSearchCheckMemberByCard = 1818881192022051107,
        IpadAddProduct,
        // Members the ticket module (063) names.
        BlindDelivery = 2700000000000000001,
        /// <summary>
        /// BlindDelivery to PETICKETQUERYSEARCHTICKET count up from 2700000000000000001 to …005.
        /// OrderPartialRefund and 整单退 are separate keys, so the two refund rights are granted
        /// independently.
        /// </summary>
        OrderPartialRefund = 2700000000000000002,
        QRCodeAuth = 2700000000000000003,
        整单退 = 2700000000000000004,

        // Member the ticket module (063) names (its SystemUser).
        PETICKETQUERYSEARCHTICKET = 2700000000000000005,

        // Members the beverage deposit module (050) names (its BeverageDepositAuthPolicy and helper).
        CreateBeverageDepositOrder = 2700000000000000101,
        /// <summary>
        /// The beverage deposit keys run from 2700000000000000101 to …105, and no shown key uses
        /// …106 to …200 before the combo editor keys at …201.
        /// </summary>
        EditBeverageDepositOrder = 2700000000000000102,
        ApplyBeverageDepositRequestOrder = 2700000000000000103,
        ConfirmBeverageDepositRequestOrder = 2700000000000000104,
        TakeOutBeverageDepositOrder = 2700000000000000105,
        /// <summary>
        /// This alias names another member rather than a number, so it always equals its target.
        /// BeverageDepositApplyRequest is 2700000000000000103 and moves along with any change to
        /// ApplyBeverageDepositRequestOrder.
        /// </summary>
        BeverageDepositApplyRequest = ApplyBeverageDepositRequestOrder,
        /// <summary>
        /// The confirm alias equals ConfirmBeverageDepositRequestOrder, 2700000000000000104, and
        /// passes every check written against that name.
        /// </summary>
        BeverageDepositConfirmRequest = ConfirmBeverageDepositRequestOrder,

        // Members the shoppingcart module (052) names (the combo editor).
        ChangePromotionComboGroupProductPermission = 2700000000000000201,
        GroupItemReplace = 2700000000000000202,
        // Permissions the payment module checks.

        // Permissions the prepaid card sale (074 PrePaidCardBuyViewModel) checks: editing the face value of the cards sold, keying card numbers in.
        EditPrepaidCardBalance = 3500000000000000001,
        /// <summary>
        /// EditPrepaidCardBalance (…001) and PrepaidCardBuyInput (…002) sit in the
        /// 3500000000000000000 block as separate keys, so face-value editing and card number entry
        /// are checked apart.
        /// </summary>
        PrepaidCardBuyInput = 3500000000000000002,
        /// <summary>
        /// 品牌管理员授权 (authorizes an order below the table's minimum fee)
        /// </summary>
        BrandAdminDiscount = 3700000000000000001,

        // Members the PosTouch product screens name (the discard history print, the brother-store stock).
        [PeltaLin.Infrastructure.Attributes.EnumDescription("结账权限")]
        CloseAccount = 3800000000000000001,
        /// <summary>
        /// CloseAccount, QueryStockInBrotherStore and QueryProductStock count up in the
        /// 3800000000000000000 block and, unlike the keys just above, carry descriptions.
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("查询兄弟门店库存权限")]
        QueryStockInBrotherStore = 3800000000000000002,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("查询商品库存权限")]
        QueryProductStock = 3800000000000000003,

        // Permissions the customer module (054) checks (the member selector's static member code).
        [PeltaLin.Infrastructure.Attributes.EnumDescription("扫静态会员码权限")]
        DISABLED_SCAN_STATIC_CODE = 3350000000000000001,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("查询商品库存权限")]
        [EnumDescription("智能订配补权限")]
        IntelligentOrderingAllocationReplenishment = 3650000000000000001,
        /// <summary>
        /// The short form [EnumDescription] resolves through the using directive at the top of the
        /// file. It is the same attribute as the fully qualified form used elsewhere.
        /// </summary>
        [EnumDescription("实时营业汇总权限")]
        RealTimeBusinessSummary = 3650000000000000002,
        [EnumDescription("时段销售统计权限")]
        BusinessPeriodSaleStatistics = 3650000000000000003,
        [EnumDescription("正餐商品销售权限")]
        ZhengCanProductSale = 3650000000000000004,
        [EnumDescription("促销组统计权限")]
        PromotionGroupStatistics = 3650000000000000005,
        [EnumDescription("估清商品库存记录权限")]
        EstimateProductStockLog = 3650000000000000006,
        /// <summary>
        /// CustomerPrivilegeCardUsageLog closes the 3650000000000000000 block at …007. The
        /// privilege card keys that follow return to the 3350000000000000000 block at …002, after
        /// DISABLED_SCAN_STATIC_CODE at …001.
        /// </summary>
        [EnumDescription("会员权益卡使用记录权限")]
        CustomerPrivilegeCardUsageLog = 3650000000000000007,
        // (the member's privilege cards)
        [PeltaLin.Infrastructure.Attributes.EnumDescription("权益卡激活权限")]
        Privilege_CardActivation = 3350000000000000002,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("权益卡延期权限")]
        Privilege_CardExtension = 3350000000000000003,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("权益卡退卡权限")]
        Privilege_CardRefund = 3350000000000000004,
        // Right the member details (054) check (wt-members2).
        [PeltaLin.Infrastructure.Attributes.EnumDescription("会员操作权限")]
        OperateCustomer = 33020,
        // The restaurant table actions the Chinese-food table screens check (ChineseFoodTableActionAuthHelper).
        [PeltaLin.Infrastructure.Attributes.EnumDescription("开台权限")]
        OpenTable = 4100000000000000001,
        /// <summary>
        /// The table action keys run from 4100000000000000001 (OpenTable) to …006 (SetTableGuider),
        /// each a separate right, so holding one grants none of the others.
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("换台权限")]
        ChangeTable = 4100000000000000002,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("并台权限")]
        LorroDor = 4100000000000000003,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("拆台权限")]
        ChaiTai = 4100000000000000004,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("清台权限")]
        ClearTable = 4100000000000000005,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("设置桌台导购权限")]
        SetTableGuider = 4100000000000000006,
        /// <summary>
        /// These small numbers, 33021 to 33023, continue from OperateCustomer at 33020. They would
        /// fit an int, yet they still compare as long like every other key.
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("手动修改提成权限")]
        Intelligent_Hotel_SalesGuider = 33021,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("修改充值赠送金额权限")]
        Recharge_EditRechargeGiftAmount = 33022,
        [PeltaLin.Infrastructure.Attributes.EnumDescription("收银权限")]
        I107_CanReceiveMoney = 33023,
        // Right the brother-store stock view (053) checks before it shows the own store's row.
        [PeltaLin.Infrastructure.Attributes.EnumDescription("查看商品未税成本权限")]
        ViewProductUntaxedCost = 37112,
        // Right the goods-received history (053) checks to print buy prices on its slip (sell prices otherwise).
        [PeltaLin.Infrastructure.Attributes.EnumDescription("进货单查看进价权限")]
        StockFlowAuth = 37113,
        // Right the bakery deposit form (074 frmCashierDepositBaking) checks before the cashier may change an order's total.
        [PeltaLin.Infrastructure.Attributes.EnumDescription("基础资料权限")]
        BaseData = 37000,
        // Rights the article-number stock grid checks: show stock (028) and query the chain stores' stock (040); their server numbers are held in no part (wt-ptshop range).
        PosIllegalSale028 = 3600000000000000028,
        /// <summary>
        /// The low digits of the 3600000000000000000 keys match the numbers in their names, 028 and
        /// 040, and the product details key just below takes …041.
        /// </summary>
        PosIllegalSale040 = 3600000000000000040,
        // The product list's right to open a product's details (the edit right is PRODUCTLIST); its server number is held in no part (wt-ptshop range).
        [PeltaLin.Infrastructure.Attributes.EnumDescription("商品详情权限")]
        详情 = 3600000000000000041,
        // Rights of the discard history (053 DiscardHistoryViewModel): edit a record (also the supervisor check before an approved record's change is sent) and reverse one; their server numbers are held in no part (wt-products4 range).
        [PeltaLin.Infrastructure.Attributes.EnumDescription("报损修改权限")]
        DiscardInventoryEdit = 37600,
        /// <summary>
        /// DiscardInventoryEdit (37600) and Invokereverse (37601) are adjacent but separate keys,
        /// so holding the edit right does not grant the reversal.
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("报损冲销权限")]
        Invokereverse = 37601,
        // The right the banquet meal standard checks before a temporary dish is made (074 MealStandardWindow); its server number is held in no part (s7chinese1 range).
        OrderNoWork = 42200,
        // Rights the goods-received screen (053 InventoryViewModel) checks: choose the last buy price as the buy price, and add a new product from it; their server numbers are held in no part (s7inventory range).
        [PeltaLin.Infrastructure.Attributes.EnumDescription("进货价选择权限")]
        IsSelectBuyPrice = 42500,
        /// <summary>
        /// AddNewProduct, 42501, is the last key. A member appended after it without a value would
        /// get 42502, and the trailing comma lets one be added without touching this line.
        /// </summary>
        [PeltaLin.Infrastructure.Attributes.EnumDescription("进货新增商品权限")]
        AddNewProduct = 42501,
    }
}
