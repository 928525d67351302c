/*
 * Base class for print templates. It takes a print data source from an adapter and turns it into
 * template fields such as area, table, opening cashier and order source, looking names up from
 * repositories on first read and caching them in fields. It implements the print task source
 * interface by forwarding each member to an overridable property, and it captures the table uid
 * and hang-order uids into a shared snapshot that PrepareForSerialize fills. Helpers parse
 * '###'-marked key:value blocks into label dictionaries and find barcode placeholders. Per-order
 * and per-product field dictionaries are read back by TryGetFieldValue, and FormatListValue
 * reorders product lists before printing.
 */
using PosCheckout;
using PeltaLin.Core;
using PeltaLin.Core.Platform;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.UIKit;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PosTouch.P
{
    /// <summary>
    /// Subclasses supply ClearTemplate, GetDriveContext and GetCurrentContext. They can override
    /// the Format*, PrintTask* and CreatePrintTaskHangOrderUidsSnapshot hooks to change what is
    /// printed and what the task source reports.
    /// </summary>
    public abstract class BaseTemp : ITemplateFieldSource, IBaseTemp, IPrintTaskSource, IPrintModelSerializePreparer
    {
        #region 打印相关属性定义

        private IPrintDataAdapter dataAdapter;
        private IPrintDataSource dataSource;
        /// <summary>
        /// Cached area and table names. A null areaName means "not resolved yet" and makes
        /// CheckAreaAndTable look both names up on the next read. An empty string counts as
        /// resolved.
        /// </summary>
        private string areaName;
        private string tableName;
        /// <summary>
        /// Cached opening-cashier display text. It stays null or empty until CheckOpenTableCashier
        /// finds a cashier.
        /// </summary>
        private string openTableCashier;
        private long? openTableCashierUid;
        /// <summary>
        /// An explicitly set cashier. Null makes the Cashier property fall back to the security
        /// context's current cashier.
        /// </summary>
        private Cashier cashier;
        private Customer customer;
        private string title;
        private List<string> contents;
        private string endNote;
        private Boolean isRetryPrint;

        internal abstract Boolean ClearTemplate();
        internal abstract String GetDriveContext();
        internal abstract String GetCurrentContext();
        /// <summary>
        /// 打印数据源
        /// </summary>
        public IPrintDataSource DataSource { get { return dataSource; } }
        /// <summary>
        /// 打印数据转换器
        /// </summary>
        public IPrintDataAdapter DataAdapter { get { return dataAdapter; } }

        /// <summary>
        /// Replacing the source resets both cached names to null, so the next AreaName or TableName
        /// read resolves them again from the new source.
        /// </summary>
        private void SetDataSource(IPrintDataSource source)
        {
            dataSource = source;
            areaName = tableName = null;
        }

        /// <summary>
        /// 初始化打印数据
        /// </summary>
        /// <param name="dataAdapter"></param>
        public void SetDataAdapter(IPrintDataAdapter dataAdapter)
        {
            // The adapter is stored even when it is null. Only a non-null adapter resets the
            // snapshot and pulls a new data source, so passing null keeps the previous source and
            // snapshot in place.
            this.dataAdapter = dataAdapter;

            if (dataAdapter != null)
            {
                // Dropping the snapshot makes the next Ensure* call rebuild the table uid and
                // hang-order uids from the new source instead of reusing values from an earlier
                // print.
                PrintTaskSourceSnapshot = null;
                SetDataSource(dataAdapter.GetPrintSource());
            }
        }

        /// <summary>
        /// Resolves a table uid to its number and its area's name. A missing table gives empty
        /// strings for both. A table whose area is missing gives the table number with an empty
        /// area name.
        /// </summary>
        private static void GetAreaTable(long tableUid, out string areaName, out string tableName)
        {
            var table = ObjectsContainer.GetObject<IRestaurantTableRepository>(false).GetRestaurantTableByUId(tableUid);

            if (table == null)
            {
                areaName = tableName = string.Empty;
                return;
            }

            tableName = table.Number;

            var area = ObjectsContainer.GetObject<IRestaurantAreaRepsoitory>(false).GetByUid(table.RestaurantAreaUId);

            if (area == null)
            {
                areaName = string.Empty;
                return;
            }

            areaName = area.Name;
        }

        /// <summary>
        /// Runs only while areaName is still null. It prefers a positive single TableUid, then the
        /// TableUidList, then the names carried on the data source itself. A TableUid that is
        /// present but not positive falls through to the list. With no data source the names stay
        /// null, and the lookup is attempted again on every read.
        /// </summary>
        private void CheckAreaAndTable()
        {
            if (areaName == null && dataSource != null)
            {
                if (dataSource.TableUid != null && dataSource.TableUid > 0)
                {
                    GetAreaTable(dataSource.TableUid.Value, out areaName, out tableName);
                }
                else if (dataSource.TableUidList != null)
                {
                    areaName = string.Empty;
                    tableName = string.Empty;

                    String area, table;
                    // Names from a table list are joined with ';'. For example, uids [11, 12] for
                    // table A1 in area Hall and table B2 in area Patio give areaName "Hall;Patio"
                    // and tableName "A1;B2".
                    foreach (var tableUid in dataSource.TableUidList)
                    {
                        GetAreaTable(tableUid, out area, out table);
                        if (areaName.Length > 0)
                        {
                            areaName += ";";
                            tableName += ";";
                        }
                        areaName += area;
                        tableName += table;
                    }
                }
                else
                {
                    areaName = dataSource.AreaName ?? string.Empty;
                    tableName = dataSource.TableName ?? string.Empty;
                }
            }
        }

        /// <summary>
        /// 桌台所在区域名称
        /// </summary>
        public String AreaName
        {
            get
            {
                // Setting any non-null value, including an empty string, stops the lookup. Setting
                // null turns it back on for the next read.
                CheckAreaAndTable();
                return areaName;
            }
            set { areaName = value; }
        }

        /// <summary>
        /// 桌台号
        /// </summary>
        public String TableName
        {
            get
            {
                // The lookup checks only areaName. A TableName set while areaName is still null is
                // therefore overwritten by the next AreaName or TableName read when a data source
                // exists.
                CheckAreaAndTable();
                return tableName;
            }
            set { tableName = value; }
        }

        /// <summary>
        /// 桌台Uid
        /// </summary>
        public virtual long? TableUid
        {
            get
            {
                // Returns the single uid when it is positive, otherwise the first positive uid in
                // the list, otherwise null. For a list [0, 27, 31] it returns 27. When no entry is
                // positive, FirstOrDefault gives 0, which the uid > 0 check turns into null.
                if (dataSource != null)
                {
                    if (dataSource.TableUid != null && dataSource.TableUid > 0)
                    {
                        return dataSource.TableUid;
                    }
                    else if (dataSource.TableUidList !=null )
                    {
                        var uid= dataSource.TableUidList.FirstOrDefault(T=>T>0);
                        if (uid > 0) return uid;
                    }
                }
                return null;
            }
        }
        
        #endregion

        #region 分析模板使用的相关属性

        /// <summary>
        /// 子类重载指定如何获取AreaName,AreaName设置或保存后将不再运行
        /// </summary>
        protected virtual string OnFormatAreaName()
        {
            return AreaName;
        }

        /// <summary>
        /// 子类重载指定如何获取TableName,TableName设置或保存后将不再运行
        /// </summary>
        protected virtual string OnFormatTableName()
        {
            return TableName;
        }

        /// <summary>
        /// 桌台区域名
        /// </summary>
        [TemplateField("桌台区域名")]
        public virtual string FormatAreaName()
        {
            // Templates reach this through the TemplateField attribute. The text comes from the
            // overridable OnFormatAreaName hook, which by default returns the cached or looked-up
            // AreaName.
            return OnFormatAreaName();
        }

        /// <summary>
        /// 桌台桌号
        /// </summary>
        [TemplateField("桌号(不包含区域名)")]
        public virtual string FormatTableName()
        {
            // Same pattern as FormatAreaName. The text comes from OnFormatTableName, which by
            // default returns TableName.
            return OnFormatTableName();
        }

        /// <summary>
        /// 开台员工
        /// </summary>
        public string OpenTableCashier
        {
            get
            {
                // The lookup repeats on every read until it produces a non-empty value or a value
                // is assigned.
                CheckOpenTableCashier();
                return openTableCashier;
            }
            set { openTableCashier = value; }
        }

        /// <summary>
        /// 开台员工Uid
        /// </summary>
        public long? OpenTableCashierUid
        {
            get
            {
                return openTableCashierUid;
            }
            set { openTableCashierUid = value; }
        }

        /// <summary>
        /// 开台员工
        /// </summary>
        [TemplateField("开台员工")]
        public virtual string FormatOpenTableCashier()
        {
            return OpenTableCashier;
        }
        /// <summary>
        ///  开台员工
        /// </summary>
        private void CheckOpenTableCashier()
        {
            // The cashier uid is the data source's OpenTableCashierUid. When there is no source,
            // or that uid is null, the OpenTableCashierUid property is used instead. If the chosen
            // uid is not positive, the code falls back to the table status of the source's table.
            // If no cashier is found, the text stays empty.
            if (string.IsNullOrEmpty(openTableCashier))
            {
                if (dataSource != null || OpenTableCashierUid > 0)
                {
                    var repository = InstanceFactory.Current.GetInstance<ICashierRepository>();

                    Cashier cashier = null;

                    // Example: a source whose uid is null, with the property set to 15, resolves
                    // to 15 and loads cashier 15. A source uid of 0 is not null, so it wins over
                    // the property, fails the > 0 test, and the table-status path is tried
                    // instead.
                    if ((dataSource?.OpenTableCashierUid ?? OpenTableCashierUid) > 0)
                    {
                        cashier = repository.GetCashier((dataSource?.OpenTableCashierUid ?? OpenTableCashierUid) ?? 0);
                    }
                    else if (dataSource?.TableUid > 0)
                    {
                        TableStatus tableStatus = InstanceFactory.Current.GetInstance<ITableStatusRepository>().GetTableStatusByTableUid(dataSource.TableUid ?? 0);
                        cashier = repository.GetCashier(tableStatus?.OpenTableCashierUid ?? 0);
                    }

                    if (cashier != null)
                    {
                        // The display text is the name followed by the job number in parentheses,
                        // so name X with job number 7 gives "X(7)". Assigning it through the
                        // property caches it, and later reads skip the repositories.
                        OpenTableCashier = String.Format("{0}({1})", ((UserBase)cashier).Name, cashier.JobNumber);
                    }
                }
            }
        }

        /// <summary>
        /// 收银员
        /// </summary>
        public Cashier Cashier
        {
            // While no cashier is set, each read falls back to SecurityContext.Cashier, so the
            // value follows whoever is current at the moment of the read.
            get { return cashier == null ? SecurityContext.Cashier : cashier; }
            set { cashier = value; }
        }

        /// <summary>
        /// 客户
        /// </summary>
        public Customer Customer
        {
            get { return customer; }
            set { customer = value; }
        }

        /// <summary>
        /// 台头
        /// </summary>
        public String Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// 键值表
        /// </summary>
        public List<string> Contents
        {
            get
            {
                // The list is created on demand, so callers can add to it without a null check.
                // Setting null makes the next read create a new empty list.
                if (contents == null) { contents = new List<string>(); }
                return contents;
            }
            set { contents = value; }
        }

        /// <summary>
        /// 台尾
        /// </summary>
        public String EndNote
        {
            get { return endNote; }
            set { endNote = value; }
        }

        /// <summary>
        /// 是否重印打印
        /// </summary>
        public Boolean IsRetryPrint
        {
            get { return isRetryPrint; }
            set { isRetryPrint = value; }
        }
        #endregion

        public bool IsReservation { set; get; }

        /// <summary>
        /// 打印任务来源(预约点单，退单用)
        /// </summary>
        public long? RestaurantAreaUid { set; get; }

        public virtual PrintAction DefaultPrintAction => PrintAction.None;

        /// <summary>
        /// 打印任务源-挂单Uid集合(打单完成后从服务器中移除)
        /// </summary>
        public virtual List<long> PrintTaskHangOrderUids
        {
            get
            {
                // Each read calls CreatePrintTaskHangOrderUidsSnapshot again. A non-empty result
                // replaces the stored list. An empty or null result keeps whatever the snapshot
                // already holds.
                return EnsurePrintTaskHangOrderUidsSnapshot();
            }
        }

        /// <summary>
        /// 打印任务源-WebOrderNo(打单完成后从服务器中移除)
        /// </summary>
        public virtual string PrintTaskWebOrderNo => null;

        /// <summary>
        /// 打印任务源-SN(打单完成后从服务器中移除)
        /// </summary>
        public virtual string PrintTaskSn => null;

        /// <summary>
        /// Shared holder for the captured task-source values. SetDataAdapter resets it to null, and
        /// the Ensure* helpers recreate it when needed.
        /// </summary>
        public PrintTaskSourceSnapshot PrintTaskSourceSnapshot { get; set; }

        /// <summary>
        /// Reading or writing either snapshot property creates the snapshot first, so a value
        /// assigned before any print still has somewhere to be stored.
        /// </summary>
        public List<long> PrintTaskHangOrderUidsSnapshot
        {
            get => EnsurePrintTaskSourceSnapshot().HangOrderUids;
            set => EnsurePrintTaskSourceSnapshot().HangOrderUids = value;
        }

        public long? PrintTaskTableUidSnapshot
        {
            // The getter may copy the current TableUid into the snapshot. The setter stores the
            // given value unchanged.
            get => EnsurePrintTaskTableUidSnapshot();
            set => EnsurePrintTaskSourceSnapshot().TableUid = value;
        }

        /// <summary>
        /// 打印任务源-桌台Uid
        /// </summary>
        public virtual long? PrintTaskTableUid
        {
            get
            {
                return EnsurePrintTaskTableUidSnapshot();
            }
        }

        /// <summary>
        /// 打印任务源-打印机Uid(厨打中的开菜单)
        /// </summary>
        public virtual long? PrintTaskPrinterUid => null;


        /// <summary>
        /// 打印任务源-菜品描述(厨打中的开菜单)
        /// </summary>
        public virtual List<string> PrintTaskProductDescs => null;

        /// <summary>
        /// 打印任务源-菜品UIDs(厨打中的开菜单)
        /// </summary>
        public virtual List<long> PrintTaskProductUids => null;
        

        #region IPrintTaskSource接口的显式实现

        /// <summary>
        /// Each interface member forwards to a virtual property, so subclasses change the reported
        /// task source by overriding those properties rather than the interface.
        /// </summary>
        List<long> IPrintTaskSource.HangOrderUids => PrintTaskHangOrderUids;
        string IPrintTaskSource.WebOrderNo => PrintTaskWebOrderNo;
        string IPrintTaskSource.Sn => PrintTaskSn;
        long? IPrintTaskSource.TableUid => PrintTaskTableUid;
        long? IPrintTaskSource.PrinterUid => PrintTaskPrinterUid;
        List<string> IPrintTaskSource.ProductDescs => PrintTaskProductDescs;
        List<long> IPrintTaskSource.ProductUids => PrintTaskProductUids;

        /// <summary>
        /// Fills the snapshot from live data so that the serialized form carries the table uid and
        /// the hang-order uids. The first call only makes sure the snapshot exists; the other two
        /// fill it.
        /// </summary>
        public void PrepareForSerialize()
        {
            EnsurePrintTaskSourceSnapshot();
            EnsurePrintTaskTableUidSnapshot();
            EnsurePrintTaskHangOrderUidsSnapshot();
        }

        /// <summary>
        /// The default returns null, which leaves the snapshot's hang-order list untouched.
        /// Overrides return the uids to capture.
        /// </summary>
        protected virtual List<long> CreatePrintTaskHangOrderUidsSnapshot()
        {
            return null;
        }

        private PrintTaskSourceSnapshot EnsurePrintTaskSourceSnapshot()
        {
            if (PrintTaskSourceSnapshot == null)
            {
                PrintTaskSourceSnapshot = new PrintTaskSourceSnapshot();
            }

            return PrintTaskSourceSnapshot;
        }

        private List<long> EnsurePrintTaskHangOrderUidsSnapshot()
        {
            var snapshot = EnsurePrintTaskSourceSnapshot();
            var hangOrderUids = CreatePrintTaskHangOrderUidsSnapshot();
            // Non-positive and duplicate uids are dropped, so [5, 0, 5, 8] is stored as [5, 8]. An
            // empty or null result does not clear a list captured earlier.
            if (hangOrderUids != null && hangOrderUids.Count > 0)
            {
                snapshot.HangOrderUids = hangOrderUids
                    .Where(T => T > 0)
                    .Distinct()
                    .ToList();
            }

            return snapshot.HangOrderUids;
        }

        private long? EnsurePrintTaskTableUidSnapshot()
        {
            var snapshot = EnsurePrintTaskSourceSnapshot();
            // A positive stored uid is kept. Otherwise the current TableUid is copied in, and that
            // may still be null. Once a positive uid is captured, later source changes do not
            // affect it until the snapshot is reset.
            if (!snapshot.TableUid.HasValue || snapshot.TableUid.Value <= 0)
            {
                snapshot.TableUid = TableUid;
            }

            return snapshot.TableUid;
        }

        #endregion

        #region 打印基类用的键值Label格式化处理

        /// <summary>
        /// 将值格式化成Label值
        /// </summary>
        /// <param name="value">模板值</param>
        /// <param name="isCommand">是否为命令</param>
        /// <returns></returns>
        protected Dictionary<string, string> getKeyFormat(ref string value, Boolean isCommand)
        {
            // Parses the first block between '###' markers into a dictionary that maps keys to
            // label text. It also rewrites value through the ref parameter, removing the marked
            // blocks.
            Dictionary<string, string> dic = new Dictionary<string, string>();

            // The lookarounds do not consume the markers. The match is therefore only the text
            // between a pair of '###' markers, and the lazy quantifier stops at the nearest
            // closing marker.
            Regex r = new Regex("(?<=(###))[.\\s\\S]*?(?=(###))", RegexOptions.Multiline | RegexOptions.Singleline);
            var m = r.Match(value);
            var s = m.Value.Trim();

            // A missing or whitespace-only block returns an empty dictionary and leaves value
            // unchanged.
            if (s.Length <= 0)
                return dic;

            // Example: "a###k:v###b" becomes "a######b" after the regex replace, and "ab" after
            // the second replace removes the now-adjacent markers.
            value = r.Replace(value, "").Replace("######", "");


            // For commands only the marker removal matters, so no entries are parsed and the
            // dictionary comes back empty.
            if (isCommand)
                return dic;

            // Lines are split on both line-ending forms, and empty entries are discarded, so blank
            // lines are ignored.
            string[] keys = s.Split(new string[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            if (keys != null)
            {
                String k = "";
                String v = "";
                foreach (var key in keys)
                {
                    // Each line is read as "key:value". Only the first two parts are used, so
                    // anything after a second colon is dropped; a line without a colon is skipped.
                    string[] line = key.Split(':');
                    if (line.Length < 2)
                        continue;

                    k = line[0].Trim();
                    v = line[1].Trim();

                    // When a key appears more than once, the first value is kept.
                    if (!dic.ContainsKey(k))
                    {
                        dic.Add(k, v);
                    }
                }
            }
            return dic;
        }


        /// <summary>
        /// 格式化值为Label
        /// </summary>
        /// <param name="dic"></param>
        /// <param name="k"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        protected string formatValue(Dictionary<string, string> dic, string k, string v)
        {
            StringBuilder sBuilder = new StringBuilder();
            // For a key present in dic, each non-empty line of v becomes its own label, with
            // ",v:'line'" inserted before the stored label's last character. A key that is not in
            // dic returns v unchanged. The stored label must be non-empty, because insertion
            // happens at Length - 1.
            if (dic.ContainsKey(k))
            {
                var arr = v.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                var label = "";
                var len = arr.Length;
                foreach (var ar in arr)
                {
                    label = dic[k];
                    // Example: label "{t:'n'}" with v "A\nB" gives "<###{t:'n',v:'A'}###>" and
                    // "<###{t:'n',v:'B'}###>". Each is followed by a line break because there are
                    // two lines; a single-line v gets no break.
                    label = "<###" + label.Insert(label.Length - 1, ",v:'" + ar + "'") + "###>";
                    sBuilder.Append(label);
                    if (len > 1)
                    {
                        sBuilder.AppendLine();
                    }
                }
            }
            else
            {
                sBuilder.Append(v);
            }

            return sBuilder.ToString();
        }

        #region 反射二维码和条形码的自动生产会用的方法

        /// <summary>
        /// 得到二维码和条形码的类型及标签值
        /// </summary>
        /// <param name="tempValue">模板值</param>
        /// <param name="key">键值</param>
        /// <param name="tValue">tValue为Al时标签的值</param>
        /// <returns>生成二维码和条形码的类型</returns>
        protected string GetProductBarCodeType(string tempValue, string key, out string tValue)
        {
            string value = "";
            tValue = "";
            // The key is placed into the pattern without escaping, so any regex syntax in it is
            // interpreted as regex.
            string patternKey = "(#\\{" + key + "\\}).*?";
            Regex r1 = new Regex(patternKey, RegexOptions.Multiline | RegexOptions.Singleline);
            Match m1 = r1.Match(tempValue);
            // If "#{key}" is absent, both the return value and tValue stay empty.
            if (m1.Success)
            {
                string labelAl = @"(<[^>]+>)";
                // The lazy ".*?" lets any text sit between the placeholder and the first '<...>'
                // tag after it. For "#{QR}<img a>" with key QR, the method returns "<img a>" and
                // tValue is "#{QR}<img a>".
                Regex r = new Regex(patternKey + labelAl, RegexOptions.Singleline | RegexOptions.IgnoreCase);

                Match m = r.Match(tempValue);
                if (m.Success && m.Groups.Count > 2)
                {
                    value = m.Groups[2].ToString();
                    tValue = m.Groups[0].ToString();
                }
                else
                {
                    // The placeholder exists but no tag follows it. tValue becomes just "#{key}",
                    // because the lazy ".*?" matches nothing, and the returned type stays empty.
                    tValue = m1.Groups[0].ToString();
                }
            }

            return value;
        }
        #endregion

        #endregion

        #region 模板字段数据源相关属性

        internal static void CheckFillWithTopCategoryInfos(TemplateBuildArgs args, IEnumerable<ProductItemTemp> items)
        {
            var il = args.CurrentElement as ItemListElement;
            // Top-level categories replace item categories only when the element being built is an
            // item list whose field args include TopCategoryStatistics. Otherwise the items are
            // left as they are.
            if (il != null
                && il.AttributeList != null
                && il.AttributeList.FieldArgs != null
                && il.AttributeList.FieldArgs.HasValue("TopCategoryStatistics"))
            {
                FillWithTopCategoryInfos(items);
            }
        }

        /// <summary>
        /// 将打印的类别项自动替换为其所属顶级类别的信息
        /// </summary>
        /// <param name="items"></param>
        private static void FillWithTopCategoryInfos(IEnumerable<ProductItemTemp> items)
        {
            if (items == null)
            {
                return;
            }

            // Distinct non-zero category uids are collected first, so each category's root is
            // looked up only once.
            var distinctCategoryUids = new List<long>();
            foreach (ProductItemTemp item in items)
            {
                if (item.CategoryUId != 0L && !distinctCategoryUids.Contains(item.CategoryUId))
                {
                    distinctCategoryUids.Add(item.CategoryUId);
                }
            }

            if (distinctCategoryUids.Count == 0)
            {
                return;
            }

            var topCategoryDict = GetTopCategories(distinctCategoryUids);
            // Items are edited in place. Those whose category has no resolved root keep their own
            // uid, name and order. A null root order becomes 0.
            foreach (ProductItemTemp item in items)
            {
                Category topCategory = null;
                if (topCategoryDict.TryGetValue(item.CategoryUId, out topCategory) && topCategory != null)
                {
                    item.CategoryUId = topCategory.uid;
                    item.CategoryName = topCategory.name;
                    item.CategoryOrder = topCategory.categoryOrder ?? 0;
                }
            }
        }

        /// <summary>
        /// 获取类别集合的顶级类别集合
        /// </summary>
        /// <param name="categoryUids"></param>
        /// <returns></returns>
        private static Dictionary<long, Category> GetTopCategories(List<long> categoryUids)
        {
            // Loads every category into a uid lookup, where a later duplicate uid overwrites an
            // earlier one. Each requested uid is then walked up through parentId until it reaches
            // 0 or a parent missing from the lookup. Requested uids that are unknown get no entry
            // in the result.
            var all = CategoryManager.GetAllCategories();
            var categoriesDict = new Dictionary<long, Category>();
            foreach (var category in all)
            {
                categoriesDict[category.uid] = category;
            }

            var result = new Dictionary<long, Category>();
            foreach (var uid in categoryUids)
            {
                Category curCategory = null;
                if (categoriesDict.TryGetValue(uid, out curCategory))
                {
                    Category parent = null;
                    // Example: chain 30→20→10, where 10 has parent 0, maps 30 to category 10. If
                    // category 20's parent were missing from the lookup, 30 would map to category
                    // 20 instead.
                    while (curCategory != null && curCategory.parentId != 0L)
                    {
                        parent = null;
                        if (!categoriesDict.TryGetValue(curCategory.parentId, out parent))
                        {
                            break;
                        }

                        curCategory = parent;
                    }

                    result[uid] = curCategory;
                }
            }

            return result;
        }

        /// <summary>
        /// 打印任务中取数字段存放字典
        /// </summary>
        
        public Dictionary<String, object> DataSourceDic { get; set; }

        public void SetDataSourceDic(System.String key, object value)
        {
            // The dictionary is created even when the key is empty. Empty keys are then ignored,
            // and an existing key has its value overwritten.
            if (DataSourceDic == null)
                DataSourceDic = new Dictionary<string, object>();

            if (string.IsNullOrEmpty(key))
                return;

            if (DataSourceDic.ContainsKey(key))
                DataSourceDic[key] = value;
            else
                DataSourceDic.Add(key, value);
        }

        /// <summary>
        /// 根据key获取值
        /// </summary>
        /// <param name="key">key</param>
        /// <returns>value</returns>
        public object GetValue(string key)
        {
            var value = default(object);

            // Returns null both when the key is absent and when null was stored for it.
            if (DataSourceDic != null && DataSourceDic.ContainsKey(key))
                value = DataSourceDic[key];

            return value;
        }

        /// <summary>
        /// 打印任务中取数字段存大菜字典
        /// </summary>
        public Dictionary<System.Int64, Dictionary<String, object>> ItemDataSourceDic { get; set; }

        public void SetItemDataSourceDic(long uid, System.String key, object value)
        {
            // The outer dictionary is created first. Uid 0 and empty keys are then ignored. A null
            // inner dictionary stored for a uid is replaced with a new one before writing.
            if (ItemDataSourceDic == null)
                ItemDataSourceDic = new Dictionary<long, Dictionary<string, object>>();
            if (uid == 0 || string.IsNullOrEmpty(key))
                return;
            if (ItemDataSourceDic.ContainsKey(uid))
            {
                var dic = ItemDataSourceDic[uid];
                if (dic == null)
                {
                    dic = new Dictionary<string, object>();
                    ItemDataSourceDic[uid] = dic;
                }
                if (dic.ContainsKey(key))
                    dic[key] = value;
                else
                    dic.Add(key, value);
            }
            else
            {
                var dic = new Dictionary<string, object>();
                dic.Add(key, value);
                ItemDataSourceDic.Add(uid, dic);
            }
        }

        #endregion

        #region 实现 IFieldSource 接口

        /// <summary>
        /// 获取任务中取数字段的值
        /// </summary>
        /// <param name="args">模板构成</param>
        /// <param name="field">字段</param>
        /// <param name="result"></param>
        /// <returns></returns>
        public virtual bool TryGetFieldValue(TemplateBuildArgs args, string field, out string result)
        {
            // When the template is reading this object itself, the field comes from DataSourceDic.
            // For a product item, it comes from that item's entry in ItemDataSourceDic, looked up
            // by ProductId, so per-item values must be stored under the product id. A stored null
            // still returns true, with a null result.
            if (args.CurrentInstance == this)
            {
                object val;
                if (DataSourceDic != null && DataSourceDic.TryGetValue(field, out val))
                {
                    result = val == null ? null : val.ToString();
                    return true;
                }
            }
            else if (ItemDataSourceDic != null)
            {
                var item = args.CurrentInstance as IProductItemTemp;
                Dictionary<string, object> dic;
                if (item != null && ItemDataSourceDic.TryGetValue(item.ProductId, out dic))
                {
                    object val;
                    if (dic.TryGetValue(field, out val))
                    {
                        result = val == null ? null : val.ToString();
                        return true;
                    }
                }
            }

            result = null;
            return false;
        }

        /// <summary>
        /// 格式化集合中的菜品类别信息和菜品明细数量
        /// </summary>
        public void FormatListValue(TemplateBuildArgs args, string field, ref object list)
        {
            // Does nothing without a printer, when a field name is given, or when list is null.
            if (args == null || args.Printer == null)
            {
                return;
            }

            // 不是要用 field 筛出来的对象
            if (!string.IsNullOrEmpty(field))
            {
                return;
            }

            // 只处理菜品对象列表
            if (list == null)
            {
                return;
            }

            // OfType keeps only ProductItemTemp entries, so a list without any of them is left as
            // it was.
            var items = (list as IEnumerable).OfType<ProductItemTemp>().ToList();
            if (items == null || items.Count == 0)
            {
                return;
            }

            // Products and their categories are fetched in two batches for all items. A null
            // repository result becomes an empty list, and later lookups then find nothing.
            IEnumerable<Product> products = ObjectsContainer.GetObject<IProductRepository>(false).GetPoductListByUids(items.Select(T => T.ProductId))
                                            ?? new List<Product>();
            var categories = ObjectsContainer.GetObject<ICategoryRepository>(false).GetCategoriesWithOrderByUids(
                                                    products.Select(T => T.categoryUId).Distinct().ToArray())
                                            ?? new List<Category>();

            // Category assignment, the optional top-category replacement and the sort by category
            // order and then name all run only when the printer sorts by category.
            if (args.Printer.PrintSortType == PrintSortType.Category) // 0:按菜品排序  1:按类别排序
            {
                foreach (var item in items)
                {
                    // Two specific product ids are checked before the package flags and get fixed
                    // category values. Packages and standard packages get their own fixed
                    // categories with orders 10000 and 10001, so they sort after categories with
                    // smaller orders.
                    if (item.ProductId == 999912388869479999 || item.ProductId == 88881238886947888)
                    {
                        item.CategoryUId = 9259L;
                        item.CategoryName = "服务类";
                        item.CategoryOrder = 9999L;
                    }
                    else if (item.IsPackage)
                    {
                        item.CategoryName = "套餐";
                        item.CategoryUId = 9257L;
                        item.CategoryOrder = 10000L;
                    }
                    else if (item.IsStandardPackage)
                    {
                        item.CategoryName = "宴会套餐";
                        item.CategoryUId = 9260L;
                        item.CategoryOrder = 10001L;
                    }
                    else
                    {
                        // Items whose product or category is not found keep their existing
                        // category fields.
                        var product = products.FirstOrDefault(T => T.uId == item.ProductId);

                        if (product != null)
                        {
                            var category = categories.FirstOrDefault(T => T.uid == product.categoryUId);

                            if (category != null)
                            {
                                item.CategoryUId = category.uid;
                                item.CategoryName = category.name;
                                item.CategoryOrder = category.categoryOrder ?? 0;
                            }
                        }
                    }
                }

                //当表头模板中存在类别统计标签时，设置为顶级类别信息
                CheckFillWithTopCategoryInfos(args, items);

                // 按菜品类别排序
                items = items.OrderBy(T => T.CategoryOrder).ThenBy(T => T.CategoryName).ToList();
            }

            // This runs whatever the sort type. GroupBy keeps the groups in order of first
            // appearance and keeps the original order inside each group, so rows of the same
            // product end up together. Package rows are moved to the end. Example: A1, B, A2, P
            // becomes A1, A2, B, P.
            if (args.Printer.IsPrintDifTasteInSameProduct == 1)
            {
                // 区分相同菜品不同口味时，需要将它们合并在一起
                var packageItems = items.Where(it => it.IsPackage || it.IsStandardPackage).ToList();

                items = items.Where(it => !it.IsPackage && !it.IsStandardPackage).GroupBy(it => it.ProductId).SelectMany(g => g).ToList().Concat(packageItems).ToList();
            }

            // The caller receives the new list through the ref parameter. The items are the same
            // objects, edited in place, and any entries of the original list that were not
            // ProductItemTemp are no longer in it.
            list = items;
        }

        #endregion
        /// <summary>
        /// 订单来源判断
        /// </summary>
        /// <returns></returns>
        public virtual OrderSourceTemp GetOrderSource()
        {
            // Default result for templates that report no order source.
            return OrderSourceTemp.Other;
        }

        internal OrderSourceTemp GetOrderSource(string webOrderNo,string orderSource)
        {
            var source = OrderSourceTemp.Other;

            // An empty webOrderNo is a till (POS) order, returned before orderSource is looked at.
            if (string.IsNullOrEmpty(webOrderNo))
            {
                return OrderSourceTemp.POS;
            }
            // Known source codes map to specific values, and several of them map to Other. Any
            // unrecognized code gives Other, unless it is null or empty or contains "ZIYIN"
            // ignoring case, which gives ZIYING. Example: webOrderNo "W1" with a null orderSource
            // gives ZIYING, while "ABC" gives Other.
            switch (orderSource)
            {
                case "MEITUAN_WAIMAI":
                    source = OrderSourceTemp.MEITUAN;
                    break;
                case "ELEME_WAIMAI":
                    source = OrderSourceTemp.ELEME;
                    break;
                case "BAIDU_WAIMAI":
                    source = OrderSourceTemp.Other;
                    break;
                case "ELEBE_WAIMAI":
                    source = OrderSourceTemp.Other;
                    break;
                case "KOUBEI_WAIMAI":
                    source = OrderSourceTemp.Other;
                    break;
                case "OBBEVAN_WAIMAI":
                    source = OrderSourceTemp.OBBEVAN;
                    break;
                case "ALIPAY_MINIAPP":
                    source = OrderSourceTemp.Other;
                    break;
                case "JDDJ_MIAOSONG":
                    source = OrderSourceTemp.JDDJ_MIAOSONG;
                    break;
                case "OBBEVAN_HOUR":
                    source = OrderSourceTemp.OBBEVAN_HOUR;
                    break;
                default:
                    if (string.IsNullOrEmpty(orderSource) || orderSource.ToUpper().Contains("ZIYIN"))
                        source = OrderSourceTemp.ZIYING;
                    break;
            }

            return source;
        }
    }
}
