using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.DataKit.Sqlite;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The local till database tables the selling repositories read and write: products and
    /// categories (with the option, image and price tables their queries join), tickets with their
    /// items, payments and card costs, and the system settings. Ensure creates missing tables and
    /// adds missing columns through SchemaEnsurer; it never drops or changes existing ones.
    /// </summary>
    public static class PosDbSchema
    {
        public static readonly IReadOnlyList<TableDefinition> Tables = new List<TableDefinition>
        {
            Table("product",
                "uId INTEGER PK", "userId INTEGER", "name TEXT", "barcode TEXT", "series TEXT",
                "buyPrice NUMERIC", "sellPrice NUMERIC", "stock NUMERIC", "maxStock NUMERIC",
                "minStock NUMERIC", "pinyin TEXT", "sellPrice2 NUMERIC", "customerPrice NUMERIC",
                "productionDate DATETIME", "shelfLife INTEGER", "attribute1 TEXT", "attribute2 TEXT",
                "attribute3 TEXT", "attribute4 TEXT", "isPoint INTEGER", "isCustomerDiscount INTEGER",
                "enable INTEGER", "description TEXT", "createdDatetime DATETIME", "updatedDatetime DATETIME",
                "isGift INTEGER", "categoryUId INTEGER", "supplierUId INTEGER", "isCaseProduct INTEGER",
                "attribute5 TEXT", "attribute6 TEXT", "attribute7 TEXT", "attribute8 TEXT", "attribute9 TEXT",
                "attribute10 TEXT", "noStock INTEGER",
                "FullBarcode TEXT"),
            Table("category",
                "uId INTEGER PK", "userId INTEGER", "parentId INTEGER", "categoryImagePath TEXT", "name TEXT",
                "enable INTEGER", "categoryOrder INTEGER", "createdDatetime DATETIME",
                "updatedDatetime DATETIME", "categoryType INTEGER"),
            Table("ticket",
                "uId INTEGER PK", "userId INTEGER", "deliveryId INTEGER", "sn TEXT", "tabletNO TEXT",
                "datetime DATETIME", "totalAmount NUMERIC", "totalProfit NUMERIC", "discount NUMERIC",
                "rounding NUMERIC", "payMethod TEXT", "reversed INTEGER", "locked INTEGER", "refund INTEGER",
                "cashierId INTEGER", "customerMoney NUMERIC", "customerPoint NUMERIC", "customerNumber TEXT",
                "customerTel TEXT", "customer TEXT", "takeMoney NUMERIC", "changeMoney NUMERIC",
                "taxFee NUMERIC", "serviceFee NUMERIC", "packageFee NUMERIC",
                "alreadyCalculatePointToMoney INTEGER", "sentState INTEGER", "reveredSentState INTEGER",
                "printState INTEGER", "remark TEXT", "webOrderNO TEXT", "peoples INTEGER",
                "isHangOrder INTEGER", "tableUId INTEGER", "tags TEXT", "saleGuiderList TEXT",
                "orderSource TEXT", "depositRefund NUMERIC", "DiscountAmountWithRounding NUMERIC",
                "DiscountAmountNoWithRounding NUMERIC", "hangOrderTime DATETIME", "cashCouponPaySummary TEXT",
                "extraFee NUMERIC", "appointmentDeposit TEXT", "ReservationTel TEXT", "AppointmentUid INTEGER",
                "creditAmount NUMERIC", "petOrderUid INTEGER", "isComplete INTEGER",
                "ticketGaintPoint NUMERIC", "isWholeTicketRefund INTEGER", "ticketFeeOrign TEXT",
                "discountDetails TEXT", "deduction TEXT", "shippingFeeSubsidy NUMERIC",
                "reservationTime DATETIME", "notNeedRewardPoint INTEGER", "hangOrderDetail TEXT",
                "hangOrderTempUids TEXT", "ticketGroupUid INTEGER", "transferDeposit NUMERIC", "lineUp TEXT",
                "ticketReferFrom TEXT", "alreadySubstractCustomerMoney INTEGER",
                "usedNonCouponDiscountMoney NUMERIC", "UsedCoupons TEXT", "ticketSourceOrderInfo TEXT",
                "abnormalState INTEGER", "selfServiceOrderExtData TEXT", "selfServiceOrderId INTEGER",
                "allProductHasRefund INTEGER", "selfServiceOrderSimpleInfos TEXT", "completeType INTEGER"),
            Table("ticketItem",
                "uId INTEGER PK", "userId INTEGER", "name TEXT", "barcode TEXT", "buyPrice NUMERIC",
                "sellPrice NUMERIC", "realPrice NUMERIC", "customerPrice NUMERIC", "quantity NUMERIC",
                "discount NUMERIC", "datetime DATETIME", "customerDiscount NUMERIC",
                "isCustomerDiscount INTEGER", "totalAmount NUMERIC", "totalProfit NUMERIC",
                "ticketUId INTEGER", "productUId INTEGER", "promotionRuleUId INTEGER", "productAttribute TEXT",
                "remark TEXT", "isRefund INTEGER", "groupUId INTEGER", "customerPassProductCost INTEGER",
                "passProductUseTime NUMERIC", "discountTypes TEXT", "sellPriceWithoutTax NUMERIC",
                "taxFee NUMERIC", "packageUid TEXT", "batchNO TEXT", "saleGuiderList TEXT", "batchCosts TEXT",
                "MatchSceneMarketingRules TEXT", "Package TEXT", "ticketItemNextConsumptionReminder TEXT",
                "orderItemId INTEGER", "IsPetDiagnosisOrderItem INTEGER", "productSn TEXT",
                "buyPassProductAvailableTimes NUMERIC", "isNewlyProduct INTEGER", "productPacking TEXT",
                "totalOriginalMoney NUMERIC", "diningMode INTEGER", "traceabilityCodes TEXT", "cartId TEXT",
                "pocketDetail TEXT", "auxiliaryUnitQuantity TEXT", "takeAwayNum NUMERIC",
                "tagWeighLogSns TEXT", "nonCouponDiscountMoney NUMERIC", "realProduct TEXT",
                "rfidCardEpcs TEXT", "giveReason TEXT", "selfServiceOrderExtData TEXT", "standardPackage TEXT",
                "cashierUid INTEGER", "changePriceLog TEXT", "productOrderItemTakeawaySubItemId INTEGER",
                "dishesStatus INTEGER", "belongHangOrderItemUId INTEGER", "guiderUId INTEGER", "guiderUidList TEXT",
                "depositQuantity NUMERIC"),
            Table("ticketPayment",
                "uId INTEGER PK", "ticketUId INTEGER", "payMethod TEXT", "payMethodCode INTEGER",
                "amount NUMERIC", "paymentDiscountAmount NUMERIC", "localOrderNo TEXT", "externalOrderNo TEXT",
                "PaymentId INTEGER", "PaymentContent TEXT", "additionalRateDiscountAmount NUMERIC",
                "paySellingPrice NUMERIC"),
            Table("prepaidCardCost",
                "id INTEGER PK", "prepaidCardUid INTEGER", "ticketUid INTEGER", "amount NUMERIC",
                "cardNO TEXT", "balance NUMERIC", "scanCode TEXT"),
            Table("shoppingCardCost",
                "ticketUId INTEGER", "shoppingCardRuleUId INTEGER", "amount NUMERIC"),
            Table("categoryOption",
                "categoryId INTEGER", "hideFromClient INTEGER", "categoryOrder INTEGER"),
            Table("productImage",
                "uId INTEGER PK", "productUId INTEGER", "path TEXT", "isCover INTEGER"),
            Table("productOption",
                "productUId INTEGER", "hideFromOrder INTEGER", "hideFromEShop INTEGER"),
            Table("ProductPresetPrice",
                "productUid INTEGER", "price NUMERIC", "enable INTEGER", "beginDateTime DATETIME", "endDateTime DATETIME"),
            Table("productCommonAttribute",
                "productUid INTEGER", "pluCode TEXT", "canAppointed INTEGER", "isPacking INTEGER", "enableTraceabilityCode INTEGER"),
            Table("PassProductPromotion",
                "uid INTEGER PK", "productUid INTEGER", "passproductUid INTEGER", "enable INTEGER"),
            Table("Passproduct",
                "uid INTEGER PK", "enable INTEGER", "showInRShop INTEGER", "limitBeginDateTime DATETIME",
                "limitEndDateTime DATETIME"),
            Table("unionPayResult",
                "TicketPaymentUid INTEGER", "retCode TEXT", "bankNO TEXT", "bankCard TEXT", "certificateNumber TEXT",
                "amount TEXT", "message TEXT", "merchantNumber TEXT", "terminalNumber TEXT", "batchNumber TEXT",
                "tradingDate TEXT", "tradingTime TEXT", "tradingRefNumber TEXT", "authorizationNumber TEXT",
                "settlementDate TEXT", "lrc TEXT", "createDate DATETIME", "orderUId TEXT", "merchantTradeNumber TEXT",
                "invoiceNumber TEXT", "currency TEXT", "paymentMode TEXT", "transTicketNo TEXT"),
            Table("systemSetting",
                "id TEXT PK", "value TEXT", "remark TEXT"),
            Table("vipUser",
                "vipTypeNumber INTEGER", "endDatetime DATETIME"),
        };

        /// <summary>
        /// Brings the database behind the open connection up to the tables above.
        /// </summary>
        public static bool Ensure(SQLiteConnection connection)
        {
            return SchemaEnsurer.Ensure(connection, Tables);
        }

        /// <summary>
        /// A table from "name TYPE" column specs; a spec ending in " PK" is the primary key.
        /// </summary>
        private static TableDefinition Table(string name, params string[] columns)
        {
            return new TableDefinition
            {
                Name = name,
                Columns = columns.Select(Column).ToList(),
                Indexes = new List<IndexDefinition>(),
            };
        }

        private static ColumnDefinition Column(string spec)
        {
            var primaryKey = spec.EndsWith(" PK");
            if (primaryKey)
            {
                spec = spec.Substring(0, spec.Length - 3);
            }
            var space = spec.IndexOf(' ');
            return new ColumnDefinition
            {
                Name = spec.Substring(0, space),
                Type = spec.Substring(space + 1),
                PrimaryKey = primaryKey,
            };
        }
    }
}
