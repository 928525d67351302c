/*
 * Represents one product line booked on an appointment. A line is built in one of two ways: by the
 * constructors, which take a fresh uid from UIdGenerator, or from a database row by Create, which
 * copies only the columns that are present and non-null. Create also deserialises the line's
 * attributes from a JSON column into AppointmentProductAttribute items. AppointmentProductInfo
 * wraps a standard package object.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;
using System;
using System.Collections.Generic;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 预约预订商品项
    /// </summary>
    [Serializable]
    public class AppointmentProduct
    {
        /// <summary>
        /// Used by Create, which fills fields afterwards; until then numeric members are 0 and
        /// references are null.
        /// </summary>
        public AppointmentProduct() { }

        /// <summary>
        /// Builds a line for one unit of the given product; each call asks UIdGenerator for a new
        /// uid.
        /// </summary>
        public AppointmentProduct(long pUId)
        {
            this.uid = UIdGenerator.CreateNew();
            this.productUid = pUId;
            this.quantity = 1;
        }

        /// <summary>
        /// Same as the single-argument constructor but with a caller-given quantity, which is not
        /// checked, so 0 or negative values pass through.
        /// </summary>
        public AppointmentProduct(long pUId, decimal quantity)
        {
            this.uid = UIdGenerator.CreateNew();
            this.productUid = pUId;
            this.quantity = quantity;
        }

        public long uid { get; set; }
        public long productUid { get; set; }
        public string barcode { get; set; }
        public decimal quantity { get; set; }
        public decimal sellPrice { get; set; }
        public long? productUnitUid { get; set; }
        public string remarks { get; set; }
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string ProductName { get; set; }

        public long groupBatchUid { get; set; }

        /// <summary>
        /// 组合产品批次UID, 传GroupBatchUid | 组合产品识别   PromotionComboGroupUid 等同于 GroupUid
        /// </summary>
        public long promotionComboGroupUid { get; set; }


        /// <summary>
        /// 产品类型 0=普通产品 1=组合产品
        /// </summary>
        public int productType { get; set; }


        public string discountDetails { get; set; }


        public string attribute4 { get; set; }

        public int crossStoreKdsSettingUserId { get; set; }

        public long crossStoreKdsSettingUid { get; set; }

        /// <summary>
        /// 预约单商品小计（本地显示使用）
        /// </summary>
        public decimal? appointAmount { get; set; }
        /// <summary>
        /// 预约单单项折扣（本地显示使用）
        /// </summary>
        public decimal? appointDiscount { get; set; }

        /// <summary>
        /// 通用属性
        /// </summary>
        public int? discountType { get; set; }

        /// <summary>
        /// 预约菜品属性集合
        /// </summary>
        public List<AppointmentProductAttribute> attributes { get; set; }

        /// <summary>
        /// 服务卡Uid
        /// </summary>
        public long customerPassProductUid { get; set; }

        /// <summary>
        /// 分类
        /// </summary>
        public long? CategoryUId { get; set; }

        public long appointmentUid { get; set; }

        public string clientNeedHelpJson { get; set; }

        /// <summary>
        /// 对应商品的Product里面的INFO对象（本地显示使用）
        /// </summary>
        public string productInfoJson { get; set; }

        /// <summary>
        /// Maps one DataRow to a product line. Each field is copied only when its column exists in
        /// the row's table and holds a non-DBNull value; otherwise the field keeps its default. A
        /// partial query result therefore still yields an object, with missing data as 0 or null.
        /// Being internal, it is callable only from this assembly.
        /// </summary>
        internal static AppointmentProduct Create(DataRow row)
        {
            var item = new AppointmentProduct();
            if (row.Table.Columns.Contains("uid"))
            {
                // The direct (long) unbox requires the column to hold a boxed Int64; a value read
                // as Int32 or decimal throws InvalidCastException. The same applies to every typed
                // cast below.
                if (DBNull.Value != row["uid"])
                    item.uid = (long)row["uId"];
            }
            if (row.Table.Columns.Contains("productUid"))
            {
                if (DBNull.Value != row["productUid"])
                    item.productUid = (long)row["productUid"];
            }
            if (row.Table.Columns.Contains("quantity"))
            {
                if (DBNull.Value != row["quantity"])
                    item.quantity = (decimal)row["quantity"];
            }
            if (row.Table.Columns.Contains("sellPrice"))
            {
                if (DBNull.Value != row["sellPrice"])
                {
                    // Seeding appointAmount from sellPrice gives rows without their own
                    // appointAmount a subtotal equal to the sell price.
                    item.sellPrice = (decimal)row["sellPrice"];
                    item.appointAmount = item.sellPrice;
                }
            }
            if (row.Table.Columns.Contains("productUnitUid"))
            {
                if (DBNull.Value != row["productUnitUid"])
                    item.productUnitUid = (long)row["productUnitUid"];
            }
            if (row.Table.Columns.Contains("remarks"))
            {
                if (DBNull.Value != row["remarks"])
                    item.remarks = (string)row["remarks"];
            }
            if (row.Table.Columns.Contains("groupBatchUid"))
            {
                if (DBNull.Value != row["groupBatchUid"])
                    item.groupBatchUid = (long)row["groupBatchUid"];
            }
            if (row.Table.Columns.Contains("promotionComboGroupUid"))
            {
                if (DBNull.Value != row["promotionComboGroupUid"])
                    item.promotionComboGroupUid = (long)row["promotionComboGroupUid"];
            }
            if (row.Table.Columns.Contains("productType"))
            {
                if (DBNull.Value != row["productType"])
                    item.productType = (int)row["productType"];
            }
            if (row.Table.Columns.Contains("discountDetails"))
            {
                if (DBNull.Value != row["discountDetails"])
                    item.discountDetails = (string)row["discountDetails"];
            }
            // The column must hold JSON text, which JsonHelper turns into the attribute list; a
            // non-string value fails the (string) cast.
            if (row.Table.Columns.Contains("attributes"))
            {
                if (DBNull.Value != row["attributes"])
                    item.attributes = JsonHelper.ToObject <List<AppointmentProductAttribute>>((string)row["attributes"]);
            }
            if (row.Table.Columns.Contains("appointmentUid"))
            {
                if (DBNull.Value != row["appointmentUid"])
                    item.appointmentUid = (long)row["appointmentUid"];
            }
            // Runs after the sellPrice step, so a non-null appointAmount column overrides the
            // seeded value. For example, sellPrice 12.50 with appointAmount 10.00 gives 10.00,
            // while a DBNull appointAmount leaves 12.50.
            if (row.Table.Columns.Contains("appointAmount"))
            {
                if (DBNull.Value != row["appointAmount"])
                    item.appointAmount = (decimal)row["appointAmount"];
            }
            if (row.Table.Columns.Contains("crossStoreKdsSettingUid"))
            {
                if (DBNull.Value != row["crossStoreKdsSettingUid"])
                    item.crossStoreKdsSettingUid = (long)row["crossStoreKdsSettingUid"];
            }

            if (row.Table.Columns.Contains("crossStoreKdsSettingUserId"))
            {
                if (DBNull.Value != row["crossStoreKdsSettingUserId"])
                {
                    // Unlike the casts above, this goes through ToString and int.Parse, so any
                    // integer column type works. A value beyond Int32 range throws
                    // OverflowException, and fractional text such as "5.0" throws FormatException.
                    item.crossStoreKdsSettingUserId = int.Parse(row["crossStoreKdsSettingUserId"].ToString());
                }
            }

            return item;
        }
    }
    /// <summary>
    /// Uses public fields rather than properties; Create fills a list of these from the attributes
    /// JSON column.
    /// </summary>
    [Serializable]
    public class AppointmentProductAttribute
    {
        public long productAttributeUid;
        public string attributeGroup;
        public string attributeName;
        public string attributeValue;
        public long packageUid;//美容方案


        /// <summary>
        /// 是否参与折扣 1 是 0 否
        /// </summary>
        public int enjoyDiscount;
        /// <summary>
        /// 折扣价
        /// </summary>
        public decimal discountPrice;
    }

    /// <summary>
    /// Holds a single public field with a TicketItemStandardPackage.
    /// </summary>
    [Serializable]
    public class AppointmentProductInfo
    {
        public TicketItemStandardPackage StandardPackage;
    }
}
