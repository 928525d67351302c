/*
 * Holds one supplier's contact and status data, with optional links to a product. CreateSupplier
 * fills it from a DataRow that can also hold supplier–product link columns. When that row names a
 * supplier Uid above zero, it also builds a SupplierRange for the product and attaches it.
 * Otherwise the range stays null. Apart from gender, the string fields start as string.Empty, so a
 * Supplier made with new has empty rather than null text until values are assigned.
 */
using System;
using System.Data;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 供应商信息
    /// </summary>
    [Serializable]
    public class Supplier
    {
        /// <summary>
        /// Uid
        /// </summary>
        private long _uId;

        /// <summary>
        /// Uid
        /// </summary>
        public long uid
        {
            get
            {
                return this._uId;
            }
            set
            {
                this._uId = value;
            }
        }

        /// <summary>
        /// 名称
        /// </summary>
        private string _name = string.Empty;

        /// <summary>
        /// 名称
        /// </summary>
        public string name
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

        /// <summary>
        /// 编号
        /// </summary>
        private string _number = string.Empty;

        /// <summary>
        /// 编号
        /// </summary>
        public string number
        {
            get
            {
                return this._number;
            }
            set
            {
                this._number = value;
            }
        }

        /// <summary>
        /// 联系人
        /// </summary>
        private string _linkman = string.Empty;

        /// <summary>
        /// 联系人
        /// </summary>
        public string linkman
        {
            get
            {
                return this._linkman;
            }
            set
            {
                this._linkman = value;
            }
        }

        /// <summary>
        /// Unlike the other text fields, gender has no initializer, so on a new instance it is
        /// null, not empty.
        /// </summary>
        private string _gender;

        public string gender
        {
            get
            {
                return this._gender;
            }
            set
            {
                this._gender = value;
            }
        }
        /// <summary>
        /// 电话
        /// </summary>
        private string _tel = string.Empty;

        /// <summary>
        /// 电话
        /// </summary>
        public string tel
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

        /// <summary>
        /// 电子邮件
        /// </summary>
        private string _email = string.Empty;

        /// <summary>
        /// 电子邮件
        /// </summary>
        public string email
        {
            get
            {
                return this._email;
            }
            set
            {
                this._email = value;
            }
        }

        /// <summary>
        /// 地址
        /// </summary>
        private string _address = string.Empty;

        /// <summary>
        /// 地址
        /// </summary>
        public string address
        {
            get
            {
                return this._address;
            }
            set
            {
                this._address = value;
            }
        }

        /// <summary>
        /// 备注
        /// </summary>
        private string _remarks = string.Empty;

        /// <summary>
        /// 备注
        /// </summary>
        public string remarks
        {
            get
            {
                return this._remarks;
            }
            set
            {
                this._remarks = value;
            }
        }

        /// <summary>
        /// 启用状态
        /// </summary>
        private long _enable;

        /// <summary>
        /// 启用状态
        /// </summary>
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

        /// <summary>
        /// Nullable, so "no time recorded" stays distinct from DateTime.MinValue. The same holds
        /// for the update time below.
        /// </summary>
        private DateTime? _createdDatetime;

        public DateTime? createdDatetime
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

        private DateTime? _updatedDatetime;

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


        /// <summary>
        /// Null unless CreateSupplier found a positive supplierUid in the row. Callers must check
        /// for null before reading the range's prices or default flag.
        /// </summary>
        public SupplierRange SupplierRange { get; set; }

        /// <summary>
        /// Needs a row with every column read below, including the link columns, even when it
        /// carries no product link. The supplier's own id is read from uid, and the link's id is
        /// read separately from supplierUid.
        /// </summary>
        public static Supplier CreateSupplier(DataRow row)
        {
            // Each row value replaces the matching field initializer, so the string.Empty defaults
            // apply only to suppliers not built here.
            var supplier = new Supplier()
            {
                uid = row.GetValue<long>("uid"),
                name = row.GetValue<string>("name"),
                number = row.GetValue<string>("number"),
                linkman = row.GetValue<string>("linkman"),
                gender = row.GetValue<string>("gender"),
                tel = row.GetValue<string>("tel"),
                email = row.GetValue<string>("email"),
                address = row.GetValue<string>("address"),
                remarks = row.GetValue<string>("remarks"),
                enable = row.GetValue<long>("enable"),
                createdDatetime = row.GetValue<DateTime?>("createdDatetime"),
                updatedDatetime = row.GetValue<DateTime?>("updatedDatetime")
            };

            // The row's supplierUid decides whether a link exists. If it is 0 or negative, no
            // range is built. If it is 12, a range is built with SupplierUid 12 and the row's
            // productUid, prices and default flag.
            if (row.GetValue<long>("supplierUid") > 0)
            {
                // userId is not read from the row, so a range built here keeps 0 in that field.
                // LastBuyPrice and BuyPrice remain nullable, so a missing price is not the same as
                // a price of zero.
                supplier.SupplierRange = new SupplierRange()
                {
                    ProductUid = row.GetValue<long>("productUid"),
                    SupplierUid = row.GetValue<long>("supplierUid"),
                    SourceType = row.GetValue<int>("sourceType"),
                    LastBuyPrice = row.GetValue<decimal?>("lastBuyPrice"),
                    BuyPrice = row.GetValue<decimal?>("buyPrice"),
                    IsDefault = row.GetValue<int>("isDefault")
                };
            }
            return supplier;
        }
    }
}
