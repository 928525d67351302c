/*
 * Data holders for one stock-flow order: V_StockFlow carries the order header, a list of
 * StockFlowsItem lines and a StockFlowUser receiver, and each item can carry StockFlowsItemBatch
 * entries, serial-number lists and RFID lists. Almost every member is a plain get/set with no
 * validation. The only logic is the lazily created item list in V_StockFlow and the computed
 * snsInfo text, which reads global industry settings from PosClientContext. Newtonsoft's
 * JsonIgnore keeps allSns and snsInfo out of JSON. Newtonsoft also skips the internal Supplier and
 * Category properties by default, so those two stay local unless opted in elsewhere.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;


namespace PosTouch
{
    /// <summary>
    /// The order header object. The auto-properties and the explicit backing-field properties
    /// behave the same, except stockFlowsInItems, whose getter creates its list on demand.
    /// </summary>
    [Serializable]
    internal class V_StockFlow
    {
        private string _account;
        private string _password;
        /// <summary>
        /// Defaults to 0 when the order is built without setting paid.
        /// </summary>
        private decimal _paid;
        private bool _confirmationRequired;
        /// <summary>
        /// Stays null until the stockFlowsInItems getter first runs, so code inside this class must
        /// go through the property rather than this field.
        /// </summary>
        private List<StockFlowsItem> _stockFlowsInItems;
        /// <summary>
        /// Unlike the item list, this has no default, so toSdkUser reads null until a receiver is
        /// assigned.
        /// </summary>
        private StockFlowUser _toSdkUser;
        /// <summary>
        /// 账户
        /// </summary>
        public string account
        {
            get
            {
                return _account;
            }

            set
            {
                _account = value;
            }
        }
        /// <summary>
        /// 密码
        /// </summary>
        public string password
        {
            get
            {
                return _password;
            }

            set
            {
                _password = value;
            }
        }
        /// <summary>
        /// uid
        /// </summary>
        public long uid { set; get; }
        /// <summary>
        /// 已付
        /// </summary>
        public decimal paid
        {
            get
            {

                return _paid;

            }
            set
            {
                _paid = value;
            }
        }
        /// <summary>
        /// 确认开关
        /// </summary>
        public bool confirmationRequired
        {
            get
            {
                return _confirmationRequired;
            }

            set
            {
                _confirmationRequired = value;
            }
        }
        /// <summary>
        /// 批次号
        /// </summary>
        public string bacthNO { set; get; }
        /// <summary>
        /// 员工uid
        /// </summary>
        public long cashierUid { set; get; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { set; get; }
        /// <summary>
        /// 订单明细
        /// </summary>
        public  List<StockFlowsItem> stockFlowsInItems
        {
            get
            {
                // Lazy creation means the getter never returns null, so callers can Add to it
                // directly. A serializer reading an unset list also gets an empty list and writes
                // [] rather than null.
                if (_stockFlowsInItems == null)
                {
                    _stockFlowsInItems = new List<StockFlowsItem>();
                }
                return _stockFlowsInItems;
            }

            set
            {
                // Null is accepted here, but the next read replaces it with a fresh empty list, so
                // a null is never kept across a get.
                _stockFlowsInItems = value;
            }
        }
        /// <summary>
        /// 接收方
        /// </summary>
        public  StockFlowUser toSdkUser
        {
            get
            {
                return _toSdkUser;
            }

            set
            {
                _toSdkUser = value;
            }
        }
        /// <summary>
        /// 转货添加模式 0-只添加 1-更新价格
        /// </summary>
        public int transferAddMode { set; get; }
        /// <summary>
        /// 进货退货方式 0-进货 1-退货出库 2-退货入库
        /// </summary>
        public int isReturnOut { set; get; }
        /// <summary>
        /// 原始进销存订单Uid
        /// </summary>
        public long? originalStockFlowUid { set; get; }
        /// <summary>
        /// 是否不更新商品供应商（1-不更新 0-更新）
        /// </summary>
        public int noUpdateProductSupplier { set; get; }
        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime OperateDateTime { set; get; }
        /// <summary>
        /// 订单状态
        /// </summary>
        public int Status { set; get; }
    }
    /// <summary>
    /// 出入库接收方
    /// </summary>
    [Serializable]
    internal class StockFlowUser : Owner
    {
        /// <summary>
        /// Leaves the properties declared here at their defaults: a null companyName and zero
        /// UserType and UserId.
        /// </summary>
        public StockFlowUser()
        {
        }

        /// <summary>
        /// Sets the inherited Account and companyName. UserType and UserId stay 0 and must be set
        /// separately.
        /// </summary>
        public StockFlowUser(String act, String cName)
        {
            this.Account = act;
            this.companyName = cName;
        }

        /// <summary>
        /// Copies only Account from the given Owner. companyName stays null, and a null vUser
        /// throws NullReferenceException when Account is read.
        /// </summary>
        public StockFlowUser(Owner vUser)
        {
            this.Account = vUser.Account;
        }

        public string companyName { set; get; }

        public int UserType { set; get; }

        public int UserId { set; get; }
    }
    /// <summary>
    /// 出入库库存明细
    /// </summary>
    [Serializable]
    public class StockFlowsItem
    {
        /// <summary>
        /// Id fields are non-nullable and read 0 when unset, while quantities and prices are
        /// nullable and read null, so "not given" can be told apart from zero for those.
        /// </summary>
        private long _productUid;
        private long _categoryUid;
        /// <summary>
        /// snsInfo treats a null updateStock as a quantity of 1 when building its progress text.
        /// </summary>
        private decimal? _updateStock;
        private decimal? _buyPrice;
        private long _supplierUid;
        private string _barcode;
        private decimal? _sellPrice;
        private decimal? _sellPrice2;
        private string _productName;
        /// <summary>
        /// 商品uid
        /// </summary>
        public long productUid
        {
            get
            {
                return _productUid;
            }

            set
            {
                _productUid = value;
            }
        }
        /// <summary>
        /// 分类uid
        /// </summary>
        public long categoryUid
        {
            get
            {
                return _categoryUid;
            }

            set
            {
                _categoryUid = value;
            }
        }
        /// <summary>
        /// 出入库库存
        /// </summary>
        public decimal? updateStock
        {
            get
            {
                return _updateStock;
            }

            set
            {
                _updateStock = value;
            }
        }
        /// <summary>
        /// 进货/退货/转货价格
        /// </summary>
        public decimal? buyPrice
        {
            get
            {
                return _buyPrice;
            }

            set
            {
                _buyPrice = value;
            }
        }
        /// <summary>
        /// 供应商uid
        /// </summary>
        public long supplierUid
        {
            get
            {
                return _supplierUid;
            }

            set
            {
                _supplierUid = value;
            }
        }
        /// <summary>
        /// 商品条码
        /// </summary>
        public string barcode
        {
            get
            {
                return _barcode;
            }

            set
            {
                _barcode = value;
            }
        }
        /// <summary>
        /// 销售价
        /// </summary>
        public decimal? sellPrice
        {
            get
            {
                return _sellPrice;
            }

            set
            {
                _sellPrice = value;
            }
        }
        /// <summary>
        /// 销售价2
        /// </summary>
        public decimal? sellPrice2
        {
            get
            {
                return _sellPrice2;
            }

            set
            {
                _sellPrice2 = value;
            }
        }
        /// <summary>
        /// 商品名
        /// </summary>
        public string productName
        {
            get
            {
                return _productName;
            }

            set
            {
                _productName = value;
            }
        }
        /// <summary>
        /// 最高库存
        /// </summary>
        public decimal? maxStock
        {
            get;
            set;
        }
        /// <summary>
        /// 最低库存
        /// </summary>
        public decimal? minStock
        {
            get;
            set;
        }
        /// <summary>
        /// 会员价
        /// </summary>
        public decimal? customerPrice
        {
            get;
            set;
        }
        /// <summary>
        /// 单位
        /// </summary>
        public long? productUnitUid
        {
            get;
            set;
        }
        /// <summary>
        /// Starts as an empty string, so productUnitName reads "" rather than null until assigned.
        /// A later assignment of null is still stored as is.
        /// </summary>
        private string _productUnitName = "";
        /// <summary>
        /// 单位名
        /// </summary>
        public string productUnitName
        {
            get
            {
                return _productUnitName;
            }
            set
            {
                _productUnitName = value;
            }
        }
        /// <summary>
        /// 现有库存
        /// </summary>
        public decimal? Stock { set; get; }
        /// <summary>
        /// 供应商名
        /// </summary>
        internal string Supplier { set; get; }
        /// <summary>
        /// 商品分类名
        /// </summary>
        internal string Category { set; get; }
        /// <summary>
        /// 颜色
        /// </summary>
        public string Color { set; get; }
        /// <summary>
        /// 尺码
        /// </summary>
        public string Rule { set; get; }
        /// <summary>
        /// 赠品单位数量
        /// </summary>
        public decimal? giftUnitQuantity { set; get; }
        /// <summary>
        /// 赠品单位名
        /// </summary>
        public long? giftProductUnitName { set; get; }
        /// <summary>
        /// 状态
        /// </summary>
        public string Attribute6 { set; get; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public string productionDate { set; get; }

        /// <summary>
        /// 效期
        /// </summary>
        public string expiryDate { set; get; }

        /// <summary>
        /// 批号
        /// </summary>
        public string batchNo { set; get; }
        /// <summary>
        /// Null unless assigned. Each batch entry holds its own batchNo, quantity and dates,
        /// separate from the item-level batchNo, productionDate and expiryDate above.
        /// </summary>
        public List<StockFlowsItemBatch> StockFlowItemBatchs { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { set; get; }
        /// <summary>
        /// 商品是否启用序列号
        /// </summary>
        public bool enableSn { set; get; }

        /// <summary>
        /// 序列号
        /// </summary>
        public List<string> sns { set; get; }
        /// <summary>
        /// 所有序列号
        /// </summary>
        [JsonIgnore]
        public List<string> allSns { set; get; }
        /// <summary>
        /// A read-only display string derived from the industry settings, enableSn and the two
        /// serial-number lists. It has no setter and is excluded from JSON.
        /// </summary>
        [JsonIgnore]
        public string snsInfo
        {
            get
            {
                // An empty string is what callers get whenever the industry check below fails.
                string snsInfo = "";
                // All three conditions must hold. An item whose productUid was never set (0)
                // therefore always yields "", whatever its serial-number data.
                if (PosClientContext.IndustryVersion == IndustryVersion.Version1 && PosClientContext.SecondIndustryVersion == SecondIndustryVersion.i7 && productUid > 0)
                {
                    // enableSn picks between the serial-number texts and the "-" placeholder.
                    if (enableSn)
                    {
                        snsInfo = "无序列号商品";
                        // The fixed text is replaced only when allSns holds at least one entry. A
                        // null or empty allSns keeps the fixed text even if sns has entries.
                        if (allSns != null && allSns.Count > 0)
                        {
                            // Shows the count of sns over the quantity, with null sns counting as
                            // 0 and null updateStock as 1. For example, 2 sns and updateStock 5
                            // give "已验证2/5", while null sns and null updateStock give "已验证0/1". A
                            // decimal keeps its scale, so 5.00m prints as "5.00".
                            snsInfo = $"已验证{sns?.Count??0}/{updateStock??1}";
                        }
                    }
                    else
                    {
                        // Products without serial numbers show "-" instead of an empty string, as
                        // long as the industry check passed.
                        snsInfo = "-";
                    }
                }
                return snsInfo;
            }
        }
        /// <summary>
        /// 转货价
        /// </summary>
        public decimal? TransferPrice { set; get; }
        /// <summary>
        /// 扩展
        /// </summary>
        public string Attribute1 { get; set; }
        /// <summary>
        /// 扩展
        /// </summary>
        public string Attribute2 { get; set; }
        /// <summary>
        /// 扩展
        /// </summary>
        public string Attribute3 { get; set; }
        /// <summary>
        /// 扩展
        /// </summary>
        public string Attribute4 { get; set; }
        /// <summary>
        /// 扩展
        /// </summary>
        public string Attribute5 { get; set; }
        /// <summary>
        /// 扩展
        /// </summary>
        public string Attribute7 { get; set; }
        /// <summary>
        /// 扩展
        /// </summary>
        public string Attribute8 { get; set; }
        /// <summary>
        /// 扩展
        /// </summary>
        public string Attribute9 { get; set; }
        /// <summary>
        /// 扩展
        /// </summary>
        public string Attribute10 { get; set; }
        /// <summary>
        /// 商品信息
        /// </summary>
        public Product BelongProduct { get; set; }
        //美发行业批次批次相关
        public List<ProductBatchCost> lstBatchCosts { set; get; }
        /// <summary>
        /// Held beside lstBatchCosts, and nothing in this class keeps the string and the list in
        /// step.
        /// </summary>
        public string batchCosts { set; get; }
        public long? RepeatProductSpecUid { get; set; }
        //随货赠品（一物一码）
        public List<string> RFIDList { get; set; }
        /// <summary>
        /// A separate list from RFIDList. Both read null until assigned.
        /// </summary>
        public List<string> rfidCardEpcs { get; set; }
    }
    /// <summary>
    /// One batch share of an item. Its updateStock is a non-nullable decimal that reads 0 when
    /// unset, unlike the nullable updateStock on StockFlowsItem.
    /// </summary>
    [Serializable]
    public class StockFlowsItemBatch
    {
        public string batchNo { set; get; }
        /// <summary>
        /// Defaults to 0 rather than null, so a batch built without a quantity contributes nothing
        /// to any total computed from these entries.
        /// </summary>
        public decimal updateStock { set; get; }
        public string productionDate { set; get; }
        public string expiryDate { set; get; }
    }
}
