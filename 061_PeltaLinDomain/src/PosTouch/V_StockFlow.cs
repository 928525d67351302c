/*
 * Defines the serializable models for a stock flow request: a header with account, amounts, batch
 * and remark data, a target user, and a list of product lines. Each line can carry per-batch
 * quantities, serial numbers, RFID codes and batch costs. Several members are marked JsonIgnore,
 * so they stay in memory for the client and are left out of the JSON. One of them, snsInfo, builds
 * a serial-number progress label from other fields of the line.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin;

namespace PosTouch
{
    /// <summary>
    /// Header for one stock flow. Its item list is created on demand, and the other reference
    /// members stay null until assigned.
    /// </summary>
    [Serializable]
    public class V_StockFlow : BaseApiModel  {
       

        public int isReturnOut { get; set; } = 0;

        private string _account;

        public string account
        {
            get { return _account; }
            set { _account = value; }
        }
        private string _password;

        public string password
        {
            get { return _password; }
            set { _password = value; }
        }
        public long uid { get; set; }
        private decimal _paid;

        public decimal paid
        {
            get { return _paid; }
            set { _paid = value; }
        }

        private bool _confirmationRequired;

        public bool confirmationRequired
        {
            get { return _confirmationRequired; }
            set { _confirmationRequired = value; }
        }

        public string bacthNO { get; set; }

        public long cashierUid { get; set; }


        public string remark { get; set; }

        private List<StockFlowsItem> _stockFlowsInItems;

        public List<StockFlowsItem> stockFlowsInItems
        {
            // The first read creates an empty list, so callers can add items without a null check.
            // Assigning null is also replaced by a new empty list on the next read.
            get { if (_stockFlowsInItems == null) _stockFlowsInItems = new List<StockFlowsItem>();
                return _stockFlowsInItems; }
            set { _stockFlowsInItems = value; }
        }

        private StockFlowUser _toSdkUser;

        public StockFlowUser toSdkUser
        {
            get { return _toSdkUser; }
            set { _toSdkUser = value; }
        }
        /// <summary>
        /// Public fields rather than properties. Newtonsoft still serializes public fields by
        /// default, so they appear in the JSON alongside the properties.
        /// </summary>
        public int remarksOptionUserId;
        public long remarksOptionUid;

        public int transferAddMode { get; set; }

        /// <summary>
        /// Nullable, so it stays null unless set.
        /// </summary>
        public long? originalStockFlowUid { get; set; }

        public int noUpdateProductSupplier { get; set; }

        public DateTime OperateDateTime { get; set; }

        public int Status { get; set; }
    }

    /// <summary>
    /// Stock flow counterpart user, extending Owner with a company name, a user type and a user id.
    /// </summary>
    [Serializable]
    public class StockFlowUser : Owner
    {
        public StockFlowUser(){}


        /// <summary>
        /// Sets the inherited Account and the company name, and leaves UserType and UserId at 0.
        /// </summary>
        public StockFlowUser(string act,string cName) {
            Account = act;
            companyName = cName;
        }

        /// <summary>
        /// Copies only Account from the given Owner. companyName stays null, and UserType and
        /// UserId stay 0.
        /// </summary>
        public StockFlowUser(Owner vUser) {
            Account = vUser.Account;
        }

        public string companyName { get; set; }

        public int UserType { get;set; }

        public int UserId { get;set; }


    }

    /// <summary>
    /// One product line in a stock flow. Most quantities and prices are nullable, so an unset value
    /// can be told apart from zero.
    /// </summary>
    [Serializable]
    public class StockFlowsItem
    {

        private long _productUid;

        public long productUid
        {
            get { return _productUid; }
            set { _productUid = value; }
        }

        private long _categoryUid;

        public long categoryUid
        {
            get { return _categoryUid; }
            set { _categoryUid = value; }
        }

        private decimal? _updateStock;

        /// <summary>
        /// Quantity for the line. When it is null, snsInfo shows 1 as the expected serial count.
        /// </summary>
        public decimal? updateStock
        {
            get { return _updateStock; }
            set { _updateStock = value; }
        }

        private decimal? _buyPrice;

        public decimal? buyPrice
        {
            get { return _buyPrice; }
            set { _buyPrice = value; }
        }

       
        private long _supplierUid;

        public long supplierUid
        {
            get { return _supplierUid; }
            set { _supplierUid = value; }
        }
        private string _barcode;

        public string barcode
        {
            get { return _barcode; }
            set { _barcode = value; }
        }
        private decimal? _sellPrice;

        public decimal? sellPrice
        {
            get { return _sellPrice; }
            set { _sellPrice = value; }
        }
       
        private decimal? _sellPrice2;

        public decimal? sellPrice2
        {
            get { return _sellPrice2; }
            set { _sellPrice2 = value; }
        }
        private string _productName;

        public string productName
        {
            get { return _productName; }
            set { _productName = value; }
        }

        public decimal? maxStock { get; set; }
        public decimal? minStock { get; set; }
        public decimal? customerPrice { get; set; }
        public long? productUnitUid { get; set; }

        /// <summary>
        /// Defaults to an empty string instead of null.
        /// </summary>
        private string _productUnitName = "";
        public string productUnitName
        { get { return _productUnitName; }
            set { _productUnitName = value; }
        }

        public decimal? Stock { get; set; }

        /// <summary>
        /// Internal members are not picked up by Newtonsoft's default contract, so Supplier and
        /// Category are left out of the JSON unless attributes say otherwise.
        /// </summary>
        internal string Supplier { get; set; }

        internal string Category { get; set; }

        public string Color { get; set; }
        public string Rule { get; set; }
        public decimal? giftUnitQuantity { get; set; }
        public long? giftProductUnitName { get; set; }

        public string Attribute6 { get; set; }

        public string productionDate { get; set; }
        public string expiryDate { get; set; }

        public string batchNo { get; set; }

        /// <summary>
        /// Splits the line's quantity across batches, each with its own stock, gift quantity and
        /// dates.
        /// </summary>
        public List<StockFlowsItemBatch> StockFlowItemBatchs { get; set; }
        public string remark { get; set; }

        public bool enableSn { get; set; }
        public List<string> sns { get; set; }
        /// <summary>
        /// Full serial list kept only in memory, while sns, the verified subset, is serialized.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public List<string> allSns { get; set; }

        /// <summary>
        /// Yields an empty string unless the client is Supermarket with the DigitJuicer second
        /// version and productUid is positive. Then it yields "-" when serials are off and a fixed
        /// label when allSns is empty. Example: with 2 serials in sns, 3 in allSns and updateStock
        /// 3, the label ends in "2/3". A null sns counts as 0.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string snsInfo
        {
            get
            {
                string info = "";
                if (PosClientContext.IndustryVersion == IndustryVersion.Supermarket &&
                    PosClientContext.SecondIndustryVersion == SecondIndustryVersion.DigitJuicer)
                {
                    if (productUid > 0)
                    {
                        if (enableSn)
                        {
                            info = "无序列号商品";
                            if (allSns != null && allSns.Count > 0)
                            {
                                info = string.Format("已验证{0}/{1}", sns?.Count ?? 0, updateStock ?? 1);
                            }
                        }
                        else info = "-";
                    }
                }
                return info;
            }
        }
        public decimal? TransferPrice { get; set; }
        public string Attribute1 { get; set; }
        public string Attribute2 { get; set; }
        public string Attribute3 { get; set; }
        public string Attribute4 { get; set; }

        public string Attribute5 { get; set; }
        public string Attribute7 { get; set; }
        public string Attribute8 { get; set; }
        public string Attribute9 { get; set; }
        public string Attribute10 { get; set; }

        /// <summary>
        ///  仅用于后台页面使用
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]  
        public Product BelongProduct { get; set; }

        /// <summary>
        /// 批次成本价
        /// </summary>
        public List<ProductBatchCost> lstBatchCosts { get; set; }

        /// <summary>
        /// 批次成本价list转换为JSON字符串后
        /// </summary>
        public string batchCosts { get; set; }

        /// <summary>
        /// 重复的商品规格id
        /// </summary>
        public long? RepeatProductSpecUid { get; set; }

        /// <summary>
        /// Two separate string lists for RFID data on the line, and both are serialized.
        /// </summary>
        public List<string> RFIDList { get; set; }
        public List<string> rfidCardEpcs { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public decimal amount { get; set; }
    }


    /// <summary>
    /// Per-batch split of a line. Its quantities are non-nullable and default to 0, and its dates
    /// are kept as strings, as on the line itself.
    /// </summary>
    [Serializable]
    public class StockFlowsItemBatch {

        public string batchNo { get; set; }
        public decimal updateStock { get; set; }
        public decimal giftQuantity { get; set; }
        public string productionDate { get; set; }
        public string expiryDate { get; set; }
    }
}
