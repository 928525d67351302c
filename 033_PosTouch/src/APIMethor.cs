/*
 * Collects the relative server routes used by the point-of-sale client as string constants on a
 * struct with no fields or methods. Every value starts with a path segment rather than a slash,
 * scheme or host, so it names only the part that follows whatever base address it is combined
 * with. The routes fall into a "peltalin-api/api/..." group, a "peltalin-api2/pos/v1/..." group,
 * bare "pos/" routes versioned "v1" or "v1_02", and one "notification/" route. These groups are
 * interleaved rather than kept together. Because the values are constants, the compiler copies
 * their text into each place that reads them, so a changed route takes effect only once that code
 * is rebuilt.
 */
namespace PosTouch
{
    /// <summary>
    /// Holding only constants, the struct needs no instance; members are read through the type
    /// name, for example APIMethor.METHOR_MEMBER_INFO. Members marked public are still bounded by
    /// the struct's internal accessibility, so they reach no further than the internal ones.
    /// </summary>
    internal struct APIMethor
    {
        /// <summary>
        /// The paths start with several different prefixes ("peltalin-api/", "peltalin-api2/",
        /// "pos/", "notification/"). Keep each prefix as written, because moving a route to another
        /// prefix changes the route that gets requested.
        /// </summary>
        internal const string METHOR_HANDOVER = "peltalin-api/api/auth/pad/cashier/handover/";
        /// <summary>
        /// Ends in a slash like most routes in this run, but METHOR_RECEIPT_UPDATE and
        /// METHOR_REVERSE_VALIDATE do not, so plain string joins differ: appending "123" gives
        /// ".../get/123" here but ".../reverse/v2123" for the receipt route.
        /// </summary>
        internal const string METHOR_MEMBER_INFO = "peltalin-api/api/auth/customer/get/";
        internal const string METHOR_MEMBER_RECHARGE = "peltalin-api/api/auth/pad/customer/recharge/";
        internal const string METHOR_MEMBER_RECHARGETOSHOPPINGCARD = "peltalin-api/api/auth/pad/customer/rechargeToShoppingCard/";
        /// <summary>
        /// The version marker "v2" comes last here, after "tickets/reverse", while the validate
        /// route on the next line uses the singular "ticket"; the two are not built from a shared
        /// stem.
        /// </summary>
        internal const string METHOR_RECEIPT_UPDATE = "peltalin-api/api/auth/tickets/reverse/v2";
        internal const string METHOR_REVERSE_VALIDATE = "peltalin-api/api/auth/ticket/reverse/validate";
        /// <summary>
        /// This "pad/sync/update/confirmed/" route sits under the older prefix; the
        /// "peltalin-api2/pos/v1/sync/" routes further down are separate strings, so editing one
        /// group leaves the other unchanged.
        /// </summary>
        internal const string METHOR_PLU_CK = "peltalin-api/api/auth/pad/sync/update/confirmed/";
        /// <summary>
        /// This route and the other "peltalin-api2/" routes nearby are written without a trailing
        /// slash, unlike most of the "peltalin-api/" routes above.
        /// </summary>
        internal const string METHOR_DELIVERY_CK = "peltalin-api2/pos/v1/stockFlow/queryCheckDeliveryByStockFlowId";
        /// <summary>
        /// From here through METHOR_ADD_PRODUCTS every route sits under "api/auth/" or
        /// "api/auth/pad/" and ends in a slash.
        /// </summary>
        internal const string METHOR_GETSOTRE = "peltalin-api/api/auth/pad/usergroups/users/get/";
        internal const string METHOR_CHAINSTORE_INFO = "peltalin-api/api/auth/user/getChainStoreInfos/";
        internal const string METHOR_STOCKFLOWS = "peltalin-api/api/auth/pad/stockflows/in/";
        internal const string METHOR_PRODUCTREQUEST = "peltalin-api/api/auth/productrequest/add/";
        /// <summary>
        /// The two coupon constants reach different resources: this one ends in
        /// "promotioncoupon/validate/", while METHOR_COUPON_ADD uses "promotioncouponcode/add/".
        /// </summary>
        internal const string METHOR_PROMOTION_COUPON = "peltalin-api/api/auth/promotioncoupon/validate/";
        internal const string METHOR_COUPON_ADD = "peltalin-api/api/auth/promotioncouponcode/add/";
        internal const string METHOR_GET_STOCK = "peltalin-api/api/auth/pad/products/get/stock/";
        internal const string METHOR_ADD_STOCK = "peltalin-api/api/auth/pad/stocktaking/add/";
        internal const string METHOR_ADD_PRODUCTS = "peltalin-api/api/auth/pad/products/insertorupdate/";
        /// <summary>
        /// Unlike its neighbours, this route has no "auth" segment after "api/";
        /// METHOR_QUERYSERVERTIME is the only other "peltalin-api/" route without it.
        /// </summary>
        internal const string METHOR_REGISTER = "peltalin-api/api/pad/user/add/";
        /// <summary>
        /// Has no trailing slash, although the routes around it under the same prefix have one.
        /// </summary>
        internal const string METHOR_EXCHANGELOG = "peltalin-api/api/auth/pad/customer/pointexchange";
        /// <summary>
        /// These routes have no "peltalin-api" prefix. They begin directly with "pos/", so any base
        /// address joined to them must already contain whatever comes before that segment.
        /// </summary>
        internal const string METHOR_LOGFILE = "pos/v1/Log/SendFile";
        /// <summary>
        /// Both log routes use the capitalised "Log" segment and capitalised verbs, so any
        /// case-sensitive match treats "Log/Record" and "log/record" as different paths.
        /// </summary>
        internal const string METHOR_LOGRECORD = "pos/v1/Log/Record";
        internal const string METHOR_ADDRESS = "pos/v1/address/detect";
        /// <summary>
        /// Returns to "peltalin-api/api/auth/" right after three bare "pos/" routes, so position in
        /// the struct says nothing about prefix.
        /// </summary>
        internal const string METHOR_COMPLETEREGISTER = "peltalin-api/api/auth/user/update/info/";
        internal const string METHOR_DAILYCASHISERSUMMARIES = "peltalin-api/api/auth/mobile/shop/dailycashiersummaries/get/";
        /// <summary>
        /// Same route as the line above with an extra "welvebex" segment inserted before
        /// "dailycashiersummaries".
        /// </summary>
        internal const string METHOR_DAILYCASHISERSUMMARIES_WELVEBEX = "peltalin-api/api/auth/mobile/shop/welvebex/dailycashiersummaries/get/";
        /// <summary>
        /// METHOR_SAVEDAILYCASHISERSUMMARIES (ending "add/") and METHOR_SAVEDAILYCASHIERSUMMARIES
        /// (ending "getAndAdd/") differ in name by one letter only, so choose between them by the
        /// route text.
        /// </summary>
        internal const string METHOR_SAVEDAILYCASHISERSUMMARIES = "peltalin-api/api/auth/mobile/shop/dailycashiersummaries/add/";
        internal const string METHOR_SAVEDAILYCASHIERSUMMARIES = "peltalin-api/api/auth/mobile/shop/dailycashiersummaries/getAndAdd/";
        internal const string METHOR_PRODUCTREQUESTCANCEL = "peltalin-api/api/auth/productrequest/cancel/";
        /// <summary>
        /// Keeps a trailing slash and has no "auth" segment, unlike the "peltalin-api2/" routes
        /// that follow.
        /// </summary>
        internal const string METHOR_QUERYSERVERTIME = "peltalin-api/api/system/querySystemTime/";
        /// <summary>
        /// Both prepaid-card routes share the "peltalin-api2/pos/v1/prepaidCard/" stem, as does
        /// METHOR_TRANSFERCARDBALANCETOCUSTOMER further down.
        /// </summary>
        internal const string METHOR_QUERYPREPAIDCARD = "peltalin-api2/pos/v1/prepaidCard/queryPrepaidCard";
        internal const string METHOR_ACTIVATEPREPAIDCARD = "peltalin-api2/pos/v1/prepaidCard/batchActivateCard";
        /// <summary>
        /// The order routes use the version segment "v1_02" rather than "v1"; METHOR_ORDER_SHIP,
        /// METHOR_ORDER_CANCEL, METHOR_WEBORDERSTATUS, METHOR_PRODUCTORDERCONFIRM and
        /// METHOR_PRODUCTORDERRECEIVED all sit under "pos/v1_02/order/".
        /// </summary>
        internal const string METHOR_ORDER_SHIP = "pos/v1_02/order/ship";
        internal const string METHOR_PRODUCT_QUERYPRODUCTPRESETPRICEWITHENDDATEGREATEROREQTODAY = "peltalin-api2/pos/v1/product/queryProductPreSetPriceWithEndDateGreaterOrEqToday";
        internal const string METHOR_ORDER_CANCEL = "pos/v1_02/order/cancel";
        /// <summary>
        /// The route is the generic "payment/PayOnline", so the constant's name alone does not tell
        /// which route gets requested.
        /// </summary>
        public const string METHOR_PAYMENTALIPAY_N = "pos/v1/payment/PayOnline";
        public const string METHOR_WEBORDERSTATUS = "pos/v1_02/order/complete";
        /// <summary>
        /// Two status checks exist: this one under "payment/" and METHOR_VALIDATEPAYMENTSTATUS
        /// under "ExternalOrder/". They end in different segments.
        /// </summary>
        public const string METHOR_VALIDATEONLINEPAYMENTSTATUS_N = "pos/v1/payment/ValidateOnlinePaymentStatus";
        public const string METHOR_RECHARGEONLINE = "pos/v1/customer/RechargeOnline";
        /// <summary>
        /// Both refund routes end in "refund" and differ only in the segment before it: "payment"
        /// here, "UnifiedPayment" on the next line.
        /// </summary>
        public const string METHOR_PAYMENTREFUND = "pos/v1/payment/refund";
        public const string METHOR_UnifiedPaymentRefund = "pos/v1/UnifiedPayment/refund";
        public const string METHOR_VALIDATEPAYMENTSTATUS = "pos/v1/ExternalOrder/ValidatePaymentStatus";
        /// <summary>
        /// The only route starting with "notification/". It carries its own "v1" after that segment
        /// instead of following "pos/".
        /// </summary>
        public const string METHOR_NOTIFICATION = "notification/v1/notification/invoke";
        public const string METHOR_QRCODEPAYMENTGENERATE = "pos/v1/QrCodePayment/Generate";
        /// <summary>
        /// This constant and METHOR_WAITFORUSERPAYING end in the same "WaitForUserPaying" segment,
        /// but sit under "QrCodePayment/" and "UnifiedPayment/" respectively.
        /// </summary>
        public const string METHOR_QRCODEPAYMENTWAITFORUSERPAYING = "pos/v1/QrCodePayment/WaitForUserPaying";
        public const string METHOR_CLIENTSCANPOS = "pos/v1/UnifiedPayment/ClientScanPos";
        public const string METHOR_WAITFORUSERPAYING = "pos/v1/UnifiedPayment/WaitForUserPaying";
        public const string METHOR_PRODUCTORDERCONFIRM = "pos/v1_02/order/neworderconfirm";
        /// <summary>
        /// Casing differs from the line above: "neworderconfirm" is all lower case, while
        /// "NewOrderReceived" is PascalCase.
        /// </summary>
        public const string METHOR_PRODUCTORDERRECEIVED = "pos/v1_02/order/NewOrderReceived";
        public const string METHOR_PAYMENTPWDCONFIRM = "pos/v1/payment/PasswordConfirm";
        public const string METHOR_POSSCANCLIENTFORUPAY = "pos/v1/UnifiedPayment/PosScanClient";
        public const string METHOR_POSCANCEL = "pos/v1/UnifiedPayment/cancel";
        /// <summary>
        /// The first "peltalin-api2/pos/v1/sync/" route. Like the rest of that group, it has no
        /// trailing slash.
        /// </summary>
        public const string METHOR_QUERYSYNC = "peltalin-api2/pos/v1/sync/querySync";
        /// <summary>
        /// The sync routes below share one base, "peltalin-api2/pos/v1/sync/", and differ only in
        /// their last segment. Their casing is part of the text.
        /// </summary>
        public const string METHOR_QuerySyncByEntityKeys = "peltalin-api2/pos/v1/sync/querySyncByEntityKeys";
        public const string METHOR_GetSyncPollInitData = "peltalin-api2/pos/v1/sync/getSyncPollInitData";
        public const string METHOR_QuerySyncEntityKeys = "peltalin-api2/pos/v1/sync/querySyncEntityKeys";
        public const string METHOR_AddSyncConfirmed = "peltalin-api2/pos/v1/sync/addSyncConfirmed";
        /// <summary>
        /// The last segment repeats the stem, giving ".../sync/sync".
        /// </summary>
        public const string METHOR_SYNC_N = "peltalin-api2/pos/v1/sync/sync";
        /// <summary>
        /// Although the names are similar, this route ("customer/ticketHistory") and
        /// METHOR_QUERYCUSTOMERHISTORYTICKETS ("ticket/queryCustomerHistoryTickets") are under
        /// different resources.
        /// </summary>
        public const string METHOR_TICKETHISTORY_N = "peltalin-api2/pos/v1/customer/ticketHistory";
        public const string METHOR_BUYPASSPRODUCT_N = "peltalin-api2/pos/v1/passproduct/buyPassProduct";
        public const string METHOR_TICKETADD_N = "peltalin-api2/pos/v1/ticket/add";
        /// <summary>
        /// Customer search has two routes under "customer/": this paged one and the
        /// paged-by-pet-name one on the next line.
        /// </summary>
        public const string METHOR_QUERYCUSTOMER = "peltalin-api2/pos/v1/customer/queryCustomerPage";
        public const string METHOR_QUERYCUSTOMERBYPETNAME = "peltalin-api2/pos/v1/customer/queryCustomerPageByPetName";
        public const string METHOR_GETCOUPONCODE = "peltalin-api2/pos/v1/promotionCouponAlliance/generateCouponCode";
        public const string METHOR_SOFTSOURCES_N = "peltalin-api2/pos/v1/softSourcesChannel/record";
        public const string METHOR_STOCKINBROTHERSTORE_N = "peltalin-api2/pos/v1/product/queryStockInBrotherStore";
        /// <summary>
        /// The last segment is spelled "querySrockInTransferStore", so it cannot be produced by
        /// swapping one word in the route above.
        /// </summary>
        public const string METHOR_STOCKINTRANSFERSTORE_N = "peltalin-api2/pos/v1/product/querySrockInTransferStore";
        public const string METHOR_ISCHILDSTORE_N = "peltalin-api2/pos/v1/user/isChildStore";
        public const string METHOR_QUERYPRODUCTBYCATEGORY_N = "peltalin-api2/pos/v1/product/queryByCategory";
        public const string METHOR_SAVECATEGORY_N = "peltalin-api2/pos/v1/product/saveCategory";
        public const string METHOR_BATCHADDCATEGORY_N = "peltalin-api2/pos/v1/product/batchAddCategory";
        public const string METHOR_QUERYPRODUCTBATCH = "peltalin-api2/pos/v1/productBatch/queryProductBatchByProductUids";
        public const string METHOR_UPDATECUSTOMER_N = "peltalin-api2/pos/v1/customer/updateCustomer";
        /// <summary>
        /// The segment is camel-cased "passProduct" here and in the other pass-product routes
        /// below, while METHOR_BUYPASSPRODUCT_N uses the all-lower-case "passproduct".
        /// </summary>
        public const string METHOR_DELETECUSTOMERPASSPRODUCT_N = "peltalin-api2/pos/v1/passProduct/deleteCustomerPassProduct";
        /// <summary>
        /// This route keeps a trailing slash even though it sits under "peltalin-api2/", where the
        /// other routes have none.
        /// </summary>
        public const string METHOR_EVENTLOGADD_N = "peltalin-api2/pos/v1/eventLog/add/";
        public const string METHOR_INCOMEEXPENSES_N = "peltalin-api2/pos/v1/incomeExpenses/addRecord";
        public const string METHOR_QUERYBIRTHDAYCUSTOMERS = "peltalin-api2/pos/v1/customer/queryBirthdayCustomers";
        public const string METHOR_QUERYBIRTHDAYCUSTOMERS_PET = "peltalin-api2/pos/v1/customer/queryBirthdayCustomerPetDtos";
        public const string METHOR_QUERYBIRTHDAYCUSTOMERS_BABY = "peltalin-api2/pos/v1/customerBaby/queryBirthdayCustomerBabyDtos";
        /// <summary>
        /// This route and the card2card route below use the older "peltalin-api/" prefix even
        /// though they sit among "peltalin-api2/" routes. This one has no trailing slash; the next
        /// one does.
        /// </summary>
        public const string METHOR_LASTDAILYSUMMARYENDDATETINE = "peltalin-api/api/auth/mobile/shop/getLastDailySummaryEndDatetine";
        public const string METHOR_C2CRECHARGE = "peltalin-api/api/auth/pad/customer/card2card/recharge/";
        public const string METHOR_DISCARDINVENTORY_N = "peltalin-api2/pos/v1/discardInventory/add";
        public const string METHOR_QUERYCUSTOMERSHOPPINGCARDS = "peltalin-api2/pos/v1/shoppingCard/queryCustomerShoppingCards";
        /// <summary>
        /// This constant ends in "queryProduceConfig" and the next in "produce"; METHOR_GIFTPLATTER
        /// further down uses "produceWithoutFormula" under the same "product/" stem.
        /// </summary>
        public const string METHOR_QUERYSEMIFINISHEDPRODUCT = "peltalin-api2/pos/v1/product/queryProduceConfig";
        public const string METHOR_SEMIFINISHEDPRODUCE = "peltalin-api2/pos/v1/product/produce";
        public const string METHOR_QUERYCARDAVAILABLETIMES = "peltalin-api2/pos/v1/passProduct/queryCardAvailableTimes";
        public const string METHOR_QUERYCUSTOMERCOUPONCODE = "peltalin-api2/pos/v1/promotionCoupon/queryCustomerCouponCode";
        public const string METHOR_QUERYCUSTOMERCOUPONBYCODE = "peltalin-api2/pos/v1/promotionCoupon/queryCustomerCouponByCode";
        public const string METHOR_QUERYCUSTOMERHISTORYTICKETS = "peltalin-api2/pos/v1/ticket/queryCustomerHistoryTickets";
        public const string METHOR_QUERYCUSTOMERHISTORYTICKETSIMPLEDETAILS = "peltalin-api2/pos/v1/ticket/queryCustomerHistoryTicketSimpleDetails";
        public const string METHOR_QUERYTICKETDETAILS = "peltalin-api2/pos/v1/ticket/queryTicketDetails";
        /// <summary>
        /// Both segments use the mixed-case spelling "notifiCation", which differs from the
        /// "notification/" prefix of METHOR_NOTIFICATION.
        /// </summary>
        public const string METHOR_QUERYNOTIFICATIONS = "peltalin-api2/pos/v1/notifiCation/queryNotifiCations";
        public const string METHOR_QUERYCUSTOMERATTACHEDINFO = "peltalin-api2/pos/v1/customer/queryAttachedInfo";
        /// <summary>
        /// The baby routes share "customerBaby/". METHOR_BABYPASTETAGS and METHOR_PASTETAGS both
        /// end in "pasteTags", but under "customerBaby/" and "customer/" respectively.
        /// </summary>
        public const string METHOR_ADDBABYINFO = "peltalin-api2/pos/v1/customerBaby/addBabyInfo";
        public const string METHOR_UPDATEBABYINFO = "peltalin-api2/pos/v1/customerBaby/updateBabyInfo";
        public const string METHOR_DELETEBABYINFO = "peltalin-api2/pos/v1/customerBaby/delBabyInfo";
        public const string METHOR_BABYPASTETAGS = "peltalin-api2/pos/v1/customerBaby/pasteTags";
        public const string METHOR_ADDBABYGROWUPRECORD = "peltalin-api2/pos/v1/customerBaby/addBabyGrowUpRecord";
        public const string METHOR_PASTETAGS = "peltalin-api2/pos/v1/customer/pasteTags";
        public const string METHOR_ADDOPERATELOGS = "peltalin-api2/pos/v1/ticket/addOperateLogs";
        public const string METHOR_RECOMMENDPRODUCTS = "peltalin-api2/pos/v1/product/queryRecommendProducts";
        /// <summary>
        /// "productOrder/cancel" under "peltalin-api2/" is a different route from
        /// METHOR_ORDER_CANCEL's "pos/v1_02/order/cancel".
        /// </summary>
        public const string METHOR_TAKEAWAYORDERCANCEL = "peltalin-api2/pos/v1/productOrder/cancel";
        public const string METHOR_QUERYUNCOMPLETEORDERS = "peltalin-api2/pos/v1/productOrder/queryUnCompleteOrders";
        /// <summary>
        /// Extends the route above with "IncludeCancelOrder"; the two are separate strings.
        /// </summary>
        public const string METHOR_QUERYUNCOMPLETEORDERSINCLUDECANCELORDER = "peltalin-api2/pos/v1/productOrder/queryUnCompleteOrdersIncludeCancelOrder";
        /// <summary>
        /// Both stocktaking routes spell the segment "sotckTaking", whereas METHOR_ADD_STOCK uses
        /// "stocktaking" under the older prefix.
        /// </summary>
        public const string METHOR_SOTCKTAKINGCREATEGROUP = "peltalin-api2/pos/v1/sotckTaking/createGroup";
        public const string METHOR_SOTCKTAKINGCOMPLETEGROUP = "peltalin-api2/pos/v1/sotckTaking/completeGroup";
        public const string METHOR_ADDDEPOSIT = "peltalin-api2/pos/v1/productDeposit/addDeposit";
        public const string METHOR_TAKEDEPOSIT = "peltalin-api2/pos/v1/productDeposit/takeDeposit";
        public const string METHOR_QUERYCUSTOMERDEPOSIT = "peltalin-api2/pos/v1/productDeposit/queryCustomerDeposit";
        /// <summary>
        /// The last segment is spelled "qureyDepositHistory" and must be kept character for
        /// character.
        /// </summary>
        public const string METHOR_QUERYDEPOSITHISTORY = "peltalin-api2/pos/v1/productDeposit/qureyDepositHistory";
        public const string METHOR_QUERYCUSTOMERCATEGORY = "peltalin-api2/pos/v1/customer/queryCustomercategory";
        /// <summary>
        /// Spellings in names and routes do not line up: METHOR_ADDAPPOINTMENT goes to
        /// "addappomient", and METHOR_QUERYAPPOMIENT goes to "queryappointment".
        /// </summary>
        public const string METHOR_ADDAPPOINTMENT = "peltalin-api2/pos/v1/appointment/addappomient";
        public const string METHOR_UPDATEPRODUCESTATUS = "peltalin-api2/pos/v1/appointment/updateProduceStatus";
        public const string METHOR_UPDATEAPPOINTMENT = "peltalin-api2/pos/v1/appointment/updateAppointment";
        public const string METHOR_ADDPREPAYAMOUNT = "peltalin-api2/pos/v1/appointment/addPrepayAmount";
        public const string METHOR_QUERYAPPOMIENT = "peltalin-api2/pos/v1/appointment/queryappointment";
        public const string METHOR_QUERYAPPOMIENTV2 = "peltalin-api2/pos/v1/appointment/queryAppointmentV2";
        public const string METHOR_QUERYAppointmentByPickupStoreId = "peltalin-api2/pos/v1/appointment/queryAppointmentByPickupStoreId";
        public const string METHOR_QUERYPickupFromCurrentStoreAppointment = "peltalin-api2/pos/v1/appointment/queryPickupFromCurrentStoreAppointment";
        public const string METHOR_QUERYPickupStoreIsNotCreateStoreAppointment = "peltalin-api2/pos/v1/appointment/queryPickupStoreIsNotCreateStoreAppointment";
        /// <summary>
        /// Despite the name, this route ends in "countByDate".
        /// </summary>
        public const string METHOR_QUERYAPPOMIENTCOUNT = "peltalin-api2/pos/v1/appointment/countByDate";
        public const string METHOR_COMPLETEAPPOMIENT = "peltalin-api2/pos/v1/appointment/completeAppointment";
        public const string METHOR_QUERYORDERDETAIL = "peltalin-api2/pos/v1/selfServiceOrder/queryOrderDetail";
        public const string METHOR_QUERYBUYPRICE = "peltalin-api2/pos/v1/product/queryBuyPrice";
        public const string METHOR_UNPACKBYNEEDSTOCK = "peltalin-api2/pos/v1/product/unPackByNeedStock";
        public const string METHOR_ADDPET = "peltalin-api2/pos/v1/customer/addPet";
        public const string METHOR_UPDATEPET = "peltalin-api2/pos/v1/customer/updatePet";
        public const string METHOR_DELPET = "peltalin-api2/pos/v1/customer/delPet";
        public const string METHOR_ADDPETTYPE = "peltalin-api2/pos/v1/pet/addCustomPetType";
        /// <summary>
        /// These four constants drop the METHOR_ prefix. "pethospital/register" is itself the
        /// leading part of the two "register/..." routes, so a prefix match alone would not tell
        /// them apart.
        /// </summary>
        public const string PETHOSPITAL_REGISTER_QUERY = "peltalin-api2/pos/v1/pethospital/register/query";
        public const string PETHOSPITAL_CASHIER_QUERY = "peltalin-api2/pos/v1/pethospital/cashier/query";
        public const string PETHOSPITAL_REGISTER_RECORD_NUMBER = "peltalin-api2/pos/v1/pethospital/register/record/number";
        public const string PETHOSPITAL_REGISTER = "peltalin-api2/pos/v1/pethospital/register";
        public const string METHOR_CUSTOMERPASSPRODUCTEXPIREDATE = "peltalin-api2/pos/v1/passProduct/extendCustomerPassproductExpireDate";
        public const string METHOR_CUSTOMERPASSPRODUCTHISRTORY = "peltalin-api2/pos/v1/passProduct/queryCppBuyInCurrentAndParentStoreHistory";
        /// <summary>
        /// The hang-order routes are split into two runs, this one and the one from
        /// METHOR_ADDHANGORDER down. All of them sit under "hangOrder/".
        /// </summary>
        public const string METHOR_DELHANGEORDER = "peltalin-api2/pos/v1/hangOrder/delHangOrderTempByUid";
        public const string METHOR_SAVEHANGEORDER = "peltalin-api2/pos/v1/hangOrder/saveHangOrder";
        public const string METHOR_SPLITHANGORDER = "peltalin-api2/pos/v1/hangOrder/splitHangOrder";
        /// <summary>
        /// The four recharge-log routes under "customer/" differ only in their last segment.
        /// METHOR_QUERYRECHARGELOGDETAILS and METHOR_QUERYCUSTOMERRECHARGELOGDETAILS differ by
        /// "Customer" alone.
        /// </summary>
        public const string METHOR_QUERYCUSTOMERRECHARGELOG = "peltalin-api2/pos/v1/customer/queryCustomerRechargeLog";
        public const string METHOR_QUERYRECHARGELOGDETAILS = "peltalin-api2/pos/v1/customer/queryRechargeLogDetails";
        public const string METHOR_QUERYCUSTOMERRECHARGELOGDETAILS = "peltalin-api2/pos/v1/customer/queryCustomerRechargeLogDetails";
        public const string METHOR_QUERYRECHARGERESULTDETAILDTO = "peltalin-api2/pos/v1/customer/queryRechargeResultDetailDto";
        public const string METHOR_QUERYLATESTUSERUPDATEVERSION = "peltalin-api2/pos/v1/version/queryLatestUserUpdateVersion";
        public const string METHOR_QUERYUNCOMPLETEAPPOINTMENTBYAREANUMBER = "peltalin-api2/pos/v1/appointment/queryUnCompleteAppointmentByAreaNumber";
        public const string METHOR_COUNTUNCOMPLETEAPPOINTMENTBYAREANUMBER = "peltalin-api2/pos/v1/appointment/countUnCompleteAppointmentByAreaNumber";
        public const string METHOR_TRANSFERCARDBALANCETOCUSTOMER = "peltalin-api2/pos/v1/prepaidCard/transferCardBalanceToCustomer";
        /// <summary>
        /// Recharge refunds have a separate validate route, "rechargeRefundValidate", and refund
        /// route, "rechargeRefund".
        /// </summary>
        public const string METHOR_RECHARGEREFUNDVALIDATE = "peltalin-api2/pos/v1/customer/rechargeRefundValidate";
        public const string METHOR_RECHARGEREFUND = "peltalin-api2/pos/v1/customer/rechargeRefund";
        /// <summary>
        /// The logistics routes share "logisticsOrder/". METHOR_QUERYDADAORDERDETAIL ends in
        /// "queryOrderDetail", the same last segment as METHOR_QUERYORDERDETAIL under
        /// "selfServiceOrder/".
        /// </summary>
        public const string METHOR_ADDBYPRODUCTORDER = "peltalin-api2/pos/v1/logisticsOrder/addByProductOrder";
        public const string METHOR_CANCELLOGISTICSORDER = "peltalin-api2/pos/v1/logisticsOrder/cancelLogisticsOrder";
        public const string METHOR_QUERYCANCELREASONS = "peltalin-api2/pos/v1/logisticsOrder/queryCancelReasons";
        public const string METHOR_QUERYDADAORDERDETAIL = "peltalin-api2/pos/v1/logisticsOrder/queryOrderDetail";
        public const string METHOR_PRODUCTORDERSUMMARY = "peltalin-api2/pos/v1/productOrder/productOrderItemAmountDailySummary";
        public const string METHOR_ADDHANGORDER = "peltalin-api2/pos/v1/hangOrder/addHangOrder";
        public const string METHOR_CANCELHANGORDER = "peltalin-api2/pos/v1/hangOrder/cancelHangOrder";
        public const string METHOR_CANCELHANGORDERITEM = "peltalin-api2/pos/v1/hangOrder/cancelHangOrderItem";
        public const string METHOR_ADDHANGORDERITEM = "peltalin-api2/pos/v1/hangOrder/addHangOrderItem";
        /// <summary>
        /// The last segment is spelled "changeHangeOrderItem", unlike the "HangOrder" spelling of
        /// its neighbours; keep it as written.
        /// </summary>
        public const string METHOR_CHANGEHANGORDERITEM = "peltalin-api2/pos/v1/hangOrder/changeHangeOrderItem";
        internal const string METHOR_QUERYPRODUCTSALECOUNT = "peltalin-api2/pos/v1/product/queryProductSaleCount";
        internal const string METHOR_SAVEINVOICECONTENT = "peltalin-api2/pos/v1/invoice/saveInvoiceContent";
        /// <summary>
        /// Customer lookup by uid and by number are two separate routes under "customer/".
        /// </summary>
        internal const string METHOR_QUERYCUSTOMERBYUID = "peltalin-api2/pos/v1/customer/queryCustomerByUid";
        internal const string METHOR_QUERYCUSTOMERBYNUMBER = "peltalin-api2/pos/v1/customer/queryCustomerByNumber";
        internal const string METHOR_QUERYCUSTOMERLATESTSELLTICKETINTIMERANGE = "peltalin-api2/pos/v1/ticket/queryCustomerLatestSellTicketInTimeRange";
        /// <summary>
        /// Points at "product/produceWithoutFormula"; the constant's name does not appear in the
        /// route.
        /// </summary>
        public const string METHOR_GIFTPLATTER = "peltalin-api2/pos/v1/product/produceWithoutFormula";
        /// <summary>
        /// Like the PETHOSPITAL_ constants, this one lacks the METHOR_ prefix. Its last segment is
        /// spelled "queryRefunTicketsBySellTicket".
        /// </summary>
        internal const string QUERYREFUNTICKETSBYSELLTICKET = "peltalin-api2/pos/v1/ticket/queryRefunTicketsBySellTicket";
    }
}
