/*
 * Supplies the handover receipt template and its print settings. GetNewTemplate asks the user
 * option repository for a TransferLog template that matches the configured paper size and printer
 * type. When that template is missing, or lacks layout JSON or handover data, it builds a local
 * fallback in memory. The fallback layout comes from BuildLocalDefaultJsonData, which writes one
 * checklist table block per statistics big type. Its handover data comes from
 * BuildLocalDefaultHandOverData, which groups sub types under each big type. Both builders skip
 * ClassRecord and EndClassRecord under the same condition, so layout blocks and data entries stay
 * in step.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch.P;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PosTouch.Printer.PrintDataReader
{
    public class HandOverDataReader : TagTicketTempDataReader
    {
        /// <summary>
        /// Fixed at true, and GetNewTemplate never returns null because of its local fallback.
        /// </summary>
        public static bool HasNewTemplate
        {
            get
            {
                return true;
            }
        }

        public static PrintTemplate GetNewTemplate()
        {
            // A stored setting of 58, 80 or 110 maps to the matching size; any other value gives
            // null, which falls back to Ticket80.
            var printSize = GetTemplateSize() ?? PrintTemplateSize.Ticket80;
            var printType = IsNormalDrivePrint ? PrintPrinterType.ReceiptNormal : PrintPrinterType.ReceiptTsc;
            var template = ObjectsContainer.GetObject<IUserOptionRepository>().GetNewTemplate(printType, PrintTemplateType.TransferLog, printSize);
            // A stored template is used only when both its layout JSON and its handover data are
            // non-blank; if either is blank, the whole local default replaces it rather than
            // filling in the missing part.
            if (template != null && !string.IsNullOrWhiteSpace(template.JsonData) && !string.IsNullOrWhiteSpace(template.HandOverData))
            {
                return template;
            }
            // UId 0 and the SystemTemplateFlag value mark this as the locally built default, and a
            // fresh object with current timestamps is built on every call.
            return new PrintTemplate()
            {
                UId = 0,
                UserId = 0,
                TemplateType = PrintTemplateType.TransferLog,
                TemplateSize = printSize,
                Name = "本地默认交接班模板",
                MetaData = string.Empty,
                JsonData = BuildLocalDefaultJsonData(printSize),
                IsSystemDefault = 1,
                SystemTemplateFlag = "local_default_handover",
                ThumbnailUrl = string.Empty,
                Enable = 1,
                CreateDatetime = DateTime.Now,
                SysUpdateDatetime = DateTime.Now,
                PrintType = printType,
                UseType = PrintUseType.Normal,
                HandOverData = JsonHelper.ToJson(BuildLocalDefaultHandOverData())
            };
        }

        /// <summary>
        /// Builds the fallback layout as line-based markup: a header with placeholders, optional
        /// cash lines, then one table block per big type. Column ratio and separator length follow
        /// the paper size: Ticket58 gives 14,8,10 and 32 dashes, Ticket110 gives 32,16,16 and 64,
        /// and anything else, including Ticket80, gives 24,12,12 and 48. In each case the ratio
        /// sums to the dash count, for example 24+12+12=48.
        /// </summary>
        private static string BuildLocalDefaultJsonData(PrintTemplateSize printSize)
        {
            string columnRatio;
            int dashCount;
            switch (printSize)
            {
                case PrintTemplateSize.Ticket58:
                    columnRatio = "14,8,10";
                    dashCount = 32;
                    break;
                case PrintTemplateSize.Ticket110:
                    columnRatio = "32,16,16";
                    dashCount = 64;
                    break;
                default:
                    columnRatio = "24,12,12";
                    dashCount = 48;
                    break;
            }

            var sb = new StringBuilder();
            var defaultProperty = "-lineHeight<17>-fontSize<12>-fontStyle<Normal>-fontWeight<Normal>-fontFamily<微软雅黑>-padding<0 0 0 0>-margin<0 0 0 0>";
            var boldProperty = "-lineHeight<17>-fontSize<12>-fontStyle<Normal>-fontWeight<Bold>-fontFamily<微软雅黑>-padding<0 0 0 0>-margin<0 0 0 0>-blod<true>";
            var centerProperty = "-align<center>" + defaultProperty;
            var rightProperty = "-align<right>" + defaultProperty;
            // The first column uses the default left properties, while the quantity and amount
            // columns are right-aligned, in both the header row and the item row.
            var itemHeaderTemplate = "#col{0}[$项目$]" + defaultProperty + "#col{1}[$数量$]" + rightProperty + "#col{2}[$金额$]" + rightProperty;
            var itemTemplate = "#col{0}#{项目}" + defaultProperty + "#col{1}#{数量}" + rightProperty + "#col{2}#{金额}" + rightProperty;
            var tableTemplate = "#table{" + columnRatio + "}";
            var dash = new string('-', dashCount);

            sb.AppendLine("[$交接班小票$]-align<center>-lineHeight<28>-fontSize<20>-fontStyle<Normal>-fontWeight<Bold>-fontFamily<微软雅黑>-padding<0 0 0 0>-margin<0 0 0 0>");
            sb.AppendLine("#{店名}" + centerProperty);
            sb.AppendLine("[$交接班单号:#{交接班单号}$]" + defaultProperty);
            sb.AppendLine("[$收银员姓名：#{收银员姓名}$]" + defaultProperty);
            sb.AppendLine("[$开班时间：#{开班时间}$]" + defaultProperty);
            sb.AppendLine("[$交班时间：#{交班时间}$]" + defaultProperty);

            var cashierServices = ObjectsContainer.GetObject<ICashierServices>();
            // The bold due-cash and paid-cash lines are added only when the current cashier passes
            // the HandoverAccounting authentication check.
            if (cashierServices.Authentication(CashierAuthKey.HandoverAccounting, false))
            {
                sb.AppendLine("[$应缴现金：#{应缴现金}$]" + boldProperty);
                sb.AppendLine("[$实缴现金：#{实缴现金}$]" + boldProperty);
            }

            // Enum.GetValues yields the big types in ascending numeric order, so the blocks print
            // in that order.
            foreach (HandoverStaticsBigType bigType in Enum.GetValues(typeof(HandoverStaticsBigType)))
            {
                // ClassRecord and EndClassRecord blocks are kept only when the industry version is
                // ChineseRestaurant or IsChineseFood is set; BuildLocalDefaultHandOverData applies
                // the identical test.
                if ((bigType == HandoverStaticsBigType.ClassRecord || bigType == HandoverStaticsBigType.EndClassRecord) && PosClientContext.IndustryVersion != IndustryVersion.ChineseRestaurant && !PosClientContext.IsChineseFood)
                {
                    continue;
                }

                var title = bigType.GetDescription(null, bigType.ToString());
                // The description title links the checklist and the #item row to the big type by
                // name, and it matches the HandOverData name, which AddBigTypeItem takes from the
                // same GetDescription call.
                sb.Append("#{:start}-checkList<").Append(title).AppendLine(">");
                sb.AppendLine(tableTemplate);
                sb.Append("[$").Append(title).Append("$]").Append(centerProperty).AppendLine("-blod<true>");
                sb.AppendLine(itemHeaderTemplate);
                sb.Append("#item-").Append(title).AppendLine("-filterTag<>");
                sb.AppendLine(itemTemplate);
                sb.AppendLine("#item");
                sb.AppendLine("#table:end");
                sb.AppendLine(dash);
                sb.AppendLine("#{:end}");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Builds the default handover data in three passes over the big types. The first pass
        /// collects display names, the second collects sorted sub type lists, and the third creates
        /// one HandOverData per included big type.
        /// </summary>
        private static List<HandOverData> BuildLocalDefaultHandOverData()
        {
            var result = new List<HandOverData>();
            var bigTypeNameMap = new Dictionary<int, string>();
            var subTypeNameByBigTypeMap = new Dictionary<int, List<KeyValuePair<int, string>>>();

            foreach (HandoverStaticsBigType bigType in Enum.GetValues(typeof(HandoverStaticsBigType)))
            {
                bigTypeNameMap[(int)bigType] = bigType.GetDescription(null, bigType.ToString());
            }

            foreach (HandoverStaticsBigType bigType in Enum.GetValues(typeof(HandoverStaticsBigType)))
            {
                // Sub type descriptions are looked up by the big type's number as a string. A big
                // type with none gets no map entry and later receives an empty item list.
                var subTypeDescriptions = EnumExtensions.GetDescriptions<HandoverStaticsSubType>(((int)bigType).ToString(), null);
                if (subTypeDescriptions == null || subTypeDescriptions.Count == 0)
                {
                    continue;
                }

                var subItems = new List<KeyValuePair<int, string>>();
                foreach (var kv in subTypeDescriptions)
                {
                    // A blank description is replaced by the sub type number, so sub type 1012
                    // with no description would be named "1012".
                    var subType = Convert.ToInt32(kv.Key);
                    var name = kv.Value;
                    if (string.IsNullOrEmpty(name))
                    {
                        name = subType.ToString();
                    }
                    subItems.Add(new KeyValuePair<int, string>(subType, name));
                }
                // Sorting by sub type number fixes the item order no matter what order the
                // descriptions come back in.
                subItems.Sort((a, b) => a.Key.CompareTo(b.Key));
                subTypeNameByBigTypeMap[(int)bigType] = subItems;
            }

            foreach (HandoverStaticsBigType bigType in Enum.GetValues(typeof(HandoverStaticsBigType)))
            {
                if ((bigType == HandoverStaticsBigType.ClassRecord || bigType == HandoverStaticsBigType.EndClassRecord) && PosClientContext.IndustryVersion != IndustryVersion.ChineseRestaurant && !PosClientContext.IsChineseFood)
                {
                    continue;
                }

                var added = AddBigTypeItem(result, bigTypeNameMap, bigType, GetSubItemsByBigType(subTypeNameByBigTypeMap, bigType));
                if (bigType == HandoverStaticsBigType.Receive)
                {
                    // Under Receive, sub type 1012 stays in the list but is set invisible; if it
                    // is absent, nothing changes.
                    var deptStaff = added.Items.FirstOrDefault(T => T.subType == 1012);
                    if (deptStaff != null)
                    {
                        deptStaff.isVisiable = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Creates the entry for one big type, appends it to data and returns it so the caller can
        /// adjust its items. The big type and its items all start hidden and unprinted when zero,
        /// and only Receive and Payment show a sum.
        /// </summary>
        private static HandOverData AddBigTypeItem(List<HandOverData> data, Dictionary<int, string> bigTypeNameMap, HandoverStaticsBigType bigType, List<KeyValuePair<int, string>> subItems)
        {
            if (!bigTypeNameMap.TryGetValue((int)bigType, out var name))
            {
                name = bigType.ToString();
            }

            var item = new HandOverData()
            {
                name = name,
                isVisiable = true,
                zeroHide = false,
                noPrintWhenZero = true,
                hideWhenZero = true,
                bigType = (int)bigType,
                isShowSum = (bigType == HandoverStaticsBigType.Receive || bigType == HandoverStaticsBigType.Payment)
            };

            if (subItems != null)
            {
                foreach (var sub in subItems)
                {
                    item.Items.Add(new HandOverDataItem()
                    {
                        name = sub.Value,
                        isVisiable = true,
                        zeroHide = false,
                        noPrintWhenZero = true,
                        hideWhenZero = true,
                        subType = sub.Key
                    });
                }
            }

            data.Add(item);
            return item;
        }

        /// <summary>
        /// Returns a copy of the stored list, or an empty list when the big type has no entry. The
        /// caller therefore gets a list it can change without touching the map.
        /// </summary>
        private static List<KeyValuePair<int, string>> GetSubItemsByBigType(Dictionary<int, List<KeyValuePair<int, string>>> subTypeNameByBigTypeMap, HandoverStaticsBigType bigType)
        {
            if (!subTypeNameByBigTypeMap.TryGetValue((int)bigType, out var source) || source == null)
            {
                return new List<KeyValuePair<int, string>>();
            }

            return new List<KeyValuePair<int, string>>(source);
        }

        /// <summary>
        /// 获取模板纸格式
        /// </summary>
        /// <returns></returns>
        private static PrintTemplateSize? GetTemplateSize()
        {
            // Maps the stored setting 58, 80 or 110 to a paper size; any other value returns null.
            switch (ObjectsContainer.GetObject<IUserOptionRepository>().GetInDB().SelectedTicketPrinterTemplate)
            {
                case 58:
                    return PrintTemplateSize.Ticket58;
                case 80:
                    return PrintTemplateSize.Ticket80;
                case 110:
                    return PrintTemplateSize.Ticket110;
            }

            return null;
        }

        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            return GetTemplateSize();
        }

        protected override PrintTemplateType GetTemplateType()
        {
            return PrintTemplateType.TransferLog;
        }

        /// <summary>
        /// GetNewTemplate never returns null, so this always returns that template's JsonData.
        /// </summary>
        protected override string OnGetTemplate()
        {
            var template = GetNewTemplate();
            string json = null;

            if (template != null)
            {
                json = template.JsonData;
            }

            return json;
        }

        /// <summary>
        /// Only a HandOverTemp model changes the common property; any other model leaves it
        /// untouched. spaceblank is empty, so the description is just the title.
        /// </summary>
        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            if (model is HandOverTemp)
            {
                var spaceblank = string.Empty;

                var temp = model as HandOverTemp;
                commonProperty.Description = temp.Title + spaceblank;
                commonProperty.DeviceName = "小票打印机(交接单)";
                commonProperty.TableInfo = string.Empty;
            }
        }
    }
}
