/*
 * Plain data holders for the label and price-tag module: a promotion paired with its product,
 * promotion price details, a promotion rule scoped by include and except id lists, and a
 * record-flow item with prices, stock and carton codes. Only LabelPriceTagPromotionProduct has
 * behaviour. Its factory maps one query DataRow onto a Product plus the promotion's uid, name and
 * date range.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Data;
using System.Data.SQLite;
using System.Windows.Controls;
using System.Windows.Documents;


using PeltaLin.Core;
using PeltaLin.LabelPriceTagModule.ViewModels;
using PeltaLin.LabelPriceTagModule.Views;

using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Domain;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure;

using PeltaLin.Infrastructure.Media;
using System.Windows.Threading;
using PeltaLin.UIKit;
using System.Media;
using PosTouch;
using PeltaLin.Infrastructure.Extensions;
using DataColumn = System.Data.DataColumn;

namespace PeltaLin.LabelPriceTagModule
{
    public class LabelPriceTagPromotionProduct
    {
        /// <summary>
        /// Builds the product part through Product.CreateProduct on the same row, then reads
        /// promotion columns by name. A missing promotionRuleUId falls back to 0 through GetValue's
        /// default argument.
        /// </summary>
        public static LabelPriceTagPromotionProduct CreateProduct(DataRow row)
        {
            var result = new LabelPriceTagPromotionProduct
            {
                CurrentProduct = Product.CreateProduct(row),
                PromotionUid = row.GetValue<long>("promotionRuleUId", 0),
                PromotionName = row.GetValue<string>("promotionRuleName"),
                PromotionDate = $"{row.GetValue<DateTime?>("promotionStartDate")?.ToString("MM-dd") ?? LocalizeExtensions.Localize("无")} ～ {row.GetValue<DateTime?>("promotionEndDate")?.ToString("MM-dd") ?? LocalizeExtensions.Localize("无")}",
            };
            return result;
        }
        public Product CurrentProduct { get; set; }
        public long PromotionUid { get; set; }
        public string PromotionName { get; set; }
        public string PromotionDate { get; set; }
    }

    // 促销价格 加上存储直接是的对象
    class PromotionProductPriceInfo
    {
        internal long PromotionRuleUId
        {
            get; set;
        }
        internal int DiscountType
        {
            get; set;
        }
        internal double Discount
        {
            get; set;
        }
        internal decimal DiscountPrice
        {
            get; set;
        }
        internal string PromotionName
        {
            get; set;
        }
        public decimal SellPrice { get; set; }
        internal DateTime? StartDatetime { get; set; }

        internal DateTime? EndDatetime { get; set; }
    }

    /// <summary>
    /// Holds a rule's scope as paired include and except uid lists for tags, categories, brands and
    /// products. IsIncludeAll is an int rather than a bool.
    /// </summary>
    class PromotionRuleLabelPriceTag
    {
        internal long UId
        {
            get; set;
        }
        internal string Name
        {
            get; set;
        }
        internal int DiscountType
        {
            get; set;
        }
        internal double Discount
        {
            get; set;
        }
        internal decimal DiscountPrice
        {
            get; set;
        }
        internal int IsIncludeAll
        {
            get; set;
        }
        internal string Date
        {
            get; set;
        }
        internal List<long> IncludeTagUids
        {
            get; set;
        }
        internal List<long> ExceptTagUids
        {
            get; set;
        }
        internal List<long> IncludeCategoryUids
        {
            get; set;
        }
        internal List<long> ExceptCategoryUids
        {
            get; set;
        }
        internal List<long> IncludeBrandUids
        {
            get; set;
        }
        internal List<long> ExceptBrandUids
        {
            get; set;
        }
        internal List<long> IncludeProductUids
        {
            get; set;
        }
        internal List<long> ExceptProductUids
        {
            get; set;
        }
    }

    /// <summary>
    /// Carries per-item price adjustments and a stock update. CartonCodes maps string codes to
    /// decimal amounts.
    /// </summary>
    class RecordFlowItem
    {
        internal decimal CustomerPrice
        {
            get; set;
        }
        internal decimal AdjustPrice
        {
            get; set;
        }
        internal decimal UpdateStock
        {
            get; set;
        }
        internal Dictionary<string, decimal> CartonCodes
        {
            get; set;
        }
    }
}
