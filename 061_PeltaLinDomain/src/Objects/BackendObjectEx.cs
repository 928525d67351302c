/*
 * Holds plain data objects for the domain layer: product flavor rows and clothing attributes built
 * from ADO.NET DataRows, scan and tree-node selection results, and request and response models for
 * product statistics and stock-history queries. The two static Create factories are internal, so
 * only this assembly turns query rows into these objects. Each factory reads columns by name and
 * passes a fallback value to GetValue. The request models set defaults, so a freshly constructed
 * instance already carries a time range or paging window.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using PeltaLin;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Persistence;
using PeltaLin.POSExternalDeviceServiceFramework;
using log4net;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Marked Serializable and backed by explicit private fields, so under binary serialization the
    /// state is stored under the field names, not the lowercase property names.
    /// </summary>
    [Serializable]
    public class FlavorProduct
    {
        private long _productattributeUid;
        public long productattributeUid
        {
            get { return _productattributeUid; }
            set { _productattributeUid = value; }
        }
        private long _productUid;
        public long productUid
        {
            get { return _productUid; }
            set { _productUid = value; }
        }
        private long _productUnitUid;
        public long productUnitUid
        {
            get { return _productUnitUid; }
            set { _productUnitUid = value; }
        }
        private decimal _productQuantity;
        public decimal productQuantity
        {
            get { return _productQuantity; }
            set { _productQuantity = value; }
        }
        private decimal _stock;
        public decimal stock
        {
            get { return _stock; }
            set { _stock = value; }
        }
        private string _name;
        public string name {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// Maps one row by column name. The fallbacks are 0 for the three ids, zero for the decimal
        /// quantity and stock, and null for name, so a zero id here may come from the row or from
        /// the fallback.
        /// </summary>
        internal static FlavorProduct Create(DataRow row)
        {
            var flavorProduct = new FlavorProduct()
            {
                productattributeUid = row.GetValue("productattributeUid", 0L),
                productUid = row.GetValue("productUid", 0L),
                productUnitUid = row.GetValue("productUnitUid", 0L),
                productQuantity = row.GetValue("productQuantity", default(decimal)),
                stock = row.GetValue("stock", default(decimal)),
                name = row.GetValue("name",default(string))
            };
            return flavorProduct;
        }
    }
    /// <summary>
    /// 当选择的项目是一个产品分类时，绑定选择项目对象
    /// </summary>
    public class NodeSelectedResult
    {
        public string NodeType { get; set; }
    }

    /// <summary>
    /// 扫码成功后的返回结果
    /// </summary>
    public class BarcodeProductSelectedResult : ProductSelectedResult
    {
        /// <summary>
        /// 扫码结果
        /// </summary>
        public BarcodeInfo BarcodeInfo { get; set; }
    }

    public class ProductAttributeForClothing
    {
        public long Id { get; set; }
        public int UserId { get; set; }
        public long ProductUid { get; set; }
        public string Material { get; set; }
        public string STC { get; set; }
        public string PerformStandard { get; set; }
        public string OriginalPlace { get; set; }
        /// <summary>
        /// 产地名称 (the price-tag field prefers it over OriginalPlace)
        /// </summary>
        public string NameOfProducePlace { get; set; }
        public decimal? TagPrice { get; set; }

        /// <summary>
        /// Fills every property except NameOfProducePlace, which stays null on objects built here.
        /// TagPrice is read through GetNullableValue with a null fallback, so a missing price is
        /// kept apart from a price of zero.
        /// </summary>
        internal static ProductAttributeForClothing Create(DataRow row)
        {
            var productAttributeForClothing = new ProductAttributeForClothing()
            {
                Id = row.GetValue("id", 0L),
                Material=row.GetValue("material", (string)null),
                OriginalPlace=row.GetValue("originalPlace", (string)null),
                PerformStandard=row.GetValue("performStandard", (string)null),
                ProductUid= row.GetValue("productUid", 0L),
                STC=row.GetValue("STC", (string)null),
                TagPrice=row.GetNullableValue<decimal>("tagPrice", null),
                UserId=row.GetValue("userId", 0)
            };
            return productAttributeForClothing;
        }
    }
    /// <summary>
    /// 查询商品统计请求模型
    /// </summary>
    [Serializable]
    public class QueryProductCollectRequest : BaseApiModel
    {
        /// <summary>
        /// Both bounds take the current time when the object is built, beginDateTime first. An
        /// untouched request therefore spans at most a few ticks, and the range must be set
        /// explicitly to cover any real period.
        /// </summary>
        public DateTime beginDateTime { get; set; } = DateTime.Now;

        public DateTime endDateTime { get; set; } = DateTime.Now;
    }

    /// <summary>
    /// 查询商品统计响应
    /// </summary>
    [Serializable]
    public class QueryProductCollectReponse : ApiResult
    {
        public List<QueryProductCollectReponseDetail> data { get; set; }
    }
    /// <summary>
    /// 查询历史库存模型
    /// </summary>
    [Serializable]
    public class QueryHistoryStockflowRequestModel : BaseApiModel
    {
        /// <summary>
        /// The paging defaults ask for the first 100 records, starting at offset zero.
        /// </summary>
        public int pageSize { get; set; } = 100;
        public int startIndex { get; set; } = 0;
    }
}
