/*
 * Reads and updates scale-sync data in the checkout system's SQLite database: transfer rules,
 * their items, scheduled sync tasks, the products each task sends, and each scale's address. Every
 * read builds a query, either as raw SQL or with the SelectStatement builder, fills a DataTable on
 * a connection disposed right after, then maps the rows into domain objects. The product queries
 * share one filter: enabled products with a non-empty PLU code and a 7-character barcode, or also
 * a 5-character one when the identification code feature is on, in which case GetBarcode prefixes
 * the code. GetOrderTasks first marks pending tasks more than an hour overdue as status -2. Most
 * methods log and rethrow, but UpdateStateForDateTime, GetProductForBarcodeScaleDevice and
 * UpdateScaleIpPort only log and carry on.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.Common;
using System.Data.SQLite;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;
using PeltaLin.Core;

namespace PeltaLin.ScaleTool.Models
{
    /// <summary>
    /// Holds no fields, so each call opens its own connection or unit of work and resolves its
    /// services through InstanceFactory when it runs; calls share nothing but the database.
    /// </summary>
    public class ScaleToolRepository : IScaleToolRepository
    {
        /// <summary>
        ///     获取传秤规则列表
        /// </summary>
        /// <returns>传秤规则列表</returns>
        public IEnumerable<SyncScaleRule> GetScaleRules()
        {
            IEnumerable<SyncScaleRule> rule = new List<SyncScaleRule>();

            // No filter on enable, so disabled rules are returned as well and callers must check
            // enable themselves.
            var SqlStr = $"SELECT * FROM ScaleRule";
            try
            {
                DataTable dt;
                // The using covers only the fill, so the rows are mapped from the in-memory table
                // after the connection has been disposed.
                using (var conn = DBConnectionFactory.Create(Databases.CheckoutSystem))
                    dt = conn.GetDataTable(SqlStr);
                // enable is read as an int rather than a bool, so callers compare it numerically
                // (1 for enabled, as the product filters below treat it).
                rule = dt.ToObjects(row => new SyncScaleRule
                {
                    uid = row.GetValue<long>("uid"),
                    userId = row.GetValue<int>("userId"),
                    scaleNumber = row.GetValue<string>("scaleNumber"),
                    scaleName = row.GetValue<string>("scaleName"),
                    brandName = row.GetValue<string>("brandName"),
                    modelName = row.GetValue<string>("modelName"),
                    ipAddress = row.GetValue<string>("ipAddress"),
                    portNumber = row.GetValue<string>("portNumber"),
                    operateUserId = row.GetValue<int>("operateUserId"),
                    enable = row.GetValue<int>("enable"),
                    remark = row.GetValue<string>("remark"),
                    createDatetime = row.GetValue<DateTime>("createDatetime"),
                    sysUpdateDatetime = row.GetValue<DateTime>("sysUpdateDatetime")
                }, true);//true,关闭链接
            }
            catch (Exception ex)
            {
                // Logs the message only, then rethrows so the caller still sees the failure.
                LoggerFactory.GetLogger().ErrorAsync("GetScaleRules：" + ex.Message);
                throw ex;
            }
            return rule;
        }

        /// <summary>
        ///     获取传秤规则对应ScaleRuleItem的第一条数据
        /// </summary>
        public Dictionary<long, string> GetScaleRuleItemFirst(long[] ruleUids)
        {
            var rule = new Dictionary<long, string>();
            // Only included items (includeType = 1) count, and distinct collapses repeated
            // rule/type pairs; e.g. ruleUids [3, 8] gives "ruleUid in (3,8)".
            var SqlStr = @"SELECT distinct ruleUid,entityType FROM ScaleRuleItem Where includeType = 1 and " + string.Format("ruleUid in ({0})", string.Join(@",", ruleUids));
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.CheckoutSystem))
                    dt = conn.GetDataTable(SqlStr);
                // Keyed by ruleUid. A rule whose items span two entity types returns two rows with
                // the same key, so which type is kept depends on how ToDictionary handles a
                // repeated key.
                rule = dt.ToDictionary(row => row.GetValue<long>("ruleUid"), row => row.GetValue<string>("entityType"), true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetScaleRules：" + ex.Message);
                throw ex;
            }
            return rule;
        }

        /// <summary>
        ///     获取传秤规则对应的商品列表
        /// </summary>
        /// <returns>传秤商品列表</returns>
        public IEnumerable<ScaleItemProduct> GetScaleRuleProduct(long ruleUid,string entityType)
        {
            var rule = new List<ScaleItemProduct>();

            // s.* brings in every ScaleRuleItem column; timePrice is an active preset price, if
            // any. No p.sellPrice is selected, so the sellPrice fallback in
            // GetCurrentPriceForBarcodeScaleDevice reads whatever sellPrice column s.* supplies.
            SelectStatement selectStatement = SqlStatements
                .Select("s.*,p.uId,p.name,p.barcode,p.categoryUId,c.name categoryName,ca.isCounting,b.pluCode,cp.price timePrice ")
                .From("ScaleRuleItem s");
            // entityType decides how items reach products: "product" matches the item's key to one
            // product uId, "category" expands to every product in that category. "productTag" and
            // any unlisted value add no product join here.
            switch (entityType)
            {
                case "product":
                    selectStatement = selectStatement.LeftOuterJoin(new TableClause("product p"), "p.uId = s.entityKey");
                    break;
                case "category":
                    selectStatement = selectStatement.LeftOuterJoin(new TableClause("product p"), "p.categoryUId = s.entityKey");
                    break;
                case "productTag":
                    break;
            }
            // These joins all key off p, so they depend on one of the product joins above.
            selectStatement = selectStatement.LeftOuterJoin(new TableClause("category c"), "c.uId = p.categoryUId");
            selectStatement = selectStatement.LeftOuterJoin(new TableClause("productCommonAttribute b"), "b.productUid = p.uid");
            selectStatement = selectStatement.LeftOuterJoin(new TableClause("cate ca"), "ca.productUid = p.uid");
            // A preset price applies only while enabled and while the current local time lies
            // between its begin and end; otherwise timePrice is NULL for that row.
            selectStatement = selectStatement.LeftOuterJoin(new TableClause("ProductPresetPrice cp"), "cp.productUid=p.uId and cp.enable=1 and datetime('now','localtime') between cp.beginDateTime and cp.endDateTime");
            selectStatement = selectStatement.Where(string.Format("s.ruleUid = '{0}'",ruleUid));
            selectStatement = selectStatement.Where("s.includeType = 1");
            var identificationCodeService = InstanceFactory.GetObject<IFreshIdentificationCodeService>();
            // Five-character barcodes are allowed only for the Fresh or 餐百便利 industry versions or
            // the 社区生鲜 secondary version, and only when the service also reports the feature as
            // on.
            bool isOpenIdentificationCode = (PosClientContext.IndustryVersion == IndustryVersion.Fresh || PosClientContext.IndustryVersion == IndustryVersion.餐百便利 || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.社区生鲜) && identificationCodeService.IsOpenIdentificationCode();
            // Fetched even when the feature is off. GetBarcode would then still prefix any
            // 5-character barcode, but the filter below admits only length 7, so no prefix is
            // applied.
            var identificationCode = identificationCodeService.GetIdentificationCode();
            // With the feature on, barcodes of length 5 or 7 pass; with it off, only length 7
            // passes.
            selectStatement = selectStatement.Where(isOpenIdentificationCode ? "(length(p.barcode) = 7 or length(p.barcode) = 5)" : "length(p.barcode) = 7");
            // A NULL p.enable also passes, which covers products that have no enable value set.
            selectStatement = selectStatement.Where("(p.enable IS NULL OR p.enable == 1) and b.pluCode is not null and b.pluCode!=''");
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.CheckoutSystem))
                    dt = conn.GetDataTable(selectStatement);
                // Resolved once per call but queried once per row for the base unit name; a
                // product with no base unit gets a null name through ?.
                var productUnitRepository = InstanceFactory.GetObject<IProductUnitRepository>();
                // Rows are materialised with ToList, so the per-row unit lookups all run here,
                // before the method returns.
                rule = dt.ToObjects(row =>
                {
                    return new ScaleItemProduct
                    {
                        uid = row.GetValue<long>("uId"),
                        barcode = GetBarcode(row.GetValue<string>("barcode"),identificationCode),
                        name = row.GetValue<string>("name"),
                        categoryUid = row.GetValue<long>("categoryUId"),
                        categoryName = row.GetValue<string>("categoryName"),
                        pluCode = row.GetValue<string>("pluCode"),
                        baseUnitName = productUnitRepository.GetBaseProductUnitByProductUId(row.GetValue<long>("uId"))?.Name,
                        sellPrice = GetCurrentPriceForBarcodeScaleDevice(row),
                        isCounting = row.GetValue<int?>("isCounting"),
                    };
                }, true).ToList();//true,关闭链接
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("ScaleRuleItem：" + ex.Message);
                throw ex;
            }
            return rule;
        }

        /// <summary>
        /// Prefixes the identification code only to a 5-character value and only when a code
        /// exists; e.g. code "21" with barcode "12345" gives "2112345". Null, empty and any other
        /// length pass through unchanged.
        /// </summary>
        private string GetBarcode(string value,string identificationCode)
        {
            if (!string.IsNullOrEmpty(value) && value.Length == 5 && !string.IsNullOrEmpty(identificationCode))
            {
                return identificationCode + value;
            }
            else
            {
                return value;
            }
        }
        /// <summary>
        /// -1 is the default handed to GetValue and marks the case where no preset price was
        /// joined; any other value, zero included, is used as the price.
        /// </summary>
        private decimal GetCurrentPriceForBarcodeScaleDevice(DataRow row)
        {
            decimal timePrice = row.GetValue<decimal>("timePrice", -1);
            if (timePrice!= -1)
            {
                return timePrice;
            }
            // Falls back to the row's sellPrice column, which comes from the product in
            // GetProductForBarcodeScaleDevice and from s.* in GetScaleRuleProduct.
            return row.GetValue<decimal>("sellPrice");
        }
        /// <summary>
        ///     获取传秤任务列表
        /// </summary>
        public IEnumerable<ScaleOrderTask> GetOrderTasks(int? executeStatus)
        {
            // Runs before the select so overdue pending tasks already show status -2 in this
            // listing. It swallows its own errors, so the listing still proceeds if the update
            // fails.
            UpdateStateForDateTime();//冗余计算，处理1小时已超时的数据

            IEnumerable<ScaleOrderTask> tasks = new List<ScaleOrderTask>();

            SelectStatement selectStatement = SqlStatements
                .Select("t.*,r.scaleNumber,r.scaleName,r.brandName,r.modelName,r.ipAddress,r.portNumber ")
                .From("ScaleSyncOrderTask t");
            selectStatement = selectStatement.LeftOuterJoin(new TableClause("ScaleRule r"), "r.uid = t.ruleUid");
            // null lists every status, including timed-out -2; 0 lists only pending tasks; any
            // other value lists statuses 1 and 2.
            if (executeStatus.HasValue)
            {
                if (executeStatus == 0)
                {
                    selectStatement = selectStatement.Where("t.status = 0");
                }
                else
                {
                    selectStatement = selectStatement.Where("t.status In (1,2)");
                }
            }
            // Tasks come back in schedule order so the earliest scheduled appears first.
            selectStatement = selectStatement.OrderBy("t.scheduleDatetime");
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.CheckoutSystem))
                    dt = conn.GetDataTable(selectStatement);
                // The dates are nullable because a task that has not finished has no
                // finishedDatetime. The scale fields come from the left-joined rule and are null
                // when the rule no longer exists.
                tasks = dt.ToObjects(row => new ScaleOrderTask
                {
                    uid = row.GetValue<long>("uid"),
                    userId = row.GetValue<int>("userId"),
                    orderNumber = row.GetValue<string>("orderNumber"),
                    ruleUid = row.GetValue<long>("ruleUid"),
                    operateType = row.GetValue<int>("operateType"),
                    priceType = row.GetValue<int>("priceType"),
                    productNum = row.GetValue<int>("productNum"),
                    finishedProductNum = row.GetValue<int>("finishedProductNum"),
                    status = row.GetValue<int>("status"),
                    remark = row.GetValue<string>("remark"),
                    createDatetime = row.GetValue<DateTime?>("createDatetime"),
                    scheduleDatetime = row.GetValue<DateTime?>("scheduleDatetime"),
                    finishedDatetime = row.GetValue<DateTime?>("finishedDatetime"),
                    scheduleRemark = row.GetValue<string>("scheduleRemark"),
                    scaleNumber = row.GetValue<string>("scaleNumber"),
                    scaleName = row.GetValue<string>("scaleName"),
                    brandName = row.GetValue<string>("brandName"),
                    modelName = row.GetValue<string>("modelName"),
                    ipAddress = row.GetValue<string>("ipAddress"),
                    portNumber = row.GetValue<string>("portNumber"),
                }, true);//true,关闭链接
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetScaleOrderTasks：" + ex.Message);
                throw ex;
            }
            return tasks;
        }
        /// <summary>
        ///     将计划时间已超过1小时仍未执行的传秤任务标记为超时
        /// </summary>
        private void UpdateStateForDateTime()
        {
            // Pending (0) becomes timed out (-2) when scheduled before now minus one hour; e.g. at
            // 10:30 every pending task scheduled before 09:30:00.0 is marked. The cutoff is passed
            // as text, so this compares against scheduleDatetime in the same yyyy-MM-dd HH:mm:ss.f
            // form.
            var SqlStr = $"UPDATE ScaleSyncOrderTask SET status = -2 Where status = 0 And scheduleDatetime < @OneHourDateTime";
            try
            {
                // The update runs in a unit of work and only takes effect once SaveChanges is
                // reached.
                using (var uow = DBConnectionFactory.CreateUintOfWork(Databases.CheckoutSystem))
                {
                    uow.ExecuteCommand(SqlStr, new SQLiteParameter("@OneHourDateTime", DateTime.Now.AddHours(-1).ToString(@"yyyy-MM-dd HH:mm:ss.f")));
                    uow.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                // Not rethrown: a failed timeout sweep must not stop GetOrderTasks from listing
                // tasks.
                LoggerFactory.GetLogger().ErrorAsync("Change Fail UpdateStateForDateTime：" + ex.ToString());
            }
        }
        /// <summary>
        ///     根据传秤任务Uid获取传秤商品明细
        /// </summary>
        /// <returns>传秤商品明细</returns>
        public IEnumerable<ScaleItemProduct> GetTaskItemProduct(long orderUid)
        {
            var rule = new List<ScaleItemProduct>();

            // Unlike GetScaleRuleProduct, this reads the items already stored on a task, and it
            // has no preset-price join.
            SelectStatement selectStatement = SqlStatements
                .Select("s.*,p.uId,p.name,p.barcode,p.categoryUId,c.name categoryName,ca.isCounting,b.pluCode ")
                .From("ScaleSyncOrderTaskItem s");
            // Items point straight at a product through productUid, so no entityType switch is
            // needed here.
            selectStatement = selectStatement.LeftOuterJoin(new TableClause("product p"), "p.uId = s.productUid");

            var identificationCodeService = InstanceFactory.GetObject<IFreshIdentificationCodeService>();
            bool isOpenIdentificationCode = (PosClientContext.IndustryVersion == IndustryVersion.Fresh || PosClientContext.IndustryVersion == IndustryVersion.餐百便利 || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.社区生鲜) && identificationCodeService.IsOpenIdentificationCode();
            var identificationCode = identificationCodeService.GetIdentificationCode();

            selectStatement = selectStatement.LeftOuterJoin(new TableClause("category c"), "c.uId = p.categoryUId");
            selectStatement = selectStatement.LeftOuterJoin(new TableClause("productCommonAttribute b"), "b.productUid = p.uid");
            selectStatement = selectStatement.LeftOuterJoin(new TableClause("cate ca"), "ca.productUid = p.uid");

            // Same 7-or-5 barcode and enabled-with-PLU filters as the rule query, so a task item
            // whose product has since lost its PLU code or changed barcode length drops out.
            selectStatement = selectStatement.Where(string.Format("s.orderUid = '{0}'", orderUid));
            selectStatement = selectStatement.Where(isOpenIdentificationCode ? "(length(p.barcode) = 7 or length(p.barcode) = 5)" : "length(p.barcode) = 7");
            selectStatement = selectStatement.Where("(p.enable IS NULL OR p.enable == 1) and b.pluCode is not null and b.pluCode!=''");
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.CheckoutSystem))
                    dt = conn.GetDataTable(selectStatement);
                var productUnitRepository = InstanceFactory.GetObject<IProductUnitRepository>();
                // sellPrice comes from the item's scalePrice column, the price stored on the task
                // item, not the product's current or preset price.
                rule = dt.ToObjects(row => new ScaleItemProduct
                {
                    uid = row.GetValue<long>("uId"),
                    barcode = GetBarcode(row.GetValue<string>("barcode"), identificationCode),
                    name = row.GetValue<string>("name"),
                    categoryUid = row.GetValue<long>("categoryUId"),
                    categoryName = row.GetValue<string>("categoryName"),
                    pluCode = row.GetValue<string>("pluCode"),
                    baseUnitName = productUnitRepository.GetBaseProductUnitByProductUId(row.GetValue<long>("uId"))?.Name,
                    sellPrice = row.GetValue<decimal>("scalePrice"),
                    isCounting = row.GetValue<int?>("isCounting"),
                }, true).ToList();//true,关闭链接
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("ScaleSyncOrderTaskItem：" + ex.Message);
                throw ex;
            }
            return rule;
        }

        /// <summary>
        ///     获取传秤任务列表(刚开摊读取任务)
        /// </summary>
        /// <returns>传秤任务列表</returns>
        public IEnumerable<ScaleToolDeviceSetting> GetOrderTasksToDownload(long onlyTaskUid)
        {
            // Each result is a connection setting for one task's scale, enriched with a barcode
            // format and device type after mapping.
            IEnumerable<ScaleToolDeviceSetting> tasks = new List<ScaleToolDeviceSetting>();
            SelectStatement selectStatement = SqlStatements
                .Select("t.*,r.scaleNumber,r.scaleName,r.brandName,r.modelName,r.ipAddress,r.portNumber ")
                .From("ScaleSyncOrderTask t");
            selectStatement = selectStatement.LeftOuterJoin(new TableClause("ScaleRule r"), "r.uid = t.ruleUid");
            // Applies in both branches below: a task is never returned before its scheduled time.
            selectStatement = selectStatement.Where("t.scheduleDatetime < @NowDateTime");
            // A positive onlyTaskUid selects that single task whatever its status, once its time
            // has passed. Otherwise only pending tasks scheduled within the last hour are taken;
            // e.g. at 10:30, those scheduled from 09:30 up to 10:30.
            if (onlyTaskUid > 0)
            {
                selectStatement = selectStatement.Where(string.Format("t.uid='{0}'", onlyTaskUid));
            }
            else
            {
                selectStatement = selectStatement.Where("t.status = 0");
                selectStatement = selectStatement.Where("t.scheduleDatetime >= @OneHourDateTime");
            }
            
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.CheckoutSystem))
                    dt = conn.GetDataTable(selectStatement, new SQLiteParameter("@NowDateTime", DateTime.Now.ToString(@"yyyy-MM-dd HH:mm:ss.f")), new SQLiteParameter("@OneHourDateTime", DateTime.Now.AddHours(-1).ToString(@"yyyy-MM-dd HH:mm:ss.f")));
                // GetDeviceTypeManufacturer turns the rule's brandName into a manufacturer value
                // here, which the loop below needs for GetDeviceType.
                tasks = dt.ToObjects(row => new ScaleToolDeviceSetting
                {
                    Uid = row.GetValue<long>("uid"),
                    OrderNumber = row.GetValue<string>("orderNumber"),
                    Ip = row.GetValue<string>("ipAddress"),
                    PortString = row.GetValue<string>("portNumber"),
                    DeviceName = row.GetValue<string>("scaleName"),
                    DeviceManufacturers = GetDeviceTypeManufacturer(row),
                    ModelName = row.GetValue<string>("modelName"),
                    OperateType = row.GetValue<int>("operateType"),
                    PriceType = row.GetValue<int>("priceType"),
                    ProductNum = row.GetValue<int>("productNum"),
                    Remark = row.GetValue<string>("remark"),
                }, true);//true,关闭链接

                // Stays empty, and every task gets an empty BarcodeType, unless the
                // ScaleTool_HasToGenerateBarcode setting equals "1".
                string barcodeType = "";
                var userConfigRepository = InstanceFactory.GetObject<IUserConfigRepository>();
                if (userConfigRepository.EqualsValue(UserConfigKeys.ScaleTool_HasToGenerateBarcode, "1"))
                {
                    var barcodeFormats = InstanceFactory.GetObject<IBarcodeDataFormatRepository>().GetBarcodeDataFormats();
                    // A ScaleTool_BarcodeType of "1" selects formats with codeType 2, any other
                    // value codeType 1. If several formats share that codeType, the last one in
                    // the list wins.
                    var codeType = userConfigRepository.EqualsValue(UserConfigKeys.ScaleTool_BarcodeType, "1") ? 2 : 1;
                    foreach (var format in barcodeFormats)
                    {
                        if (format.codeType == codeType)
                        {
                            barcodeType = format.codeFormat;
                        }
                    }
                }
                // Every task gets the same barcode format. The device type is resolved after
                // mapping because it needs both the manufacturer and the model name.
                foreach (var item in tasks)
                {
                    item.BarcodeType = barcodeType;
                    item.DeviceType = GetDeviceType(item.DeviceManufacturers, item.ModelName);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.Message);
                throw ex;
            }
            return tasks;
        }

        /// <summary>
        /// Matches brandName exactly against the manufacturer enum's descriptions. FirstOrDefault
        /// returns a default KeyValuePair when nothing matches, so comparing to that default
        /// detects "not found" and leaves None.
        /// </summary>
        private BarcodeScaleDeviceManufacturers GetDeviceTypeManufacturer(DataRow row)
        {
            var manufacturers = EnumExtensions.GetDescriptions<BarcodeScaleDeviceManufacturers>().FirstOrDefault(T => T.Value == row.GetValue<string>("brandName"));
            BarcodeScaleDeviceManufacturers manufacturer = BarcodeScaleDeviceManufacturers.None;
            if (!manufacturers.Equals(default(KeyValuePair<BarcodeScaleDeviceManufacturers,string>)))
            {
                manufacturer = manufacturers.Key;
            }
            return manufacturer;
        }
        /// <summary>
        /// Asks GetDescriptions for device-type descriptions, passing the manufacturer's integer
        /// value as text, then matches modelName exactly. No match leaves UNKNOWN.
        /// </summary>
        private BarcodeScaleDeviceType GetDeviceType(BarcodeScaleDeviceManufacturers scaleDeviceManufacturers, string modelName)
        {
            var descriptions = EnumExtensions.GetDescriptions<BarcodeScaleDeviceType>(((int)scaleDeviceManufacturers).ToString());
            BarcodeScaleDeviceType deviceType = BarcodeScaleDeviceType.UNKNOWN;
            var description = descriptions.FirstOrDefault(T => T.Value == modelName);
            if (!description.Equals(default(KeyValuePair<BarcodeScaleDeviceType,string>)))
            {
                deviceType = description.Key;
            }
            return deviceType;
        }

        /// <summary>
        ///     获取传秤商品数据
        /// </summary>
        public List<ProductForBarcodeScaleDto> GetProductForBarcodeScaleDevice(long taskUid, bool isTSDiscountPrice = false)
        {
            var identificationCodeService = InstanceFactory.GetObject<IFreshIdentificationCodeService>();
            bool isOpenIdentificationCode = (PosClientContext.IndustryVersion == IndustryVersion.Fresh || PosClientContext.IndustryVersion == IndustryVersion.餐百便利 || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.社区生鲜) && identificationCodeService.IsOpenIdentificationCode();
            var identificationCode = identificationCodeService.GetIdentificationCode();
            var productForBarcodeScale = new List<ProductForBarcodeScaleDto>();

            // Unlike the other product queries, this one selects p.sellPrice, so
            // GetCurrentPriceForBarcodeScaleDevice falls back to the product's own price when no
            // preset price is active.
            SelectStatement selectStatement = SqlStatements.Select(
                    "p.uId,b.pluCode,p.name,p.barcode,p.categoryUId,p.productionDate,p.shelfLife,p.sellPrice,ca.isCounting,cp.price timePrice,p.customerPrice,p.description ")
                .From("ScaleSyncOrderTaskItem s");
            selectStatement = selectStatement.LeftOuterJoin(new TableClause("product p"), "p.uId = s.productUid");
            selectStatement = selectStatement.LeftOuterJoin(new TableClause("category c"), "c.uId = p.categoryUId");
            selectStatement = selectStatement.LeftOuterJoin(new TableClause("productCommonAttribute b"), "b.productUid = p.uid");
            selectStatement = selectStatement.LeftOuterJoin(new TableClause("cate ca"), "ca.productUid = p.uid");
            selectStatement = selectStatement.LeftOuterJoin(new TableClause("ProductPresetPrice cp"), "cp.productUid=p.uId and cp.enable=1 and datetime('now','localtime') between cp.beginDateTime and cp.endDateTime");
            selectStatement = selectStatement.Where(string.Format("s.orderUid = '{0}'", taskUid));
            selectStatement = selectStatement.Where(isOpenIdentificationCode ? "(length(p.barcode) = 7 or length(p.barcode) = 5)" : "length(p.barcode) = 7");
            selectStatement = selectStatement.Where("(p.enable IS NULL OR p.enable == 1) and b.pluCode is not null and b.pluCode!=''");
            // Sorts by barcode so the products are sent to the scale in a stable order.
            selectStatement = selectStatement.OrderBy("barcode",true);
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.CheckoutSystem))
                    dt = conn.GetDataTable(selectStatement);
                // identificationCode is attached to every product, even when the feature is off
                // and no barcode was prefixed.
                productForBarcodeScale = dt.ToObjects(row => new ProductForBarcodeScaleDto
                {
                    uid = row.GetValue<long>("uid"),
                    categoryUid = row.GetValue<long>("categoryUid"),
                    barcode = GetBarcode(row.GetValue<string>("barcode"), identificationCode),
                    name = row.GetValue<string>("name"),
                    PluCode = row.GetValue<string>("pluCode"),
                    productionDate = row.GetNullableValue<DateTime>("productionDate"),
                    sellPrice = GetCurrentPriceForBarcodeScaleDevice(row),
                    shelfLife = row.GetValue<long>("shelfLife"),
                    isCounting = row.GetValue<int?>("isCounting"),
                    customerPrice = row.GetValue<decimal>("customerPrice"),
                    description = row.GetValue<string>("description",""),
                    identificationCode = identificationCode,
                }, true).ToList();

                // Promotion prices are applied only on request and only when there are products to
                // price; they override the preset or sell price set above.
                if (isTSDiscountPrice && productForBarcodeScale != null && productForBarcodeScale.Count > 0)
                {
                    var productUids = new List<long>();
                    productForBarcodeScale.ForEach(o =>
                    {
                        productUids.Add(o.uid);
                    });

                    // Reuses selectStatement for a new, unrelated query over active
                    // product-discount promotions.
                    selectStatement = SqlStatements.Select("p.productUid,p.discountPrice,p.discount");
                    selectStatement = selectStatement.From("promotionProductDiscount p");
                    selectStatement = selectStatement.InnerJoin("promotionRule r", "r.uid = p.promotionRuleUId");
                    selectStatement = selectStatement.Where("r.enable = 1 And type='PromotionProductDiscount'");
                    // Promotion windows are compared against local time, as is the
                    // ProductPresetPrice join above.
                    selectStatement = selectStatement.Where("r.startDatetime < datetime(CURRENT_TIMESTAMP, 'localtime') and datetime(CURRENT_TIMESTAMP,'localtime')< r.endDatetime");
                    // Product uids are joined into the IN list; e.g. products 5 and 9 give
                    // "p.productUid In(5,9)".
                    selectStatement = selectStatement.Where(string.Format("p.productUid In({0})", string.Join(",", productUids.ToArray())));

                    using (var conn = DBConnectionFactory.Create(Databases.CheckoutSystem))
                        dt = conn.GetDataTable(selectStatement);

                    // No active promotion rows means the prices set above stand unchanged.
                    if (dt?.Rows.Count > 0)
                    {
                        Dictionary<long, decimal> dicPrice = new Dictionary<long, decimal>();
                        Dictionary<long, double> dicDiscount = new Dictionary<long, double>();
                        foreach (DataRow item in dt.Rows)
                        {
                            var discountPrice = item.GetValue<decimal?>("discountPrice");
                            var discount = item.GetValue<double?>("discount");

                            // On each row a fixed discountPrice beats a percentage discount, and
                            // rows with neither are ignored. When several active promotions cover
                            // one product, a later row overwrites an earlier one in the same
                            // dictionary.
                            if (discountPrice.HasValue)
                            {
                                dicPrice[item.GetValue<long>("productUid")] = discountPrice ?? 0;
                            }
                            else if (discount.HasValue)
                            {
                                dicDiscount[item.GetValue<long>("productUid")] = discount ?? 0;
                            }
                        }

                        productForBarcodeScale.ForEach(o =>
                        {
                            // Fixed prices are checked first, so a product with a fixed price from
                            // one rule and a percentage from another gets the fixed price.
                            if (dicPrice.ContainsKey(o.uid))
                            {
                                o.sellPrice = dicPrice[o.uid];
                            }
                            else if (dicDiscount.ContainsKey(o.uid))
                            {
                                // discount is a percentage of the current price, rounded to cents
                                // with halves going away from zero; e.g. 12.50 at 80 gives 10.00,
                                // and 9.99 at 85 gives 8.4915, which rounds to 8.49.
                                o.sellPrice = Convert.ToDecimal(Math.Round((double)o.sellPrice * dicDiscount[o.uid] / 100, 2, MidpointRounding.AwayFromZero));
                            }
                        });
                    }
                }
            }
            catch (SQLiteException sqliteEx)
            {
                // Errors are logged, not rethrown. The caller gets the list as built so far: empty
                // if the product query failed, or without promotion prices if only the promotion
                // query failed.
                LoggerFactory.GetLogger().ErrorAsync(string.Format("传秤工具-获取传秤数据失败(SQLiteException)(taskUid：{0})：{1}", taskUid, sqliteEx.ToString()));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(string.Format("传秤工具-获取传秤数据失败(taskUid：{0})：{1}", taskUid, ex.ToString()));
            }
            return productForBarcodeScale;
        }

        /// <summary>
        ///     更新传秤任务状态
        /// </summary>
        public void UpdateOrderTaskStatus(IEnumerable<ScaleToolDeviceSetting> tasks)
        {
            // Sets each task's status, finish time and schedule remark; scheduleRemark takes the
            // task's TransferMessage.
            var SqlStr = $"UPDATE ScaleSyncOrderTask SET status = @status, finishedDatetime = @finishedDatetime, scheduleRemark = @scheduleRemark Where uId = @uId";
            try
            {
                // Every task's update runs in one unit of work, and all are saved together after
                // the loop.
                using (var uow = DBConnectionFactory.CreateUintOfWork(Databases.CheckoutSystem))
                {
                    foreach (var task in tasks)
                    {
                        uow.ExecuteCommand(SqlStr, new SQLiteParameter("@status", task.status), new SQLiteParameter("@finishedDatetime", task.finishedDatetime), new SQLiteParameter("@scheduleRemark", task.TransferMessage), new SQLiteParameter("@uid", task.Uid));
                    }
                    // Reached only if every update command succeeded; otherwise the exception
                    // skips it and is rethrown after logging.
                    uow.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("Change Fail OrderTaskStatus：" + ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        ///     更新传秤设备Ip/端口
        /// </summary>
        public void UpdateScaleIpPort(long uid,string ipAddress,string portNumber)
        {
            // Writes a new address and port for one rule; later task queries read them through the
            // join on ScaleRule.
            var SqlStr = $"UPDATE ScaleRule SET ipAddress = @ipAddress, portNumber = @portNumber Where uid = @uid";
            try
            {
                using (var uow = DBConnectionFactory.CreateUintOfWork(Databases.CheckoutSystem))
                {
                    uow.ExecuteCommand(SqlStr, new SQLiteParameter("@ipAddress", ipAddress), new SQLiteParameter("@portNumber", portNumber), new SQLiteParameter("@uid", uid));
                    uow.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                // Not rethrown, so the caller cannot tell a failed update from a successful one;
                // only the log records it.
                LoggerFactory.GetLogger().ErrorAsync("Change Fail UpdateScaleIpPort：" + ex.ToString());
            }
        }
    }
}
