/*
 * Builds RFID-related objects from DataRow records through the GetValue extension, reading one
 * named column per property. RFIDACSState holds only a last heartbeat time. RFIDProductBinding
 * links a product uid to an RFID card id for a user. RFIDProduct extends Product with that card id
 * and fills the full product field set from a row. The card id, production date and display name
 * are read last, under a catch that discards errors, so rows without them still produce a product.
 */
using System;
using PeltaLin.Infrastructure.Extensions;
using System.Data;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.Domain.Objects
{
    public class RFIDACSState
    {
        /// <summary>
        /// 最后心跳时间
        /// </summary>
        public DateTime LastHeartbeatDate { get; set; }
    }
    public class RFIDProductBinding
    {
        public long id { get; set; }
        public long userId { get; set; }
        public long productUid { get; set; }

        /// <summary>
        /// RFID编号
        /// </summary>
        public string rfidCardId { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime createDateTime { get; set; }
        /// <summary>
        /// 更新日期
        /// </summary>
        public DateTime updateDateTime { get; set; }

        /// <summary>
        /// 从数据创建为实例
        /// </summary>
        internal static RFIDProductBinding Create(DataRow row)
        {
            return new RFIDProductBinding
            {
                createDateTime = row.GetValue<DateTime>("createDateTime"),
                updateDateTime = row.GetValue<DateTime>("updateDateTime"),
                id = row.GetValue<long>("id"),
                userId = row.GetValue<long>("userId"),
                productUid = row.GetValue<long>("productUid"),
                rfidCardId = row.GetValue<string>("rfidCardId"),
            };
        }
    }

    public class RFIDProduct : Product
    {
        /// <summary>
        /// RFID编号，没有为空
        /// </summary>
        public string rfidCardId { get; set; }

        /// <summary>
        /// Builds the product in two stages. The object initializer reads the core columns, and any
        /// exception there goes to the caller. The three optional columns follow under their own
        /// guard.
        /// </summary>
        public static RFIDProduct CreateRFIDProduct(DataRow row)
        {
            RFIDProduct pro = new RFIDProduct()
            {
                uId = row.GetValue<long>("uId"),
                userId = row.GetValue<long>("userId"),
                name = row.GetValue<string>("name", null),
                barcode = row.GetValue<string>("barcode", null),
                series = row.GetValue<string>("series", null),
                buyPrice = row.GetValue<decimal>("buyPrice"),
                sellPrice = row.GetValue<decimal>("timePrice", row.GetValue<decimal>("sellPrice")),
                tempSellPrice = row.GetValue<decimal>("timePrice", row.GetValue<decimal>("sellPrice")),
                stock = row.GetValue<decimal>("stock"),
                maxStock = row.GetValue<decimal>("maxStock"),
                minStock = row.GetValue<decimal>("minStock"),
                pinyin = row.GetValue<string>("pinyin"),
                sellPrice2 = row.GetValue<decimal>("sellPrice2"),
                customerPrice = row.GetValue<decimal>("customerPrice"),
                shelfLife = row.GetValue<int?>("shelfLife"),
                attribute1 = row.GetValue<string>("attribute1"),
                attribute2 = row.GetValue<string>("attribute2"),
                attribute3 = row.GetValue<string>("attribute3"),
                attribute4 = row.GetValue<string>("attribute4"),
                attribute5 = row.GetValue<string>("attribute5"),
                attribute6 = row.GetValue<string>("attribute6"),
                attribute7 = row.GetValue<string>("attribute7"),
                attribute8 = row.GetValue<string>("attribute8"),
                attribute9 = row.GetValue<string>("attribute9"),
                attribute10 = row.GetValue<string>("attribute10"),
                isPoint = row.GetValue<int>("isPoint", 1),
                isCustomerDiscount = row.GetValue<int>("isCustomerDiscount", 0),
                enable = row.GetValue<int>("enable"),
                description = row.GetValue<string>("description"),
                createdDatetime = row.GetValue<DateTime>("createdDatetime"),
                updatedDatetime = row.GetValue<DateTime>("updatedDatetime"),
                isGift = row.GetValue<int>("isGift"),
                categoryUId = row.GetValue<long>("categoryUId"),
                supplierUId = row.GetValue<long>("supplierUId"),
                isCaseProduct = row.GetValue<int>("isCaseProduct"),
                noStock = row.GetValue<int>("noStock"),
                path = row.GetValue<string>("imgpath"),
                fullBarcode = row.GetValue<string>("fullBarcode"),
                SN = row.GetValue<string>("SN"),
                enableSN = row.GetValue<int>("enableSN"),
                snState = row.GetValue<int>("snState"),
                rapiCashierSortValue = row.GetValue<int?>("rapiCashierSortValue"),
                id = row.GetValue<long>("id"),
                ExtBarcode = row.GetValue<string>("extBarcode"),
                passProductUid = row.GetValue<long>("passProductUid"),
                atLeastAmount=row.GetNullableValue<decimal>("atLeastAmount"),
                score = row.GetValue<decimal>("score"),
            };
            // The catch drops any exception, so the property that fails and every assignment after
            // it keep their defaults. If reading productionDate throws, for example,
            // rShopDisplayName and rfidCardId are also left unset, even when those columns are
            // present.
            try
            {
                pro.productionDate = row.GetValue<DateTime?>("productionDate");
                pro.rShopDisplayName = row.GetValue<string>("rShopDisplayName");
                pro.rfidCardId = row.GetValue<string>("rfidCardId");
            }
            catch(Exception)
            {
            }
            return pro;
        }
    }
}
