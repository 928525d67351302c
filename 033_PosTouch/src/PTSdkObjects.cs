/*
 * Plain data carriers for a point-of-sale program. They cover ticket lines that link to a product,
 * a guider, a promotion rule and their parent ticket, and ticket headers with a nested cashier and
 * customer. They also cover sign-in, app version, stock delivery and stock reply payloads, ticket
 * history, case-product links, cashier limits and category options. Nearly every member is a
 * property over a backing field, or an auto-property, with no checks, so null, zero and negative
 * values pass through as given. Logic lives only in the CategoryOption.CategoryId getter, the
 * attribute string builders of the ticket history types and the two constructors that copy
 * arguments. Every class is marked Serializable, and a few fields opt out with NonSerialized.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PosTouch
{
    /// <summary>
    /// One line of a ticket: prices, discount, quantity and totals, plus references to the product
    /// sold, a guider, a promotion rule and the ticket it belongs to. No figure is derived here, so
    /// totalAmount and totalProfit agree with price and quantity only if the caller keeps them so.
    /// The internal members (realPrice, Remark, IsRefund, isPoint, GroupUId, ProductAttributes) are
    /// not picked up by serializers that read only public properties.
    /// </summary>
    [Serializable]
    class SdkTicketItems
    {
        /// <summary>
        /// Purchase cost as supplied; nothing in this class computes totalProfit from it and
        /// sellPrice.
        /// </summary>
        private Decimal _buyPrice;

        private Decimal _customerDiscount;

        private Decimal _customerPrice;

        /// <summary>
        /// Line discount stored as given; no range is enforced, and it is never applied to
        /// sellPrice or totalAmount here.
        /// </summary>
        private Decimal _discount;

        /// <summary>
        /// Flag held as a long rather than a bool; any long is accepted, and its meaning is left to
        /// the code that reads it.
        /// </summary>
        private long _isCustomerDiscount;

        /// <summary>
        /// Same long-typed flag pattern as _isCustomerDiscount, with no range check on the stored
        /// value.
        /// </summary>
        private long _isCustomerPoint;

        private String _name;

        /// <summary>
        /// Decimal, so fractional quantities such as 0.5 are representable; zero and negatives are
        /// stored without complaint.
        /// </summary>
        private Decimal _quantity;

        /// <summary>
        /// Reference fields below start out null and stay null until a caller or deserializer fills
        /// them, so readers must check before dereferencing.
        /// </summary>
        private SdkGuider _sdkGuider;

        private SdkProduct _sdkProduct;

        private SdkPromotionRule _sdkPromotionRule;

        /// <summary>
        /// Back reference to the parent ticket. SdkTicket holds no list of items, so this link is
        /// the only connection between a line and its ticket.
        /// </summary>
        private SdkTicket _sdkTicket;

        private Decimal _sellPrice;
        /// <summary>
        /// 实际结账价格
        /// </summary>
        private Decimal _realPrice;

        private Decimal _totalAmount;

        private Decimal _totalProfit;

        /// <summary>
        /// Identifier of this line; nothing here checks that it is unique or non-zero.
        /// </summary>
        private long _uid;

        /// <summary>
        /// 菜品的备注消息
        /// </summary>
        [NonSerialized]
        private String _remark;
        /// <summary>
        /// _isRefund carries no NonSerialized attribute, so, unlike the remark and the two fields
        /// after it, it is kept by field-based serialization even though its property is internal.
        /// </summary>
        private int _isRefund;
        /// <summary>
        /// NonSerialized applies only to the one field that follows it, so each excluded field
        /// needs its own attribute.
        /// </summary>
        [NonSerialized]
        private Int32 _isPoint;
        /// <summary>
        /// Excluded like _isPoint, so after a field-based round trip this comes back as 0.
        /// </summary>
        [NonSerialized]
        private long groupUId;

        /// <summary>
        /// The public properties below only read and write their backing fields. Their lower-case
        /// names are the names a property-based serializer emits under default settings.
        /// </summary>
        public Decimal buyPrice
        {
            get
            {
                return this._buyPrice;
            }
            set
            {
                this._buyPrice = value;
            }
        }

        public Decimal customerDiscount
        {
            get
            {
                return this._customerDiscount;
            }
            set
            {
                this._customerDiscount = value;
            }
        }

        public Decimal customerPrice
        {
            get
            {
                return this._customerPrice;
            }
            set
            {
                this._customerPrice = value;
            }
        }

        public Decimal discount
        {
            get
            {
                return this._discount;
            }
            set
            {
                this._discount = value;
            }
        }

        public long isCustomerDiscount
        {
            get
            {
                return this._isCustomerDiscount;
            }
            set
            {
                this._isCustomerDiscount = value;
            }
        }

        public long isCustomerPoint
        {
            get
            {
                return this._isCustomerPoint;
            }
            set
            {
                this._isCustomerPoint = value;
            }
        }

        public String name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        public Decimal quantity
        {
            get
            {
                return this._quantity;
            }
            set
            {
                this._quantity = value;
            }
        }

        public SdkGuider sdkGuider
        {
            get
            {
                return this._sdkGuider;
            }
            set
            {
                this._sdkGuider = value;
            }
        }

        public SdkProduct sdkProduct
        {
            get
            {
                return this._sdkProduct;
            }
            set
            {
                this._sdkProduct = value;
            }
        }

        public SdkPromotionRule sdkPromotionRule
        {
            get
            {
                return this._sdkPromotionRule;
            }
            set
            {
                this._sdkPromotionRule = value;
            }
        }

        public SdkTicket sdkTicket
        {
            get
            {
                return this._sdkTicket;
            }
            set
            {
                this._sdkTicket = value;
            }
        }

        public Decimal sellPrice
        {
            get
            {
                return this._sellPrice;
            }
            set
            {
                this._sellPrice = value;
            }
        }

        /// <summary>
        /// 实际价格
        /// </summary>
        internal Decimal realPrice
        {
            get
            {
                return this._realPrice;
            }
            set
            {
                this._realPrice = value;
            }
        }

        public Decimal totalAmount
        {
            get
            {
                return this._totalAmount;
            }
            set
            {
                this._totalAmount = value;
            }
        }

        public Decimal totalProfit
        {
            get
            {
                return this._totalProfit;
            }
            set
            {
                this._totalProfit = value;
            }
        }

        public long uid
        {
            get
            {
                return this._uid;
            }
            set
            {
                this._uid = value;
            }
        }

        /// <summary>
        /// Reads and writes the NonSerialized remark field, so a value set here is lost after a
        /// field-based round trip.
        /// </summary>
        internal String Remark
        {
            get
            {
                return _remark;
            }
            set
            {
                _remark = value;
            }
        }

        internal int IsRefund
        {
            get
            {
                return _isRefund;
            }

            set
            {
                _isRefund = value;
            }
        }

        /// <summary>
        /// Int32, while the public isCustomerPoint flag is a long; the two are independent fields,
        /// and neither is derived from the other.
        /// </summary>
        internal Int32 isPoint
        {
            get
            {
                return _isPoint;
            }

            set
            {
                _isPoint = value;
            }
        }

        internal long GroupUId
        {
            get
            {
                return groupUId;
            }

            set
            {
                groupUId = value;
            }
        }

        /// <summary>
        /// Auto-property of an externally defined attribute type. It starts out null, so callers
        /// must create the list before adding to it.
        /// </summary>
        internal List<PeltaLin.Domain.Objects.ProductAttribute> ProductAttributes
        {
            get; set;
        }
    }

    /// <summary>
    /// Guider record with identity, enable flag and timestamps only. The DateTime members default
    /// to DateTime.MinValue when never set.
    /// </summary>
    [Serializable]
    class SdkGuider
    {
        private DateTime _createdDatetime;

        private long _enable;

        private long _uid;

        private DateTime _updatedDatetime;

        public DateTime createdDatetime
        {
            get
            {
                return this._createdDatetime;
            }
            set
            {
                this._createdDatetime = value;
            }
        }

        public long enable
        {
            get
            {
                return this._enable;
            }
            set
            {
                this._enable = value;
            }
        }

        public long uid
        {
            get
            {
                return this._uid;
            }
            set
            {
                this._uid = value;
            }
        }

        public DateTime updatedDatetime
        {
            get
            {
                return this._updatedDatetime;
            }
            set
            {
                this._updatedDatetime = value;
            }
        }
    }

    /// <summary>
    /// Product master data: codes, descriptive attributes, prices, stock limits, flags and
    /// category. Prices and stock are decimal while maxStock and minStock are double, so comparing
    /// stock with a limit needs an explicit cast, because C# has no implicit conversion between
    /// decimal and double.
    /// </summary>
    [Serializable]
    class SdkProduct
    {
        /// <summary>
        /// The four free-form attribute strings are stored as given; nothing here parses or
        /// validates them.
        /// </summary>
        private String _attribute1;

        private String _attribute2;

        private String _attribute3;

        private String _attribute4;

        private String _barcode;

        private Decimal _buyPrice;

        private DateTime _createdDatetime;

        private Decimal _customerPrice;

        private String _description;

        /// <summary>
        /// Flags in this class are longs with no range check; the meaning of each value is decided
        /// by the code that reads them.
        /// </summary>
        private long _enable;

        private long _isCustomerDiscount;

        private long _isGift;

        private long _isPoint;

        /// <summary>
        /// Double-typed stock bound; see the class note on converting between it and the decimal
        /// stock.
        /// </summary>
        private Double _maxStock;

        private Double _minStock;

        private String _name;

        /// <summary>
        /// Stored as supplied; nothing in this class derives it from name.
        /// </summary>
        private String _pinyin;

        private DateTime _productionDate;

        /// <summary>
        /// The category is a nested type of SdkProduct. It is not the
        /// PeltaLin.Domain.Objects.Category type used by CategoryOption.
        /// </summary>
        private SdkProduct.SdkCategory _sdkCategory;

        private Decimal _sellPrice;

        /// <summary>
        /// A second sell price kept alongside sellPrice; this class never chooses between the two.
        /// </summary>
        private Decimal _sellPrice2;

        private Decimal _stock;

        private long _uid;

        private DateTime _updatedDatetime;

        /// <summary>
        /// An int, unlike the long-typed flags above, so assigning one of those flags to it needs a
        /// cast.
        /// </summary>
        private int _isCaseProduct;

        public String attribute1
        {
            get
            {
                return this._attribute1;
            }
            set
            {
                this._attribute1 = value;
            }
        }

        public String attribute2
        {
            get
            {
                return this._attribute2;
            }
            set
            {
                this._attribute2 = value;
            }
        }

        public String attribute3
        {
            get
            {
                return this._attribute3;
            }
            set
            {
                this._attribute3 = value;
            }
        }

        public String attribute4
        {
            get
            {
                return this._attribute4;
            }
            set
            {
                this._attribute4 = value;
            }
        }

        public String barcode
        {
            get
            {
                return this._barcode;
            }
            set
            {
                this._barcode = value;
            }
        }

        public Decimal buyPrice
        {
            get
            {
                return this._buyPrice;
            }
            set
            {
                this._buyPrice = value;
            }
        }

        public DateTime createdDatetime
        {
            get
            {
                return this._createdDatetime;
            }
            set
            {
                this._createdDatetime = value;
            }
        }

        public Decimal customerPrice
        {
            get
            {
                return this._customerPrice;
            }
            set
            {
                this._customerPrice = value;
            }
        }

        public String description
        {
            get
            {
                return this._description;
            }
            set
            {
                this._description = value;
            }
        }

        public long enable
        {
            get
            {
                return this._enable;
            }
            set
            {
                this._enable = value;
            }
        }

        public long isCustomerDiscount
        {
            get
            {
                return this._isCustomerDiscount;
            }
            set
            {
                this._isCustomerDiscount = value;
            }
        }

        public long isGift
        {
            get
            {
                return this._isGift;
            }
            set
            {
                this._isGift = value;
            }
        }

        public long isPoint
        {
            get
            {
                return this._isPoint;
            }
            set
            {
                this._isPoint = value;
            }
        }

        public Double maxStock
        {
            get
            {
                return this._maxStock;
            }
            set
            {
                this._maxStock = value;
            }
        }

        public Double minStock
        {
            get
            {
                return this._minStock;
            }
            set
            {
                this._minStock = value;
            }
        }

        public String name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        public String pinyin
        {
            get
            {
                return this._pinyin;
            }
            set
            {
                this._pinyin = value;
            }
        }

        public DateTime productionDate
        {
            get
            {
                return this._productionDate;
            }
            set
            {
                this._productionDate = value;
            }
        }

        public SdkProduct.SdkCategory sdkCategory
        {
            get
            {
                return this._sdkCategory;
            }
            set
            {
                this._sdkCategory = value;
            }
        }

        public Decimal sellPrice
        {
            get
            {
                return this._sellPrice;
            }
            set
            {
                this._sellPrice = value;
            }
        }

        public Decimal sellPrice2
        {
            get
            {
                return this._sellPrice2;
            }
            set
            {
                this._sellPrice2 = value;
            }
        }

        public Decimal stock
        {
            get
            {
                return this._stock;
            }
            set
            {
                this._stock = value;
            }
        }

        public long uid
        {
            get
            {
                return this._uid;
            }
            set
            {
                this._uid = value;
            }
        }

        public DateTime updatedDatetime
        {
            get
            {
                return this._updatedDatetime;
            }
            set
            {
                this._updatedDatetime = value;
            }
        }

        public int isCaseProduct
        {
            get
            {
                return this._isCaseProduct;
            }
            set
            {
                this._isCaseProduct = value;
            }
        }

        /// <summary>
        /// Nested category carried by a product. Its updatedDatetime is nullable, so a missing
        /// update time reads as null rather than DateTime.MinValue, whereas createdDatetime still
        /// defaults to MinValue.
        /// </summary>
        [Serializable]
        internal class SdkCategory
        {
            private DateTime _createdDatetime;

            private long _enable;

            private String _name;

            private long _uid;

            private DateTime? _updatedDatetime;

            public DateTime createdDatetime
            {
                get
                {
                    return this._createdDatetime;
                }
                set
                {
                    this._createdDatetime = value;
                }
            }

            public long enable
            {
                get
                {
                    return this._enable;
                }
                set
                {
                    this._enable = value;
                }
            }

            public String name
            {
                get
                {
                    return this._name;
                }
                set
                {
                    this._name = value;
                }
            }

            public long uid
            {
                get
                {
                    return this._uid;
                }
                set
                {
                    this._uid = value;
                }
            }

            public DateTime? updatedDatetime
            {
                get
                {
                    return this._updatedDatetime;
                }
                set
                {
                    this._updatedDatetime = value;
                }
            }
        }
    }
    /// <summary>
    /// Public, unlike most classes here, and carries only an identifier and an enable flag, with no
    /// rule details.
    /// </summary>
    [Serializable]
    public class SdkPromotionRule
    {
        private long _enable;

        private long _uid;

        public long enable
        {
            get
            {
                return this._enable;
            }
            set
            {
                this._enable = value;
            }
        }

        public long uid
        {
            get
            {
                return this._uid;
            }
            set
            {
                this._uid = value;
            }
        }
    }

    /// <summary>
    /// Ticket header: time, discount, rounding, totals, payment method, serial number, web order
    /// number, status flags and the cashier and customer. It lists no items; each SdkTicketItems
    /// points back to its ticket instead.
    /// </summary>
    [Serializable]
    class SdkTicket
    {
        private DateTime _datetime;

        private Decimal _discount;

        /// <summary>
        /// locked, refund and reversed are long flags stored as given; nothing here stops a ticket
        /// from having several set at once.
        /// </summary>
        private long _locked;

        private String _payMethod;

        private long _refund;

        private long _reversed;

        /// <summary>
        /// Stored as given; no total in this class is adjusted by it.
        /// </summary>
        private Decimal _rounding;

        private SdkTicket.SdkCashier _sdkCashier;

        private SdkTicket.SdkCustomer _sdkCustomer;

        private String _sn;

        /// <summary>
        /// Not recomputed from any item lines; it reflects whatever the source supplied.
        /// </summary>
        private Decimal _totalAmount;

        private Decimal _totalProfit;

        private long _uid;

        /// <summary>
        /// May be null when the source supplies none; nothing here requires it.
        /// </summary>
        private String _webOrderNo;

        public DateTime datetime
        {
            get
            {
                return this._datetime;
            }
            set
            {
                this._datetime = value;
            }
        }

        public Decimal discount
        {
            get
            {
                return this._discount;
            }
            set
            {
                this._discount = value;
            }
        }

        public long locked
        {
            get
            {
                return this._locked;
            }
            set
            {
                this._locked = value;
            }
        }

        public String payMethod
        {
            get
            {
                return this._payMethod;
            }
            set
            {
                this._payMethod = value;
            }
        }

        public long refund
        {
            get
            {
                return this._refund;
            }
            set
            {
                this._refund = value;
            }
        }

        public long reversed
        {
            get
            {
                return this._reversed;
            }
            set
            {
                this._reversed = value;
            }
        }

        public Decimal rounding
        {
            get
            {
                return this._rounding;
            }
            set
            {
                this._rounding = value;
            }
        }

        public SdkTicket.SdkCashier sdkCashier
        {
            get
            {
                return this._sdkCashier;
            }
            set
            {
                this._sdkCashier = value;
            }
        }

        public SdkTicket.SdkCustomer sdkCustomer
        {
            get
            {
                return this._sdkCustomer;
            }
            set
            {
                this._sdkCustomer = value;
            }
        }

        public String sn
        {
            get
            {
                return this._sn;
            }
            set
            {
                this._sn = value;
            }
        }

        public Decimal totalAmount
        {
            get
            {
                return this._totalAmount;
            }
            set
            {
                this._totalAmount = value;
            }
        }

        public Decimal totalProfit
        {
            get
            {
                return this._totalProfit;
            }
            set
            {
                this._totalProfit = value;
            }
        }

        public long uid
        {
            get
            {
                return this._uid;
            }
            set
            {
                this._uid = value;
            }
        }

        public String webOrderNo
        {
            get
            {
                return this._webOrderNo;
            }
            set
            {
                this._webOrderNo = value;
            }
        }

        /// <summary>
        /// Cashier account attached to a ticket: name, job number, phone, password, two Int32 auth
        /// values, enable flag and timestamps. The auth values are Int32 while enable is a long, so
        /// they do not share one flag type.
        /// </summary>
        [Serializable]
        internal class SdkCashier
        {
            private Int32 _authFrontend;

            private Int32 _authBackend;

            private DateTime _createdDatetime;

            private long _enable;

            private String _jobNumber;

            private String _name;

            private String _password;

            /// <summary>
            /// Starts out null until assigned, so callers must check before iterating.
            /// </summary>
            private List<SdkCashierAuths> _sdkCashierAuths;

            private String _tel;

            private long _uid;

            private DateTime _updatedDatetime;

            public Int32 authFrontend
            {
                get
                {
                    return this._authFrontend;
                }
                set
                {
                    this._authFrontend = value;
                }
            }

            public Int32 authBackend
            {
                get
                {
                    return this._authBackend;
                }
                set
                {
                    this._authBackend = value;
                }
            }

            public DateTime createdDatetime
            {
                get
                {
                    return this._createdDatetime;
                }
                set
                {
                    this._createdDatetime = value;
                }
            }

            public long enable
            {
                get
                {
                    return this._enable;
                }
                set
                {
                    this._enable = value;
                }
            }

            public String jobNumber
            {
                get
                {
                    return this._jobNumber;
                }
                set
                {
                    this._jobNumber = value;
                }
            }

            public String name
            {
                get
                {
                    return this._name;
                }
                set
                {
                    this._name = value;
                }
            }

            public String password
            {
                get
                {
                    return this._password;
                }
                set
                {
                    this._password = value;
                }
            }

            public List<SdkCashierAuths> sdkCashierAuths
            {
                get
                {
                    return this._sdkCashierAuths;
                }
                set
                {
                    this._sdkCashierAuths = value;
                }
            }

            public String tel
            {
                get
                {
                    return this._tel;
                }
                set
                {
                    this._tel = value;
                }
            }

            public long uid
            {
                get
                {
                    return this._uid;
                }
                set
                {
                    this._uid = value;
                }
            }

            public DateTime updatedDatetime
            {
                get
                {
                    return this._updatedDatetime;
                }
                set
                {
                    this._updatedDatetime = value;
                }
            }
            [Serializable]
            internal class SdkCashierAuths
            {
                public SdkCashierAuths()
                {
                }
            }
        }

        /// <summary>
        /// Customer reference on a ticket: identity, creation date, credit and enable flag. credit
        /// is a long, so fractional amounts cannot be held.
        /// </summary>
        [Serializable]
        internal class SdkCustomer
        {
            private DateTime _createdDate;

            private long _credit;

            private long _enable;

            private long _uid;

            public DateTime createdDate
            {
                get
                {
                    return this._createdDate;
                }
                set
                {
                    this._createdDate = value;
                }
            }

            public long credit
            {
                get
                {
                    return this._credit;
                }
                set
                {
                    this._credit = value;
                }
            }

            public long enable
            {
                get
                {
                    return this._enable;
                }
                set
                {
                    this._enable = value;
                }
            }

            public long uid
            {
                get
                {
                    return this._uid;
                }
                set
                {
                    this._uid = value;
                }
            }
        }
    }



    /// <summary>
    /// Sign-in request body with account, password, terminal type and client device identifier.
    /// </summary>
    [Serializable]
    class SdkUserSignin
    {
        /// <summary>
        /// Leaves every property at its default (null strings, terminalType 0) for filling by
        /// setters or a deserializer.
        /// </summary>
        public SdkUserSignin()
        {

        }

        /// <summary>
        /// Copies only Account and Password from the owner. A null vUser throws
        /// NullReferenceException, and terminalType stays 0 and clientDeviceUid null until set
        /// separately.
        /// </summary>
        public SdkUserSignin(PeltaLin.Domain.Objects.Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }

        public string account
        {
            get;set;
        }
        public string password
        {
            get;set;
        }
        public int terminalType
        {
            get; 
            set;
        }
        public string clientDeviceUid
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Adds one version payload to JsonResult; SdkVersion stays null when the response carries
    /// none.
    /// </summary>
    [Serializable]
    class AppVersion :JsonResult
    {
        private SdkVersion sdkVersion;

        public SdkVersion SdkVersion
        {
            get { return sdkVersion; }
            set { sdkVersion = value; }
        }
    }

    /// <summary>
    /// Version record with number, checksum string, download address, quiet setting and creation
    /// time. Number is a decimal, so 2.10 and 2.1 compare equal and 2.9 is greater than 2.10.
    /// </summary>
    [Serializable]
    class SdkVersion
    {
        private decimal number;
        /// <summary>
        /// Stored as a string only; nothing in this class computes or compares it against
        /// downloaded content.
        /// </summary>
        private string md5;
        private string url;
        /// <summary>
        /// An int with no range check; the meaning of each value is left to the code that reads it.
        /// </summary>
        private int quiet;
        private DateTime createdDatetime;

        public decimal Number
        {
            get { return number; }
            set { this.number = value; }
        }
        public string Md5
        {
            get { return md5; }
            set { this.md5 = value; }
        }
        public string Url
        {
            get { return url; }
            set { this.url = value; }
        }
        public int Quiet
        {
            get { return quiet; }
            set { this.quiet = value; }
        }
        public DateTime CreatedDatetime
        {
            get { return createdDatetime; }
            set { this.createdDatetime = value; }
        }
    }

    /// <summary>
    /// Delivery record: number, item lines, creation time and the ids that tie it to a product
    /// request, its split, a stock flow and a user. items is null until set.
    /// </summary>
    [Serializable]
    public class StockFlowDelivery
    {
        public string deliveryNo { get; set; }
        public List<ProductItem> items { get; set; }
        public DateTime createdDateTime { get; set; }
        public long productRequestId { get; set; }
        public long productRequestSplitId { get; set; }
        public long stockflowId { get; set; }
        public long uid { get; set; }
        public long userId { get; set; }
    }

    /// <summary>
    /// One delivery line. checkQuantity is decimal, so fractional counts are allowed, and no check
    /// ties it to any ordered amount.
    /// </summary>
    [Serializable]
    public class ProductItem
    {
        public long checkDeliveryUid { get; set; }
        public long checkDeliveryUserId { get; set; }
        public DateTime createdDateTime { get; set; }
        public long id { get; set; }
        public long productUid { get; set; }
        public long productUnitUid { get; set; }
        public decimal checkQuantity { get; set; }
    }
    /// <summary>
    /// Extends Owner, so it carries whatever Owner holds, and adds a sync record, the variance
    /// lines and the cashier identifier. Both added reference properties start out null.
    /// </summary>
    [Serializable]
    class SdkReplyStock : PeltaLin.Domain.Objects.Owner
    {
        public SdkSync sdkSync
        {
            get;set;
        }
        public List<SdkStockFlowVariance> sdkStockFlowVariances
        {
            get; set;
        }
        public long cashierUid
        {
            get; set;
        }

        /// <summary>
        /// Sync status record. confirmed and hasSent are ints rather than bools, and syncTypeNumber
        /// uses SyncTypeEnum, which is defined elsewhere.
        /// </summary>
        [Serializable]
        public class SdkSync
        {
            public long uid
            {
                get; set;
            }
            public int confirmed
            {
                get;set;
            }
            public int hasSent
            {
                get; set;
            }
            public SyncTypeEnum syncTypeNumber
            {
                get; set;
            }
            public string remarks
            {
                get; set;
            }
            public DateTime datetime
            {
                get; set;
            }
        }
        /// <summary>
        /// Actual counted quantities for one product, with serial numbers and batch entries.
        /// </summary>
        [Serializable]
        public class SdkStockFlowVariance
        {
            /// <summary>
            /// Parameterless form for deserializers; actualSns and batchNos start out null.
            /// </summary>
            public SdkStockFlowVariance()
            {
            }
            /// <summary>
            /// Copies the four arguments as given. sns is stored by reference, so later changes to
            /// the caller's list show up here, and batchNos is left null.
            /// </summary>
            public SdkStockFlowVariance(long productUid, decimal qty, decimal giftQty, List<string> sns)
            {
                this.productUid = productUid;
                this.actualQuantity = qty;
                this.actualGiftQuantity = giftQty;
                this.actualSns = sns;
            }
            public decimal actualQuantity
            {
                get; set;
            }
            public decimal actualGiftQuantity
            {
                get;set;
            }
            public long productUid
            {
                get; set;
            }
            public List<String> actualSns
            {
                get; set;
            }
            /// <summary>
            /// Not set by either constructor, so it stays null unless assigned.
            /// </summary>
            public List<ProductBatchDropItem> batchNos { get; set; }
        }
    }
    /// <summary>
    /// Adds a ticket history payload to JsonResult; data is null when the response has none.
    /// </summary>
    [Serializable]
    class TbkTicketHistoryResult : JsonResult
    {
        public TbkTicketHistory data { get; set; }
        
    }
    /// <summary>
    /// History of tickets, each with its lines and each line with its attributes. Totals are stored
    /// as supplied; nothing here sums ticketItems into totalAmount.
    /// </summary>
    [Serializable]
    class TbkTicketHistory
    {
        public List<Ticket> tickets { get; set; }
        [Serializable]
        public class Ticket
        {
            public decimal discount { get; set; }
            public DateTime datetime { get; set; }
            public string sn { get; set; }
            public List<TicketItem> ticketItems { get; set; }

            public decimal totalAmount { get; set; }
        }
        [Serializable]
        public class TicketItem
        {
            public long productUid { get; set; }
            public decimal discount { get; set; }
            public string name { get; set; }
            public decimal quantity { get; set; }
            public decimal sellPrice { get; set; }
            public List<ItemAttribute> ticketItemAttributes { get; set; }
            public decimal totalAmount { get; set; }
            /// <summary>
            /// Joins every attribute's ToString with no separator. A null list or an empty list
            /// both give an empty string. Two attributes {Size, Large} and {Ice, Less} give
            /// "Size(Large)Ice(Less)".
            /// </summary>
            public string ToStringForAttr()
            {
                var str = "";
                // Guards only the list itself; a null entry inside it would throw when its
                // ToString is called.
                if (ticketItemAttributes != null)
                {
                    foreach (var item in ticketItemAttributes)
                    {
                        str += item.ToString();
                    }
                }
                return str;
            }
        }
        [Serializable]
        public class ItemAttribute
        {
            public string attributeGroup { get; set; }
            public string attributeName { get; set; }
            public string attributeValue { get; set; }

            /// <summary>
            /// Formats as name(value) and leaves out attributeGroup. Null parts concatenate as
            /// empty text, so a null value gives "Size()" and both null give "()".
            /// </summary>
            public override string ToString()
            {
                return attributeName + "(" + attributeValue + ")";
            }
        }
    }
    /// <summary>
    /// One component of a case product. caseProductUid names the case, caseItemProductUid the
    /// product it contains, and caseItemProductQuantity how many; nothing here checks that the two
    /// uids differ.
    /// </summary>
    [Serializable]
    public class CaseProductItemForRetail
    {
        public long uid
        {
            get;
            set;
        }

        public long caseProductUid
        {
            get;
            set;
        } 
        public long caseItemProductUid
        { 
            get;
            set;
        }
        public decimal caseItemProductQuantity
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Per-cashier limits. The nullable members read null when no value was supplied, which is
    /// distinct from 0. UserId is an int while CashierUid is a long.
    /// </summary>
    [Serializable]
    class CashierExt
    {
        public int UserId
        {
            get;set;
        }
        public long CashierUid
        {
            get;set;
        }

        /// <summary>
        /// Nullable int; no range such as 0 to 100 is enforced here.
        /// </summary>
        public int? LowestDiscount
        {
            get;set;
        }
        /// <summary>
        /// 最低折扣后价格
        /// </summary>
        public decimal? LowestDiscountPrice
        {
            get;set;
        }
        /// <summary>
        /// 限制撤单时间
        /// </summary>
        public int? CancelTicketDaysLimit
        {
            get;set;
        }
    }
    /// <summary>
    /// Per-category display and discount settings. CategoryId reads through to the attached
    /// category when there is one.
    /// </summary>
    [Serializable]
    public class CategoryOption
    {
        private Int64 categoryId;
        /// <summary>
        /// Double and nullable, unlike the decimal prices elsewhere; null means no discount value
        /// was supplied.
        /// </summary>
        private Double? discount;
        private String eShopDisplayName;
        /// <summary>
        /// A long, while HideFromClient is an int auto-property; the two are set independently.
        /// </summary>
        private Int64 hideFromEShop;
        private Int64 categoryOrder;

        private PeltaLin.Domain.Objects.Category sdkCategory;

        /// <summary>
        /// The attached category's uid wins when SdkCategory is non-null and its uid is not 0;
        /// otherwise the stored field is returned.
        /// </summary>
        public long CategoryId
        {
            get
            {
                // With SdkCategory.uid 9 and the field 5, this returns 9. With SdkCategory null or
                // its uid 0, it returns 5.
                if (this.SdkCategory != null && this.SdkCategory.uid != 0) return this.SdkCategory.uid;
                return this.categoryId;
            }
            // Writes only the backing field, so while an attached category has a non-zero uid, a
            // value set here does not show on read.
            set { this.categoryId = value; }
        }

        public double? Discount
        {
            get { return discount; }
            set { this.discount = value; }
        }

        public string EShopDisplayName
        {
            get { return eShopDisplayName; }
            set { this.eShopDisplayName = value; }
        }

        public long HideFromEShop
        {
            get { return hideFromEShop; }
            set { this.hideFromEShop = value; }
        }

        public int HideFromClient { get; set; }

        public long CategoryOrder
        {
            get { return categoryOrder; }
            set { this.categoryOrder = value; }
        }
        /// <summary>
        /// Replacing or clearing this changes what CategoryId returns, without any setter call on
        /// CategoryId.
        /// </summary>
        public PeltaLin.Domain.Objects.Category SdkCategory
        {
            get { return sdkCategory; }
            set { this.sdkCategory = value; }
        }
    }
}
