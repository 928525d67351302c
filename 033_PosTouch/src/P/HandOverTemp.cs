/*
 * Builds the data model for a shift handover printout. Header values are properties tagged with
 * template field names, and each statistics section is a method tagged with one or more template
 * list names. Every section method passes its report package to CombineItemList, which turns the
 * package items into rows, lets an optional callback change units, amounts or counts per row, and
 * may add a total row. Whether that total shows, and its amount, come first from ShowSumSettings
 * and SumAmountSettings, which are keyed by the integer value of HandoverStaticsBigType and built
 * lazily from the non-null packages. The cash-input rows are shown only through
 * LineVisibleForCashierInputAmount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;

namespace PosTouch.P
{
    partial class HandOverTemp : BaseTemp
    {
        /// <summary>
        /// Backing field for ShowSumSettings, where null means not built yet. ResolveShowSum reads
        /// this field rather than the property, so it never triggers the lazy build and only sees
        /// settings that were already built or assigned.
        /// </summary>
        private Dictionary<int, bool> showSumSettings;
        /// <summary>
        /// Backing field for SumAmountSettings, with the same rule: ResolveSumAmount reads only
        /// this field and never builds it.
        /// </summary>
        private Dictionary<int, decimal> sumAmountSettings;

        #region 单据编号
        [TemplateField("交接班单号")]
        public string Number { get; set; }
        #endregion

        #region 设备名
        [TemplateField("设备名")]
        public string DeviceNo
        {
            // Read from the client context on each access and not stored, so a later change of
            // device name shows up on the next print.
            get { return PosClientContext.DeviceName; }
        }
        #endregion

        #region 店名
        [TemplateField("店名")]
        public string ShopName
        {
            // Taken from the current account on each access rather than kept with the handover
            // data.
            get { return SecurityContext.Account.Company; }
        }
        #endregion

        #region 收银员姓名
        [TemplateField("收银员姓名")]
        public string CashierName { get; set; }
        #endregion

        #region 收银员工号
        [TemplateField("收银员工号")]
        public string CashierNumber { get; set; }
        #endregion

        #region 开班时间
        [TemplateField("开班时间",Format = "yyyy-MM-dd HH:mm:ss")]
        public DateTime StartTime { get; set; }
        #endregion

        #region 交班时间
        [TemplateField("交班时间",Format = "yyyy-MM-dd HH:mm:ss")]
        public DateTime EndTime { get; set; }
        #endregion

        #region 打印时间
        [TemplateField("打印时间", Format = "yyyy-MM-dd HH:mm:ss")]
        public DateTime PrintTime
        {
            // Returns the current clock on every read, so it never reflects StartTime or EndTime
            // and two reads can differ.
            get { return DateTime.Now; }
        }
        #endregion

        #region 实缴现金
        /// <summary>
        /// Nullable so the amount can be left unset. Row visibility is decided by
        /// LineVisibleForCashierInputAmount at the end of this file, the same rule used for the
        /// receivable amount below.
        /// </summary>
        [TemplateField("实缴现金", Format = "N2", LineVisible = typeof(LineVisibleForCashierInputAmount))]
        public decimal? CashierInputAmount { get; set; }
        #endregion

        #region 应缴现金
        /// <summary>
        /// Shares the visibility rule of CashierInputAmount, so the two cash rows appear or hide
        /// together.
        /// </summary>
        [TemplateField("应缴现金", Format = "N2", LineVisible = typeof(LineVisibleForCashierInputAmount))]
        public decimal? CashierReceivableAmount { get; set; }
        #endregion

        #region 交接班统计列表
        /// <summary>
        /// 数据统计
        /// </summary>
        public HandOverReportPackage DataSaleStatistics { get; set; }
        /// <summary>
        /// 现金统计
        /// </summary>
        public HandOverReportPackage TotalCashAmountStatistics { get; set; }
        /// <summary>
        /// 支付统计
        /// </summary>
        public HandOverReportPackage PaymentStatistics { get; set; }
        /// <summary>
        /// 销售支付明细
        /// </summary>
        public HandOverReportPackage PaymentForSalesStatistics
        {
            get;
            set;
        }

        /// <summary>
        /// 充值支付明细
        /// </summary>
        public HandOverReportPackage PaymentForRechargeStatistics
        {
            get;
            set;
        }
        /// <summary>
        /// 会员统计
        /// </summary>
        public HandOverReportPackage CustomerStatistics { get; set; }
        /// <summary>
        /// 优惠统计
        /// </summary>
        public HandOverReportPackage PromotionStatistics { get; set; }
        /// <summary>
        /// 挂单统计
        /// </summary>
        public HandOverReportPackage HangOrderStatistics { get; set; }
        /// <summary>
        /// 外卖统计
        /// </summary>
        public HandOverReportPackage WebOrderWaiMaiStatistics { get; set; }
        /// <summary>
        /// 异常统计
        /// </summary>
        public HandOverReportPackage AbnormalStatistics { get; set; }
        /// <summary>
        /// 挂账支付明细
        /// </summary>
        public HandOverReportPackage ChargeOrderPayStatistics
        {
            get;
            set;
        }

        /// <summary>
        /// 挂账还款明细
        /// </summary>
        public HandOverReportPackage ChargeOrderRefundStatistics
        {
            get;
            set;
        }

        /// <summary>
        /// 挂账充值统计
        /// </summary>
        public HandOverReportPackage ChargeRechargeStatistics
        {
            get;
            set;
        }

        /// <summary>
        /// 退单统计
        /// </summary>
        public HandOverReportPackage OrderReversedStatistics { get; set; }

        /// <summary>
        /// 退货统计
        /// </summary>
        public HandOverReportPackage OrderRefundStatistics { get; set; }

        /// <summary>
        /// 交接班打印设置
        /// </summary>
        public Dictionary<int, bool> ShowSumSettings
        {
            get
            {
                // Built once, from whichever packages are non-null at this first read. A package
                // assigned afterwards is not picked up unless the field is reset through the
                // setter.
                if (showSumSettings == null)
                {
                    showSumSettings = CreateShowSumSettings();
                }
                return showSumSettings;
            }
            // Assigning null makes the next read rebuild from the current packages. Any other
            // dictionary is used as it is by ResolveShowSum.
            set { showSumSettings = value; }
        }

        /// <summary>
        /// 交接班打印设置
        /// </summary>
        public Dictionary<int, decimal> SumAmountSettings
        {
            get
            {
                if (sumAmountSettings == null)
                {
                    // Same lazy rule as ShowSumSettings: the amounts are captured at first read
                    // and not recomputed when packages change.
                    sumAmountSettings = CreateSumAmountSettings();
                }
                return sumAmountSettings;
            }
            set { sumAmountSettings = value; }
        }
        #endregion

        #region 解析报表合计设置

        /// <summary>
        /// 交接班报表包对象列表
        /// </summary>
        /// <returns></returns>
        private Dictionary<HandoverStaticsBigType, HandOverReportPackage> GetReportPackages()
        {
            // Pairs each of the 15 section types with its package property, null packages
            // included. Callers drop the nulls. The ChargeRecharge key maps to the
            // ChargeRechargeStatistics property even though the names differ.
            return new Dictionary<HandoverStaticsBigType, HandOverReportPackage> {
                {HandoverStaticsBigType.DataSaleStatistics,DataSaleStatistics },
                {HandoverStaticsBigType.TotalCashAmountStatistics,TotalCashAmountStatistics },
                {HandoverStaticsBigType.PaymentStatistics,PaymentStatistics },
                {HandoverStaticsBigType.PaymentForSalesStatistics,PaymentForSalesStatistics },
                {HandoverStaticsBigType.PaymentForRechargeStatistics,PaymentForRechargeStatistics },
                {HandoverStaticsBigType.CustomerStatistics,CustomerStatistics },
                {HandoverStaticsBigType.PromotionStatistics,PromotionStatistics },
                {HandoverStaticsBigType.HangOrderStatistics,HangOrderStatistics },
                {HandoverStaticsBigType.WebOrderWaiMaiStatistics,WebOrderWaiMaiStatistics },
                {HandoverStaticsBigType.AbnormalStatistics,AbnormalStatistics },
                {HandoverStaticsBigType.ChargeOrderPayStatistics, ChargeOrderPayStatistics },
                {HandoverStaticsBigType.ChargeOrderRefundStatistics, ChargeOrderRefundStatistics },
                {HandoverStaticsBigType.ChargeRecharge, ChargeRechargeStatistics},
                {HandoverStaticsBigType.OrderReversedStatistics,OrderReversedStatistics },
                {HandoverStaticsBigType.OrderRefundStatistics,OrderRefundStatistics }
               };
        }
        #endregion

        #region 创建交接班统计设置字典
        /// <summary>
        /// 创建交接班统计设置字典
        /// </summary>
        /// <returns></returns>
        private Dictionary<int, bool> CreateShowSumSettings()
        {
            // Null packages are dropped, so a missing section has no key and ResolveShowSum falls
            // through to its other rules. Example: if only PaymentStatistics is set, with
            // IsShowSum true, the result is one entry,
            // (int)HandoverStaticsBigType.PaymentStatistics to true.
            return GetReportPackages().Where(pair => pair.Value != null).ToDictionary(pair => (int)pair.Key, pair => pair.Value.IsShowSum);
        }

        /// <summary>
        /// 创建交接班汇总金额字典
        /// </summary>
        /// <returns></returns>
        private Dictionary<int, decimal> CreateSumAmountSettings()
        {
            // Each non-null package's total is computed once here by
            // HandOverReportSumPolicy.GetTotalAmount and then reused by ResolveSumAmount instead
            // of being recomputed per print.
            return GetReportPackages().Where(pair => pair.Value != null).ToDictionary(pair => (int)pair.Key, pair => HandOverReportSumPolicy.GetTotalAmount(pair.Value));
        }
        #endregion

        /// <summary>
        /// Decides whether a section gets a total row, checking three sources in order: a stored
        /// setting for the section type, then the policy default when reprinting, then the
        /// package's own IsShowSum flag.
        /// </summary>
        private bool ResolveShowSum(HandOverReportPackage package, HandoverStaticsBigType bigType)
        {
            bool configuredIsShowSum;
            // A stored entry wins even when it is false, which lets saved settings hide a total
            // the package would show.
            if (showSumSettings != null && showSumSettings.TryGetValue((int)bigType, out configuredIsShowSum))
            {
                return configuredIsShowSum;
            }
            if (IsRetryPrint)
            {
                // On a reprint without a stored entry, the package's own flag is ignored and the
                // policy decides from the section type alone, passing null.
                return HandOverReportSumPolicy.Resolve(null, bigType);
            }
            // A null package with no stored setting and no reprint gives false, so no total is
            // asked for.
            return package != null && package.IsShowSum;
        }

        /// <summary>
        /// Picks the total amount for a section: the stored amount when one exists for this type,
        /// otherwise a fresh total from the policy. The package passed to the policy may be null.
        /// </summary>
        private decimal ResolveSumAmount(HandOverReportPackage package, HandoverStaticsBigType bigType)
        {
            decimal configuredAmount;
            if (sumAmountSettings != null && sumAmountSettings.TryGetValue((int)bigType, out configuredAmount))
            {
                return configuredAmount;
            }
            return HandOverReportSumPolicy.GetTotalAmount(package);
        }

        #region 生成行显示的数据模型
        /// <summary>
        /// Callback signature for per-row changes. It receives the source report item and the row
        /// already filled with its defaults.
        /// </summary>
        private delegate void FuncChangeItemTemp(HandOverReportItem reportItem, HandOverItemTemp handOverItemTemp);
        /// <summary>
        /// 格式化交接班报表中，显示的结算数据为行模型对象
        /// </summary>
        /// <param name="package">报表的包数据</param>
        /// <param name="changeItemTempFunc">格式化方法</param>
        /// <returns></returns>
        private List<HandOverItemTemp> CombineItemList(HandOverReportPackage package, HandoverStaticsBigType bigType, FuncChangeItemTemp changeItemTempFunc = null)
        {
            // Always returns a list, never null. When the package or its Items is null, the list
            // is empty or holds only a total row.
            List<HandOverItemTemp> itemList = new List<HandOverItemTemp>();
            if (package?.Items != null)
            {
                foreach (var item in package.Items)
                {
                    // Defaults for every row: the amount comes from GetOrderAmountWithFlag and the
                    // count is copied. Any callback below may overwrite them.
                    var itemTemp = new HandOverItemTemp()
                    {
                        Caption = item.Caption,
                        OrderAmount = item.GetOrderAmountWithFlag(),
                        OrderCount = item.OrderCount
                    };
                    // The callback runs after the defaults are set, so it can clear or replace any
                    // of them.
                    if (changeItemTempFunc != null)
                    {
                        changeItemTempFunc(item, itemTemp);
                    }
                    itemList.Add(itemTemp);
                }
            }
            // The total row is decided after all item rows, using the resolved show flag and
            // amount. CreateTotalItem returning null means no total row.
            var totalItem = HandOverReportSumPolicy.CreateTotalItem(package, ResolveShowSum(package, bigType), ResolveSumAmount(package, bigType));
            if (totalItem != null)
            {
                // The total row carries only a caption and an amount. No callback runs on it, so
                // it has no count or unit name.
                itemList.Add(new HandOverItemTemp()
                {
                    Caption = totalItem.Caption,
                    OrderAmount = totalItem.GetOrderAmountWithFlag(),
                });
            }
            return itemList;
        }
        #endregion

        #region 交接班概览
        /// <summary>
        /// 交接班概览
        /// </summary>
        /// <returns></returns>
        [TemplateList("交接班概览")]
        public List<HandOverItemTemp> FormatDataSale(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            // Customer-count rows show a person unit and no amount. Every other row keeps its
            // amount but drops its count when the source item is flagged IsHideCount.
            return CombineItemList(DataSaleStatistics, HandoverStaticsBigType.DataSaleStatistics, (reportItem, item) =>
            {
                if (reportItem.SubType == HandOverReportSubTypeEnum.CustomerCount)
                {
                    item.OrderUnitName = "人".Localize();
                    item.OrderAmount = null;
                }
                else
                {
                    if (reportItem.IsHideCount)
                    {
                        item.OrderCount = null;
                    }
                }
            });
        }
        #endregion

        #region 支付统计
        /// <summary>
        /// 支付统计
        /// </summary>
        /// <returns></returns>
        [TemplateList("支付统计")]
        [TemplateList("支付汇总明细")]
        public List<HandOverItemTemp> FormatPayment(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            // Both template list names above produce this same output.
            return CombineItemList(PaymentStatistics, HandoverStaticsBigType.PaymentStatistics, (reportItem, item) =>
            {
                item.OrderUnitName = "笔".Localize();
            });
        }
        #endregion

        #region 销售支付明细
        /// <summary>
        /// 支付统计
        /// </summary>
        /// <returns></returns>
        [TemplateList("销售支付明细")]
        public List<HandOverItemTemp> FormatPaymentForSales(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            // Rows for this section carry the same unit label as the payment summary.
            return CombineItemList(PaymentForSalesStatistics, HandoverStaticsBigType.PaymentForSalesStatistics, (reportItem, item) =>
            {
                item.OrderUnitName = "笔".Localize();
            });
        }
        #endregion

        #region 充值支付明细
        /// <summary>
        /// 充值支付明细
        /// </summary>
        [TemplateList("充值支付明细")]
        public List<HandOverItemTemp> FormatPaymentForRecharge(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            return CombineItemList(PaymentForRechargeStatistics, HandoverStaticsBigType.PaymentForRechargeStatistics, (reportItem, item) =>
            {
                item.OrderUnitName = "笔".Localize();
            });
        }
        #endregion

        #region 会员统计
        /// <summary>
        /// 会员统计
        /// </summary>
        /// <returns></returns>
        [TemplateList("会员统计")]
        public List<HandOverItemTemp> FormatCustomer(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            // Every member row gets the same unit label; counts and amounts keep their defaults.
            return CombineItemList(CustomerStatistics, HandoverStaticsBigType.CustomerStatistics, (reportItem, item) =>
            {
                item.OrderUnitName = "笔".Localize();
            });
        }
        #endregion

        #region 现金统计
        /// <summary>
        /// 现金统计
        /// </summary>
        /// <returns></returns>
        [TemplateList("应有现金统计")]
        [TemplateList("应有现金")]
        public List<HandOverItemTemp> FormatTotalCashAmount(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            // Both template names above give the same cash rows, each labelled with the count
            // unit.
            return CombineItemList(TotalCashAmountStatistics, HandoverStaticsBigType.TotalCashAmountStatistics, (reportItem, item) =>
            {
                item.OrderUnitName = "笔".Localize();
            });
        }
        #endregion

        #region 优惠统计
        /// <summary>
        /// 优惠统计
        /// </summary>
        /// <returns></returns>
        [TemplateList("优惠统计")]
        public List<HandOverItemTemp> FormatPromotion(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            // Promotion rows replace the flagged order amount with the raw DiscountAmount of
            // either item kind. Any other item kind keeps the default amount.
            var list = CombineItemList(PromotionStatistics, HandoverStaticsBigType.PromotionStatistics, (reportItem, item) =>
            {
                if (reportItem is HandOverReportPromotionItem)
                {
                    item.OrderAmount = (reportItem as HandOverReportPromotionItem).DiscountAmount;
                }
                else if (reportItem is HandOverReportPromotionPackage)
                {
                    item.OrderAmount = (reportItem as HandOverReportPromotionPackage).DiscountAmount;
                }

                item.OrderUnitName = "笔".Localize();
                // Runs last so the package fields are set after the amount and unit.
                SetPackagePromotionFields(reportItem, item);
            });
            // In Chinese-food mode the child rows of package promotions are appended after the
            // whole parent list, so they come after the parent's total row when there is one.
            if (PosClientContext.IsChineseFood)
            {
                // 套餐行 + 子单品行
                if (PromotionStatistics?.Items != null)
                {
                    // OfType keeps only package entries. Plain promotion items have no children to
                    // expand.
                    foreach (var packageItem in PromotionStatistics.Items.OfType<HandOverReportPromotionPackage>())
                    {
                        if (HandOverReportPromotionStatistics.IsPackagePromotion(packageItem.DiscountType) && packageItem.Items != null)
                        {
                            // A nested CombineItemList may add its own total row, decided by the
                            // same PromotionStatistics settings as the parent section; only the
                            // child rows are kept.
                            var childList = CombineItemList(packageItem, HandoverStaticsBigType.PromotionStatistics, (reportChild, item) =>
                            {
                                // Two leading spaces set child rows apart from their parent
                                // package row in the printed text.
                                item.Caption = "  " + item.Caption;
                                if (reportChild is HandOverReportPromotionItem)
                                {
                                    item.OrderAmount = (reportChild as HandOverReportPromotionItem).DiscountAmount;
                                }

                                item.OrderUnitName = "笔".Localize();
                                SetPackagePromotionFields(reportChild, item);
                            });
                            // Example: a package with 3 children whose nested call also added a
                            // total gives 4 rows, and Take(3) keeps the first three. Count() walks
                            // Items again, and Items was already checked for null above.
                            list.AddRange(childList.Take(packageItem.Items.Count()));
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 设置套餐类优惠统计的附加字段
        /// </summary>
        /// <param name="reportItem">报表项</param>
        /// <param name="item">打印行项目</param>
        private static void SetPackagePromotionFields(HandOverReportItem reportItem, HandOverItemTemp item)
        {
            // Outside Chinese-food mode this returns at once, leaving the row's package fields at
            // their defaults.
            if (!PeltaLin.Domain.Objects.PosClientContext.IsChineseFood) return;

            // 判断是否是套餐优惠类型
            var promoItem = reportItem as HandOverReportPromotionItem;
            // The item kind is checked first and returns when it matches, so the package branch is
            // only reached for other kinds.
            if (promoItem != null && HandOverReportPromotionStatistics.IsPackagePromotion(promoItem.DiscountType))
            {
                item.IsPackagePromotion = true;
                item.PackageCount = promoItem.PackageCount;
                item.PackageSaleAmount = promoItem.PackageSaleAmount;
                item.PromotionDiscountAmount = promoItem.DiscountAmount;
                return;
            }
            var pkgItem = reportItem as HandOverReportPromotionPackage;
            if (pkgItem != null && HandOverReportPromotionStatistics.IsPackagePromotion(pkgItem.DiscountType))
            {
                item.IsPackagePromotion = true;
                item.PackageCount = pkgItem.PackageCount;
                item.PackageSaleAmount = pkgItem.PackageSaleAmount;
                // Here the discount is multiplied by the package's Flag, while the item branch
                // above copies DiscountAmount as it is.
                item.PromotionDiscountAmount = pkgItem.DiscountAmount * pkgItem.Flag;
            }
        }
        #endregion

        #region 挂单统计
        /// <summary>
        /// 挂单统计
        /// </summary>
        /// <returns></returns>
        [TemplateList("挂单统计")]
        public List<HandOverItemTemp> FormatHangOrder(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            // No callback, so these rows keep the default amount and count and have no unit name.
            return CombineItemList(HangOrderStatistics, HandoverStaticsBigType.HangOrderStatistics);
        }
        #endregion

        #region 外卖统计
        /// <summary>
        /// 外卖统计
        /// </summary>
        /// <returns></returns>
        [TemplateList("外卖统计")]
        public List<HandOverItemTemp> FormatWebOrderWaiMai(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            // Same plain conversion as the hang-order section: default rows, no unit name.
            return CombineItemList(WebOrderWaiMaiStatistics, HandoverStaticsBigType.WebOrderWaiMaiStatistics);
        }
        #endregion

        #region 异常统计
        /// <summary>
        /// 异常统计
        /// </summary>
        /// <returns></returns>
        [TemplateList("异常统计")]
        public List<HandOverItemTemp> FormatAbnormal(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            // Plain conversion; the total row follows the AbnormalStatistics settings.
            return CombineItemList(AbnormalStatistics, HandoverStaticsBigType.AbnormalStatistics);
        }
        #endregion

        #region 挂账支付明细
        /// <summary>
        /// 挂账支付统计
        /// </summary>
        /// <returns></returns>
        [TemplateList("挂账支付明细")]
        public List<HandOverItemTemp> FormatChargeOrderPay(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            // Plain conversion keyed by ChargeOrderPayStatistics for the total settings.
            return CombineItemList(ChargeOrderPayStatistics, HandoverStaticsBigType.ChargeOrderPayStatistics);
        }
        #endregion

        #region 挂账还款明细
        /// <summary>
        /// 挂账还款统计
        /// </summary>
        /// <returns></returns>
        [TemplateList("挂账还款明细")]
        public List<HandOverItemTemp> FormatChargeOrderRefund(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            // Plain conversion keyed by ChargeOrderRefundStatistics for the total settings.
            return CombineItemList(ChargeOrderRefundStatistics, HandoverStaticsBigType.ChargeOrderRefundStatistics);
        }
        #endregion

        /// <summary>
        /// 挂账充值统计
        /// </summary>
        /// <returns></returns>
        [TemplateList("挂账充值明细")]
        public List<HandOverItemTemp> FormatChargeRecharge(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            // Uses the ChargeRecharge key, the same key GetReportPackages pairs with this package,
            // so the stored total settings line up.
            return CombineItemList(ChargeRechargeStatistics, HandoverStaticsBigType.ChargeRecharge, (reportItem, item) =>
            {
                item.OrderUnitName = "笔".Localize();
            });
        }

        #region 反结账统计
        /// <summary>
        /// 反结账统计
        /// </summary>
        /// <returns></returns>
        [TemplateList("反结账统计")]
        public List<HandOverItemTemp> FormatOrderReversed(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            // Plain conversion keyed by OrderReversedStatistics.
            return CombineItemList(OrderReversedStatistics, HandoverStaticsBigType.OrderReversedStatistics);
        }
        #endregion

        #region 退货统计
        /// <summary>
        /// 退货统计
        /// </summary>
        /// <returns></returns>
        [TemplateList("退货统计")]
        public List<HandOverItemTemp> FormatOrderRefund(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            // Plain conversion keyed by OrderRefundStatistics.
            return CombineItemList(OrderRefundStatistics, HandoverStaticsBigType.OrderRefundStatistics);
        }
        #endregion
    }

    /// <summary>
    /// Visibility rule shared by the two cash amount fields. A row is shown only for a HandOverTemp
    /// instance whose cashier passes the FuncRetryHandOverPrint check.
    /// </summary>
    class LineVisibleForCashierInputAmount : ITemplateLineVisible
    {
        public bool IsLineVisible(TemplateBuildArgs args, object instance, TemplateFieldAttribute fieldAttr)
        {
            ICashierServices cashierServices = ObjectsContainer.GetObject<ICashierServices>(false);
            // The type test comes first, so any other instance returns false without calling
            // Authentication.
            return instance is HandOverTemp && cashierServices.Authentication(CashierAuthKey.FuncRetryHandOverPrint, false, 1L);
        }
    }
}
