/*
 * Builds the product sales statistics ticket template in code, from the print settings passed to
 * the constructor, rather than from a file. OnGetTemplate picks a character width from the user's
 * ticket printer size. GetTemplate then writes a fixed header, one or two table blocks and a
 * totals footer. Table columns come from the settings' field list, translated to template field
 * names through maps that are read by reflection from TemplateFieldAttribute on the print model's
 * category and product types and cached in static fields. A large font setting changes how each
 * item cell is emitted.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PosTouch.Printer.PrintDataReader;

namespace PosTouch.Printer.PrintDataReader.Ticket
{
    public class ProductStatisticsTicketDataReader : TagTicketDataReader
    {
        #region 公共

        /// <summary>
        /// The font flag is computed once here; fontSize matches "large" in any letter case.
        /// </summary>
        public ProductStatisticsTicketDataReader(ProductStatisticsPrintModel.PrintSet printSetting)
        {
            this.printSetting = printSetting;
            this.isLargeFont = string.Equals(printSetting.fontSize, "large", StringComparison.OrdinalIgnoreCase);
        }

        static Dictionary<string, string> GetTemplateFieldMap(Type type)
        {
            // Collects properties of any visibility. Each one carrying TemplateFieldAttribute maps
            // its property name to the attribute's Name, using the first attribute found. Keys
            // compare case-insensitively, so setting field names need not match the casing of the
            // property names.
            PropertyInfo[] propInfos = type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty);
            Dictionary<string, string> map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var item in propInfos)
            {
                var tmpAttrs = item.GetCustomAttributes(typeof(TemplateFieldAttribute), true);
                if (tmpAttrs == null || tmpAttrs.Length == 0)
                    continue;
                var attr = (TemplateFieldAttribute)tmpAttrs[0];
                map[item.Name] = attr.Name;
            }
            return map;
        }


        /// <summary>
        /// Built on first access and then shared by every instance through the static field.
        /// </summary>
        static Dictionary<string, string> CategoryFieldMap
        {
            get
            {
                if (dicCategoryFields == null)
                {
                    dicCategoryFields = GetTemplateFieldMap(typeof(ProductStatisticsPrintModel.PrintDataCategory));
                }
                return dicCategoryFields;
            }
        }

        static Dictionary<string, string> ProductFieldMap
        {
            get
            {
                if (dicProductFields == null)
                {
                    dicProductFields = GetTemplateFieldMap(typeof(ProductStatisticsPrintModel.PrintDataProduct));
                }
                return dicProductFields;
            }
        }

        /// <summary>
        /// The first column is always firstTempField. Each entry in fields is looked up in fieldMap
        /// and added in order, and names with no mapping are skipped, so the result always has at
        /// least one column.
        /// </summary>
        static string[] GetTemplateFields(string firstTempField, string[] fields, Dictionary<string, string> fieldMap)
        {
            if (dicCategoryFields == null)
            {
                dicCategoryFields = GetTemplateFieldMap(typeof(ProductStatisticsPrintModel.PrintDataCategory));
            }
            List<string> lstFiled = new List<string>();
            lstFiled.Add(firstTempField);
            for (int i = 0; i < fields.Length; i++)
            {
                string field;
                if (fieldMap.TryGetValue(fields[i], out field))
                {
                    lstFiled.Add(field);
                }
            }
            return lstFiled.ToArray();
        }

        /// <summary>
        /// The first column gets the leftover width so that all columns add up to totalWidth.
        /// Example: 48 and 3 columns give perWidth 48/4=12 and firstWidth 48-12*2=24, i.e.
        /// 24,12,12; 32 and 4 columns give 6 and 14.
        /// </summary>
        static void SplitWidth(int totalWidth, int count, out int firstWidth, out int perWidth)
        {
            perWidth = totalWidth / (count + 1);
            firstWidth = totalWidth - perWidth * (count - 1);
        }

        static void AddSpliter(StringBuilder sb, int width)
        {
            for (int i = 0; i < width; i++)
            {
                sb.Append('-');
            }
        }

        /// <summary>
        /// Writes a #table line with count widths, e.g. #table{24,12,12}.
        /// </summary>
        static void AppendTable(StringBuilder sb, int width, int count)
        {
            int firstWidth, perWidth;
            SplitWidth(width, count, out firstWidth, out perWidth);
            sb.Append("#table{");
            sb.Append(firstWidth);
            for (int i = 1; i < count; i++)
            {
                sb.Append(',');
                sb.Append(perWidth);
            }
            sb.Append("}");
            sb.AppendLine();
        }

        /// <summary>
        /// 拼接项目内容
        /// </summary>
        void AppendItems(StringBuilder sb, string itemName, int width, string[] templateFields, string itemHeadTemplate, Dictionary<string, Action<string, StringBuilder>> cellFormats = null)
        {
            // Emits a header row holding the field names as literal titles, then an #item block
            // named after itemName that holds one placeholder row, then #table:end and a separator
            // of the table width. The column count and widths both come from
            // templateFields.Length.
            AppendTable(sb, width, templateFields.Length);
            for (int i = 0; i < templateFields.Length; i++)
            {
                sb.Append("#col{");
                sb.Append(i);
                sb.Append('}');
                sb.Append(templateFields[i]);
            }
            sb.AppendLine();
            sb.Append("#item");
            if (!string.IsNullOrEmpty(itemName))
            {
                sb.Append("-" + itemName);
            }
            sb.AppendLine();
            if (!string.IsNullOrEmpty(itemHeadTemplate))
            {
                sb.Append(itemHeadTemplate);
                sb.AppendLine();
            }
            for (int i = 0; i < templateFields.Length; i++)
            {
                sb.Append("#col{");
                sb.Append(i);
                sb.Append('}');

                string templateFiled = templateFields[i];

                Action<string, StringBuilder> formatCell;
                // A cell with a formatter is written by that formatter and, in large font, wrapped
                // in [$ $]; any other cell becomes a plain #{field} placeholder.
                if (cellFormats != null && cellFormats.TryGetValue(templateFiled, out formatCell))
                {
                    //格式化
                    if (this.isLargeFont)
                    {
                        sb.Append("[$");
                    }
                    formatCell(templateFiled, sb);
                    if (this.isLargeFont)
                    {
                        sb.Append("$]");
                    }
                }
                else
                {
                    //直接输出
                    sb.Append("#{");
                    sb.Append(templateFiled);
                    sb.Append('}');
                }
                // Every cell, formatted or not, gets the large-font suffix when the flag is set.
                if (isLargeFont)
                {
                    sb.Append("-font<large>");
                }
            }
            sb.AppendLine();
            sb.Append("#item");
            sb.AppendLine();
            sb.Append("#table:end");
            sb.AppendLine();

            AddSpliter(sb, width);
            sb.AppendLine();
        }

        /// <summary>
        /// 获取菜品统计报表打印模板信息
        /// </summary>
        string GetTemplate(PrintTemplateSize templateSize)
        {
            int width;
            // Character widths are 32 for Ticket58, 64 for Ticket110, and 48 for Ticket80 or any
            // other value.
            switch (templateSize)
            {
                case PrintTemplateSize.Ticket58:
                    width = 32;
                    break;
                case PrintTemplateSize.Ticket110:
                    width = 64;
                    break;
                default:
                    width = 48;
                    break;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append(CT_TemplateHead);
            sb.AppendLine();

            AddSpliter(sb, width);
            sb.AppendLine();

            // Product columns start with 名称, followed by the mapped setting fields.
            var itemTemplates = GetTemplateFields("名称", this.printSetting.fields, ProductFieldMap);
            // groupGategory is tested first, so it wins when both grouping flags are set.
            if (printSetting.groupGategory)
            {
                AppendItems(sb, "类别商品", width, itemTemplates, null);
            }
            else if (printSetting.groupProductTag)
            {
                var cellFormats = new Dictionary<string, Action<string, StringBuilder>>(StringComparer.OrdinalIgnoreCase);
                // The name cell also prints the tag name in bold right after the product name;
                // with large font it becomes [$#{名称}#{标签名称}-blod<true>$]-font<large>.
                cellFormats["名称"] = (field, builder) =>
                {
                    builder.Append("#{");
                    builder.Append(field);
                    builder.Append("}");

                    builder.Append("#{标签名称}-blod<true>");
                };
                AppendItems(sb, "标签商品", width, itemTemplates, null, cellFormats);
            }
            else
            {
                // Without grouping, a product table is followed by a separate category table whose
                // first column is 类别名称.
                AppendItems(sb, "商品", width, itemTemplates, null);
                var categoryTemplates = GetTemplateFields("类别名称", this.printSetting.fields, CategoryFieldMap);
                AppendItems(sb, "类别", width, categoryTemplates, null);
            }
            sb.Append(CT_TemplateBottom);
            return sb.ToString();
        }


        private const string CT_TemplateHead = "[$菜品销售统计报表$]-align<center>-blod<true>\n" +
            "门店：#{门店名称}\n" +
            "统计开始时间：#{统计开始时间}\n" +
            "统计结束时间：#{统计结束时间}\n" +
            "打印时间：#{打印时间}\n" +
            "打印员工：#{收银员名称}（#{收银员编号}）\n" +
            "排序方式：#{排序方式}";

        private const string CT_TemplateBottom = "菜品总销量：#{菜品总销量}\n" +
            "菜品总应收：#{菜品总应收}\n" +
            "菜品总实收：#{菜品总实收}（含口味：#{菜品总口味}）\n" +
            "菜品总优惠折扣：#{菜品总优惠折扣}\n" +
            "菜品总抹零：#{菜品总抹零}";
        private static Dictionary<string, string> dicCategoryFields;
        private static Dictionary<string, string> dicProductFields;
        #endregion
        ProductStatisticsPrintModel.PrintSet printSetting;
        bool isLargeFont;

        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            if (model is ProductStatisticsPrintModel)
            {
                string strInfo = string.Empty;
                var printModel = model as ProductStatisticsPrintModel;
                // Description holds only the product count; it stays empty when productList is
                // null or empty.
                if (printModel?.printData?.productList?.Length > 0)
                {
                    strInfo = " 共" + printModel?.printData?.productList?.Length + "个商品";
                }

                commonProperty.Description = strInfo;
                commonProperty.DeviceName = "小票打印机(菜品统计)";
                commonProperty.TableInfo = string.Empty;
            }
        }

        protected override string OnGetTemplate()
        {
            var printerSize = OnGetPrinterSize();
            // The template is rebuilt on each call; an unrecognized printer size falls back to
            // Ticket80, which means width 48.
            return GetTemplate(printerSize ?? PrintTemplateSize.Ticket80);
        }

        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            var userOption = ObjectsContainer.GetObject<IUserOptionRepository>(false).Get();
            switch (userOption.SelectedTicketPrinterTemplate)
            {
                case 58: return PrintTemplateSize.Ticket58;
                case 80: return PrintTemplateSize.Ticket80;
                case 110: return PrintTemplateSize.Ticket110;
                default: return null;
            }
        }
    }
}
