/*
 * Supplies the point-of-sale client with its payment methods, built from hard-coded defaults and
 * from tables in the Cashier SQLite database, and stores a few payment-related records.
 * GetAllPayments is the main aggregation path. It joins the in-memory defaults, third-party rows
 * from payMethodSwitch (optionally with the two built-in web-store entries), common-coupon rows,
 * custom methods and customer-point methods, converting each to PayMethodSwitch.
 * GetPayMethodSwitch resolves one name by searching defaults, then third-party rows, then custom
 * methods, in that order. Most readers log and return an empty collection on a database error, but
 * GetThirdPaymentMergeSetting lets exceptions escape and GetNewThirdPartyDrivePayConfigs returns
 * null.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Persistence;
using System;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Domain.Repositories;
using System.Data.SQLite;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// Holds no database state of its own. Each query opens a connection from DBThreadConnection or
    /// DBConnectionFactory and disposes it before returning.
    /// </summary>
    public class PaymentRepository : IPaymentRepository
    {
        /// <summary>
        /// Maps a payment code to a comma-separated alias string. GetThirdPayments copies the alias
        /// string into PayMethodNames for rows whose code is a key here. GetPayMethodSwitch then
        /// splits it on ',' so that any single alias, not only the stored payMethod, finds the row.
        /// </summary>
        public static IDictionary<int, string> GetCustomPayMethodMaps()
        {
            var dict = new Dictionary<int, string>();
            dict.Add(11, "AlipayInStore,支付宝当面付,支付宝");
            dict.Add(13, "wxpayInStore,WxpayInStore,微信钱包支付");
            dict.Add(14, "clientScanWxPay,微信支付,微信,微支付");
            dict.Add(15, "clientScanAliPay,支付宝");
            dict.Add(39, "美团外卖,美团外卖在线支付");
            dict.Add(40, "饿了么外卖,饿了么外卖在线支付");
            dict.Add(-193, "口碑外卖,饿了么外卖在线支付");
            return dict;
        }

        /// <summary>
        /// 获取网店支付方式
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<PayMethodSwitch> GetDefaultWechatStoreThirdPayments()
        {
            // Both entries are built with ThirdPayMode.WebPay. GetThirdPayments appends them only
            // when includeWebPay is true, which is when it also keeps database rows of that mode.
            var payments = new List<PayMethodSwitch>();
            payments.Add(new PayMethodSwitch(ThirdPayMode.WebPay)
            {
                Enable = 1,
                PayMethodCode = 8,
                PayMethod = "Alipay",
                ShowName = "网店支付宝支付".Localize(),
                PayMethodType = PayMethodType.ThirdPay
            });
            payments.Add(new PayMethodSwitch(ThirdPayMode.WebPay)
            {
                Enable = 1,
                PayMethodCode = 17,
                PayMethod = "Wxpay",
                ShowName = "网店微信支付".Localize(),
                PayMethodType = PayMethodType.ThirdPay
            });
            return payments;
        }

        /// <summary>
        /// Builds the fixed default list: enabled entries that GetDefaultPayments returns, and
        /// Enable = 0 entries that appear only with includeDisable. Context values are read at call
        /// time. The list a repository instance caches therefore reflects the industry version,
        /// edition and device presence at the moment that instance was constructed.
        /// </summary>
        public static IEnumerable<PayMethodSwitch> DefaultPaymentsToCache()
        {
            var payments = new List<PayMethodSwitch>();
            payments.Add(new PayMethodSwitch
            {
                Enable = 1,
                PayMethodCode = 1,
                PayMethod = "Cash",
                ShowName = "现金".Localize(),
                PayMethodNames = "Cash,现金,cash,现金充值",
                PayMethodType = PayMethodType.Cash
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 1,
                PayMethodCode = 2,
                PayMethod = "CustomerBalance",
                ShowName = "储值卡".Localize(),
                PayMethodNames = "Value Card,储值卡,storedvaluecard",
                PayMethodType = PayMethodType.StoredValueCard
            });
            // The display name depends on PosClientContext.IndustryVersion at build time.
            // PayMethod stays the same in both cases, so lookups by PayMethod still match.
            payments.Add(new PayMethodSwitch
            {
                Enable = 1,
                PayMethodCode = 19,
                PayMethod = "购物卡",
                ShowName = PosClientContext.IndustryVersion == IndustryVersion.Leisure ? "折扣卡".Localize() : "购物卡".Localize(),
                PayMethodType = PayMethodType.ShoppingCard
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 1,
                PayMethodCode = 3,
                PayMethod = "UnionPay",
                ShowName = "银联".Localize(),
                PayMethodNames = "Union Pay,银联,银联卡,unionpay,刷卡,card,银联充值,银联支付",
                PayMethodType = PayMethodType.UnionPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 1,
                PayMethodCode = -1296,
                PayMethod = "订金",
                ShowName = "订金".Localize(),
                PayMethodType = PayMethodType.Deposit
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 1,
                PayMethodCode = 34,
                PayMethod = "GmcTK",
                ShowName = "总公司预付卡".Localize(),
                PayMethodType = PayMethodType.UnionPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 1,
                PayMethodCode = 35,
                PayMethod = "JLK",
                ShowName = "行业会员卡".Localize(),
                PayMethodType = PayMethodType.UnionPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 1,
                PayMethodCode = 36,
                PayMethod = "JLK_JF",
                ShowName = "行业积分通".Localize(),
                PayMethodType = PayMethodType.UnionPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 1,
                PayMethodCode = -1131,
                PayMethod = "JLPay",
                ShowName = "嘉利扫码支付".Localize(),
                PayMethodType = PayMethodType.UnionPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 1,
                PayMethodCode = -1139,
                PayMethod = "JLPayYL",
                ShowName = "银联二维码".Localize(),
                PayMethodType = PayMethodType.UnionPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 1,
                PayMethodCode = 23,
                PayMethod = "Allinpay",
                ShowName = "通联支付".Localize(),
                PayMethodType = PayMethodType.UnionPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 1,
                PayMethodCode = -1325,
                PayMethod = "联迪A8数字人民币",
                ShowName = "数字人民币".Localize(),
                PayMethodType = PayMethodType.UnionPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 1,
                PayMethodCode = -1326,
                PayMethod = "联迪A8银联二维码",
                ShowName = "银联二维码".Localize(),
                PayMethodType = PayMethodType.UnionPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 1,
                PayMethodCode = -1327,
                PayMethod = "联迪A8支付宝",
                ShowName = "支付宝".Localize(),
                PayMethodType = PayMethodType.UnionPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 1,
                PayMethodCode = -1328,
                PayMethod = "联迪A8银行卡",
                ShowName = "银行卡".Localize(),
                PayMethodType = PayMethodType.UnionPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 1,
                PayMethodCode = -1329,
                PayMethod = "联迪A8微信",
                ShowName = "微信".Localize(),
                PayMethodType = PayMethodType.UnionPay
            });
            // This block runs only when the edition string matches exactly. Outside it, neither of
            // the two entries below is added.
            if (PosClientContext.ApplicationEdition == "PC_POS_Special_fenmerix")
            {
                // Only the first entry depends on the device check. The coupon entry after it is
                // added for this edition whether or not the device exists.
                if (ICBCMISPayDevice.IsExist)
                    payments.Add(new PayMethodSwitch
                    {
                        Enable = 1,
                        PayMethodCode = -1141,
                        PayMethod = "LD_E520POS",
                        ShowName = "三方支付".Localize(),
                        PayMethodType = PayMethodType.UnionPay
                    });
                payments.Add(new PayMethodSwitch
                {
                    Enable = 1,
                    PayMethodCode = -1175,
                    PayMethod = "LD_E520Coupon",
                    ShowName = "三方优惠券".Localize(),
                    PayMethodType = PayMethodType.UnionPay
                });
            }

            // Code 48 is the entry GetDefaultPayments removes when the prepaid-card repository
            // reports no rule, so it shows only if a rule exists or disabled entries are
            // requested.
            payments.Add(new PayMethodSwitch
            {
                Enable = 1,
                PayMethodCode = 48,
                PayMethod = "prepaidCard",
                ShowName = "预付卡".Localize(),
                PayMethodType = PayMethodType.PrepaidCard
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 1,
                PayMethodCode = 4,
                PayMethod = "次卡",
                ShowName = "次卡".Localize(),
                PayMethodNames = "次卡,passproduct",
                PayMethodType = PayMethodType.PassProduct
            });
            // Entries with Enable = 0 from here through the -95 entry are hidden by
            // GetDefaultPayments unless includeDisable is true. They still exist so that
            // GetPayMethodSwitch, which asks for disabled entries, can resolve them by name.
            payments.Add(new PayMethodSwitch
            {
                Enable = 0,
                PayMethodCode = 54,
                PayMethod = "预定金",
                ShowName = "预定金".Localize(),
                PayMethodType = PayMethodType.CustomPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 0,
                PayMethodCode = -264,
                PayMethod = "预定金退款",
                ShowName = "预定金退款".Localize(),
                PayMethodType = PayMethodType.CustomPay
            });
            // Codes 39, 40 and -193 are also keys in the alias map. That map applies only to rows
            // read by GetThirdPayments; these default entries carry no PayMethodNames, so only
            // their PayMethod matches here.
            payments.Add(new PayMethodSwitch
            {
                Enable = 0,
                PayMethodCode = 39,
                PayMethod = "美团外卖",
                ShowName = "美团外卖".Localize(),
                PayMethodType = PayMethodType.CustomPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 0,
                PayMethodCode = 40,
                PayMethod = "饿了么外卖",
                ShowName = "饿了么外卖".Localize(),
                PayMethodType = PayMethodType.CustomPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 0,
                PayMethodCode = -30000,
                PayMethod = "抖音外卖",
                ShowName = "抖音外卖".Localize(),
                PayMethodType = PayMethodType.CustomPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 0,
                PayMethodCode = -193,
                PayMethod = "口碑外卖",
                ShowName = "口碑外卖".Localize(),
                PayMethodType = PayMethodType.CustomPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 0,
                PayMethodCode = 999999,
                PayMethod = "赊账",
                ShowName = "赊账".Localize(),
                PayMethodType = PayMethodType.OnCredit
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 0,
                PayMethodCode = 6,
                PayMethod = "网店现金",
                ShowName = "网店现金".Localize(),
                PayMethodType = PayMethodType.CustomPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 0,
                PayMethodCode = 7,
                PayMethod = "网店会员储值",
                ShowName = "网店会员储值".Localize(),
                PayMethodType = PayMethodType.CustomPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 0,
                PayMethodCode = 37,
                PayMethod = "在线支付",
                ShowName = "在线支付".Localize(),
                PayMethodType = PayMethodType.CustomPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 0,
                PayMethodCode = -1014,
                PayMethod = "饿百零售",
                ShowName = "饿百零售".Localize(),
                PayMethodType = PayMethodType.CustomPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 0,
                PayMethodCode = -1666,
                PayMethod = "京东到家",
                ShowName = "京东到家".Localize(),
                PayMethodType = PayMethodType.CustomPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 0,
                PayMethodCode = -1700,
                PayMethod = "抖音小时达",
                ShowName = "抖音小时达".Localize(),
                PayMethodType = PayMethodType.CustomPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 0,
                PayMethodCode = 68,
                PayMethod = "翱象",
                ShowName = "翱象".Localize(),
                PayMethodType = PayMethodType.CustomPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 0,
                PayMethodCode = -119,
                PayMethod = "退换货",
                ShowName = "退换货".Localize(),
                PayMethodType = PayMethodType.CustomPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 0,
                PayMethodCode = -201,
                PayMethod = "代金券",
                ShowName = "代金券".Localize(),
                PayMethodType = PayMethodType.CustomPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 0,
                PayMethodCode = 9,
                PayMethod = "积分兑换",
                ShowName = "积分兑换".Localize(),
                PayMethodType = PayMethodType.CustomPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 0,
                PayMethodCode = 10,
                PayMethod = "积分抵现",
                ShowName = "积分抵现".Localize(),
                PayMethodType = PayMethodType.CustomPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 0,
                PayMethodCode = -1048,
                PayMethod = "平台订单",
                ShowName = "平台订单".Localize(),
                PayMethodType = PayMethodType.CustomPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 0,
                PayMethodCode = 96,
                PayMethod = "平台余额支付",
                ShowName = "平台余额支付".Localize(),
                PayMethodType = PayMethodType.CustomPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 0,
                PayMethodCode = -95,
                PayMethod = "卡对卡充值",
                ShowName = "卡对卡充值".Localize(),
                PayMethodType = PayMethodType.CustomPay
            });

            // Enabled again. This entry and the next are returned by GetDefaultPayments even
            // though they follow the run of disabled entries.
            payments.Add(new PayMethodSwitch
            {
                Enable = 1,
                PayMethodCode = -879,
                PayMethod = "盛思达刷卡",
                ShowName = "盛思达刷卡".Localize(),
                PayMethodType = PayMethodType.UnionPay
            });

            payments.Add(new PayMethodSwitch
            {
                Enable = 1,
                PayMethodCode = -1289,
                PayMethod = "贵州校园一卡通",
                ShowName = "贵州校园一卡通".Localize(),
                PayMethodType = PayMethodType.UnionPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 0,
                PayMethodCode = -1293,
                PayMethod = "抖音应收",
                ShowName = "抖音应收".Localize(),
                PayMethodType = PayMethodType.CustomPay
            });
            payments.Add(new PayMethodSwitch
            {
                Enable = 0,
                PayMethodCode = -1294,
                PayMethod = "抖音补贴",
                ShowName = "抖音补贴".Localize(),
                PayMethodType = PayMethodType.CustomPay
            });
            return payments;
        }

        /// <summary>
        /// Built once per type and shared. GetThirdPayments adds these same instances to every
        /// result that includes web pay, so a change a caller makes to them lasts across calls.
        /// </summary>
        private static readonly IEnumerable<PayMethodSwitch> DEFAULT_WEB_STORE_PAYMENTS = PaymentRepository.GetDefaultWechatStoreThirdPayments();

        /// <summary>
        /// Also built once per type; it is read-only after construction and is used only for
        /// TryGetValue in GetThirdPayments.
        /// </summary>
        private static readonly IDictionary<int, string> CUSTOM_PAY_METHOD_MAPS = PaymentRepository.GetCustomPayMethodMaps();

        /// <summary>
        /// An instance field, so each PaymentRepository gets its own list, built when the
        /// repository is created. GetDefaultPayments(true) returns this list object itself, not a
        /// copy.
        /// </summary>
        private readonly IEnumerable<PayMethodSwitch> LOCAL_DEFAULT_PAYMENTS = PaymentRepository.DefaultPaymentsToCache();

        /// <summary>
        /// 获取默认支付方式
        /// </summary>
        /// <param name="includeDisable">是否包含未启用的</param>
        /// <returns></returns>
        public IEnumerable<PayMethodSwitch> GetDefaultPayments(bool includeDisable = false)
        {
            // With includeDisable the cached list is returned unfiltered. It keeps Enable = 0
            // entries and code 48 even when no prepaid rule exists.
            if (includeDisable) return LOCAL_DEFAULT_PAYMENTS;
            IPrepaidCardRepository prepaidCardRepository = ObjectsContainer.GetObject<IPrepaidCardRepository>(false);
            // Prepaid-card availability is decided on every call, not when the list was cached, so
            // adding or removing a rule takes effect on the next call.
            if (!prepaidCardRepository.HasRule())
            {
                // Example: with no prepaid rule, the enabled entries pass the EnableEx filter, and
                // the code 48 entry is then removed, leaving the rest. ToList makes a new list, so
                // callers may change the list itself without touching the cache.
                return LOCAL_DEFAULT_PAYMENTS.Where(o => o.EnableEx && o.PayMethodCode != 48).ToList();
            }
            else
                return LOCAL_DEFAULT_PAYMENTS.Where(o => o.EnableEx).ToList();
        }

        /// <summary>
        /// 获取自定义支付方式
        /// </summary>
        /// <param name="includeDisabled">是否包含未启用的</param>
        /// <returns></returns>
        public IEnumerable<CustomPaymethod> GetCustomPayments(bool includeDisabled = false)
        {
            // Without includeDisabled, rows whose enable is NULL count as enabled. Only an
            // explicit value other than 1 hides a row. SQLite accepts == as equality.
            string sql = "SELECT * FROM customPaymethod";
            if (!includeDisabled)
            {
                sql += " where (enable IS NULL OR enable == 1) ";
            }
            try
            {
                using (var conn = DBThreadConnection.GetThreadConnection(Databases.Cashier))
                {
                    DataTable dt = conn.GetDataTable(sql);
                    // Each row becomes a CustomPaymethod through CustomPaymethod.Create.
                    // GetAllPayments and GetPayMethodSwitch later use the Name and Code of these
                    // objects.
                    return dt.ToObjects(row => CustomPaymethod.Create(row));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取自定义支付方式时出错：".Localize() + ex.ToString());
            }
            // Reached only after an exception has been logged, so callers see an empty array
            // instead of an error.
            return new CustomPaymethod[0];
        }
        /// <summary>
        /// 获取支付方式显示/排序/隐藏方法列表
        /// </summary>
        /// <returns></returns>
        public IEnumerable<UserFixedPaymethod> GetAllUserFixedPaymethod()
        {
            // No parameter controls disabled rows here: disabled rows are always excluded, and
            // NULL enable counts as enabled.
            string sql = "SELECT * FROM userfixedpaymethod where enable is null or enable = 1";
            try
            {
                using (var conn = DBThreadConnection.GetThreadConnection(Databases.Cashier))
                {
                    DataTable dt = conn.GetDataTable(sql);
                    return dt.ToObjects(row => UserFixedPaymethod.Create(row));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取支付方式排序时出错：".Localize() + ex.ToString());
            }
            // Returned only after a logged failure; a successful query returns the mapped rows
            // even when there are none.
            return new UserFixedPaymethod[0];
        }

        /// <summary>
        /// 获取第三方支付方式
        /// </summary>
        /// <returns></returns>
        public IEnumerable<PayMethodSwitch> GetThirdPayments(bool includeWebPay = false, bool includeDisabled = false, bool includePosDevicePay = false)
        {
            // The builder starts from every payMethodSwitch row, and each optional Where call
            // narrows it. Each flag left false adds one exclusion.
            var select = SqlStatements.Select("*").From("payMethodSwitch");
            if (!includePosDevicePay)
            {
                // The LIKE pattern drops payMethod values that end in ".device" after at least two
                // dot-separated parts, for example "a.b.device". A value with no second dot, such
                // as "x.device", is kept.
                select = select.Where("payMethod not like '%.%.device' ");
            }
            if (!includeWebPay)
            {
                // Removes web-store and mini-app rows by the same dotted-suffix pattern. The mode
                // check after mapping removes any remaining rows whose ThirdPayMode is WebPay.
                select = select.Where("payMethod not like '%.%.webpay' and payMethod not like '%.%.miniapp' ");
            }

            if (!includeDisabled)
            {
                // Same NULL-as-enabled rule as the other readers, so rows with no enable value
                // stay visible.
                select = select.Where("(enable IS NULL OR enable == 1)");
            }

            try
            {
                using (var conn = DBThreadConnection.GetThreadConnection(Databases.Cashier))
                {
                    DataTable dt = conn.GetDataTable(select);
                    // When includeWebPay is false, the Where keeps only entries whose
                    // GetThirdPayMode is not WebPay; when it is true, every entry passes.
                    // PayMethodType is not set here, unlike in the default list.
                    var payments = dt.ToObjects(row =>
                    {
                        int payMethodCode = row.GetValue<int>("payMethodCode");
                        string payMethod;
                        // Codes missing from the alias map get an empty alias string. In
                        // GetPayMethodSwitch such a row then matches only by its exact payMethod,
                        // or by an empty search string.
                        if (!CUSTOM_PAY_METHOD_MAPS.TryGetValue(payMethodCode, out payMethod))
                        {
                            payMethod = string.Empty;
                        }
                        return new PayMethodSwitch()
                        {
                            Enable = row.GetNullableValue<int>("enable"),
                            PayMethod = row.GetValue<string>("payMethod"),
                            PayMethodCode = payMethodCode,
                            ShowName = row.GetValue<string>("showName"),
                            UserId = row.GetValue<long>("userId"),
                            PayMethodNames = payMethod,
                            PayChannel = row.GetValue<PayChannel>("payChannel"),
                        };
                    }).Where(o => (!includeWebPay && o.GetThirdPayMode() != ThirdPayMode.WebPay) || includeWebPay).ToList();
                    if (includeWebPay)
                    {
                        // The built-in web-store entries come after the database rows, so
                        // FirstOrDefault searches prefer a database row with the same PayMethod or
                        // alias.
                        payments.AddRange(DEFAULT_WEB_STORE_PAYMENTS);
                    }
                    return payments;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取支付方式时出错：".Localize() + ex.ToString());
            }
            // Reached only after a logged failure. The built-in web-store entries are not added in
            // that case, even when includeWebPay is true.
            return new PayMethodSwitch[0];
        }

        /// <summary>
        /// 获取owner+cashier 下允许使用的支付方式
        /// </summary>
        /// <returns></returns>
        public IEnumerable<PayMethodSwitch> GetAllPayments(bool includeWebPay = false, bool includeDisabled = false, bool includePosDevicePay = false)
        {
            // Sources are added in a fixed order: defaults, third-party, common coupons, custom,
            // customer points. Nothing is deduplicated, so a code present in two sources appears
            // twice.
            var payments = new List<PayMethodSwitch>();
            // includeDisabled is passed to the defaults, third-party, coupon and custom sources;
            // customer-point methods are read without any enable filter.
            var def = GetDefaultPayments(includeDisabled);
            payments.AddRange(def);
            var thirds = GetThirdPayments(includeWebPay, includeDisabled, includePosDevicePay);
            payments.AddRange(thirds);

            // Coupon entries keep each row's own Enable value; custom and customer-point entries
            // below are always given Enable = 1.
            var coupons = GetAllCommonCouponPayMethodSwitch(includeDisabled);
            payments.AddRange(coupons);

            var customs = GetCustomPayments(includeDisabled);
            if (customs != null)
            {
                // Custom methods become CustomPay entries. Their Name is used both as PayMethod
                // and as ShowName, and Enable is forced to 1 even when includeDisabled brought in
                // disabled rows.
                payments.AddRange(customs.Select(o => new PayMethodSwitch()
                {
                    Enable = 1,
                    PayMethod = o.Name,
                    PayMethodCode = o.Code,
                    PayMethodType = PayMethodType.CustomPay,
                    ShowName = o.Name,
                }));
            }
            // Customer-point codes are stored as strings. The ?? guard lets a null result add
            // nothing instead of failing the foreach.
            var customerpoints = GetCustomerPointPayments();
            foreach (var cp in customerpoints ?? new List<CustomerPointPaySwitch>())
            {
                int code = 0;
                // Rows whose code does not parse as an int are skipped. Example: "120" becomes
                // PayMethodCode 120, while "abc" or an empty string adds no entry.
                if (int.TryParse(cp.code, out code))
                {
                    var pms = new PayMethodSwitch()
                    {
                        Enable = 1,
                        PayMethod = cp.payMethod,
                        PayMethodCode = code,
                        PayMethodType = PayMethodType.CustomerPointsPay,
                        ShowName = cp.showName
                    };
                    payments.Add(pms);
                }
            }
            return payments;
        }

        /// <summary>
        /// Returns null when no source matches. payMethod must not be null, since Trim is called on
        /// it.
        /// </summary>
        public PayMethodSwitch GetPayMethodSwitch(string payMethod)
        {
            // Searches the defaults including disabled ones. Example: "Cash" matches by PayMethod
            // and "现金" matches as one of its aliases. The PayMethod comparison trims the argument;
            // the alias comparison uses it as passed.
            var payment = GetDefaultPayments(true)?.FirstOrDefault(t => t.PayMethod == payMethod.Trim() || (t.PayMethodNames?.Split(',')?.FirstOrDefault(s => s == payMethod) != null));
            if (payment != null) return payment;
            // Only reached when no default matches. Web-pay entries are included here, but
            // disabled rows and device rows stay excluded because the other flags keep their false
            // defaults.
            payment = GetThirdPayments(true)?.FirstOrDefault(t => t.PayMethod == payMethod.Trim() || (t.PayMethodNames?.Split(',')?.FirstOrDefault(s => s == payMethod) != null));
            if (payment != null) return payment;
            // Only enabled custom methods are searched, by exact trimmed Name. A match is
            // converted to a CustomPay entry without ShowName.
            var customPayment = GetCustomPayments()?.FirstOrDefault(t => t.Name == payMethod.Trim());
            if (customPayment != null)
            {
                payment = new PayMethodSwitch()
                {
                    Enable = 1,
                    PayMethod = customPayment.Name,
                    PayMethodCode = customPayment.Code,
                    PayMethodType = PayMethodType.CustomPay
                };
                return payment;
            }
            // Here payment is still null from the failed third-party search, so the method returns
            // null.
            return payment;
        }

        /// <summary>
        /// 获取支付设置－合并设置
        /// </summary>
        /// <returns></returns>
        public PaymethodMergeSetting GetThirdPaymentMergeSetting(int wechatChannel = 13, int alipayChannel = 11, int unpayChannel = 86)
        {
            // Ordering by createDateTime with LIMIT 1 picks the earliest-created row when more
            // than one exists.
            string sql = "select * from  PaymethodMergeSetting order by createDateTime Limit 1";//配置表只能存一条
            string sqlMergeItem = "select * from  paymethodmergesettingitem";
            DataTable dt, dtMergeItem;
            // Both queries run on the same connection and outside any try. A database error here
            // reaches the caller instead of being logged.
            using (var conn = DBThreadConnection.GetThreadConnection(Databases.Cashier))
            {
                dt = conn.GetDataTable(sql);
                dtMergeItem = conn.GetDataTable(sqlMergeItem);
            }
            PaymethodMergeSetting setting = dt.FirstOrDefault(row => PaymethodMergeSetting.Create(row));
            // With no stored setting, a fallback is built with merge = 1. Its wechat and alipay
            // codes come from system settings when those values parse as ints.
            if (setting == null)
            {
                short merge = 1;
                var sys = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                string wechatChannelStr = sys.GetValue(SystemSettingKey.StartUpScannerImei, "");
                string alipayChannelStr = sys.GetValue(SystemSettingKey.CheckUserPayX, "");
                int code;
                // Example: an empty or non-numeric setting value fails TryParse, so code takes the
                // wechatChannel argument, 13 by default. A stored value such as "20" gives 20.
                if (!int.TryParse(wechatChannelStr, out code))
                {
                    code = wechatChannel;
                }
                int alipay;

                if (!int.TryParse(alipayChannelStr, out alipay))
                {
                    alipay = alipayChannel;
                }
                // unionpayMethodCode always comes from the unpayChannel argument, 86 by default,
                // and eRMBpayMethodCode is 0. Here setting is null, so showName starts null and is
                // filled in below.
                setting = new PaymethodMergeSetting()
                {
                    alipayPayMethodCode = alipay,
                    wxpayMethodCode = code,
                    unionpayMethodCode = unpayChannel,
                    eRMBpayMethodCode = 0,
                    merge = merge,
                    showName = setting?.showName,
                };
            }
            // Merge items are loaded for both the stored and the fallback setting, and every row
            // of paymethodmergesettingitem is attached.
            setting.mergeItems = dtMergeItem.ToObjects(row => PaymethodMergeItem.Create(row));
            // A stored row with an empty showName also gets the localized default, not only the
            // fallback.
            if (string.IsNullOrEmpty(setting.showName))
            {
                setting.showName = "Key_付款码聚合支付".Localize("Full", "微信&支付宝");
            }
            return setting;
        }

        /// <summary>
        /// 获取农行聚合支付设置
        /// </summary>
        /// <returns></returns>
        public PaymethodMergeSetting GetAbcPaymentMergeSetting()
        {
            // Built entirely from constants with no database access, so every call returns a new,
            // identical object.
            var setting = new PaymethodMergeSetting()
            {
                alipayPayMethodCode = -1097,
                wxpayMethodCode = -1099,
                unionpayMethodCode = -1101,
                merge = 1,
                showName = "Key_农行聚合支付".Localize("Full", "农行聚合支付"),
            };
            return setting;
        }

        /// <summary>
        /// 获取通用优惠券支付设置列表
        /// </summary>
        /// <param name="includeDisable">是否包括不可用的</param>
        /// <returns></returns>
        public IEnumerable<CouponPaySwitch> GetAllCommonCouponPay(bool includeDisable = false)
        {
            // Pre-created so the error path can return an empty list instead of null.
            List<CouponPaySwitch> result = new List<CouponPaySwitch>();
            string sql = "SELECT * FROM couponPaySwitch";
            if (!includeDisable)
            {
                // Without includeDisable, rows with NULL enable count as enabled, matching the
                // other readers.
                sql += " WHERE enable IS NULL OR enable = 1";
            }
            try
            {
                using (var conn = DBThreadConnection.GetThreadConnection(Databases.Cashier))
                {
                    // Unlike the other readers this one maps from ExecuteReader, not GetDataTable.
                    // It returns from inside the using, so mapping happens before the connection
                    // is disposed.
                    return conn.ExecuteReader(sql).ToObjects(row => CouponPaySwitch.Create(row));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取通用优惠券支付方式时出错：".Localize() + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 获取所有通用优惠券支付方式
        /// </summary>
        /// <param name="includeDisable"></param>
        /// <returns></returns>
        public IEnumerable<PayMethodSwitch> GetAllCommonCouponPayMethodSwitch(bool includeDisable = false)
        {
            // The result is a new list on every call and stays empty when there are no coupons or
            // the coupon read failed.
            List<PayMethodSwitch> allPayments = new List<PayMethodSwitch>();
            IEnumerable<CouponPaySwitch> allCoupons = GetAllCommonCouponPay(includeDisable);
            if (allCoupons != null && allCoupons.Any())
            {
                foreach (CouponPaySwitch p in allCoupons)
                {
                    // Each coupon keeps its own Enable value. PayMethod is filled from the
                    // coupon's ShowName, so lookups by payMethod use the display name.
                    allPayments.Add(
                        new PayMethodSwitch
                        {
                            Enable = p.Enable,
                            PayMethod = p.ShowName,
                            PayMethodCode = p.PaymethodCode,
                            PayMethodType = PayMethodType.CommonCoupon
                        });
                }
            }
            return allPayments;
        }
        public IEnumerable<CustomPayMethodAssignedToCashierInfo> GetCustomPayMethodAssignedToCashierInfos()
        {
            // Initialized so that a failure during the query still yields an empty list.
            var result = new List<CustomPayMethodAssignedToCashierInfo>();
            string sql = "SELECT * FROM customPayMethodAssignCashier";
            DataTable dt;
            try
            {
                // A factory connection is used here, not the per-thread one. The DataTable is
                // filled before the using block disposes the connection, and mapping happens
                // afterwards.
                using (var conn = DBConnectionFactory.Create(Databases.Cashier))
                {
                    dt = conn.GetDataTable(sql);
                }
                // Every NULL column becomes 0, and a NULL datetime becomes default(DateTime), so
                // consumers never see nullable values.
                result = dt.ToObjects(row => new CustomPayMethodAssignedToCashierInfo
                {
                    Id = row.GetNullableValue<int>("id") ?? 0,
                    UserId = row.GetNullableValue<int>("userId") ?? 0,
                    Uid = row.GetNullableValue<long>("uid") ?? 0,
                    CustomPayMethodCode = row.GetNullableValue<int>("code") ?? 0,
                    CashierUid = row.GetNullableValue<long>("cashierUid") ?? 0,
                    CreateTime = row.GetNullableValue<DateTime>("datetime") ?? new DateTime()
                });
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取 自定义支付方式支持限定工号可用 出错：" + ex.ToString());
            }
            // The ?? covers a null from ToObjects; after a caught exception the initial empty list
            // is returned.
            return result ?? new List<CustomPayMethodAssignedToCashierInfo>();
        }

        public IEnumerable<PromotionAssignCashierInfo> GetPromotionAssignCashierInfos()
        {

            // Same pattern as the cashier-assignment reader: empty list on failure, NULL columns
            // mapped to 0.
            var result = new List<PromotionAssignCashierInfo>();
            string sql = "SELECT * FROM promotionAssignCashier";
            DataTable dt;
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.Cashier))
                {
                    dt = conn.GetDataTable(sql);
                }
                // There is no date column here; NULL ids, uid and promotionRuleUid are read as 0.
                result = dt.ToObjects(row => new PromotionAssignCashierInfo
                {
                    Id = row.GetNullableValue<int>("id") ?? 0,
                    UserId = row.GetNullableValue<int>("userId") ?? 0,
                    Uid = row.GetNullableValue<long>("uid") ?? 0,
                    CashierUid = row.GetNullableValue<long>("cashierUid") ?? 0,
                    PromotionRuleUid = row.GetNullableValue<long>("promotionRuleUid") ?? 0
                });
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取 通用券码支持限定工号可用 出错：" + ex.ToString());
            }
            // The initial empty list survives when the query throws, because result is reassigned
            // only on success.
            return result ?? new List<PromotionAssignCashierInfo>();
        }


        /// <summary>
        /// 获取会券兑换券支付方式
        /// </summary>
        /// <returns></returns>
        public IEnumerable<CustomerPointPaySwitch> GetCustomerPointPayments()
        {
            // Reads every row without an enable filter, so disabled customer-point methods are
            // returned as well.
            var select = SqlStatements.Select("*").From("customerPointPaySwitch");
            try
            {
                using (var conn = DBThreadConnection.GetThreadConnection(Databases.Cashier))
                {
                    DataTable dt = conn.GetDataTable(select);
                    // code is read as a string here; GetAllPayments parses it and drops
                    // non-numeric values.
                    return dt.ToObjects(row =>
                    {

                        return new CustomerPointPaySwitch()
                        {
                            id = row.GetValue<int>("id"),
                            code = row.GetValue<string>("code"),
                            showName = row.GetValue<string>("showName"),
                            payMethod = row.GetValue<string>("payMethod"),
                            usePeltalinCustomer = row.GetValue<int>("usePeltalinCustomer"),
                            userId = row.GetValue<int>("userId"),
                            currencyType = row.GetValue<string>("currencyType")
                        };
                    });
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取会员积分支付方式时出错：".Localize() + ex.ToString());
            }
            // Returned only after a logged failure.
            return new CustomerPointPaySwitch[0];
        }

        /// <summary>
        /// 获取会券支付方式信息
        /// </summary>
        /// <param name="payMethodCode">兑换券支付方式代码</param>
        /// <returns></returns>
        public CustomerPointPaySwitch GetCustomerPointPaySwitch(int payMethodCode)
        {
            // The code is passed as a SQLiteParameter, not built into the SQL text.
            var select = SqlStatements.Select("*").From("customerPointPaySwitch").Where("code = @payMethodCode");
            try
            {
                using (var conn = DBThreadConnection.GetThreadConnection(Databases.Cashier))
                {
                    // The int argument is bound to the code column, which the mapping reads back
                    // as a string. When several rows share a code, FirstOrDefault takes the first
                    // row the query returns.
                    DataTable dt = conn.GetDataTable(select, new SQLiteParameter("@payMethodCode", payMethodCode));
                    return dt.ToObjects(row =>
                    {
                        return new CustomerPointPaySwitch()
                        {
                            id = row.GetValue<int>("id"),
                            code = row.GetValue<string>("code"),
                            showName = row.GetValue<string>("showName"),
                            payMethod = row.GetValue<string>("payMethod"),
                            usePeltalinCustomer = row.GetValue<int>("usePeltalinCustomer"),
                            userId = row.GetValue<int>("userId"),
                            currencyType = row.GetValue<string>("currencyType")
                        };
                    }).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取会员积分支付方式时出错：".Localize() + ex.ToString());
            }
            // Reached only after a logged failure. An empty result returns null from inside the
            // try through FirstOrDefault.
            return null;
        }

        /// <summary>
        /// 检查支付宝碰一下设备是否在白名单中
        /// </summary>
        /// <param name="deviceSn">设备sn</param>
        /// <returns></returns>
        public bool CheckAlipayTouchDeviceInWhitelist(string deviceSn)
        {
            // Counts matching serial numbers, so the result depends only on whether at least one
            // row exists, not how many.
            var select = SqlStatements.Select("count(1)").From("alipayTouchDeviceWhiteList").Where("sn = @sn");
            try
            {
                using (var conn = DBThreadConnection.GetThreadConnection(Databases.Cashier))
                {
                    // The serial number is bound as a parameter. A null or missing scalar is
                    // treated as 0 on the next line.
                    object count = conn.ExecuteScalar(select.ToSql(), new SQLiteParameter("@sn", deviceSn));
                    // Example: a scalar of 2 gives true, and 0 or null gives false.
                    var c = Convert.ToInt32(count ?? 0);
                    if (c > 0)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("检查支付宝碰一下设备是否在白名单中时出错：".Localize() + ex.ToString());
            }
            // Returns false both when the device is absent and when the query failed, so the two
            // cases cannot be told apart here.
            return false;
        }

        /// <summary>
        /// 添加支付宝碰一下设备到白名单中
        /// </summary>
        /// <param name="deviceSn"></param>
        /// <returns></returns>
        public bool AddAlipayTouchDeviceToWhitelist(string deviceSn)
        {
            // Stays false unless the insert reports at least one affected row.
            var result = false;
            // Null, empty or whitespace serial numbers are rejected without touching the database.
            if (string.IsNullOrWhiteSpace(deviceSn))
            {
                return result;
            }
            // A plain INSERT with both values bound as parameters. What happens to a duplicate
            // serial number depends on the table's constraints.
            var sql = SqlStatements.Insert("alipayTouchDeviceWhiteList").Columns("sn,userId").Values("@sn,@userId").ToSql();
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.Cashier))
                {
                    // The userId is taken from the current SecurityContext account at call time.
                    result = conn.ExecuteNonQuery(sql, new SQLiteParameter("@sn", deviceSn), new SQLiteParameter("@userId", SecurityContext.Account.UserId)) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("添加支付宝碰一下设备到白名单中出错：".Localize() + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Clears the whole table. It returns true only if at least one row was deleted, so an
        /// already empty table gives false.
        /// </summary>
        public bool RemoveAllNewThirdPartyDrivePayConfigs()
        {
            const string sql = @"DELETE FROM newThirdPartyDrivePayConfig";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.Cashier))
                {
                    // Only SQLiteException is caught below; any other exception type reaches the
                    // caller.
                    return conn.ExecuteNonQuery(sql) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除NewThirdPartyDrivePayConfigs表数据失败：" + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Writes all configs in a single transaction: either every REPLACE succeeds and is
        /// committed, or the whole batch is rolled back. An empty sequence commits nothing and
        /// returns true.
        /// </summary>
        public bool AddOrUpdateNewThirdPartyDrivePayConfigs(IEnumerable<NewThirdPartyDrivePayConfig> configs)
        {
            TransactionWrapper transaction = null;
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.Cashier))
                {
                    // Starting the transaction inside the try lets the catch roll back any
                    // statements already executed when a later statement throws.
                    transaction = conn.BeginTransaction();
                    foreach (var config in configs)
                    {
                        // REPLACE INTO inserts a new row, or, when a uniqueness constraint
                        // matches, removes the old row and inserts this one, so the method serves
                        // as both add and update.
                        string sql = @"REPLACE INTO newThirdPartyDrivePayConfig (userId,deviceId,nameen,clientShowName,paymethod,paymethodCode,enable,payconfig,clienttype)
                                VALUES(@userId,@deviceId,@nameen,@clientShowName,@paymethod,@paymethodCode,@enable,@payconfig,@clienttype);";
                        var parem = new[] {
                            new SQLiteParameter("@userId",config.UserId),
                            new SQLiteParameter("@deviceId",config.DeviceId),
                            new SQLiteParameter("@nameen",config.NameEN),
                            new SQLiteParameter("@clientShowName",config.ClientShowName),
                            new SQLiteParameter("@paymethod",config.Paymethod),
                            new SQLiteParameter("@paymethodCode",config.PaymethodCode),
                            new SQLiteParameter("@enable",config.Enable),
                            new SQLiteParameter("@payconfig",config.PayConfig),
                            new SQLiteParameter("@clienttype",config.ClientType)
                            };
                        // A statement that affects no rows counts as failure for the whole batch.
                        bool result = transaction.ExecuteNonQuery(sql, parem) > 0;
                        if (!result)
                        {
                            // Rolls back the statements already run in this batch and returns at
                            // once, without reaching Commit.
                            transaction.Rollback();
                            return false;
                        }
                    }
                    transaction.Commit();
                    return true;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增NewThirdPartyDrivePayConfig失败：" + ex.ToString());
                // transaction is null when the failure happened before BeginTransaction returned;
                // the ?. skips rollback in that case. A null configs argument throws inside the
                // try and ends here.
                transaction?.Rollback();
            }
            return false;
        }

        /// <summary>
        /// Maps every row with non-nullable reads, so each column is expected to hold a value.
        /// </summary>
        public IEnumerable<NewThirdPartyDrivePayConfig> GetNewThirdPartyDrivePayConfigs()
        {
            var select = SqlStatements.Select("*").From("newThirdPartyDrivePayConfig");
            try
            {
                using (var conn = DBThreadConnection.GetThreadConnection(Databases.Cashier))
                {
                    DataTable dt = conn.GetDataTable(select);
                    return dt.ToObjects(row =>
                    {

                        return new NewThirdPartyDrivePayConfig()
                        {
                            UserId = row.GetValue<long>("userId"),
                            DeviceId = row.GetValue<string>("deviceId"),
                            NameEN = row.GetValue<string>("nameen"),
                            ClientShowName = row.GetValue<string>("clientShowName"),
                            Paymethod = row.GetValue<string>("paymethod"),
                            PaymethodCode = row.GetValue<int>("paymethodCode"),
                            Enable = row.GetValue<int>("enable"),
                            PayConfig = row.GetValue<string>("payconfig"),
                            ClientType = row.GetValue<string>("clienttype"),
                        };
                    });
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取本地支付设备配置时出错：".Localize() + ex.ToString());
            }
            // Unlike the other readers in this class, this one returns null after a logged
            // failure, so callers must check for null before enumerating.
            return null;
        }

    }
}
