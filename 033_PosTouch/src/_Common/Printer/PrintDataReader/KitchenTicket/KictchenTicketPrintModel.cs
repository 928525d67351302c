/*
 * Holds one kitchen ticket's order, table, customer and item data and turns it into printable
 * text: template fields and lists read the properties and Format methods tagged with TemplateField
 * or TemplateList. The print-task overrides pass identity values to the print pipeline: TicketSn
 * as the task number, PrinterUid, WebOrderNo, HangOrderUids and the product names and uids. Items
 * is the single item source. FormatList, the quantity total, the KDS code and the cipher text each
 * walk it and open package items into their sub products. Several formatters fetch services from
 * ObjectsContainer each time they run, so those values reflect repository state at print time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using Newtonsoft.Json;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Domain.Repositories;
using Newtonsoft.Json.Linq;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Domain.Services;
using System.Text.RegularExpressions;
using PosTouch.P;

namespace PosTouch._Common.Printer.PrintDataReader.KitchenTicket
{
    /// <summary>
    /// 厨打打印模型
    /// </summary>
    [Serializable]
    public partial class KictchenTicketPrintModel : BaseTemp, IPrintTaskSource
    {
        /// <summary>
        /// Parameterless constructor that sets no state; every field is filled through its property
        /// afterwards.
        /// </summary>
        public KictchenTicketPrintModel()
        {

        }
        /// <summary>
        /// 默认打印动作为厨打
        /// </summary>
        public override PrintAction DefaultPrintAction
        {
            get { return PrintAction.KictTicket; }
        }
        /// <summary>
        /// 挂单流水，只有挂单挂起的订单打印厨打响应，这个属性才有值
        /// </summary>
        public override List<long> PrintTaskHangOrderUids { get { return HangOrderUids; } }

        /// <summary>
        /// 获取网单单号
        /// </summary>
        public override string PrintTaskWebOrderNo { get { return WebOrderNo; } }

        /// <summary>
        /// 单据流水
        /// </summary>
        public override string PrintTaskSn
        {
            get
            {
                // The task number comes from TicketSn, not from SN, so the two can hold different
                // numbers for the same ticket.
                return this.TicketSn;
            }
        }
        /// <summary>
        /// 打印机的Uid
        /// </summary>
        public override long? PrintTaskPrinterUid
        {
            get
            {
                return PrinterUid;
            }
        }
        /// <summary>
        /// 厨打产品名称
        /// </summary>
        public override List<string> PrintTaskProductDescs
        {
            get
            {
                // Built afresh by ProductDescs on each read, so it follows the current Items.
                return ProductDescs;
            }
        }
        /// <summary>
        /// 厨打产品uids
        /// </summary>
        public override List<long> PrintTaskProductUids
        {
            // Built afresh by ProductUids on each read, which walks FormatList again.
            get { return ProductUids; }
        }
        /// <summary>
        /// 厨打内容（对应服务器的PrintAction里面的PrintContext，类的内容将被序列化成json保存到里面）
        /// 这个是对应厨打请求（请求到服务端生成的PrintAction）
        /// 厨打请求有当前支持的厨打实体类的所有属性，
        /// 注：如果厨打实体类有增减属性，需要同时修改厨打请求端的厨打实体类的对应属性
        /// 同时修改服务端的 KictchenTicket ，目前服务端的KictchenTicket 只是支持一个字段拼接为json字符串
        /// </summary>
        public string PrintContext { get; set; }

        ///<summary>
        ///设备名称
        ///</summary>
        [TemplateField("设备名")]
        public string Name { get; set; }


        /// <summary>
        /// 打印机设备ID,会基于DrivePrintName尝试从许多可能匹配的设备中寻找最合适的打印机
        /// </summary>
        public long DeviceId { get; set; }

        /// <summary>
        /// 驱动名称，用于通过名称在底层驱动上的直接获取直接驱动
        /// </summary>
        public string DrivePrintName { get; set; }

        /// <summary>
        /// 打印模式
        /// </summary>
        public PrintModeEnum PrintMode { get; set; }

        ///<summary>
        ///打印时间
        ///</summary> 
        [TemplateField("时间")]
        [TemplateField("下单时间")]
        public DateTime DateTime { get; set; }

        ///<summary>
        /// 下单序号
        ///</summary>
        [TemplateField("下单序号")]
        public string OrderIdx { get; set; }

        [TemplateField("打印时间")]
        public string FormatPrintTime()
        {
            // Uses the clock at render time, to the minute, and ignores the DateTime property,
            // which holds the order time.
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm");
        }

        /// <summary>
        /// 消费编号
        /// </summary>
        [TemplateField("单号", NullText = "无")]
        [TemplateField("单据号", NullText = "无")]
        public string SN { get; set; }
        /// <summary>
        /// 单据单号（专用于Printer打印模型）
        /// </summary>
        public string TicketSn { get; set; }
        ///<summary>
        ///台号
        ///</summary>
        public string TabletNumber { get; set; }
        ///<summary>
        ///台号
        ///</summary>
        [TemplateField("桌号", NullText = "")]
        public string NewTabletNumber { get; set; }

        ///<summary>
        ///收银员
        ///</summary> 
        [TemplateField("收银员")]
        public string CashierName { get; set; }

        ///<summary>
        ///下单人员姓名
        ///</summary> 
        [TemplateField("下单人员姓名")]
        public string OrderOperationName { get; set; }

        ///<summary>
        ///导购员
        ///</summary> 
        [TemplateField("导购员")]
        public string GuiderName { get; set; }

        ///<summary>
        ///会员姓名
        ///</summary>
        [TemplateField("会员姓名")]
        public string CustomerName { get; set; }

        ///<summary>
        ///会员电话
        ///</summary>
        [TemplateField("会员电话")]
        [TemplateField("电话")]
        public string CustomerTel { get; set; }


        [TemplateField("人数", NullText = "0")]
        public int? PeopleQuantity { get; set; }


        /// <summary>
        /// 点送方式
        /// </summary>
        [TemplateField("点送方式")]
        public string Delivery { get; set; }

        ///<summary>
        ///订单备注
        ///</summary>
        [TemplateField("备注")]
        public string Remark { get; set; }

        /// <summary>
        /// 退菜原因
        /// 完整显示
        /// </summary>
        [TemplateField("退菜原因", LineVisible = typeof(LineVisibleForRefundRemark))]
        public string RefundRemark { get; set; }
        ///<summary>
        ///票据状态
        ///</summary>
        public int Flag { get; set; }

        [TemplateField("牌号")]
        public string FormatLineUP(TemplateFieldArgs args)
        {
            // The repository is only read when a SocketOrder exists and its source is empty or
            // contains ZIYIN (any case). That is because && short-circuits, so for POS tickets the
            // config lookup never runs. When the template argument IgnoreTableNo is true, or the
            // HideZiYinOrderTable config equals "1" for such an order, only the plain TabletNumber
            // is printed, or "" when it is empty.
            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            // 不显示桌号
            if (args.GetBooleanValue("IgnoreTableNo", false) || (SocketOrder != null && (string.IsNullOrEmpty(SocketOrder.OrderSource) || SocketOrder.OrderSource.ToUpper().Contains("ZIYIN")) && userConfigRepository.EqualsValue(UserConfigKeys.HideZiYinOrderTable, "1")))
            {
                if (!string.IsNullOrEmpty(TabletNumber))
                {
                    return TabletNumber;
                }
                else
                {
                    return "";
                }
            }

            // With no NewTabletNumber, the SocketOrder's area and table are used instead. Area
            // "Hall" with table "A1" gives "Hall A1"; area alone or table alone prints just that
            // one; with neither, or with no SocketOrder, TabletNumber is returned as is, which may
            // be null.
            if (string.IsNullOrEmpty(NewTabletNumber))
            {
                if (SocketOrder != null)
                {
                    if (!string.IsNullOrEmpty(SocketOrder.RestaurantTableName) && !string.IsNullOrEmpty(SocketOrder.RestaurantAreaName))
                    {
                        return string.Format("{0} {1}", SocketOrder.RestaurantAreaName, SocketOrder.RestaurantTableName);
                    }
                    else if (!string.IsNullOrEmpty(SocketOrder.RestaurantAreaName))
                    {
                        return SocketOrder.RestaurantAreaName;
                    }
                    else if (!string.IsNullOrEmpty(SocketOrder.RestaurantTableName))
                    {
                        return SocketOrder.RestaurantTableName;
                    }
                    else
                    {
                        return TabletNumber;
                    }
                }
                else
                {
                    return TabletNumber;
                }
            }
            // A non-empty NewTabletNumber wins over every SocketOrder value.
            return NewTabletNumber;
        }

        [TemplateField("票据状态")]
        public string FlagTitle
        {
            get
            {
                // Flag is stored as an int and cast to KitchenFlag here, so the printed title is
                // that enum value's description.
                return ((KitchenFlag)Flag).GetDescription();
            }
        }

        [TemplateField("通知类型")]
        public string KitchenFlagTitle
        {
            get
            {
                string result = "";
                // For the catering, Chinese-food and takeaway editions, the PendReturn,
                // RecallOrder and DishesShip states print an empty notice type. Every other
                // edition and flag prints the flag description, the same text as FlagTitle.
                if ((PosClientContext.IndustryVersion == IndustryVersion.Catering || PosClientContext.IsChineseFood || PosClientContext.IndustryVersion == IndustryVersion.Takeaway) && (Flag == (int)KitchenFlag.PendReturn || Flag == (int)KitchenFlag.RecallOrder || Flag == (int)KitchenFlag.DishesShip)/* 餐饮版，外卖版, 中餐版不需要打印 */)
                {

                    return result;
                }
                result = ((KitchenFlag)Flag).GetDescription();
                return result;

            }
        }


        /// <summary>
        /// 打印出来的单据状态
        /// </summary>
        public string FlagContent
        {
            get
            {
                string result = "";
                // Only six flag values get a warning sentence; every other value yields an empty
                // string. FormatSystemMessage falls back to this text when no SystemNotice is set.
                switch (Flag)
                {
                    case (int)KitchenFlag.PendCancle:
                        result = "挂单移除，此单不用做了!";
                        break;
                    case (int)KitchenFlag.Urge:
                        result = "催单！催单！这个单需要加快!";
                        break;
                    case (int)KitchenFlag.DishesShip:
                        result = "本单据等叫！";
                        break;
                    case (int)KitchenFlag.RecallOrder:
                        result = "本单据叫起！";
                        break;
                    case (int)KitchenFlag.Supplemental:
                        result = "补打单，请勿重复！";
                        break;
                    case (int)KitchenFlag.EatInRightNow:
                        result = "即上！即上！这个单即刻上菜!";
                        break;
                    default:
                        result = "";
                        break;
                }
                return result;
            }
        }
        /// <summary>
        /// 微信标识（微信订单等）
        /// </summary>
        public string WeChatIdentify { get; set; }

        /// <summary>
        /// 派单序号
        /// </summary>
        [TemplateField("派单序号", NullText = "")]
        public string daySeq { get; set; }

        /// <summary>
        /// 配送时间
        /// </summary>
        public DateTime? deliveryTime { get; set; }

        /// <summary>
        /// End of a reservation or delivery window; FormatDeliveryTime pairs it with deliveryTime
        /// to decide between a range and a single time.
        /// </summary>
        public DateTime? ReservationOrDeliveryTimeEnd { get; set; }

        /// <summary>
        /// 网单流水号
        /// </summary>
        [TemplateField("网单流水号", NullText = "无")]
        public string WebOrderNo { get; set; }

        /// <summary>
        /// SocketOrder对象
        /// </summary>
        public SocketOrder SocketOrder { get; set; }

        /// <summary>
        /// 点单detail商品列表
        /// </summary>
        public List<KictchenTicketPrintItemModel> Items { get; set; }
        /// <summary>
        /// 厨打商品描述（厨打商品的名称）
        /// </summary>
        public List<string> ProductDescs
        {
            get
            {
                // 获取格式化后的单子（套餐打印时会拆分）
                var listItems = this.FormatList();
                // One name per FormatList row, duplicates kept. A package item with three sub
                // products adds three names, and the package name itself adds none.
                var productDescs = new List<string>();
                foreach (var item in listItems)
                {
                    var productDesc = item.GetProductName();
                    productDescs.Add(productDesc);
                }
                return productDescs;
            }
        }

        /// <summary>
        /// 厨打商品的ProductUids
        /// </summary>
        public List<long> ProductUids
        {
            get
            {
                var listItems = this.FormatList();
                // Unlike ProductDescs, this list skips rows without a product or with a uid of 0
                // or less. It keeps each uid once, in first-seen order, so two rows of the same
                // dish give one uid.
                var productUids = new List<long>();
                foreach (var item in listItems)
                {
                    if (item != null && item.Model != null && item.Model.Product != null && item.Model.Product.uId > 0)
                    {
                        long productUid = item.Model.Product.uId;
                        if (!productUids.Contains(productUid))
                        {
                            productUids.Add(productUid);
                        }
                    }
                }
                return productUids;
            }
        }
        /// <summary>
        /// 额外文本（系统消息）
        /// </summary>
        public string SystemNotice { get; set; }
        /// <summary>
        /// 总数
        /// </summary>
        public decimal TotalQuantity { get; set; }

        /// <summary>
        /// 打印分类Id
        /// </summary>
        public long CategoryId { get; set; }
        /// <summary>
        /// 打印分类名称
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// 功能模块
        /// </summary>
        internal ShipTemp ShipTemp { get; set; }

        /// <summary>
        /// 派送地址(外卖订单)
        /// </summary>
        public string PrintAddress { get; set; }

        /// <summary>
        /// 预约地址(外卖订单)
        /// </summary>
        public string ReserveAddress { get; set; }

        /// <summary>
        /// 云打印设备名
        /// </summary>
        public string CloudPrinterName { get; set; }

        /// <summary>
        /// 云端设备SN号
        /// </summary>
        public string CloudPrinterSn { get; set; }

        /// <summary>
        /// 打印类型（1、2 全单打印，0 单菜打印）
        /// </summary>
        public int? PrintType { get; set; }
        
        /// <summary>
        /// 1小 2中2大
        /// </summary>
        public int PrintSize { get; set; }

        /// <summary>
        /// 打印顺序（1在前，2在后）
        /// </summary>
        public int PrintSort { get; set; }

        /// <summary>
        /// 产生打印任务的区域UID
        /// </summary>
        public string AreaUid { get; set; }

        /// <summary>
        /// 自助点单
        /// </summary>
        public bool IsSelfServiceOrder { get; set; }

        /// <summary>
        /// 业务指示不打印点单
        /// </summary>
        public bool IsNotPrintItems { get; set; }

        /// <summary>
        /// 仅打印标题头
        /// </summary>
        public bool IsPrintOnlyCategory { get; set; }

        /// <summary>
        /// 厨打打印，自打打印显示分类，则给出厨打打印的自打分类及菜品【服务员端状态】
        /// </summary>
        [TemplateField("厨打分类状态", NullText = "")]
        public string PrintCategoryNamesWithDishesStatus { get; set; }

        /// <summary>
        /// 厨打使用小票打印机打印厨打
        /// </summary>
        public bool IsKitchenPrintUseTicketPrintDevice { get; set; }

        /// <summary>
        /// 是检测打印机状态(用于检测打印机故障,由云端返回状态值)
        /// </summary>
        public string IsCheckPrinterState { get; set; }

        /// <summary>
        /// 是否为火锅底料
        /// 全单打印使用需要整体过滤显示
        /// </summary>
        public bool? IsHotpotBase { get; set; }

        /// <summary>
        /// 格式化，解析明细单列表
        /// </summary>
        /// <returns></returns>
        [TemplateList(ElementFilter = typeof(KitchenItemElementFilter))]
        public List<KictchenTicketPrintItemModelProxy> FormatList()
        {
            // Items == null gives an empty list. A package item is replaced by one proxy per sub
            // product, each carrying the package as its parent. A plain item becomes a proxy with
            // a null parent, so the package row itself is never listed.
            List<KictchenTicketPrintItemModelProxy> list = new List<KictchenTicketPrintItemModelProxy>();
            if (Items != null)
            {
                foreach (var item in Items)
                {
                    if (item.PackageProducts != null && item.PackageProducts.Count() > 0)
                    {
                        foreach (var subItem in item.PackageProducts)
                        {
                            KictchenTicketPrintItemModelProxy proxy = new KictchenTicketPrintItemModelProxy(item, subItem);
                            list.Add(proxy);
                        }
                    }
                    else
                    {
                        list.Add(new KictchenTicketPrintItemModelProxy(null, item));
                    }
                }
            }
            return list;
        }

        [TemplateField("会员模糊手机号")]
        [TemplateField("模糊手机号")]
        public string FormatCustomerVagueTel()
        {
            // 【产品需求】针对中国大陆手机号的打印信息进行模糊处理操作
            // 注：手机号进行模糊处理时需注意是非中国大陆的情况
            // 进行截取前先判断手机号是否为空，不能将会员电话直接进行截取处理，进行判空，当手机号为空时直接返回
            if (!String.IsNullOrEmpty(CustomerTel))
            {
                // 认为只区分中国大陆和非中国大陆，只要是中国大陆的手机号 长度就是11（中间4位数字进行截取处理）
                // 非中国大陆的手机号直接返回原值（不处理）
                if (CustomerTel.Length != 11)
                {
                    // Any length other than 11 is printed unchanged. An 11-character value goes
                    // through the regex, which keeps the first three and last four digits:
                    // 12345678901 becomes 123****8901. A value with a non-digit in it does not
                    // match and is printed unchanged.
                    return CustomerTel;
                }
                else
                {
                    // 匹配中国大陆手机号号段规则
                    return Regex.Replace(CustomerTel, @"(\d{3})\d{4}(\d{4})", "$1****$2");
                }
            }
            else
            {
                // A null or empty phone prints as an empty string rather than null.
                return string.Empty;
            }
        }

        [TemplateField("外卖平台名称")]
        [TemplateField("外卖平台")]
        public string FormatSocketOrderSource()
        {
            string sNewOrderSource;

            if (SocketOrder != null)
            {
                // The platform name comes from TemplateFieldDataManager. Without a SocketOrder
                // this field is empty, whereas the order-source field prints "POS".
                sNewOrderSource = TemplateFieldDataManager.GetOrderPlatform(SocketOrder);
            }
            else
            {
                sNewOrderSource = string.Empty;
            }

            return sNewOrderSource;
        }

        [TemplateField("订单来源")]
        public string GetOrderPlatform()
        {
            if (SocketOrder == null)
            {
                // Tickets without a SocketOrder are treated as in-store POS orders.
                return "POS";
            }
            var orderSource = TemplateFieldDataManager.GetOrderPlatform(SocketOrder);
            // A SocketOrder whose platform lookup returns nothing is labelled as the store's own
            // web order.
            return !string.IsNullOrEmpty(orderSource) ? orderSource : "自营网单";
        }

        [TemplateField("外卖出餐一维码")]
        public string FormatWaimaiPrintCode()
        {
            string sWaimaiPrintCode = string.Empty;

            if (SocketOrder != null)
            {
                // The barcode value comes from IProductOrderServices for the socket order; without
                // a SocketOrder the field stays empty.
                sWaimaiPrintCode = ObjectsContainer.GetObject<IProductOrderServices>(false).GetWaiMaiCode(SocketOrder);
            }

            return sWaimaiPrintCode;
        }

        [TemplateField("预约送达时间")]
        [TemplateField("预约时间")]
        public string FormatDeliveryTime()
        {
            // When the delivery time and window end pass the range check, both are printed to the
            // minute. Otherwise only deliveryTime is printed, with seconds, or "" when it has no
            // value.
            if (SocketOrder.IsReservationOrDeliveryTimeEndValid(deliveryTime, ReservationOrDeliveryTimeEnd))
            {
                return SocketOrder.FormatReservationOrDeliveryTime(deliveryTime, ReservationOrDeliveryTimeEnd, "yyyy-MM-dd HH:mm");
            }
            if (deliveryTime.HasValue)
            {
                return deliveryTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
            }
            else
            {
                return "";
            }
        }

        [TemplateField("尾注")]
        public string FormatLabelMessage()
        {
            // Reads the user options from the database on every render, so a changed footer
            // applies to the next ticket without a restart.
            var userOption = ObjectsContainer.GetObject<IUserOptionRepository>(false).GetInDB();
            return userOption.GetLabelMessage();
        }

        [TemplateField("系统消息")]
        public string FormatSystemMessage()
        {
            // An explicit SystemNotice takes priority. When it is null or empty, the flag warning
            // is used instead; for example, Urge prints the rush-order sentence and an unlisted
            // flag prints "".
            return string.IsNullOrEmpty(this.SystemNotice) ? this.FlagContent : this.SystemNotice ?? string.Empty;
        }

        [TemplateField("打印日期")]
        public string FormatPrintDateTime()
        {
            // Date only, taken from the clock at render time.
            return DateTime.Now.ToString("yyyy-MM-dd");
        }

        [TemplateField("商品总数")]
        public string FormatProductTotalQuantity()
        {
            string formatString = string.Empty;
            // Prints the stored TotalQuantity only when it is positive; 0 or a negative value
            // leaves the field blank. This is separate from FormatProductQuantity, which counts
            // Items.
            if (TotalQuantity > 0)
            {
                formatString = this.TotalQuantity.ToString();
            }
            return formatString;
        }

        [TemplateField("商品合计")]
        public string FormatProductQuantity()
        {
            if (Items != null && Items.Count > 0)
            {
                // Sums quantities the same way FormatList flattens rows. A plain item of 2 plus a
                // package whose sub products have 1 and 1 gives 4, because the package's own
                // quantity is not added.
                decimal fTotalNumber = default(decimal);
                foreach (var item in Items)
                {
                    if (item.PackageProducts != null && item.PackageProducts.Count() > 0)
                    {
                        foreach (var subItem in item.PackageProducts)
                        {
                            fTotalNumber += subItem.Quantity;
                        }
                    }
                    else
                    {
                        fTotalNumber += item.Quantity;
                    }
                }
                return fTotalNumber.ToString();
            }
            else
            {
                // No items, or a null list, prints a blank rather than 0.
                return "";
            }
        }

        [TemplateField("订单序号")]
        public string FormatTicketIndexNum()
        {
            // Looks up the ticket's position by TicketSn and WebOrderNo through ITicketServices; a
            // result of -1 leaves the field blank.
            var iOrderIndex = ObjectsContainer.GetObject<ITicketServices>(false).GetTicketOrderIndex(TicketSn, WebOrderNo, 100);
            if (iOrderIndex == -1)
            {
                return string.Empty;
            }
            else
            {
                return iOrderIndex.ToString();
            }
        }

        /// <summary>
        /// KDS识别码随机码取整百id
        /// </summary>
        public long? KDSUid { get; set; }

        /// <summary>
        /// KDS识别码随机码后台计算出来的数字
        /// </summary>
        public long? MarkNo { get; set; }

        /// <summary>
        /// 挂起的订单的流水表
        /// </summary>
        public List<long> HangOrderUids { get; set; }

        /// <summary>
        /// 单无流水号
        /// </summary>
        public string Sn { get { return this.TicketSn; } }

        /// <summary>
        /// 打印机的Uid
        /// </summary>
        public long? PrinterUid { get; set; }

        ///<summary>
        ///KDS识别码
        ///</summary>
        [TemplateField("KDS识别码")]
        public string FormatKDSCode()
        {
            // No KDS code is printed when KDSUid is null or 0.
            if (KDSUid.GetValueOrDefault() == 0)
            {
                return string.Empty;
            }
            // A null KdsProcessProductUids skips this check. When it is set, the code is printed
            // only if the policy finds a link between the ticket's product uids and that set;
            // Items == null counts as no link.
            if (KdsProcessProductUids != null && !HasAssociatedKdsProduct(Items))
            {
                return string.Empty;
            }
            KictchenOrderPrint model = new KictchenOrderPrint();
            model.Uid = KDSUid;
            // 厨打分配号
            if (MarkNo.HasValue && MarkNo > 0)
            {
                // MarkNo is copied only when it is positive, so 0 or null leaves the model's
                // default.
                model.MarkNo = MarkNo.Value;
            }
            var item = Items?.FirstOrDefault();
            if (item != null)
            {
                // Item-level data is filled only for PrintType 0 or 2, and only from the first
                // item. PrintType 2 always sends quantity 1, while 0 sends the item's own
                // quantity. Any other PrintType, or an empty list, sends just the ticket-level Uid
                // and MarkNo.
                if (PrintType == 0 || PrintType == 2)
                {
                    model.ItemUid = item.KDSUid;
                    model.Quantity = PrintType == 2 ? 1 : item.Quantity;
                }
            }
            return JsonHelper.ToJson(model);
        }

        /// <summary>
        /// Set of product uids that the KDS association check compares against; a null value turns
        /// the check off in FormatKDSCode.
        /// </summary>
        public HashSet<long> KdsProcessProductUids { get; set; }

        private bool HasAssociatedKdsProduct(IEnumerable<KictchenTicketPrintItemModel> items)
        {
            // With no items there is nothing to match, so FormatKDSCode prints nothing when a
            // filter set exists.
            if (items == null)
            {
                return false;
            }

            var productUids = new List<long>();
            CollectKdsProductUids(items, productUids);
            // Product uids are gathered across all nesting levels first, and the whole list is
            // passed to the policy in one call.
            return KdsProcessProductPrintPolicy.HasAssociatedProduct(productUids, KdsProcessProductUids);
        }

        private void CollectKdsProductUids(IEnumerable<KictchenTicketPrintItemModel> items, List<long> productUids)
        {
            foreach (var item in items)
            {
                if (item == null)
                {
                    continue;
                }

                // Package items are walked recursively into their sub products, so only leaf
                // products are collected. Leaves without a product or with a uid of 0 or less are
                // skipped, and duplicates are kept.
                if (item.PackageProducts != null && item.PackageProducts.Count() > 0)
                {
                    CollectKdsProductUids(item.PackageProducts, productUids);
                }
                else if (item.Product?.uId > 0)
                {
                    productUids.Add(item.Product.uId);
                }
            }
        }

        [TemplateField("制作暗码", NullText = "", LineVisible = typeof(LineVisibleForCheckProductProduceCipher))]
        public string FormatProductProduceCipher()
        {
            // Flattens Items the same way FormatList does and collects ciphers per leaf product.
            // They are joined with a full-width comma, so "A" and "B" print as "A，B"; no items
            // prints "".
            string result = "";
            if (Items != null && Items.Any())
            {
                var ciphers = new List<string>();
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].PackageProducts != null && Items[i].PackageProducts.Count() > 0)
                    {
                        foreach (var subItem in Items[i].PackageProducts)
                        {
                            ciphers.AddRange(GetCiphers(subItem));
                        }
                    }
                    else
                    {
                        ciphers.AddRange(GetCiphers(Items[i]));
                    }
                }
                result = string.Join("，", ciphers);
            }
            return result;
        }

        private List<string> GetCiphers(KictchenTicketPrintItemModel item)
        {
            List<string> ciphers = new List<string>();
            // Queried once per leaf item. A missing Product is looked up with uid 0, and a null
            // attribute list passes null attribute uids.
            var repository = ObjectsContainer.GetObject<IProductAttributeRepository>(false);
            var productProduceCiphers = repository.GetProductProduceCipher(item.Product?.uId ?? 0, item.ProductAttributes?.Select(o => o.uid));
            if (productProduceCiphers != null && productProduceCiphers.Any())
            {
                // 属性
                var produceCiphers = productProduceCiphers.Where(o => o.Type == (int)ProductProduceCipherType.Attribute && !string.IsNullOrEmpty(o.Cipher));
                // Attribute-type ciphers take priority. When at least one non-empty attribute
                // cipher exists, only those are returned.
                if (produceCiphers != null && produceCiphers.Any())
                {
                    ciphers.AddRange(produceCiphers.Select(o => o.Cipher));
                }
                else
                {
                    // 菜品
                    produceCiphers = productProduceCiphers.Where(o => o.Type == (int)ProductProduceCipherType.Product && !string.IsNullOrEmpty(o.Cipher));
                    // The product-level fallback runs only when there are no attribute ciphers and
                    // at least one Product-type cipher exists. It then takes every non-empty
                    // cipher whose type is not Attribute.
                    if(produceCiphers != null && produceCiphers.Any())
                    {
                        ciphers.AddRange(productProduceCiphers.Where(o => o.Type != (int)ProductProduceCipherType.Attribute && !string.IsNullOrEmpty(o.Cipher)).Select(o => o.Cipher));
                    }
                }
            }
            // The list is empty when the repository returns nothing or no cipher qualifies, so
            // that item adds nothing to the joined text.
            return ciphers;
        }
    }
}
