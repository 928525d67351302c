/*
 * Reads and writes sales tickets in the main SQLite database: the ticket row, its items, payments,
 * shopping-card and prepaid-card costs, abnormal-payment records, sell/return links and the H5 pay
 * table. Most reads open a connection for the call, load a DataTable, dispose the connection and
 * then map rows. Ticket rows map through dbReader; item rows map through a lambda that also
 * decodes JSON columns and looks up products and guiders through container repositories.
 * Whole-ticket writes replace child rows by deleting then inserting them. UpdateTicketIsComplete
 * owns its own transaction, while AddTicket runs inside the caller's. Most methods catch and log,
 * then return null, 0, false or an empty list; a few rethrow or let exceptions through.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Persistence;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public partial class TicketRepository : ITicketRepository
    {
        /// <summary>
        /// Takes the uid of a return ticket and reads the sellTicketUId linked to it in
        /// ticketSellReturnRelation. Both "no relation row" and "query failed" come back as 0, so
        /// callers cannot tell these cases apart. GetReturnTicketUidsBySellTicketUid performs the
        /// reverse lookup.
        /// </summary>
        public long GetSellTicketUidByTicketUId(long ticketUId)
        {
            string sql = @"SELECT sellTicketUId FROM ticketSellReturnRelation WHERE ticketUId = @TicketUId";
            try
            {
                using(DBThreadConnection connection = DBConnectionFactory.Create(Databases.MAIN))
                {
                    // ExecuteScalar yields null when no row matches. The ?? 0 turns that into 0
                    // before the Int64 conversion runs.
                    return Convert.ToInt64(connection.ExecuteScalar(sql, new [] {new SQLiteParameter("@TicketUId", ticketUId)}) ?? 0);
                }
            }
            catch (Exception exception)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询退货单据关联的原单据时出错：" + exception.ToString());
            }
            return 0;
        }

        /// <summary>
        /// Despite the parameter name, the argument is compared with sellTicketUId. So it takes the
        /// uid of an original sale ticket and returns the item names found on the return tickets
        /// linked to it. The result is null when the query fails, which differs from the result
        /// when nothing matches.
        /// </summary>
        public List<string> GetSellTicketNamesByTicketUId(long ticketUId)
        {
            // Grouping by productUId keeps one row per product. If a product was returned on two
            // tickets, its name appears once; SQLite picks which row supplies the name.
            string sql = @"SELECT i.name FROM ticketSellReturnRelation r INNER JOIN ticketItem i ON r.[ticketUId] = i.ticketUId  WHERE r.[sellTicketUId] = @TicketUId GROUP BY i.[productUId]";
            try
            {
                using(DBThreadConnection connection = DBConnectionFactory.Create(Databases.MAIN))
                {
                    var data = connection.GetDataTable(sql, new DbParameter[] {new SQLiteParameter("@TicketUId", ticketUId)});
                    return data.ToObjects((row) => row.GetValue<string>("name"));
                }
            }
            catch (Exception exception)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询退货单据关联的原单据时出错：" + exception.ToString());
            }
            return null;
        }

        /// <summary>
        /// Loads every ticketItem row of one ticket and builds a fully populated TicketItem for
        /// each. Plain columns are read in the object initializer. JSON and related data are filled
        /// by the Format* helpers below. Unlike most readers here, a failure is logged and
        /// rethrown, so callers see the exception.
        /// </summary>
        public IEnumerable<TicketItem> GetTicketItemByTicketId(long ticketId)
        {
            List<TicketItem> ticket = new List<TicketItem>();
            string sql = "SELECT * FROM ticketItem WHERE ticketUId = @TicketUId";
            try
            {
                DataTable dataTable;
                // The connection is disposed before mapping starts. The product and guider lookups
                // made while mapping each row therefore run through their own repositories,
                // outside this connection.
                using (var connection = DBConnectionFactory.Create(Databases.MAIN))
                {
                    dataTable = connection.GetDataTable(sql, new SQLiteParameter("@TicketUId", ticketId));
                }

                return dataTable.ToObjects<TicketItem>((row) =>
                {
                    // FormatGuiders, FormatMatchSceneMarketingRules, FormatBatchCosts,
                    // FormatTicketItemNextConsumptionReminder and FormatTraceCodes run inside the
                    // initializer and return the value to assign. Their empty-column results
                    // differ: null for the marketing rules, the guiders result for guiders, and an
                    // empty list or new object for the other three.
                    var ticketItemResult = new TicketItem()
                    {
                        UId = row.GetValue<long>("uId"),
                        UserId = row.GetValue<long>("userId"),
                        Name = row.GetValue<string>("name"),
                        Barcode = row.GetValue<string>("barcode"),
                        BuyPrice = row.GetValue<decimal>("buyPrice"),
                        SellPrice = row.GetValue<decimal>("sellPrice"),
                        RealPrice = row.GetValue<decimal>("realPrice"),
                        CustomerPrice = row.GetNullableValue<decimal>("customerPrice"),
                        Quantity = row.GetValue<decimal>("quantity"),
                        Discount = row.GetValue<decimal>("discount"),
                        Datetime = row.GetValue<DateTime>("datetime"),
                        CustomerDiscount = row.GetValue<decimal>("customerDiscount"),
                        IsCustomerDiscount = row.GetValue<int>("isCustomerDiscount"),
                        TotalAmount = row.GetValue<decimal>("totalAmount"),
                        TotalProfit = row.GetValue<decimal>("totalProfit"),
                        TicketUId = row.GetValue<long>("ticketUId"),
                        ProductUId = row.GetValue<long>("productUId"),
                        saleGuiderList = FormatGuiders(row),
                        PromotionRuleUId = row.GetValue<Int64>("promotionRuleUId"),
                        ProductAttribute = row.GetValue<string>("productAttribute"),
                        Remark = row.GetValue<string>("remark"),
                        IsRefund = row.GetValue<int>("isRefund"),
                        GroupUId = row.GetValue<Int64>("groupUId"),
                        CustomerPassProductCost = row.GetValue<Int64>("customerPassProductCost"),
                        PassProductUseTime = row.GetValue<decimal>("passProductUseTime"),
                        SellPriceWithoutTax = row.GetNullableValue<decimal>("sellPriceWithoutTax"),
                        TaxFee = row.GetNullableValue<decimal>("taxFee"),
                        PackageUid = row.GetValue<string>("packageUid"),
                        MatchSceneMarketingRules = FormatMatchSceneMarketingRules(row),
                        batchNO = row.GetValue<string>("batchNO"),
                        batchCosts = FormatBatchCosts(row),
                        ticketItemNextConsumptionReminder = FormatTicketItemNextConsumptionReminder(row),
                        OrderItemId = row.GetValue<long>("orderItemId"),
                        IsPetDiagnosisOrderItem = row.GetValue<bool>("isPetDiagnosisOrderItem"),
                        productSn = row.GetValue<string>("productSn"),
                        DepositQuantity = row.GetValue<decimal>("depositQuantity"),
                        buyPassProductAvailableTimes = row.GetValue<decimal>("buyPassProductAvailableTimes"),
                        IsNewlyProduct = row.GetValue<int>("isNewlyProduct"),
                        DiningMode = row.GetNullableValue<int>("diningMode"),
                        TotalOriginalMoney = row.GetValue<decimal?>("totalOriginalMoney"),
                        traceabilityCodes = FormatTraceCodes(row),
                        GiveReason = row.GetValue<string>("giveReason"),
                        CashierUid = row.GetNullableValue<long>("cashierUid"),
                        ProductOrderItemTakeawaySubItemId =
                            row.GetNullableValue<long>("productOrderItemTakeawaySubItemId"),
                        DishesStatus = row.GetValue<DishesStatus>("dishesStatus"),
                        BelongHangOrderItemUId = row.GetValue<long>("belongHangOrderItemUId"),
                    };
                    // These helpers take the already built item and set one property each only
                    // when their column holds data; with an empty column the property keeps its
                    // initializer default. FormatSdkProduct makes a repository call per item, so a
                    // ticket with N items costs N product lookups.
                    FormatSdkProduct(row, ticketItemResult);
                    FormatDiscountTypes(row, ticketItemResult);
                    FormatPocketDetail(row, ticketItemResult);
                    FormatAuxiliaryUnitQuantity(row, ticketItemResult);
                    FormatTagWeighLogSns(row, ticketItemResult);
                    FormatPortionRealProduct(row, ticketItemResult);
                    FormatRfidCardEpcs(row, ticketItemResult);
                    FormatSelfServiceOrderExtData(row, ticketItemResult);
                    FormatStandardPackage(row, ticketItemResult);
                    FormatChangePriceLog(row, ticketItemResult);
                    return ticketItemResult;
                }, true);


            }
            catch (Exception ex)
            {
                // Only the message is logged here, not the full exception text as in the other
                // readers. The exception is then rethrown to the caller.
                LoggerFactory.GetLogger().ErrorAsync(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Decodes the changePriceLog JSON column. A null or empty column leaves ChangePriceLog
        /// unset instead of creating an empty log.
        /// </summary>
        private void FormatChangePriceLog(DataRow row, TicketItem ticketItem)
        {
            string changePriceLogTextStr = row.GetValue<string>("changePriceLog");
            if (string.IsNullOrEmpty(changePriceLogTextStr)) return;
            ticketItem.ChangePriceLog = changePriceLogTextStr.ToObject<ChangePriceLog>();
        }
        
        /// <summary>
        /// Same pattern for standardPackage: the JSON is decoded only when the column has text,
        /// otherwise StandardPackage keeps its default.
        /// </summary>
        private void FormatStandardPackage(DataRow row, TicketItem ticketItem)
        {
            string standardPackageTextStr = row.GetValue<string>("standardPackage");
            if (string.IsNullOrEmpty(standardPackageTextStr)) return;
            ticketItem.StandardPackage = standardPackageTextStr.ToObject<TicketItemStandardPackage>();
        }

        /// <summary>
        /// Returns the ticket with the latest datetime, or null when the table is empty or the
        /// query fails.
        /// </summary>
        public Ticket GetLastestTicket()
        {
            Ticket ticket = null;
            // LIMIT 0,1 is SQLite's offset-then-count form: skip zero rows and take one.
            string sql = "SELECT * FROM ticket ORDER BY datetime DESC LIMIT 0,1";
            try
            {
                DataTable dataTable;
                using (var connection = DBConnectionFactory.Create(Databases.MAIN))
                {
                    dataTable = connection.GetDataTable(sql);
                }

                // This row goes through the generic FirstOrDefault<Ticket> mapping instead of
                // dbReader. Fields filled here can therefore differ from those filled by
                // GetByTicketUid for the same row.
                ticket = dataTable.FirstOrDefault<Ticket>(true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取最近一条收银单据时出错：" + ex.ToString());
            }

            return ticket;
        }

        /// <summary>
        /// Returns null rather than an empty collection when the column is empty. Callers of
        /// MatchSceneMarketingRules must handle null, unlike batchCosts and traceabilityCodes.
        /// </summary>
        private IEnumerable<MatchSceneMarketingRule> FormatMatchSceneMarketingRules(DataRow row)
        {
            var matchSceneMarketingRules = row.GetValue<string>("MatchSceneMarketingRules");
            if (string.IsNullOrEmpty(matchSceneMarketingRules))
            {
                return null;
            }

            return matchSceneMarketingRules.ToObject<IEnumerable<MatchSceneMarketingRule>>();
        }

        /// <summary>
        /// An empty or null batchCosts column gives an empty list, so batchCosts is never null when
        /// this branch is taken.
        /// </summary>
        private List<ProductBatchCost> FormatBatchCosts(DataRow row)
        {
            var batchCostsStr = row.GetValue<string>("batchCosts");
            if (string.IsNullOrEmpty(batchCostsStr))
            {
                return new List<ProductBatchCost>();
            }

            return batchCostsStr.ToObject<List<ProductBatchCost>>();
        }

        /// <summary>
        /// Same rule for traceabilityCodes: no stored text gives an empty list, not null.
        /// </summary>
        private List<string> FormatTraceCodes(DataRow row)
        {
            var tracecodesStr = row.GetValue<string>("traceabilityCodes");
            if (string.IsNullOrEmpty(tracecodesStr))
            {
                return new List<string>();
            }

            return tracecodesStr.ToObject<List<string>>();
        }

        /// <summary>
        /// An empty column gives a new default reminder object. The item therefore always carries a
        /// reminder instance unless the JSON itself decodes to null.
        /// </summary>
        private TicketNextConsumptionReminder FormatTicketItemNextConsumptionReminder(DataRow row)
        {
            var jsonData = row.GetValue<string>("ticketItemNextConsumptionReminder");
            if (string.IsNullOrEmpty(jsonData))
            {
                return new TicketNextConsumptionReminder();
            }

            return jsonData.ToObject<TicketNextConsumptionReminder>();
        }

        /// <summary>
        /// The direct (long) cast requires productUId to be a non-NULL integer column. A DBNull
        /// value would throw, and GetTicketItemByTicketId would log and rethrow, failing the whole
        /// ticket read. A value of 0 means no product and skips the lookup.
        /// </summary>
        private void FormatSdkProduct(DataRow row, TicketItem ticketItem)
        {
            long productUId = (long) row["productUId"];
            if (productUId != 0)
            {
                // The repository is resolved from the container on every call, then queried once
                // for this item's product.
                var productRepository = ObjectsContainer.GetObject<IProductRepository>();
                ticketItem.SdkProduct = productRepository.GetProductByUId(productUId);
            }
        }

        /// <summary>
        /// The discountTypes column holds either a JSON list of discount details or older plain
        /// text. Data that decodes to a non-empty list goes to discountDetails; anything else is
        /// kept verbatim in DiscountTypes.
        /// </summary>
        private void FormatDiscountTypes(DataRow row, TicketItem ticketItem)
        {
            var jsonStr = row.GetValue<string>("discountTypes");
            // Only a null column returns early; an empty string still reaches ToObject. Whatever
            // that yields, a null or empty list makes the raw text go to DiscountTypes.
            if(jsonStr == null) return;
            var discountDetails = jsonStr.ToObject<List<TicketItemDiscountDetail>>();
            // Example: a column holding "[]" decodes to an empty list, so DiscountTypes receives
            // the string "[]" and discountDetails stays unset.
            if (discountDetails == null || discountDetails.Count == 0)
            {
                ticketItem.DiscountTypes = Convert.ToString(row["discountTypes"]);
            }
            else
            {
                ticketItem.discountDetails = discountDetails;
            }
        }
        
        /// <summary>
        /// Fills PocketDetail from JSON only when the pocketDetail column has text.
        /// </summary>
        private void FormatPocketDetail(DataRow row, TicketItem ticketItem)
        {
            var jsonStr = row.GetValue<string>("pocketDetail");
            if (string.IsNullOrEmpty(jsonStr))
                return;
            ticketItem.PocketDetail = jsonStr.ToObject<Pocket>();
        }
        
        /// <summary>
        /// Fills auxiliaryUnitQuantity from JSON only when the column has text; otherwise the
        /// property keeps its default.
        /// </summary>
        private void FormatAuxiliaryUnitQuantity(DataRow row, TicketItem ticketItem)
        {
            var jsonStr = row.GetValue<string>("auxiliaryUnitQuantity");
            if (string.IsNullOrEmpty(jsonStr)) return;

            ticketItem.auxiliaryUnitQuantity = jsonStr.ToObject<AuxiliaryUnitQuantity>();
        }
        
        /// <summary>
        /// tagWeighLogSns is stored as a JSON string array. With no text the property stays at its
        /// default, which may be null, unlike the always-present traceabilityCodes list.
        /// </summary>
        private void FormatTagWeighLogSns(DataRow row, TicketItem ticketItem)
        {
            var jsonStr = row.GetValue<string>("tagWeighLogSns");
            if (string.IsNullOrEmpty(jsonStr)) return;

            ticketItem.tagWeighLogSns = jsonStr.ToObject<List<string>>();
        }
        
        /// <summary>
        /// The realProduct column maps to RealProduct and is decoded only when present.
        /// </summary>
        private void FormatPortionRealProduct(DataRow row, TicketItem ticketItem)
        {
            var jsonStr = row.GetValue<string>("realProduct");
            if (string.IsNullOrEmpty(jsonStr)) return;

            ticketItem.RealProduct = jsonStr.ToObject<TicketItemRelateRealProduct>();
        }
        
        /// <summary>
        /// rfidCardEpcs is a JSON string array, decoded only when the column has text.
        /// </summary>
        private void FormatRfidCardEpcs(DataRow row, TicketItem ticketItem)
        {
            var jsonStr = row.GetValue<string>("rfidCardEpcs");
            if (string.IsNullOrEmpty(jsonStr)) return;
            ticketItem.rfidCardEpcs = jsonStr.ToObject<List<string>>();
        }

        /// <summary>
        /// Works out an item's sale guiders from up to three sources, taking the first that is
        /// present. The first is the saleGuiderList JSON, used as stored. Next is the guiderUidList
        /// id array, resolved one by one through the guider repository. Last is the single
        /// guiderUId column. The result can be null when no source yields anything.
        /// </summary>
        private List<SaleGuider> FormatGuiders(DataRow row)
        {
            List<SaleGuider> guiders = null;
            // 通过格式化店小二的JSON串获取导购员，
            var guiderJsonStr = row.GetValue<string>("saleGuiderList");
            // A non-empty saleGuiderList wins outright. Its decoded list is returned as is, with
            // no lookups or de-duplication.
            if (!string.IsNullOrEmpty(guiderJsonStr))
            {
                guiders = guiderJsonStr.ToObject<List<SaleGuider>>();
                return guiders;
            }

            // Reached only when saleGuiderList is empty. The repository is resolved before the
            // branch because both later paths may need it.
            guiderJsonStr = row.GetValue<string>("guiderUidList");
            var repo = ObjectsContainer.GetObject<IGuiderRepository>();
            // 兼容之前的0.9.7的历史记录，读取单据中的可能存在的guiderList附加属性
            if (!string.IsNullOrEmpty(guiderJsonStr))
            {
                var guiderIds = guiderJsonStr.ToObject<List<long>>();
                // If the id text decodes to null, guiders stays null and the method returns null
                // at the end of this branch.
                if (guiderIds != null)
                {
                    // guiders is always null at this point because the first source returned
                    // early. A fresh list is created to collect the resolved guiders.
                    if (guiders == null) guiders = new List<SaleGuider>();
                    foreach (long guiderUid in guiderIds)
                    {
                        // This skips repeat ids within the same array. Example: ids [7, 7, 9]
                        // cause two repository calls, for 7 and 9, and at most two guiders.
                        if (guiders.Any(o => o.GuiderUid == guiderUid)) continue;
                        // Each id costs one repository lookup. Ids whose guider no longer exists
                        // are skipped.
                        var guider = repo.GetGuiderByUId(guiderUid);
                        if (guider == null) continue;
                        guiders.Add(new SaleGuider()
                        {
                            GuiderJobNumber = guider.JobNumber,
                            GuiderName = guider.Name,
                            GuiderType = SaleGuiderType.RANDOM,
                            GuiderUid = guider.UId
                        });
                    }
                }

                // Returns the collected list, which is empty when every id failed to resolve. The
                // guiderUId column is not consulted once guiderUidList had text.
                return guiders;
            }
            else
            {
                //如果上面的条件全都不满成就从guiderUId中获取
                long guiderUid = row.GetValue<long>("guiderUId");
                // The DBNull check must come before the direct (long) cast, which would throw on a
                // NULL column.
                if (!(DBNull.Value == row["guiderUId"]))
                {
                    guiderUid = (long) row["guiderUId"];
                    // A stored 0 means no guider. The method then returns null without calling the
                    // repository.
                    if (guiderUid != 0)
                    {
                        if (guiders == null) guiders = new List<SaleGuider>();
                        if (!guiders.Any(o => o.GuiderUid == guiderUid))
                        {
                            // At most one guider comes from this path. A uid that no longer
                            // resolves leaves an empty list rather than null.
                            var guider = repo.GetGuiderByUId(guiderUid);
                            if (guider != null)
                                guiders.Add(new SaleGuider()
                                {
                                    GuiderJobNumber = guider.JobNumber,
                                    GuiderName = guider.Name,
                                    GuiderType = SaleGuiderType.RANDOM,
                                    GuiderUid = guider.UId
                                });
                        }
                    }
                }

                // Null when guiderUId is NULL or 0; otherwise a list with zero or one guider.
                return guiders;
            }
        }
        
        /// <summary>
        /// Decodes selfServiceOrderExtData JSON only when the column has text.
        /// </summary>
        private void FormatSelfServiceOrderExtData(DataRow row, TicketItem ticketItem)
        {
            var jsonStr = row.GetValue<string>("selfServiceOrderExtData");
            if (string.IsNullOrEmpty(jsonStr)) return;
            ticketItem.selfServiceOrderExtData = jsonStr.ToObject<SelfServiceOrderExtData>();
        }

        /// <summary>
        /// Rewrites a ticket and all its child rows in one transaction. It updates the ticket row
        /// with the given remark and completion state, then replaces shopping-card costs,
        /// prepaid-card costs, payments and items in that order. Any exception rolls everything
        /// back and returns false; true means the commit ran.
        /// </summary>
        public bool UpdateTicketIsComplete(Ticket ticket, string remark, int state,
            IEnumerable<TicketPayment> ticketPayments, IEnumerable<TicketItem> ticketItems)
        {
            using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.MAIN))
            using (TransactionWrapper transaction = connection.BeginTransaction())
            {
                try
                {
                    // Every helper below shares the same TransactionWrapper, so their deletes and
                    // inserts commit or roll back together.
                    var ticketUId = ticket.UId;
                    // The bool from UpdateTicket is not checked. If no ticket row has this uid,
                    // the child tables are still replaced and the commit still happens.
                    UpdateTicket(transaction, ticket, remark, state);
                    UpdateShoppingCardCost(transaction, ticketUId, ticket.ShoppingCardCostList);
                    UpdatePrepaidCardCost(transaction, ticketUId, ticket.PrepaidCardCosts);
                    UpdateTicketPayment(transaction, ticketUId, ticketPayments);
                    UpdateTicketItem(transaction, ticketUId, ticketItems);

                    // Commit runs only after all five steps succeed. A failure in any insert
                    // leaves the earlier deletes uncommitted.
                    transaction.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("更新单据完成状态", ex);
                    // Rollback restores the previous items, payments and card costs, which the
                    // helpers had already deleted inside this transaction.
                    transaction.Rollback();
                }
            }

            return false;
        }

        /// <summary>
        /// Replaces all items of a ticket: it deletes every ticketItem row for ticketUId and
        /// inserts the given items. The insert's @ names must match the parameter names produced by
        /// TicketItem.ConvertToParameter.
        /// </summary>
        private bool UpdateTicketItem(TransactionWrapper transaction, long ticketUId,
            IEnumerable<TicketItem> ticketItems)
        {
            // Clearing first makes the call idempotent. Running it twice with the same list leaves
            // one copy of each item, not two.
            string clearSql = " delete from ticketItem where ticketUId =@ticketUId";
            transaction.ExecuteNonQuery(clearSql, new SQLiteParameter("@ticketUId", ticketUId));

            string sql = @"insert INTO ticketItem (uId, userId, name, barcode, buyPrice, sellPrice, realPrice, customerPrice, quantity, discount, datetime, customerDiscount, isCustomerDiscount, totalAmount, totalProfit, ticketUId, productUId, promotionRuleUId, productAttribute, remark, isRefund, groupUId, customerPassProductCost, passProductUseTime, discountTypes, sellPriceWithoutTax, taxFee, packageUid,batchNO,saleGuiderList,batchCosts,MatchSceneMarketingRules,Package,ticketItemNextConsumptionReminder,orderItemId, IsPetDiagnosisOrderItem,productSn,buyPassProductAvailableTimes,isNewlyProduct,productPacking,totalOriginalMoney,diningMode,traceabilityCodes,cartId,pocketDetail,auxiliaryUnitQuantity,takeAwayNum,tagWeighLogSns,nonCouponDiscountMoney,realProduct,rfidCardEpcs,giveReason,selfServiceOrderExtData,standardPackage,cashierUid,changePriceLog,productOrderItemTakeawaySubItemId,dishesStatus,belongHangOrderItemUId  )
                                      VALUES (@uId, @userId, @name, @barcode, @buyPrice, @sellPrice, @realPrice, @customerPrice, @quantity, @discount, @datetime, @customerDiscount, @isCustomerDiscount, @totalAmount, @totalProfit, @ticketUId, @productUId, @promotionRuleUId, @productAttribute, @remark, @isRefund, @groupUId, @customerPassProductCost, @passProductUseTime, @discountTypes, @sellPriceWithoutTax, @taxFee, @packageUid,@batchNO,@saleGuiderList,@batchCosts,@MatchSceneMarketingRules,@Package,@ticketItemNextConsumptionReminder,@orderItemId, @IsPetDiagnosisOrderItem,@productSn,@buyPassProductAvailableTimes,@isNewlyProduct,@productPacking,@totalOriginalMoney,@diningMode,@traceabilityCodes,@cartId,@pocketDetail,@auxiliaryUnitQuantity,@takeAwayNum,@tagWeighLogSns,@nonCouponDiscountMoney,@realProduct,@rfidCardEpcs,@giveReason,@selfServiceOrderExtData,@standardPackage,@cashierUid ,@changePriceLog,@productOrderItemTakeawaySubItemId,@dishesStatus,@belongHangOrderItemUId )";

            // Unlike the card-cost and payment helpers, there is no null check. A null list throws
            // here after the delete, and the surrounding transaction must be rolled back to keep
            // the old items.
            foreach (TicketItem item in ticketItems)
            {
                // Each item supplies its own parameters, including its own ticketUId. Items whose
                // ticketUId differs from the cleared uid are stored under that other ticket.
                transaction.ExecuteNonQuery(sql, item.ConvertToParameter());
            }

            return true;
        }

        /// <summary>
        /// Replaces the prepaid-card cost rows of a ticket. It deletes every row for ticketUId and
        /// then inserts the given costs.
        /// </summary>
        private bool UpdatePrepaidCardCost(TransactionWrapper transaction, long ticketUId,
            IEnumerable<PrepaidCardCost> prepaidCardCosts)
        {
            string clearSql = " delete from prepaidCardCost where ticketUId =@ticketUId";
            transaction.ExecuteNonQuery(clearSql, new SQLiteParameter("@ticketUId", ticketUId));

            // A null list still clears the table for this ticket, so passing null removes existing
            // prepaid-card costs rather than leaving them alone.
            if (prepaidCardCosts == null) return true;

            string sql =
                @"INSERT INTO prepaidCardCost(id, prepaidCardUid, ticketUid, amount,cardNO,balance,scanCode) VALUES(@id, @prepaidCardUid, @ticketUid, @amount,@cardNO,@balance,@scanCode)";
            foreach (PrepaidCardCost prepaidCardCost in prepaidCardCosts)
            {
                // The inserted ticketUid comes from each cost's own field, not from the ticketUId
                // argument. Callers must set it to the same ticket, or the row is stored under
                // another ticket and is not removed by the next clear.
                transaction.ExecuteNonQuery(sql,
                    new SQLiteParameter("@amount", prepaidCardCost.amount),
                    new SQLiteParameter("@balance", prepaidCardCost.balance),
                    new SQLiteParameter("@id", prepaidCardCost.id),
                    new SQLiteParameter("@prepaidCardUid", prepaidCardCost.prepaidCardUid),
                    new SQLiteParameter("@cardNO", prepaidCardCost.CardNo),
                    new SQLiteParameter("@ticketUid", prepaidCardCost.ticketUid),
                    new SQLiteParameter("@scanCode", prepaidCardCost.ScanCode));
            }

            return true;
        }

        /// <summary>
        /// Replaces the shopping-card cost rows of a ticket. It is public and takes the caller's
        /// transaction, so it can run inside a caller's wider write. A null list clears the rows
        /// and inserts nothing.
        /// </summary>
        public bool UpdateShoppingCardCost(TransactionWrapper transaction, long ticketUId,
            IEnumerable<ShoppingCardCost> shoppingCardCosts)
        {
            string clearSql = " delete from shoppingCardCost where ticketUId =@ticketUId";
            transaction.ExecuteNonQuery(clearSql, new SQLiteParameter("@ticketUId", ticketUId));

            if (shoppingCardCosts == null) return true;

            string sql =
                @"INSERT INTO shoppingCardCost(ticketUId, shoppingCardRuleUId, amount) VALUES(@ticketUId, @shoppingCardRuleUId, @amount)";
            foreach (ShoppingCardCost shoppingCardCost in shoppingCardCosts)
            {
                // Here the ticketUId argument is written for every row, so each cost always
                // belongs to the cleared ticket. ShoppingCardUId is stored in the
                // shoppingCardRuleUId column.
                transaction.ExecuteNonQuery(sql,
                    new SQLiteParameter("@amount", shoppingCardCost.Amount),
                    new SQLiteParameter("@shoppingCardRuleUId", shoppingCardCost.ShoppingCardUId),
                    new SQLiteParameter("@ticketUId", ticketUId));
            }

            return true;
        }

        /// <summary>
        /// Replaces a ticket's payment rows: it deletes every row for ticketUId and inserts each
        /// given payment. As with the card costs, a null list only clears.
        /// </summary>
        private bool UpdateTicketPayment(TransactionWrapper transaction, long ticketUId,
            IEnumerable<TicketPayment> ticketPayments)
        {
            string clearSql = " delete from ticketPayment where ticketUId =@ticketUId";
            transaction.ExecuteNonQuery(clearSql, new SQLiteParameter("@ticketUId", ticketUId));
            if (ticketPayments == null) return true;

            string sql =
                @"Insert INTO ticketPayment (uId, ticketUId, payMethod, payMethodCode, amount, paymentDiscountAmount,localOrderNo,externalOrderNo,PaymentId, PaymentContent, additionalRateDiscountAmount,paySellingPrice )
                                    VALUES (@uId, @ticketUId, @payMethod, @payMethodCode, @amount, @paymentDiscountAmount,@localOrderNo,@externalOrderNo,@PaymentId, @PaymentContent, @additionalRateDiscountAmount,@paySellingPrice )";
            foreach (TicketPayment payment in ticketPayments)
            {
                // TicketUId is taken from each payment, not from the argument, so payments must
                // already carry the same ticket uid. PaymentContent is stored as JSON text.
                transaction.ExecuteNonQuery(sql,
                    new SQLiteParameter("@uId", payment.UId),
                    new SQLiteParameter("@ticketUId", payment.TicketUId),
                    new SQLiteParameter("@payMethod", payment.PayMethod),
                    new SQLiteParameter("@payMethodCode", payment.PayMethodCode),
                    new SQLiteParameter("@amount", payment.Amount),
                    new SQLiteParameter("@paymentDiscountAmount", payment.PaymentDiscountAmount),
                    new SQLiteParameter("@localOrderNo", payment.localOrderNo),
                    new SQLiteParameter("@externalOrderNo", payment.externalOrderNo),
                    new SQLiteParameter("@PaymentId", payment.PaymentId),
                    new SQLiteParameter("@PaymentContent", JsonHelper.ToJson(payment.PaymentContent)),
                    new SQLiteParameter("@additionalRateDiscountAmount", payment.AdditionalRateDiscountAmount),
                    new SQLiteParameter("@paySellingPrice", payment.PaySellingPrice));
            }

            return true;
        }

        /// <summary>
        /// Updates the totals, coupons, discount details, table and queue numbers, abnormal state
        /// and completion flag of an existing ticket row. The remark and state come from the
        /// arguments, not from the ticket object, so ticket.Remark and ticket.IsComplete are
        /// ignored here.
        /// </summary>
        private bool UpdateTicket(TransactionWrapper transaction, Ticket ticket, string remark, int state)
        {
            string sql =
                @"UPDATE ticket SET isComplete=@state,remark=@remark,TotalAmount=@TotalAmount,TotalProfit=@TotalProfit,Discount=@Discount,usedCoupons=@usedCoupons,takeMoney=@takeMoney,cashCouponPaySummary=@cashCouponPaySummary,discountDetails=@discountDetails,tabletNO=@tabletNO,lineUp=@lineUp,abnormalState=@abnormalState WHERE uid = @ticketUId";
            var ticketUId = ticket.UId;
            // Returns true only when the uid matched a row. A null discountDetails is stored as
            // the JSON of an empty list so the column always holds a list.
            return transaction.ExecuteNonQuery(sql,
                       new SQLiteParameter("@ticketUId", ticketUId),
                       new SQLiteParameter("@remark", remark),
                       new SQLiteParameter("@TotalAmount", ticket.TotalAmount),
                       new SQLiteParameter("@TotalProfit", ticket.TotalProfit),
                       new SQLiteParameter("@Discount", ticket.Discount),
                       new SQLiteParameter("@usedCoupons", JsonHelper.ToJson(ticket.UsedCoupons)),
                       new SQLiteParameter("@takeMoney", ticket.TakeMoney),
                       new SQLiteParameter("@cashCouponPaySummary", JsonHelper.ToJson(ticket.cashCouponPaySummary)),
                       new SQLiteParameter("@discountDetails",
                           JsonHelper.ToJson(ticket.discountDetails ?? new List<Ticket.TicketDiscountDetail>())),
                       new SQLiteParameter("@tabletNO", ticket.TabletNO),
                       new SQLiteParameter("@lineUp", ticket.LineUp),
                       new SQLiteParameter("@abnormalState", ticket.AbnormalState),
                       new SQLiteParameter("@state", state)
                   ) > 0;
        }

        /// <summary>
        /// Writes a complete new or changed ticket using the caller's transaction. It replaces the
        /// ticket row and then its card costs, payments and items. There is no try/catch or commit,
        /// so exceptions reach the caller, which decides whether to roll back.
        /// </summary>
        public bool AddTicket(TransactionWrapper tran, Ticket ticket, IEnumerable<TicketPayment> ticketPayments,
            IEnumerable<TicketItem> ticketItems)
        {
            // 更新单据主体
            var ticketUId = ticket.UId;
            // The ticket row goes in first. The child helpers only key on ticketUId and do not
            // read the ticket row.
            ReplaceTicket(tran, ticket);

            // 扣除购物卡金额
            UpdateShoppingCardCost(tran, ticketUId, ticket.ShoppingCardCostList);

            // 扣除储值卡金额
            UpdatePrepaidCardCost(tran, ticketUId, ticket.PrepaidCardCosts);

            // 支付新增
            UpdateTicketPayment(tran, ticketUId, ticketPayments);

            //新单据单据项
            UpdateTicketItem(tran, ticketUId, ticketItems);
            // Always true once no step has thrown; the helpers' results are not inspected.
            return true;
        }

        /// <summary>
        /// Acts as an upsert keyed by uId: it deletes any existing row, then inserts every listed
        /// column from the ticket.
        /// </summary>
        private bool ReplaceTicket(TransactionWrapper transaction, Ticket ticket)
        {
            string clearSql = " delete from ticket where uId =@ticketUId";
            // Because the row is deleted and reinserted, columns not named in the insert below are
            // not carried over. customerBalanceUsedLog, written by
            // UpdateTicketCustomerBalanceUsedLog, is one of them.
            transaction.ExecuteNonQuery(clearSql, new SQLiteParameter("@ticketUId", ticket.UId));

            string sql =
                @"INSERT INTO ticket (uId, userId, deliveryId, sn, tabletNO, datetime, totalAmount, totalProfit, discount, rounding, payMethod, reversed, locked, refund, cashierId, customerMoney, customerPoint, customerNumber,customerTel, customer, takeMoney, changeMoney, taxFee, serviceFee, packageFee, alreadyCalculatePointToMoney, sentState, reveredSentState, printState, remark, webOrderNO, peoples, isHangOrder, tableUId, tags,saleGuiderList,orderSource,depositRefund,DiscountAmountWithRounding,DiscountAmountNoWithRounding,hangOrderTime,cashCouponPaySummary,extraFee,appointmentDeposit,ReservationTel,AppointmentUid,creditAmount,petOrderUid,isComplete,ticketGaintPoint,isWholeTicketRefund,ticketFeeOrign,discountDetails,deduction,shippingFeeSubsidy,reservationTime,notNeedRewardPoint,hangOrderDetail,hangOrderTempUids,ticketGroupUid,transferDeposit,lineUp,ticketReferFrom,alreadySubstractCustomerMoney,usedNonCouponDiscountMoney,UsedCoupons,ticketSourceOrderInfo,abnormalState,selfServiceOrderExtData,selfServiceOrderId,allProductHasRefund,selfServiceOrderSimpleInfos,completeType )
                                  VALUES (@uId, @userId, @deliveryId, @sn, @tabletNO, @datetime, @totalAmount, @totalProfit, @discount, @rounding, @payMethod, @reversed, @locked, @refund, @cashierId, @customerMoney, @customerPoint, @customerNumber,@customerTel, @customer, @takeMoney, @changeMoney, @taxFee, @serviceFee, @packageFee, @alreadyCalculatePointToMoney, @sentState, @reveredSentState, @printState, @remark, @webOrderNO, @peoples, @isHangOrder, @tableUId, @tags,@saleGuiderList,@orderSource,@depositRefund,@DiscountAmountWithRounding,@DiscountAmountNoWithRounding,@hangOrderTime,@cashCouponPaySummary,@extraFee, @appointmentDeposit,@ReservationTel,@AppointmentUid,@creditAmount,@petOrderUid,@isComplete,@ticketGaintPoint,@isWholeTicketRefund,@ticketFeeOrign,@discountDetails,@deduction,@shippingFeeSubsidy,@reservationTime,@notNeedRewardPoint,@hangOrderDetail,@hangOrderTempUids,@ticketGroupUid,@transferDeposit,@lineUp,@ticketReferFrom,@alreadySubstractCustomerMoney,@usedNonCouponDiscountMoney,@UsedCoupons,@ticketSourceOrderInfo,@abnormalState,@selfServiceOrderExtData,@selfServiceOrderId,@allProductHasRefund,@selfServiceOrderSimpleInfos,@completeType  )";
            // tabletNO falls back to the queue number. For example, TabletNO "" with LineUp "A012"
            // stores "A012" in tabletNO, while LineUp is also stored in its own column. Several
            // JSON fields, such as discountDetails, hangOrderDetail and ticketFeeOrign, substitute
            // an empty object or list when null, so their columns hold serialized empties.
            return transaction.ExecuteNonQuery(sql,
                new SQLiteParameter("@uId", ticket.UId),
                new SQLiteParameter("@userId", ticket.UserId),
                new SQLiteParameter("@deliveryId", ticket.DeliveryId),
                new SQLiteParameter("@sn", ticket.Sn),
                new SQLiteParameter("@tabletNO",
                    string.IsNullOrEmpty(ticket.TabletNO) ? ticket.LineUp : ticket.TabletNO),
                new SQLiteParameter("@datetime", ticket.Datetime),
                new SQLiteParameter("@totalAmount", ticket.TotalAmount),
                new SQLiteParameter("@totalProfit", ticket.TotalProfit),
                new SQLiteParameter("@discount", ticket.Discount),
                new SQLiteParameter("@rounding", ticket.Rounding),
                new SQLiteParameter("@payMethod", ticket.PayMethod),
                new SQLiteParameter("@reversed", ticket.Reversed),
                new SQLiteParameter("@locked", ticket.Locked),
                new SQLiteParameter("@refund", ticket.Refund),
                new SQLiteParameter("@cashierId", ticket.CashierId),
                new SQLiteParameter("@customerMoney", ticket.CustomerMoney),
                new SQLiteParameter("@customerPoint", ticket.CustomerPoint),
                new SQLiteParameter("@customerNumber", ticket.CustomerNumber),
                new SQLiteParameter("@customerTel", ticket.CustomerTel),
                new SQLiteParameter("@customer", ticket.Customer),
                new SQLiteParameter("@takeMoney", ticket.TakeMoney),
                new SQLiteParameter("@changeMoney", ticket.ChangeMoney),
                new SQLiteParameter("@taxFee", ticket.TaxFee),
                new SQLiteParameter("@serviceFee", ticket.ServiceFee),
                new SQLiteParameter("@packageFee", ticket.packageFee),
                new SQLiteParameter("@alreadyCalculatePointToMoney", ticket.AlreadyCalculatePointToMoney),
                new SQLiteParameter("@sentState", ticket.SentState),
                new SQLiteParameter("@reveredSentState", ticket.ReveredSentState),
                new SQLiteParameter("@printState", ticket.PrintState),
                new SQLiteParameter("@remark", ticket.Remark),
                new SQLiteParameter("@webOrderNO", ticket.WebOrderNO),
                new SQLiteParameter("@peoples", ticket.Peoples),
                new SQLiteParameter("@isHangOrder", ticket.IsHangOrder),
                new SQLiteParameter("@tableUId", ticket.TableUId),
                new SQLiteParameter("@isWholeTicketRefund", ticket.isWholeTicketRefund),
                new SQLiteParameter("@saleGuiderList",
                    JsonHelper.ToJson(ticket.saleGuiderList ?? new List<SaleGuider>())),
                new SQLiteParameter("@orderSource", ticket.orderSource),
                new SQLiteParameter("@tags", ticket.Tags),
                new SQLiteParameter("@depositRefund", ticket.DepositRefund),
                new SQLiteParameter("@DiscountAmountWithRounding", ticket.DiscountAmountWithRounding),
                new SQLiteParameter("@DiscountAmountNoWithRounding", ticket.DiscountAmountNoWithRounding),
                new SQLiteParameter("@hangOrderTime", ticket.HangOrderTime),
                new SQLiteParameter("@cashCouponPaySummary",
                    JsonHelper.ToJson(ticket.cashCouponPaySummary ?? new Ticket.CashCouponPaySummary())),
                new SQLiteParameter("@appointmentDeposit",
                    JsonHelper.ToJson(ticket.appointmentDeposit ?? new Ticket.AppointmentDeposit())),
                new SQLiteParameter("@extraFee", ticket.ExtraFee),
                new SQLiteParameter("@ReservationTel", ticket.ReservationTel),
                new SQLiteParameter("@AppointmentUid", ticket.AppointmentUid),
                new SQLiteParameter("@creditAmount", ticket.CreditAmount),
                new SQLiteParameter("@petOrderUid", ticket.PetDiagnosisOrderUid),
                new SQLiteParameter("@isComplete", ticket.IsComplete),
                new SQLiteParameter("@ticketGaintPoint", ticket.TicketGaintPoint),
                new SQLiteParameter("@ticketFeeOrign", JsonHelper.ToJson(ticket.ticketFeeOrign ?? new Ticket.TicketFeeOrign())),
                new SQLiteParameter("@discountDetails",
                    JsonHelper.ToJson(ticket.discountDetails ?? new List<Ticket.TicketDiscountDetail>())),
                new SQLiteParameter("@deduction", JsonHelper.ToJson(ticket.deduction)),
                new SQLiteParameter("@shippingFeeSubsidy", ticket.shippingFeeSubsidy),
                new SQLiteParameter("@reservationTime", ticket.ReservationTime),
                new SQLiteParameter("@notNeedRewardPoint", ticket.NotNeedRewardPoint),
                new SQLiteParameter("@hangOrderDetail", JsonHelper.ToJson(ticket.HangOrderDetail ?? new HangOrderDetail())),
                new SQLiteParameter("@hangOrderTempUids", JsonHelper.ToJson(ticket.hangOrderTempUids ?? new List<long>())),
                new SQLiteParameter("@ticketGroupUid", ticket.TicketGroupUid),
                new SQLiteParameter("@transferDeposit", ticket.TransferDeposit),
                new SQLiteParameter("@lineUp", ticket.LineUp),
                new SQLiteParameter("@ticketReferFrom",
                    JsonHelper.ToJson(ticket.ticketReferFrom ?? new TicketReferFrom())),
                new SQLiteParameter("@alreadySubstractCustomerMoney", ticket.AlreadySubstractCustomerMoney),
                new SQLiteParameter("@usedNonCouponDiscountMoney", ticket.UsedNonCouponDiscountMoney),
                new SQLiteParameter("@usedCoupons", JsonHelper.ToJson(ticket.UsedCoupons)),
                new SQLiteParameter("@ticketSourceOrderInfo",
                    JsonHelper.ToJson(ticket.TicketSourceOrderInfo)),
                new SQLiteParameter("@abnormalState", ticket.AbnormalState),
                new SQLiteParameter("@selfServiceOrderExtData",
                    JsonHelper.ToJson(ticket.selfServiceOrderExtData)),
                new SQLiteParameter("@selfServiceOrderId", ticket.SelfServiceOrderId),
                new SQLiteParameter("@allProductHasRefund", ticket.allProductHasRefund),
                new SQLiteParameter("@selfServiceOrderSimpleInfos",
                    JsonHelper.ToJson(ticket.SelfServiceOrderSimpleInfos ?? new List<TicketAddRequestModel.SelfServiceOrderSimpleInfo>())),
                new SQLiteParameter("@completeType",ticket.CompleteType)
            ) > 0;
        }

        /// <summary>
        /// Deletes one ticket with its items and payments in one unit of work. Only these three
        /// tables are touched; card-cost and abnormal-payment rows are left. SQLite errors are
        /// logged and swallowed, while other errors are logged and rethrown.
        /// </summary>
        public void RemoveTicketInfo(long ticketUid)
        {
            try
            {
                string sqlTicket = "DELETE FROM ticket WHERE uId = @ticketUid";
                string sqlTicketItem = "DELETE FROM ticketItem WHERE ticketUId = @ticketUid";
                string sqlTicketPayment = "DELETE FROM ticketPayment WHERE ticketUId = @ticketUid";
                // The three deletes key directly on the uid, so their order does not affect which
                // rows go. SaveChanges applies them together.
                using (ISqliteUnitOfWork unitOfWork = DBConnectionFactory.CreateUintOfWork(Databases.MAIN))
                {
                    //1、删除ticket
                    unitOfWork.ExecuteCommand(sqlTicket, new SQLiteParameter("@ticketUid", ticketUid));
                    //2、删除ticketItem
                    unitOfWork.ExecuteCommand(sqlTicketItem, new SQLiteParameter("@ticketUid", ticketUid));
                    //3、删除ticketPayment
                    unitOfWork.ExecuteCommand(sqlTicketPayment, new SQLiteParameter("@ticketUid", ticketUid));
                    unitOfWork.SaveChanges();
                }
            }
            catch (SQLiteException ex)
            {
                // A SQLiteException ends the call quietly, and the caller cannot tell whether the
                // deletes were saved.
                LoggerFactory.GetLogger().ErrorAsync("移除单据信息：" + ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                // Non-SQLite failures reach the caller after logging.
                throw ex;
            }
        }

        /// <summary>
        /// Purges old tickets that were never sent (sentState=0) together with their items and
        /// payments. Nothing is purged in test mode. Tickets with any other sentState are kept
        /// however old they are.
        /// </summary>
        public void ClearInfoTicketTimtOut()
        {
            try
            {
                //测试环境不删除本地订单
                if(PosClientContext.UseTestMode) return;
                
                // The retention period in days is read from system settings as a string.
                // defaultVal is used when no value is stored.
                ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                // Fresh-industry installs keep unsent tickets for 30 days by default; all others
                // keep them for 10 days.
                string defaultVal = PosClientContext.IndustryVersion == IndustryVersion.Fresh ? "30" : "10";
                string ticketClearTimeOut =
                    systemSettingRepository.GetValue(1337, SystemSettingKey.TicketClearTimeOut_523, defaultVal);
                // SQLite's datetime('now','start of day','-10 day') is midnight UTC ten days
                // before today. With "10", a ticket dated exactly at that midnight or earlier is
                // removed. The days string is concatenated inside SQL as a bound parameter.
                string sqlTicket =
                    "DELETE FROM ticket WHERE datetime <= datetime('now', 'start of day', '-' || @days || ' day') And sentState=0";
                string sqlTicketItem =
                    "DELETE FROM ticketItem WHERE ticketUid in (SELECT uid FROM ticket WHERE datetime <= datetime('now', 'start of day', '-' || @days || ' day') And sentState=0)";
                string sqlTicketPayment =
                    "DELETE FROM ticketPayment Where ticketUid in (SELECT uid FROM ticket WHERE datetime <= datetime('now', 'start of day', '-' || @days || ' day') And sentState=0)";
                // Payments and items go first because their deletes find tickets through a
                // subquery on the ticket table. Deleting tickets first would empty that subquery
                // and leave their items and payments behind.
                using (ISqliteUnitOfWork unitOfWork =
                    DBConnectionFactory.CreateUintOfWork(Databases.MAIN))
                {
                    //1、删除ticketPayment
                    unitOfWork.ExecuteCommand(sqlTicketPayment, new SQLiteParameter("@days", ticketClearTimeOut));
                    //2、删除ticketItem
                    unitOfWork.ExecuteCommand(sqlTicketItem, new SQLiteParameter("@days", ticketClearTimeOut));
                    //3、删除ticket
                    unitOfWork.ExecuteCommand(sqlTicket, new SQLiteParameter("@days", ticketClearTimeOut));
                    // All three deletes are applied together by SaveChanges.
                    unitOfWork.SaveChanges();
                }
            }
            catch (SQLiteException ex)
            {
                // SQLite errors are logged and swallowed, so a failed purge does not stop the
                // caller; other exceptions are rethrown.
                LoggerFactory.GetLogger().ErrorAsync("登录删除单据信息：" + ex.ToString());
            }

            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Filters the given ticket uids down to those with at least one item whose deposit
        /// quantity is above zero. Returns null when the query fails.
        /// </summary>
        public List<long> GetDepositedTicketUids(IEnumerable<long> uids)
        {
            List<long> ticketUids = new List<long>();
            try
            {
                // The uids are written into the SQL as literal numbers; for example {5, 9} becomes
                // "In (5, 9)". IFNULL treats a NULL deposit quantity as 0, so such items never
                // count. DISTINCT gives each ticket once even with several deposited items.
                var sql =
                    $@"SELECT DISTINCT ti.ticketUid FROM ticketItem ti WHERE IFNULL(ti.DepositQuantity, 0) > 0 And ti.ticketUid In ({uids.JoinToString(", ")})";
                DataTable dataTable;
                using (var connection = DBConnectionFactory.Create(Databases.MAIN))
                {
                    dataTable = connection.GetDataTable(sql);
                }

                // Ticket uids with no deposited item are simply absent from the result; order
                // follows SQLite's output.
                return dataTable.ToObjects(row => row.GetValue<long>("ticketUid"));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }

            return null;
        }

        /// <summary>
        /// Returns the real price of the most recent item with this barcode on a ticket of this
        /// customer number, or null when none exists or the read fails. No reversed or completion
        /// filter is applied to the tickets.
        /// </summary>
        public decimal? GetLastMemberPrice(string productBarcode, string customerNum)
        {
            // The LEFT JOIN has no ON clause; its WHERE tic.uid = ti.ticketUid condition makes it
            // keep only items of that customer's tickets. Items are ordered by their own datetime,
            // newest first, and only the top one is read.
            string sql =
                $"SELECT ti.realPrice FROM ticketItem ti LEFT JOIN (select * from ticket t where t.customerNumber = @customerNumber) tic Where tic.uid = ti.ticketUid And ti.barcode = @barcode order by ti.datetime desc limit 0,1;";

            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.MAIN))
                {
                    object obj = connection.ExecuteScalar(sql,
                        new SQLiteParameter("@customerNumber", customerNum),
                        new SQLiteParameter("@barcode", productBarcode));
                    decimal price;
                    // No row gives null from ExecuteScalar. A NULL realPrice arrives as DBNull,
                    // whose text is empty, so TryParse fails and null is returned too.
                    if (obj == null || !decimal.TryParse(obj.ToString(), out price))
                        return null;
                    return price;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询上次会员价时出错：" + ex.ToString());
            }

            return null;
        }

        /// <summary>
        /// Loads one ticket by uid through dbReader. The result is null when no row matches or the
        /// read fails, and the two cases look alike.
        /// </summary>
        public Ticket GetByTicketUid(long ticketUid)
        {
            Ticket ticket = null;
            string sql = "SELECT * FROM ticket WHERE uId=@ticketUid";
            try
            {
                DataTable dataTable;
                using (var connection = DBConnectionFactory.Create(Databases.MAIN))
                {
                    dataTable = connection.GetDataTable(sql, new SQLiteParameter("@ticketUid", ticketUid));
                }

                ticket = dataTable.FirstOrDefault(o => dbReader(o), true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据ticketUid获取收银单据时出错：" + ex.ToString());
            }

            return ticket;
        }

        /// <summary>
        /// Loads a ticket by its sn. If several rows share the sn, only the first row returned is
        /// mapped. Null on no match or on error.
        /// </summary>
        public Ticket GetByTicketSn(string sn)
        {
            Ticket ticket = null;
            string sql = "SELECT * FROM ticket WHERE sn=@sn";
            try
            {
                DataTable dataTable;
                using (var connection = DBConnectionFactory.Create(Databases.MAIN))
                {
                    dataTable = connection.GetDataTable(sql, new SQLiteParameter("@sn", sn));
                }

                ticket = dataTable.FirstOrDefault(o => dbReader(o), true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取收银单据时出错：" + ex.ToString());
            }

            return ticket;
        }

        /// <summary>
        /// Finds the ticket whose stored hangOrderTempUids JSON contains the given uid, mapping the
        /// first match through dbReader. Null on no match or on error.
        /// </summary>
        public Ticket GetByTicketHangOrderUid(long hangOrderTempUid)
        {
            Ticket ticket = null;
            try
            {
                // The match is a text substring test on the stored list, not an element
                // comparison. Any ticket whose list text contains these digits anywhere matches,
                // and the uid is placed straight into the SQL text.
                var sql = "SELECT * FROM ticket t WHERE t.hangOrderTempUids LIKE '%" + hangOrderTempUid + "%'";
                DataTable data;
                using (var connection = DBConnectionFactory.Create(Databases.MAIN))
                {
                    data = connection.GetDataTable(sql);
                }

                ticket = data.FirstOrDefault(o => dbReader(o), true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                return ticket;
            }

            return ticket;
        }

        /// <summary>
        /// Lists finished, non-reversed tickets, optionally filtered by a search key and a time
        /// range and paged by pageIndex and pageSize. There is no try/catch, so database errors
        /// reach the caller, unlike most readers here.
        /// </summary>
        public List<Ticket> GetTicketListPager(string searchKey, DateTime? startTime, DateTime? endTime, int pageIndex,
            int pageSize)
        {
            var tickets = new List<Ticket>();
            var sql = "SELECT * FROM ticket WHERE reversed = 0 and ifnull(iscomplete, 1) != 0 "; // reversed 0 不是反结账单；iscomplete 0 单据未完成，null 视为已完成
            List<SQLiteParameter> listSqlParams = new List<SQLiteParameter>();
            if (!string.IsNullOrEmpty(searchKey))
            {
                // One key is searched as a substring across customer number, sn, table number,
                // customer phone and web order number. The key is bound as a parameter and wrapped
                // with % inside SQL.
                sql +=
                    " AND (customerNumber LIKE '%'||@SearchKey||'%' OR sn LIKE '%'||@SearchKey||'%' OR tabletNO LIKE '%'||@SearchKey||'%' OR customerTel LIKE '%'||@SearchKey||'%' OR webOrderNO LIKE '%'||@SearchKey||'%') ";
                listSqlParams.Add(new SQLiteParameter("@SearchKey", searchKey));
            }

            if (startTime != null)
            {
                sql += " AND datetime >= @StartTime";
                listSqlParams.Add(new SQLiteParameter("@StartTime", startTime));
            }

            if (endTime != null)
            {
                // The range is half-open: startTime is included and endTime is excluded. For
                // example, 2 to 3 pm returns tickets at 2:00 but not at 3:00.
                sql += " AND datetime < @EndTime";
                listSqlParams.Add(new SQLiteParameter("@EndTime", endTime));
            }

            SQLiteParameter[] sqlParams = listSqlParams.ToArray();

            DataTable data;
            // A thread connection is used and the rows are mapped inside its using block.
            using (var threadConnection = DBThreadConnection.GetThreadConnection(Databases.MAIN))
            {
                if (pageSize > 0)
                {
                    // pageIndex is 1-based here. With pageSize 20, page 1 gives offset 0 and page
                    // 3 gives offset 40. A pageSize of 0 or less returns all rows. The paged
                    // GetAbnormalTickets below counts pages from 0 instead.
                    sql += " limit " + pageSize + " offset " + (pageIndex - 1) * pageSize;
                }

                data = threadConnection.GetDataTable(sql, sqlParams);
                tickets = data.ToObjects(o => dbReader(o), true);
            }

            return tickets;
        }

        /// <summary>
        /// Maps a ticket row to a Ticket, setting each property only when its column is not DBNull,
        /// so NULL columns keep the property defaults. The row must contain every column named
        /// here, since indexing a missing column throws; the callers all SELECT * from ticket for
        /// that reason.
        /// </summary>
        private static Ticket dbReader(DataRow reader)
        {
            var ticket = new Ticket();
            // The direct casts, such as (long), (string) and (DateTime), require the stored value
            // to already be that type. Numeric money fields go through Convert.ToDecimal, which
            // also accepts integer or real storage.
            if (DBNull.Value != reader["uId"]) ticket.UId = (long) reader["uId"];
            if (DBNull.Value != reader["userId"]) ticket.UserId = (long) reader["userId"];
            if (DBNull.Value != reader["deliveryId"]) ticket.DeliveryId = (long) reader["deliveryId"];
            if (DBNull.Value != reader["sn"]) ticket.Sn = (string) reader["sn"];
            if (DBNull.Value != reader["datetime"]) ticket.Datetime = (DateTime) reader["datetime"];
            if (DBNull.Value != reader["totalAmount"]) ticket.TotalAmount = Convert.ToDecimal(reader["totalAmount"]);
            if (DBNull.Value != reader["totalProfit"]) ticket.TotalProfit = Convert.ToDecimal(reader["totalProfit"]);
            if (DBNull.Value != reader["discount"]) ticket.Discount = Convert.ToDecimal(reader["discount"]);
            if (DBNull.Value != reader["rounding"]) ticket.Rounding = Convert.ToDecimal(reader["rounding"]);
            if (DBNull.Value != reader["payMethod"]) ticket.PayMethod = (string) reader["payMethod"];
            if (DBNull.Value != reader["reversed"]) ticket.Reversed = Convert.ToInt32(reader["reversed"]);
            if (DBNull.Value != reader["locked"]) ticket.Locked = Convert.ToInt32(reader["locked"]);
            if (DBNull.Value != reader["refund"]) ticket.Refund = Convert.ToInt32(reader["refund"]);
            if (DBNull.Value != reader["cashierId"]) ticket.CashierId = (Int64) reader["cashierId"];
            if (DBNull.Value != reader["customerMoney"]) ticket.CustomerMoney = Convert.ToDecimal(reader["customerMoney"]);
            if (DBNull.Value != reader["customerPoint"]) ticket.CustomerPoint = Convert.ToDecimal(reader["customerPoint"]);
            if (DBNull.Value != reader["customerNumber"]) ticket.CustomerNumber = (string) reader["customerNumber"];
            if (DBNull.Value != reader["customerTel"]) ticket.CustomerTel = (string) reader["customerTel"];
            if (DBNull.Value != reader["takeMoney"]) ticket.TakeMoney = Convert.ToDecimal(reader["takeMoney"]);
            if (DBNull.Value != reader["changeMoney"]) ticket.ChangeMoney = Convert.ToDecimal(reader["changeMoney"]);
            if (DBNull.Value != reader["taxFee"]) ticket.TaxFee = Convert.ToDecimal(reader["taxFee"]);
            if (DBNull.Value != reader["serviceFee"]) ticket.ServiceFee = Convert.ToDecimal(reader["serviceFee"]);
            if (DBNull.Value != reader["packageFee"]) ticket.packageFee = Convert.ToDecimal(reader["packageFee"]);
            if (DBNull.Value != reader["customer"]) ticket.Customer = (string) reader["customer"];
            if (DBNull.Value != reader["alreadyCalculatePointToMoney"])
                ticket.AlreadyCalculatePointToMoney = Convert.ToInt32(reader["alreadyCalculatePointToMoney"]);
            if (DBNull.Value != reader["sentState"]) ticket.SentState = Convert.ToInt32(reader["sentState"]);
            if (DBNull.Value != reader["reveredSentState"]) ticket.ReveredSentState = Convert.ToInt32(reader["reveredSentState"]);
            if (DBNull.Value != reader["printState"]) ticket.PrintState = Convert.ToInt32(reader["printState"]);
            if (DBNull.Value != reader["remark"]) ticket.Remark = (string) reader["remark"];
            if (DBNull.Value != reader["webOrderNO"]) ticket.WebOrderNO = (string) reader["webOrderNO"];
            // isWholeTicketRefund and allProductHasRefund use an (int) cast, which needs the
            // provider to return an Int32 for these columns; a different boxed type would throw.
            if (DBNull.Value != reader["isWholeTicketRefund"])
                ticket.isWholeTicketRefund = (int) reader["isWholeTicketRefund"];
            if (DBNull.Value != reader["orderSource"]) ticket.orderSource = (string) reader["orderSource"];
            // 解析导购员的json
            {
                // saleGuiderList, like the other JSON columns below, is stored as text and decoded
                // with JsonHelper only when not NULL.
                var guiderJsonStr = reader["saleGuiderList"];
                if (DBNull.Value != guiderJsonStr)
                {
                    ticket.saleGuiderList =
                        JsonHelper.ToObject<List<SaleGuider>>(guiderJsonStr.ToString());
                }
            }
            if (DBNull.Value != reader["ReservationTel"])
                ticket.ReservationTel = (string) reader["ReservationTel"];
            if (DBNull.Value != reader["AppointmentUid"])
                ticket.AppointmentUid = (long) reader["AppointmentUid"];
            // Failures while reading these four columns are swallowed. Whichever of them had not
            // been set yet keep their defaults, and mapping continues with the next columns.
            try
            {
                if (DBNull.Value != reader["tabletNO"])
                {
                    ticket.TabletNO = (string) reader["tabletNO"];
                }

                if (DBNull.Value != reader["peoples"])
                {
                    ticket.Peoples = Convert.ToInt32(reader["peoples"]);
                }

                if (DBNull.Value != reader["isHangOrder"])
                {
                    ticket.IsHangOrder = Convert.ToInt64(reader["isHangOrder"]);
                }

                if (DBNull.Value != reader["tableUId"])
                {
                    ticket.TableUId = Convert.ToInt64(reader["tableUId"]);
                }
            }
            catch
            {
            }

            if (DBNull.Value != reader["tags"]) ticket.Tags = (string) reader["tags"];
            if (DBNull.Value != reader["depositRefund"])
                ticket.DepositRefund = Convert.ToDecimal(reader["depositRefund"]);
            if (DBNull.Value != reader["DiscountAmountWithRounding"])
                ticket.DiscountAmountWithRounding = Convert.ToDecimal(reader["DiscountAmountWithRounding"]);
            if (DBNull.Value != reader["DiscountAmountNoWithRounding"])
                ticket.DiscountAmountNoWithRounding = Convert.ToDecimal(reader["DiscountAmountNoWithRounding"]);
            if (DBNull.Value != reader["hangOrderTime"])
                ticket.HangOrderTime = (DateTime) reader["hangOrderTime"];
            if (DBNull.Value != reader["cashCouponPaySummary"])
                ticket.cashCouponPaySummary =
                    JsonHelper.ToObject<Ticket.CashCouponPaySummary>(reader["cashCouponPaySummary"]
                        .ToString());
            if (DBNull.Value != reader["appointmentDeposit"])
                ticket.appointmentDeposit =
                    JsonHelper.ToObject<Ticket.AppointmentDeposit>(reader["appointmentDeposit"].ToString());
            if (DBNull.Value != reader["extraFee"])
                ticket.ExtraFee = Convert.ToDecimal(reader["extraFee"]);
            if (DBNull.Value != reader["creditAmount"])
                ticket.CreditAmount = Convert.ToDecimal(reader["creditAmount"]);
            if (DBNull.Value != reader["petOrderUid"])
                ticket.PetDiagnosisOrderUid = (long) reader["petOrderUid"];
            // A NULL isComplete maps to 1 (complete). This matches the ifnull(iscomplete, 1)
            // filters used in the list queries.
            if (DBNull.Value != reader["isComplete"])
            {
                ticket.IsComplete = Convert.ToInt32(reader["isComplete"]);
            }
            else
            {
                ticket.IsComplete = 1;
            }

            if (DBNull.Value != reader["ticketGaintPoint"])
                ticket.TicketGaintPoint = Convert.ToDecimal(reader["ticketGaintPoint"]);
            if (DBNull.Value != reader["shippingFeeSubsidy"])
                ticket.shippingFeeSubsidy = Convert.ToDecimal(reader["shippingFeeSubsidy"]);
            if (DBNull.Value != reader["ticketFeeOrign"])
                ticket.ticketFeeOrign =
                    JsonHelper.ToObject<Ticket.TicketFeeOrign>(reader["ticketFeeOrign"].ToString());
            if (DBNull.Value != reader["discountDetails"])
                ticket.discountDetails =
                    JsonHelper.ToObject<List<Ticket.TicketDiscountDetail>>(reader["discountDetails"].ToString());
            if (DBNull.Value != reader["deduction"])
                ticket.deduction = JsonHelper.ToObject<TicketDeduction>(reader["deduction"].ToString());

            // usedCoupons is read through Convert.ToString before decoding, as are the other
            // late-added JSON columns.
            if (DBNull.Value != reader["usedCoupons"])
            {
                ticket.UsedCoupons = JsonHelper.ToObject<List<PromotionCoupon>>(Convert.ToString(reader["usedCoupons"]));
            }
            if (DBNull.Value != reader["reservationTime"])
                ticket.ReservationTime = (DateTime) reader["reservationTime"];
            if (DBNull.Value != reader["hangOrderDetail"])
            {
                ticket.HangOrderDetail =
                    JsonHelper.ToObject<HangOrderDetail>(Convert.ToString(reader["hangOrderDetail"]));
            }

            if (DBNull.Value != reader["hangOrderTempUids"])
            {
                ticket.hangOrderTempUids =
                    JsonHelper.ToObject<List<long>>(Convert.ToString(reader["hangOrderTempUids"]));
            }

            if (DBNull.Value != reader["ticketGroupUid"])
                ticket.TicketGroupUid = Convert.ToInt64(reader["ticketGroupUid"]);
            if (DBNull.Value != reader["transferDeposit"])
                ticket.TransferDeposit = Convert.ToDecimal(reader["transferDeposit"]);

            if (DBNull.Value != reader["lineUp"])
                ticket.LineUp = (string) reader["lineUp"];

            if (DBNull.Value != reader["usedNonCouponDiscountMoney"])
                ticket.UsedNonCouponDiscountMoney = Convert.ToDecimal(reader["usedNonCouponDiscountMoney"]);
            if (DBNull.Value != reader["abnormalState"]) ticket.AbnormalState = Convert.ToInt32(reader["abnormalState"]);
            if (DBNull.Value != reader["selfServiceOrderExtData"])
                ticket.selfServiceOrderExtData =
                    JsonHelper.ToObject<SelfServiceOrderExtData>(Convert.ToString(reader["selfServiceOrderExtData"]));
            if (DBNull.Value != reader["allProductHasRefund"])
            {
                ticket.allProductHasRefund = (int) reader["allProductHasRefund"];
            }

            // completeType is converted with Convert.ToInt32, so either integer width stored in
            // SQLite is accepted.
            if (DBNull.Value != reader["completeType"])
            {
                ticket.CompleteType =Convert.ToInt32(reader["completeType"]);
            }

            return ticket;
        }

        /// <summary>
        /// Reports whether any completed ticket already lists this hang-order uid. A NULL
        /// isComplete counts as completed. Query errors give false.
        /// </summary>
        public bool IsAlreadyCashed(long hangOrderTempUid)
        {
            try
            {
                // Same substring test on the stored uid list as GetByTicketHangOrderUid. Only the
                // match count matters here.
                var sql = "SELECT t.uId FROM ticket t WHERE t.hangOrderTempUids LIKE '%" + hangOrderTempUid +
                          "%' AND IFNULL(iscomplete, 1) <> 0";
                DataTable data;
                using (var connection = DBConnectionFactory.Create(Databases.MAIN))
                {
                    data = connection.GetDataTable(sql);
                }

                return data.Rows.Count > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }

            return false;
        }

        /// <summary>
        /// Stores the customer as JSON in the ticket's customer column. A null customer returns
        /// false without touching the database. True only when a row was changed.
        /// </summary>
        public bool UpdateTicketCustomer(long ticketUId, Customer customer)
        {
            bool isSuccess = false;
            if (customer == null) return isSuccess;
            string clearSql = "UPDATE ticket SET customer = @customer  WHERE uid = @ticketUId";
            try
            {
                SQLiteParameter[] sqLiteParameters = new[]
                {
                    new SQLiteParameter("@ticketUid", ticketUId),
                    new SQLiteParameter("@customer", JsonHelper.ToJson(customer))
                };
                using (var connection = DBConnectionFactory.Create(Databases.MAIN))
                {
                    isSuccess = connection.ExecuteNonQuery(clearSql, sqLiteParameters) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新单据会员信息异常", ex);
            }

            return isSuccess;
        }

        /// <summary>
        /// Returns the finished, non-reversed tickets that share a ticket group uid. Returns an
        /// empty list when none match or the query fails.
        /// </summary>
        public IEnumerable<Ticket> GetTicketsByTicketGroupUid(long ticketGroupUid)
        {
            var tickets = new List<Ticket>();
            string sql =
                "SELECT * FROM ticket WHERE reversed = 0 AND ifnull(iscomplete, 1) != 0 AND ticketGroupUid=@ticketGroupUid";
            try
            {
                DataTable data;
                using (var connection = DBConnectionFactory.Create(Databases.MAIN))
                {
                    data = connection.GetDataTable(sql, new SQLiteParameter("@ticketGroupUid", ticketGroupUid));
                }

                tickets = data.ToObjects(o => dbReader(o), true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(
                    "根据TicketGroupUid获取Tickets时出错：" + ex.ToString());
            }

            return tickets;
        }

        /// <summary>
        /// Maps ticket uid to its order source for the given uids. Only non-reversed tickets with
        /// one of the listed deliveryId values and a web order number without "-" are included.
        /// Returns null on failure.
        /// </summary>
        public Dictionary<long, string> GetOrderSourceByTicketUids(IEnumerable<long> uids)
        {
            Dictionary<long, string> ticketUidAndOrderSourceDictionary = new Dictionary<long, string>();
            try
            {
                // The uids are joined into literal SQL numbers. For example, {3, 8} gives "t.uId
                // In (3,8)". Uids that fail the filters are absent from the dictionary.
                string strSql = string.Format(
                    @"SELECT DISTINCT t.uId,t.OrderSource FROM ticket t WHERE t.reversed !=1  AND  t.deliveryId IN (4,5,9) AND  t.webOrderNO IS NOT NULL AND  t.webOrderNO NOT LIKE '%-%' AND t.uId In ({0})",
                    string.Join(",", uids));

                DataTable data;

                using (var connection = DBConnectionFactory.Create(Databases.MAIN))
                {
                    data = connection.GetDataTable(strSql);
                }

                // ToDictionary needs each uId to appear once. DISTINCT on uId and OrderSource
                // together, with uId identifying a single ticket row, keeps the keys unique.
                return data.ToDictionary(row => row.GetValue<long>("uId"), row => row.GetValue<string>("OrderSource"));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }

            return null;
        }

        /// <summary>
        /// Lists tickets in a given abnormal state. The source of that state depends on its value.
        /// Returns an empty list on failure.
        /// </summary>
        public List<Ticket> GetAbnormalTickets(int abnormalState)
        {
            List<Ticket> tickets = new List<Ticket>();
            string sql = string.Empty;
            // For PayFail the state is read from the ticket row itself. Any other value is matched
            // against abnormalTicketPayment rows, and tickets with such a payment are returned
            // newest first.
            if (abnormalState == (int) AbnormalTypeEnum.PayFail)
            {
                sql = "SELECT * FROM ticket WHERE abnormalState = @abnormalState";
            }
            else
            {
                sql = "SELECT * FROM ticket WHERE uid in (SELECT ticketUid from abnormalTicketPayment WHERE abnormalState = @abnormalState) ORDER BY datetime DESC";
            }

            try
            {
                DataTable dataTable;
                using (var connection = DBThreadConnection.GetThreadConnection(Databases.MAIN))
                {
                    dataTable = connection.GetDataTable(sql
                        , new SQLiteParameter("@abnormalState", abnormalState)
                    );
                    tickets = dataTable.ToObjects(o => dbReader(o), true);
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger()
                    .ErrorAsync("获取异常订单失败：" + e.ToString());
            }

            return tickets;
        }

        /// <summary>
        /// Searches abnormal tickets with optional keyword, time range and payment abnormal-state
        /// filters and zero-based paging. With no filters every ticket is returned; no reversed or
        /// completion filter is added.
        /// </summary>
        public List<Ticket> GetAbnormalTickets(string keyword, DateTime? startTime,
            DateTime? endTime,
            int? abnormalState,
            int pageIndex,
            int pageSize)
        {
            List<Ticket> tickets = new List<Ticket>();
            var sql = string.Empty;
            var listSqlParams = new List<SQLiteParameter>();
            // Each filter adds " AND " only when the clause built so far is non-empty. For
            // example, a keyword plus a startTime give "(sn LIKE ...) AND datetime >= @startTime",
            // and the WHERE keyword is added once at the end.
            if (!string.IsNullOrEmpty(keyword))
            {
                if (!string.IsNullOrEmpty(sql.Trim()))
                {
                    sql += " AND ";
                }

                sql +=
                    " (sn LIKE '%'||@keyword||'%' OR customerTel LIKE '%'||@keyword||'%' ) ";
                listSqlParams.Add(new SQLiteParameter("@keyword", keyword));
            }

            if (startTime != null)
            {
                if (!string.IsNullOrEmpty(sql.Trim()))
                {
                    sql += " AND ";
                }

                sql += " datetime >= @startTime ";
                listSqlParams.Add(new SQLiteParameter("@startTime", startTime));
            }

            if (endTime != null)
            {
                if (!string.IsNullOrEmpty(sql.Trim()))
                {
                    sql += " AND ";
                }

                sql += " datetime <= @endTime ";
                listSqlParams.Add(new SQLiteParameter("@endTime", endTime));
            }

            if (abnormalState != null)
            {
                if (!string.IsNullOrEmpty(sql.Trim()))
                {
                    sql += " AND ";
                }

                sql += " uid in (SELECT ticketUid from abnormalTicketPayment WHERE abnormalState = @abnormalState) ";
                listSqlParams.Add(new SQLiteParameter("@abnormalState", abnormalState));
            }

            // The accumulated conditions become the WHERE clause only when at least one filter was
            // supplied.
            if (!string.IsNullOrEmpty(sql.Trim()))
            {
                sql = "SELECT * FROM ticket " + "WHERE " + sql;
            }
            else
            {
                sql = "SELECT * FROM ticket";
            }

            try
            {
                DataTable dataTable;
                using (var connection = DBThreadConnection.GetThreadConnection(Databases.MAIN))
                {
                    if (pageSize > 0)
                    {
                        // pageIndex is 0-based here. With pageSize 20, index 0 gives offset 0 and
                        // index 2 gives offset 40. This differs from GetTicketListPager.
                        sql += " limit " + pageSize + " offset " + (pageIndex) * pageSize;
                    }

                    dataTable =
                        connection.GetDataTable(sql, listSqlParams.ToArray());
                    tickets = dataTable.ToObjects(o => dbReader(o), true);
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger()
                    .ErrorAsync("获取异常订单失败：" + e.ToString());
            }

            return tickets;
        }

        /// <summary>
        /// Counts tickets that have at least one abnormalTicketPayment row and are not marked
        /// complete. The filters are not those of the paged GetAbnormalTickets: abnormalState is
        /// compared with the ticket's own column, and the endTime bound is inclusive in both.
        /// </summary>
        public int GetAbnormalTicketsCount(string keyword, DateTime? startTime,
            DateTime? endTime,
            int? abnormalState)
        {
            // ifnull(iscomplete, 0) makes a NULL completion flag count as not complete, so those
            // tickets are included. The list queries above treat NULL the other way.
            string sql = "SELECT COUNT(1) FROM ticket WHERE ifnull(iscomplete, 0) != 1";
            var listSqlParams = new List<SQLiteParameter>();
            if (!string.IsNullOrEmpty(keyword))
            {
                sql +=
                    " AND (sn LIKE '%'||@keyword||'%' OR customerTel LIKE '%'||@keyword||'%' ) ";
                listSqlParams.Add(new SQLiteParameter("@keyword", keyword));
            }

            if (startTime != null)
            {
                sql += " AND datetime >= @startTime";
                listSqlParams.Add(new SQLiteParameter("@startTime", startTime));
            }

            if (endTime != null)
            {
                sql += " AND datetime <= @endTime";
                listSqlParams.Add(new SQLiteParameter("@endTime", endTime));
            }

            if (abnormalState != null)
            {
                sql += " AND abnormalState = @abnormalState";
                listSqlParams.Add(new SQLiteParameter("@abnormalState", abnormalState));
            }

            // This condition is always appended, so tickets without any abnormal payment record
            // are never counted, whatever filters are given.
            sql += " AND uid in (SELECT ticketUid FROM abnormalTicketPayment)";

            try
            {
                object result;
                using (var connection = DBConnectionFactory.Create(Databases.MAIN))
                {
                    result = connection.ExecuteScalar(sql, listSqlParams.ToArray());
                }

                // COUNT always yields a row; the ?? 0 only covers a null scalar. Errors return 0.
                return Convert.ToInt32(result ?? 0);
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger()
                    .ErrorAsync("获取异常订单数量失败：" + e.ToString());
            }

            return 0;
        }

        /// <summary>
        /// Returns the abnormal payment records of one ticket, or an empty list when there are none
        /// or the read fails.
        /// </summary>
        public IEnumerable<AbnormalTicketPayment> GetAbnormalTicketPaymentsBy(long ticketUid)
        {
            string sql = "SELECT * FROM abnormalTicketPayment WHERE ticketUid =@ticketUid";
            try
            {
                DataTable dataTable;

                using (var connection = DBConnectionFactory.Create(Databases.MAIN))
                {
                    dataTable = connection.GetDataTable(sql, new SQLiteParameter("@ticketUid", ticketUid));
                    return dataTable.ToObjects(row => AbnormalTicketPayment.Create(row));
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger()
                    .ErrorAsync("获取异常订单数量失败：" + e.ToString());
            }

            return new List<AbnormalTicketPayment>();
        }

        /// <summary>
        /// Upserts abnormal payment records by uid inside one transaction. An empty or null input
        /// returns true without opening a connection. Any failure returns false, and nothing from
        /// this call is committed.
        /// </summary>
        public bool SaveAbnormalTicketPayments(IEnumerable<AbnormalTicketPayment> abnormalTicketPaymentInfos)
        {
            if (abnormalTicketPaymentInfos == null || !abnormalTicketPaymentInfos.Any()) return true;
            string deleteSql = "DELETE FROM abnormalTicketPayment WHERE uid =@uid";
            string insertSql =
                "INSERT INTO abnormalTicketPayment(uid, ticketUid, payMethod, payMethodCode,amount,paymentId,payStatus,remark,errorMessage,retryCount,lastRetryTime,paymentDiscountAmount,additionalRateDiscountAmount,localOrderNo,paymentProcessBatchId,createTime,abnormalState) VALUES(@uid, @ticketUid, @payMethod, @payMethodCode,@amount,@paymentId,@payStatus,@remark,@errorMessage,@retryCount,@lastRetryTime,@paymentDiscountAmount,@additionalRateDiscountAmount,@localOrderNo,@paymentProcessBatchId,@createTime,@abnormalState)";

            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.MAIN))
                {
                    using (var transaction = connection.BeginTransaction())
                    {
                        foreach (var abnormalTicketPaymentInfo in abnormalTicketPaymentInfos)
                        {
                            // Deleting by uid before inserting makes each record replace any
                            // earlier row with the same uid. A uid repeated within the input keeps
                            // its last version.
                            transaction.ExecuteNonQuery(deleteSql,
                                new SQLiteParameter("@uid", abnormalTicketPaymentInfo.Uid));
                            transaction.ExecuteNonQuery(insertSql,
                                new SQLiteParameter("@uid", abnormalTicketPaymentInfo.Uid),
                                new SQLiteParameter("@ticketUid", abnormalTicketPaymentInfo.TicketUid),
                                new SQLiteParameter("@payMethod", abnormalTicketPaymentInfo.PayMethod),
                                new SQLiteParameter("@payMethodCode", abnormalTicketPaymentInfo.PayMethodCode),
                                new SQLiteParameter("@amount", abnormalTicketPaymentInfo.Amount),
                                new SQLiteParameter("@paymentId", abnormalTicketPaymentInfo.PaymentId),
                                new SQLiteParameter("@payStatus", abnormalTicketPaymentInfo.PayStatus),
                                new SQLiteParameter("@remark", abnormalTicketPaymentInfo.Remark),
                                new SQLiteParameter("@errorMessage", abnormalTicketPaymentInfo.ErrorMessage),
                                new SQLiteParameter("@retryCount", abnormalTicketPaymentInfo.RetryCount),
                                new SQLiteParameter("@lastRetryTime", abnormalTicketPaymentInfo.LastRetryTime),
                                new SQLiteParameter("@paymentDiscountAmount",
                                    abnormalTicketPaymentInfo.PaymentDiscountAmount),
                                new SQLiteParameter("@additionalRateDiscountAmount",
                                    abnormalTicketPaymentInfo.AdditionalRateDiscountAmount),
                                new SQLiteParameter("@localOrderNo", abnormalTicketPaymentInfo.LocalOrderNo),
                                new SQLiteParameter("@paymentProcessBatchId",
                                    abnormalTicketPaymentInfo.PaymentProcessBatchId),
                                new SQLiteParameter("@createTime",
                                    abnormalTicketPaymentInfo.CreateTime),
                                new SQLiteParameter("@abnormalState",
                                    abnormalTicketPaymentInfo.AbnormalState)
                            );
                        }

                        // Commit runs only after every record is written; an exception before this
                        // point skips it.
                        transaction.Commit();
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger()
                    .ErrorAsync("保存异常支付记录失败：" + e.ToString());
            }

            return false;
        }

        /// <summary>
        /// Removes all abnormal payment records of one ticket. Returns true whenever no exception
        /// occurs, even when no rows existed.
        /// </summary>
        public bool DeleteAbnormalTicketPaymentsBy(long ticketUid)
        {
            string deleteSql = "DELETE FROM abnormalTicketPayment WHERE ticketUid =@ticketUid";
            try
            {
                using (var connection = DBThreadConnection.GetThreadConnection(Databases.MAIN))
                {
                    connection.ExecuteNonQuery(deleteSql, new SQLiteParameter("@ticketUid", ticketUid));
                }

                return true;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除异常支付记录失败：" + e.ToString());
            }

            return false;
        }

        /// <summary>
        /// Sets the ticket's completeType. The result is true on any run without an exception, even
        /// when no ticket has that uid; only errors give false.
        /// </summary>
        public bool UpdateTicketCompleteType(long ticketUid, int? completeType)
        {
            string sql = "UPDATE ticket SET completeType = @completeType WHERE uid = @ticketUId";
            try
            {
                using (var connection = DBThreadConnection.GetThreadConnection(Databases.MAIN))
                {
                    connection.ExecuteNonQuery(sql,
                        new SQLiteParameter("@ticketUid", ticketUid),
                        new SQLiteParameter("@completeType", completeType));
                }

                return true;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger()
                    .ErrorAsync("更新支付完成状态失败：" + e.ToString());
            }

            return false;
        }

        /// <summary>
        /// Replaces only the remark column. Like the other single-column setters here, success
        /// means "no exception", not "a row changed".
        /// </summary>
        public bool UpdateTicketRemark(long ticketUid, string remark)
        {
            string sql = "UPDATE ticket SET remark = @remark WHERE uid = @ticketUId";
            try
            {
                using (var connection = DBThreadConnection.GetThreadConnection(Databases.MAIN))
                {
                    connection.ExecuteNonQuery(sql, new SQLiteParameter("@ticketUId", ticketUid),
                        new SQLiteParameter("@remark", remark));
                }

                return true;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger()
                    .ErrorAsync("更新ticket备注失败：" + e.ToString());
            }

            return false;
        }

        /// <summary>
        /// Sets the ticket's abnormalState column, which GetAbnormalTickets reads for the PayFail
        /// case. Returns true unless an exception occurs.
        /// </summary>
        public bool UpdateTicketAbnormalState(long ticketUid, int? abnormalState)
        {
            string sql = "UPDATE ticket SET abnormalState = @abnormalState WHERE uid = @ticketUId";
            try
            {
                using (var connection = DBThreadConnection.GetThreadConnection(Databases.MAIN))
                {
                    connection.ExecuteNonQuery(sql, new SQLiteParameter("@ticketUid", ticketUid),
                        new SQLiteParameter("@abnormalState", abnormalState));
                }

                return true;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger()
                    .ErrorAsync("更新异常支付记录失败：" + e.ToString());
            }

            return false;
        }

        /// <summary>
        /// Sets isComplete alone. Unlike the three setters above, it returns true only when the uid
        /// matched a row.
        /// </summary>
        public bool UpdateTicketIsComplete(long ticketUid, int isComplete)
        {
            string sql = "UPDATE ticket SET isComplete = @isComplete WHERE uId = @uid";
            try
            {
                using (var connection = DBThreadConnection.GetThreadConnection(Databases.MAIN))
                {
                    return connection.ExecuteNonQuery(sql,
                               new SQLiteParameter("@isComplete", isComplete),
                               new SQLiteParameter("@uid", ticketUid)) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改ticket完成状态出错：" + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Sets sentState, which ClearInfoTicketTimtOut uses to choose purgeable tickets: rows with
        /// 0 can be purged. True only when a row matched.
        /// </summary>
        public bool UpdateTicketSentState(long ticketUid, int sentState)
        {
            string sql = "UPDATE ticket SET sentState = @sentState WHERE uId = @uid";
            try
            {
                using (var connection = DBThreadConnection.GetThreadConnection(Databases.MAIN))
                {
                    return connection.ExecuteNonQuery(sql,
                               new SQLiteParameter("@sentState", sentState),
                               new SQLiteParameter("@uid", ticketUid)) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改ticket上传状态出错：" + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Saves only the people count and remark of an existing ticket. A null ticket returns
        /// false without a query; otherwise true only when a row was changed.
        /// </summary>
        public bool UpdateTicketInfo(Ticket ticket)
        {
            bool isSuccess = false;
            if (ticket == null) return isSuccess;
            string clearSql = "UPDATE ticket SET peoples = @peoples,remark=@remark  WHERE uid = @ticketUId";
            try
            {
                SQLiteParameter[] sqLiteParameters = new[]
                {
                    new SQLiteParameter("@ticketUid", ticket.UId),
                    new SQLiteParameter("@remark", ticket.Remark),
                    new SQLiteParameter("@peoples", ticket.Peoples)
                };
                using (var connection = DBConnectionFactory.Create(Databases.MAIN))
                {
                    CommandWrapper commandWrapper = connection.SetCommand(clearSql, sqLiteParameters);
                    isSuccess = commandWrapper.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新单据信息异常", ex);
            }

            return isSuccess;
        }


        /// <summary>
        /// Stores the JSON of the customer balance usage log on the ticket. Failures are logged and
        /// rethrown, so callers see them. Otherwise the result is true only when the uid matched a
        /// row.
        /// </summary>
        public bool UpdateTicketCustomerBalanceUsedLog(long ticketId, CustomerBalanceUsedLog customerBalanceUsedLog)
        {
            bool isSuccess = false;
            string clearSql = "UPDATE ticket SET customerBalanceUsedLog = @customerBalanceUsedLog WHERE uId = @uId";
            try
            {
                SQLiteParameter[] sqLiteParameters = new[]
                {
                    new SQLiteParameter("@customerBalanceUsedLog", JsonHelper.ToJson(customerBalanceUsedLog)),
                    new SQLiteParameter("@uId", ticketId)
                };
                using (var connection = DBConnectionFactory.Create(Databases.MAIN))
                {
                    CommandWrapper commandWrapper = connection.SetCommand(clearSql, sqLiteParameters);
                    isSuccess = commandWrapper.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger()
                    .ErrorFormatAsync(LocalizeExtensions.Localize("修改ticket储值卡支付明细出错：{0}"), ex.Message);
                throw ex;
            }

            return isSuccess;
        }

        /// <summary>
        /// Loads every row of PeltalinH5Pay through PeltalinH5Pay.Create. Returns an empty list
        /// when the table is empty or the read fails.
        /// </summary>
        public IEnumerable<PeltalinH5Pay> GetPeltalinH5Pays()
        {
            List<PeltalinH5Pay> peltalinH5Pays = new List<PeltalinH5Pay>();
            string sql = "SELECT * FROM PeltalinH5Pay";
            try
            {
                DataTable data;
                using (var connection = DBConnectionFactory.Create(Databases.MAIN))
                {
                    data = connection.GetDataTable(sql, new DbParameter[] { });
                }

                peltalinH5Pays = data.ToObjects(o => PeltalinH5Pay.Create(o), true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取PospalH5Pay时出错!", ex);
            }

            return peltalinH5Pays;
        }

        /// <summary>
        /// Deletes the PeltalinH5Pay rows with this sn. Returns true only when at least one row was
        /// removed; errors give false.
        /// </summary>
        public bool DelPeltalinH5Pay(string sn)
        {
            string sql = "DELETE FROM PeltalinH5Pay WHERE sn =@sn";
            try
            {
                using (var connection = DBThreadConnection.GetThreadConnection(Databases.MAIN))
                {
                    return
                        connection.ExecuteNonQuery(sql, new SQLiteParameter("@sn", sn)) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(
                    "根据sn删除PospalH5Pay时出错!", ex);
            }

            return false;
        }
        
        /// <summary>
        /// Saves a ticket's people count and remark and re-labels the payment method code and name
        /// of selected payments in one unit of work. The return value is SaveChanges' result; any
        /// exception gives false.
        /// </summary>
        public bool UpdateTicketInfo(Ticket ticket,List<Objects.Tickets.UpdateTicketPayment> updateTicketPayments)
        {
            bool isSuccess = false;
            if (ticket == null) return isSuccess;
            string clearSql = "UPDATE ticket SET peoples = @peoples,remark=@remark  WHERE uid = @ticketUId";
            string updateTicketPaymentSql = "UPDATE ticketPayment SET payMethodCode = @payMethodCode,payMethod=@payMethod  WHERE uid = @TicketPaymentUid";
            try
            {
                SQLiteParameter[] sqLiteParameters = new[]
                {
                    new SQLiteParameter("@ticketUid", ticket.UId),
                    new SQLiteParameter("@remark", ticket.Remark),
                    new SQLiteParameter("@peoples", ticket.Peoples),
                };
                using (ISqliteUnitOfWork unitOfWork =
                    DBConnectionFactory.CreateUintOfWork(Databases.MAIN))
                { 
                    unitOfWork.ExecuteCommand(clearSql, sqLiteParameters);
                    // updateTicketPayments must not be null. A null list throws on Count, and the
                    // exception is caught and reported as false without SaveChanges running.
                    if (updateTicketPayments.Count > 0)
                    {
                        foreach (var updateTicketPayment in updateTicketPayments)
                        {
                            var SQLparam = new[]
                            {
                                new SQLiteParameter("@payMethodCode", updateTicketPayment.newPaymentCode),
                                new SQLiteParameter("@payMethod", updateTicketPayment.newPayMethod),
                                new SQLiteParameter("@ticketPaymentUId", updateTicketPayment.TicketPaymentUid)
                            };
                            unitOfWork.ExecuteCommand(updateTicketPaymentSql, SQLparam);
                        }
                        
                    }
                    // Both the ticket update and the payment updates are applied here together.
                    isSuccess = unitOfWork.SaveChanges();
                   
                }
                
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新单据信息异常", ex);
            }
            
            return isSuccess;
        }


        /// <summary>
        /// Returns the uids of all return tickets linked to the given sale ticket, the reverse of
        /// GetSellTicketUidByTicketUId. Returns an empty list when none exist or the query fails.
        /// </summary>
        public IEnumerable<long> GetReturnTicketUidsBySellTicketUid(long sellTicketUid)
        {
            string sql = @"SELECT ticketUId FROM ticketSellReturnRelation WHERE sellTicketUId = @SellTicketUid";
            try
            {
                using(DBThreadConnection connection = DBConnectionFactory.Create(Databases.MAIN))
                {
                    DataTable dataTable = connection.GetDataTable(sql, new [] {new SQLiteParameter("@SellTicketUid", sellTicketUid)});
                    return dataTable.ToObjects(row =>
                    {
                        return row.GetValue<long>("ticketUId");
                    });
                }
            }
            catch (Exception exception)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询原单关联的退货单时出错：" + exception.ToString());
            }
            return new List<long>();
        }
    }
}
