/*
 * Holds counters and timestamps for product add and replace records, plus factories that fill the
 * replace records from a DataRow. AIProductReplaceHistory.Create reads one row twice: once through
 * Product.CreateProduct for the embedded product, and once for its own columns. The row must
 * therefore carry both sets of columns. AIProductReplaceDetailHistory extends the barcode record
 * with an id and two scores and fills itself from its own columns.
 */
using System;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    // ai换货历史
    public class AIProductAddHistory
    {
        // uid
        public long Uid { get; set; }
        // 商品按地对应的uid
        public long ProductUid { get; set; }
        // 添加次数
        public int AddCount { get; set; }
        // 最近添加时间
        public DateTime UpdateTime { get; set; }
        //是否使用自定义商品添加
        public bool IsCustom { get; set; }
    }

    // ai换货商品
    public class AIProductReplaceHistory
    {
        // uid
        public long Uid { get; set; }
        // 商品按地对应的uid
        public long ProductUid { get; set; }
        // 换货后的商品uid
        public long ChangeProductUid { get; set; }
        // 最近添加时间
        public DateTime UpdateTime { get; set; }

        // 换货次数
        public int ReplaceCount { get; set; }
        // 当前商品
        public virtual Product CurrentProduct { get; set; }

        /// <summary>
        /// Builds a replace record and its current product from one query row; the column names
        /// passed to GetValue must match the query's result columns.
        /// </summary>
        internal static AIProductReplaceHistory Create(DataRow row)
        {
            var history = new AIProductReplaceHistory
            {
                CurrentProduct = Product.CreateProduct(row),
                Uid = row.GetValue<long>("uid"),
                ChangeProductUid = row.GetValue<long>("changeProductUid"),
                ProductUid = row.GetValue<long>("ProductUid"),
                ReplaceCount = row.GetValue<int>("ReplaceCount"),
                UpdateTime = row.GetValue<DateTime>("UpdateTime"),
            };
            // Overwrites the id that CreateProduct read with the row's ProductUid column, so
            // CurrentProduct.uId always equals ProductUid on the returned record.
            history.CurrentProduct.uId = history.ProductUid;
            return history;
        }
    }

    public class AIProductBarcodeReplaceHistory
    {
        // 商品条码
        public string Barcode { get; set; }
        // 替换次数
        public int ReplaceCount { get; set; }
        // 替换商品条码
        public string ReplaceBarcode { get; set; }
        // 创建时间
        public DateTime CreateTime { get; set; }
    }

    public class AIProductReplaceDetailHistory : AIProductBarcodeReplaceHistory
    {
        public long Uid { get; set; }
        // 条码的最大分数
        public float BarcodeScore { get; set; }
        // 替换条码的最大分数
        public float ReplaceBarcodeScore { get; set; }

        /// <summary>
        /// Fills only the detail columns; the inherited ReplaceCount is not read from the row and
        /// keeps its default of 0.
        /// </summary>
        internal static AIProductReplaceDetailHistory Create(DataRow row)
        {
            var history = new AIProductReplaceDetailHistory
            {
                Uid = row.GetValue<long>("uid"),
                ReplaceBarcode = row.GetValue<string>("ReplaceBarcode"),
                ReplaceBarcodeScore = row.GetValue<float>("ReplaceBarcodeScore"),
                Barcode = row.GetValue<string>("Barcode"),
                BarcodeScore = row.GetValue<float>("BarcodeScore"),
                CreateTime = row.GetValue<DateTime>("CreateTime"),
            };
            return history;
        }
    }
}
