using System;
using System.Data;
using System.Data.Common;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One row of the product table. The lower-case property names are the table's column names,
    /// so CreateProduct maps a "select p.*" row onto them by name.
    /// </summary>
    [Serializable]
    public partial class Product
    {
        /// <summary>
        /// Name shown for a product sold without a barcode (uid 9998).
        /// </summary>
        public const string NULL_BARCODE_PRODUCT_NAME = "无码商品";

        /// <summary>
        /// Uid of the seat fee line.
        /// </summary>
        public const long SeatFeeProductUid = 999912388869479999L;

        /// <summary>
        /// Uid of the service fee line.
        /// </summary>
        public const long ServiceFeeProductUid = 88881238886947888L;

        public Product()
        {
        }

        public Product(long uId, string name, decimal sellPrice, decimal customerPrice)
        {
            this.uId = uId;
            this.name = name;
            this.sellPrice = sellPrice;
            this.customerPrice = customerPrice;
            this.buyPrice = sellPrice;
            this.enable = 1;
        }

        public long uId { get; set; }
        public long userId { get; set; }
        public string name { get; set; }
        public string barcode { get; set; }
        public string series { get; set; }

        /// <summary>
        /// barcode with its series appended after a dash, as stored in the FullBarcode column.
        /// </summary>
        public string fullBarcode { get; set; }

        public decimal buyPrice { get; set; }
        public decimal sellPrice { get; set; }
        public decimal stock { get; set; }
        public decimal maxStock { get; set; }
        public decimal minStock { get; set; }
        public string pinyin { get; set; }
        public decimal? sellPrice2 { get; set; }
        public decimal? customerPrice { get; set; }
        public DateTime? productionDate { get; set; }
        public int? shelfLife { get; set; }
        public string attribute1 { get; set; }
        public string attribute2 { get; set; }
        public string attribute3 { get; set; }
        public string attribute4 { get; set; }
        public string attribute5 { get; set; }
        public string attribute6 { get; set; }
        public string attribute7 { get; set; }
        public string attribute8 { get; set; }
        public string attribute9 { get; set; }
        public string attribute10 { get; set; }
        public int? isPoint { get; set; }
        public int isCustomerDiscount { get; set; }
        public int enable { get; set; }
        public string description { get; set; }
        public DateTime? createdDatetime { get; set; }
        public DateTime? updatedDatetime { get; set; }
        public int isGift { get; set; }
        public long categoryUId { get; set; }
        public long? supplierUId { get; set; }

        /// <summary>
        /// 合作方uid (the label's supplier field falls back to the partner's name); not a column the
        /// product rows are read with here.
        /// </summary>
        public long partnerUid { get; set; }

        /// <summary>Row id of the product table (the label search reads it).</summary>
        public long id { get; set; }

        /// <summary>次卡商品uid of a pass product.</summary>
        public long passProductUid { get; set; }

        /// <summary>Serial number matched by a serial-number search.</summary>
        public string SN { get; set; }

        /// <summary>1 when the product is sold by serial number.</summary>
        public decimal enableSN { get; set; }

        /// <summary>State of the matched serial number.</summary>
        public decimal snState { get; set; }
        public int isCaseProduct { get; set; }
        public int noStock { get; set; }
        public string baseUnitName { get; set; }

        /// <summary>
        /// Image path of the product (its cover picture, productImage.path), when the query joins it.
        /// </summary>
        public string path { get; set; }

        /// <summary>
        /// The product's base unit (productUnit of its isBase exchange row), when loaded.
        /// </summary>
        public ProductUnit baseUnit { get; set; }

        /// <summary>
        /// Thumbnail of the image (path with "_60x60" before the extension), when set.
        /// </summary>
        public string minPicPath { get; set; }

        /// <summary>
        /// Lowest amount charged for a timed product (column atLeastAmount); shown instead of the
        /// sell price when set.
        /// </summary>
        public decimal? atLeastAmount { get; set; }

        /// <summary>
        /// Display name of the product in the RFID shop (from its product attribute row).
        /// </summary>
        public string rShopDisplayName { get; set; }

        /// <summary>
        /// An extra barcode of the product that matched a scan (productExtBarcode).
        /// </summary>
        public string ExtBarcode { get; set; }

        public bool IsSellOff { get; set; }
        public decimal? EstimateStock { get; set; }

        /// <summary>
        /// 1 or 2 once the batch stock has been read; 0 while unknown.
        /// </summary>
        public int BatchStockState { get; set; }
        public decimal BatchStock { get; set; }
        public int AIDataType { get; set; }
        public bool IsNotBarcodeProduct { get; set; }
        public byte NotBarcodeProductType { get; set; }

        /// <summary>
        /// Maps a row of the product table (columns named as the properties, any case); missing
        /// columns and nulls leave the defaults.
        /// </summary>
        public static Product CreateProduct(DataRow row)
        {
            var product = new Product
            {
                uId = row.GetValue<long>("uId", 0),
                userId = row.GetValue<long>("userId"),
                name = row.GetValue<string>("name", null),
                barcode = row.GetValue<string>("barcode", null),
                series = row.GetValue<string>("series", null),
                fullBarcode = row.GetValue<string>("fullBarcode", null),
                buyPrice = row.GetValue<decimal>("buyPrice"),
                sellPrice = row.GetValue<decimal>("sellPrice"),
                stock = row.GetValue<decimal>("stock"),
                maxStock = row.GetValue<decimal>("maxStock"),
                minStock = row.GetValue<decimal>("minStock"),
                pinyin = row.GetValue<string>("pinyin", null),
                sellPrice2 = row.GetNullableValue<decimal>("sellPrice2"),
                customerPrice = row.GetNullableValue<decimal>("customerPrice"),
                productionDate = row.GetNullableValue<DateTime>("productionDate"),
                shelfLife = row.GetNullableValue<int>("shelfLife"),
                attribute1 = row.GetValue<string>("attribute1", null),
                attribute2 = row.GetValue<string>("attribute2", null),
                attribute3 = row.GetValue<string>("attribute3", null),
                attribute4 = row.GetValue<string>("attribute4", null),
                attribute5 = row.GetValue<string>("attribute5", null),
                attribute6 = row.GetValue<string>("attribute6", null),
                attribute7 = row.GetValue<string>("attribute7", null),
                attribute8 = row.GetValue<string>("attribute8", null),
                attribute9 = row.GetValue<string>("attribute9", null),
                attribute10 = row.GetValue<string>("attribute10", null),
                isPoint = row.GetValue<int>("isPoint"),
                isCustomerDiscount = row.GetValue<int>("isCustomerDiscount"),
                enable = row.GetValue<int>("enable", 1),
                description = row.GetValue<string>("description", null),
                createdDatetime = row.GetNullableValue<DateTime>("createdDatetime"),
                updatedDatetime = row.GetNullableValue<DateTime>("updatedDatetime"),
                isGift = row.GetValue<int>("isGift"),
                categoryUId = row.GetValue<long>("categoryUId"),
                supplierUId = row.GetNullableValue<long>("supplierUId"),
                isCaseProduct = row.GetValue<int>("isCaseProduct"),
                noStock = row.GetValue<int>("noStock"),
                baseUnitName = row.GetValue<string>("baseUnitName", null),
                path = row.GetValue<string>("path", null),
                atLeastAmount = row.GetNullableValue<decimal>("atLeastAmount"),
                ExtBarcode = row.GetValue<string>("extBarcode", null),
                optionQuantity = row.GetNullableValue<int>("optionQuantity"),
            };
            if (string.IsNullOrEmpty(product.fullBarcode))
            {
                product.fullBarcode = string.IsNullOrEmpty(product.series) ? product.barcode : product.barcode + "-" + product.series;
            }
            return product;
        }

        /// <summary>
        /// Maps the reader's current row like CreateProduct.
        /// </summary>
        public static Product CreateProductForReader(DbDataReader reader)
        {
            var table = new DataTable();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                var columnName = reader.GetName(i);
                if (!table.Columns.Contains(columnName))
                {
                    table.Columns.Add(columnName, typeof(object));
                }
            }
            var row = table.NewRow();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                var columnName = reader.GetName(i);
                if (row.IsNull(columnName))
                {
                    row[columnName] = reader.GetValue(i);
                }
            }
            table.Rows.Add(row);
            return CreateProduct(row);
        }

        /// <summary>
        /// The seat fee line at the given price.
        /// </summary>
        public static Product BuildSeatFee(decimal price, decimal stock)
        {
            return new Product(SeatFeeProductUid, "座费", price, price)
            {
                barcode = string.Empty,
                fullBarcode = string.Empty,
                stock = stock,
            };
        }

        /// <summary>
        /// The service fee line.
        /// </summary>
        public static Product BuildServiceFee(decimal price)
        {
            return new Product(ServiceFeeProductUid, "服务费", price, price)
            {
                barcode = string.Empty,
                fullBarcode = string.Empty,
            };
        }
    }
}
