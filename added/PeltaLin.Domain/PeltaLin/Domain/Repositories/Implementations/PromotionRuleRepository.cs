using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// The synced promotion rules (table promotionRule), read by uid with the columns the promotion
    /// providers read (name, type, useType, forCustomer, dates, cron, paymethods, modes). Written
    /// from its callers: the cart's combo groups and the payment surcharge ask for one rule, the
    /// receipt's discount detail for the names of several. A lookup by uid takes the rule as stored
    /// (a disabled or ended rule still names the discounts already made under it); the scale transfer,
    /// the discount recommendation and the member's promotion limits list rules; the bill-pay coupons
    /// and the store coupon scan take a coupon's rules. The remaining
    /// interface members are called by no built file.
    /// </summary>
    public class PromotionRuleRepository : IPromotionRuleRepository
    {
        public PromotionRule GetPromotionRuleByUId(long uId)
        {
            return GetPromotionRuleByIds(new List<long> { uId }).FirstOrDefault();
        }

        public IEnumerable<PromotionRule> GetPromotionRuleByIds(List<long> uIds)
        {
            var result = new List<PromotionRule>();
            if (uIds == null || uIds.Count == 0)
            {
                return result;
            }
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    var parameters = uIds.Distinct().Select((uid, i) => (DbParameter)new SQLiteParameter("@uId" + i, uid));
                    result.AddRange(conn.GetDataTable("SELECT * FROM promotionRule WHERE uId IN (@uids)", new ArrayDbParameter("@uids", parameters)).ToObjects(Create));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"根据编号获取促销规则失败：{ex}");
            }
            return result;
        }

        private static PromotionRule Create(DataRow row)
        {
            var modes = row.GetValue<string>("modes");
            return new PromotionRule
            {
                UId = row.GetValue<long>("uId"),
                UserId = row.GetValue<long>("userId"),
                Name = row.GetValue<string>("name"),
                Type = row.GetValue<string>("type"),
                RealType = row.GetValue<string>("type"),
                UseType = row.GetValue<int>("useType"),
                ForCustomer = row.GetValue<int>("forCustomer"),
                CronExpression = row.GetValue<string>("cronExpression"),
                StartDateTime = row.GetValue<DateTime>("startDatetime"),
                EndDateTime = row.GetValue<DateTime>("endDatetime"),
                ExcludeDateTime = row.GetValue<string>("excludeDateTime"),
                EnjoyCustomerDiscount = row.GetValue<int>("enjoyCustomerDiscount") == 1,
                Paymethods = row.GetValue<string>("paymethods"),
                Modes = string.IsNullOrEmpty(modes) ? null : modes.Split(',').ToList()
            };
        }

        public bool AddPromotionRule(PromotionRule promotionRule, ISqliteUnitOfWork unitOfWork = null)
        {
            throw new NotSupportedException("called by no built file");
        }

        public bool AddPromotionRuleList(List<PromotionRule> promotionRuleList)
        {
            throw new NotSupportedException("called by no built file");
        }

        public bool ModifyPromotionRule(PromotionRule pRule)
        {
            throw new NotSupportedException("called by no built file");
        }

        public decimal? GetPromotionProductDiscountByUId(long productUid)
        {
            throw new NotSupportedException("called by no built file");
        }

        /// <summary>
        /// The rules of the coupons (promotionRule.promotionCouponUid), as stored; the bill-pay coupons
        /// and the store coupon scan read them.
        /// </summary>
        public IEnumerable<PromotionRule> GetPromotionRuleByPromotionCouponUIds(List<long> uIds)
        {
            if (uIds == null || uIds.Count == 0)
            {
                return new List<PromotionRule>();
            }
            var parameters = uIds.Distinct().Select((uid, i) => (DbParameter)new SQLiteParameter("@uId" + i, uid));
            return Query("SELECT * FROM promotionRule WHERE promotionCouponUid IN (@uids)", new ArrayDbParameter("@uids", parameters));
        }

        /// <summary>
        /// The rules a barcode scale can take (its prices): the enabled single-product discounts
        /// (PromotionProductDiscount) not yet ended, as the label-price and scale tools select them
        /// (024 ModuleRepository, 071 ScaleToolRepository), by start.
        /// </summary>
        public IEnumerable<PromotionRule> GetPromotionRuleForScale()
        {
            return Query("SELECT * FROM promotionRule WHERE enable = 1 AND type = @type AND datetime(CURRENT_TIMESTAMP, 'localtime') < endDatetime ORDER BY startDatetime",
                new SQLiteParameter("@type", "PromotionProductDiscount"));
        }

        /// <summary>
        /// The enabled rules (the callers keep those in force).
        /// </summary>
        public IEnumerable<PromotionRule> GetAllPromotionRule()
        {
            return Query("SELECT * FROM promotionRule WHERE enable = 1");
        }

        private static List<PromotionRule> Query(string sql, params DbParameter[] parameters)
        {
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    return conn.GetDataTable(sql, parameters).ToObjects(Create);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"获取促销规则失败：{ex}");
            }
            return new List<PromotionRule>();
        }

        /// <summary>
        /// Nothing to reload: the rules are read from posDB on each call, so synced rules are seen at once.
        /// </summary>
        public void RefreshCache(string syncEntityName)
        {
        }
    }
}
