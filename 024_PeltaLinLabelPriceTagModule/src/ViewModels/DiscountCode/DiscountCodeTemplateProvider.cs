/*
 * Builds the list of label templates offered for discount codes: three built-in layouts held as
 * single-quoted JSON constants, followed by any repository templates with labelType 9 and
 * non-blank templateJson. CreateLocalTemplate turns each constant into a LabelPrintingTemplate
 * with a negative uid and labelType 9, so built-in and stored templates reach callers in the same
 * shape. GetTemplate calls GetAvailableTemplates again on every lookup and picks a template by
 * uid. No state is kept between calls, so every call rebuilds the built-ins and queries the
 * repository again when one is registered.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.LabelPriceTagModule.ViewModels.DiscountCode
{
    /// <summary>
    /// 折扣码模板工厂
    /// </summary>
    internal static class DiscountCodeTemplateProvider
    {
        /// <summary>
        /// Widget list for the 40*30 layout. Each entry gives position, size, font, alignment,
        /// color and a Key; keys of the form #{...} name values to be filled in, and the entry
        /// whose Key has no #{} is a fixed caption. Single quotes keep the C# literal free of
        /// escapes, and CreateLocalTemplate turns every one into a double quote, so no widget text
        /// here may itself contain a single quote. Only one entry carries a CodeType field.
        /// </summary>
        private const string LocalTemplateA = "[{'WidgetType':'yb-tag-param','ShowText':'#{商品名称}','Text':'商品名称','X':'2','Y':'2.2','Width':'24.5','Height':'4.4','Key':'#{商品名称}','FontFamily':'SimHei','FontWeight':'bold','FontSize':'3.88','FontStyle':'normal','TexAlign':'left','TextDecoration':'none','Color':'#2F2F2F','Transform':'rotate(0deg)'},{'WidgetType':'yb-tag-param','ShowText':'特价小计','Text':'标题','X':'2','Y':'14.4','Width':'11.8','Height':'2.6','Key':'特价小计','FontFamily':'SimHei','FontWeight':'bold','FontSize':'2.47','FontStyle':'normal','TexAlign':'left','TextDecoration':'none','Color':'#666666','Transform':'rotate(0deg)'},{'WidgetType':'yb-tag-param','ShowText':'#{折扣}','Text':'折扣','X':'23','Y':'7.4','Width':'9.2','Height':'3.8','Key':'#{折扣}','FontFamily':'SimHei','FontWeight':'bold','FontSize':'4.23','FontStyle':'normal','TexAlign':'right','TextDecoration':'none','Color':'#E05050','Transform':'rotate(0deg)'},{'WidgetType':'yb-tag-param','ShowText':'#{特价小计}','Text':'特价小计','X':'1','Y':'17.0','Width':'21.0','Height':'5','Key':'#{特价小计}','FontFamily':'SimHei','FontWeight':'bold','FontSize':'4.60','FontStyle':'normal','TexAlign':'left','TextDecoration':'none','Color':'#E05050','Transform':'rotate(0deg)'},{'WidgetType':'yb-tag-param','ShowText':'总价：#{总价}','Text':'总价','X':'2','Y':'11.2','Width':'18.6','Height':'2.8','Key':'#{总价}','FontFamily':'SimHei','FontWeight':'normal','FontSize':'2.35','FontStyle':'normal','TexAlign':'left','TextDecoration':'line-through','Color':'#999999','Transform':'rotate(0deg)'},{'WidgetType':'yb-tag-param','ShowText':'https://www.labelshop.example','Text':'特价二维码','X':'20.8','Y':'11.6','Width':'17.0','Height':'17.0','Key':'#{特价二维码}','FontFamily':'SimHei','FontWeight':'normal','FontSize':'2.82','FontStyle':'normal','TexAlign':'center','TextDecoration':'none','Color':'#000000','Transform':'rotate(0deg)','CodeType':'2'},{'WidgetType':'yb-tag-param','ShowText':'#{重量行}','Text':'重量行','X':'2','Y':'22.6','Width':'17.2','Height':'2.3','Key':'#{重量行}','FontFamily':'SimHei','FontWeight':'normal','FontSize':'2.05','FontStyle':'normal','TexAlign':'left','TextDecoration':'none','Color':'#666666','Transform':'rotate(0deg)'},{'WidgetType':'yb-tag-param','ShowText':'#{店名}','Text':'店名','X':'2','Y':'25.6','Width':'22.8','Height':'2.3','Key':'#{店名}','FontFamily':'SimHei','FontWeight':'normal','FontSize':'2.12','FontStyle':'normal','TexAlign':'left','TextDecoration':'none','Color':'#7F7F7F','Transform':'rotate(0deg)'}]";
        /// <summary>
        /// Same eight widgets as the 40*30 layout, with larger coordinates, sizes and font sizes
        /// for the 60*40 label.
        /// </summary>
        private const string LocalTemplateB = "[{'WidgetType':'yb-tag-param','ShowText':'#{商品名称}','Text':'商品名称','X':'2.6','Y':'2.6','Width':'41','Height':'4.6','Key':'#{商品名称}','FontFamily':'SimHei','FontWeight':'bold','FontSize':'4.23','FontStyle':'normal','TexAlign':'left','TextDecoration':'none','Color':'#2F2F2F','Transform':'rotate(0deg)'},{'WidgetType':'yb-tag-param','ShowText':'特价小计','Text':'标题','X':'2.6','Y':'18.2','Width':'16','Height':'3','Key':'特价小计','FontFamily':'SimHei','FontWeight':'bold','FontSize':'2.82','FontStyle':'normal','TexAlign':'left','TextDecoration':'none','Color':'#666666','Transform':'rotate(0deg)'},{'WidgetType':'yb-tag-param','ShowText':'#{折扣}','Text':'折扣','X':'29.8','Y':'10','Width':'13.2','Height':'4.7','Key':'#{折扣}','FontFamily':'SimHei','FontWeight':'bold','FontSize':'5.12','FontStyle':'normal','TexAlign':'right','TextDecoration':'none','Color':'#E05050','Transform':'rotate(0deg)'},{'WidgetType':'yb-tag-param','ShowText':'#{特价小计}','Text':'特价小计','X':'2.6','Y':'21.6','Width':'37.6','Height':'6.2','Key':'#{特价小计}','FontFamily':'SimHei','FontWeight':'bold','FontSize':'5.40','FontStyle':'normal','TexAlign':'left','TextDecoration':'none','Color':'#E05050','Transform':'rotate(0deg)'},{'WidgetType':'yb-tag-param','ShowText':'总价：#{总价}','Text':'总价','X':'2.6','Y':'14.2','Width':'23.5','Height':'3.0','Key':'#{总价}','FontFamily':'SimHei','FontWeight':'normal','FontSize':'2.70','FontStyle':'normal','TexAlign':'left','TextDecoration':'line-through','Color':'#999999','Transform':'rotate(0deg)'},{'WidgetType':'yb-tag-param','ShowText':'https://www.labelshop.example','Text':'特价二维码','X':'28.2','Y':'17.2','Width':'17.8','Height':'17.8','Key':'#{特价二维码}','FontFamily':'SimHei','FontWeight':'normal','FontSize':'2.82','FontStyle':'normal','TexAlign':'center','TextDecoration':'none','Color':'#000000','Transform':'rotate(0deg)','CodeType':'2'},{'WidgetType':'yb-tag-param','ShowText':'#{重量行}','Text':'重量行','X':'2.6','Y':'28.8','Width':'24.0','Height':'2.8','Key':'#{重量行}','FontFamily':'SimHei','FontWeight':'normal','FontSize':'2.35','FontStyle':'normal','TexAlign':'left','TextDecoration':'none','Color':'#666666','Transform':'rotate(0deg)'},{'WidgetType':'yb-tag-param','ShowText':'#{店名}','Text':'店名','X':'2.6','Y':'34.2','Width':'36','Height':'2.8','Key':'#{店名}','FontFamily':'SimHei','FontWeight':'normal','FontSize':'2.35','FontStyle':'normal','TexAlign':'left','TextDecoration':'none','Color':'#7F7F7F','Transform':'rotate(0deg)'}]";
        /// <summary>
        /// Portrait 40*60 layout with the same eight widgets in a different order: the CodeType
        /// entry sits below the text rows instead of beside them, and the last entry is
        /// center-aligned rather than left-aligned.
        /// </summary>
        private const string LocalTemplateC = "[{'WidgetType':'yb-tag-param','ShowText':'#{商品名称}','Text':'商品名称','X':'2.6','Y':'2.8','Width':'34.8','Height':'4.8','Key':'#{商品名称}','FontFamily':'SimHei','FontWeight':'bold','FontSize':'4.23','FontStyle':'normal','TexAlign':'left','TextDecoration':'none','Color':'#2F2F2F','Transform':'rotate(0deg)'},{'WidgetType':'yb-tag-param','ShowText':'#{折扣}','Text':'折扣','X':'23.6','Y':'8.7','Width':'13.6','Height':'4.6','Key':'#{折扣}','FontFamily':'SimHei','FontWeight':'bold','FontSize':'5.12','FontStyle':'normal','TexAlign':'right','TextDecoration':'none','Color':'#E05050','Transform':'rotate(0deg)'},{'WidgetType':'yb-tag-param','ShowText':'总价：#{总价}','Text':'总价','X':'2.6','Y':'12.4','Width':'22.8','Height':'3.0','Key':'#{总价}','FontFamily':'SimHei','FontWeight':'normal','FontSize':'2.70','FontStyle':'normal','TexAlign':'left','TextDecoration':'line-through','Color':'#999999','Transform':'rotate(0deg)'},{'WidgetType':'yb-tag-param','ShowText':'特价小计','Text':'标题','X':'2.6','Y':'18.3','Width':'16','Height':'3','Key':'特价小计','FontFamily':'SimHei','FontWeight':'bold','FontSize':'2.82','FontStyle':'normal','TexAlign':'left','TextDecoration':'none','Color':'#666666','Transform':'rotate(0deg)'},{'WidgetType':'yb-tag-param','ShowText':'#{特价小计}','Text':'特价小计','X':'2.6','Y':'21.8','Width':'34.8','Height':'6.4','Key':'#{特价小计}','FontFamily':'SimHei','FontWeight':'bold','FontSize':'5.40','FontStyle':'normal','TexAlign':'left','TextDecoration':'none','Color':'#E05050','Transform':'rotate(0deg)'},{'WidgetType':'yb-tag-param','ShowText':'#{重量行}','Text':'重量行','X':'2.6','Y':'29.5','Width':'34.8','Height':'2.8','Key':'#{重量行}','FontFamily':'SimHei','FontWeight':'normal','FontSize':'2.35','FontStyle':'normal','TexAlign':'left','TextDecoration':'none','Color':'#666666','Transform':'rotate(0deg)'},{'WidgetType':'yb-tag-param','ShowText':'https://www.labelshop.example','Text':'特价二维码','X':'10.0','Y':'33.2','Width':'20.0','Height':'20.0','Key':'#{特价二维码}','FontFamily':'SimHei','FontWeight':'normal','FontSize':'2.82','FontStyle':'normal','TexAlign':'center','TextDecoration':'none','Color':'#000000','Transform':'rotate(0deg)','CodeType':'2'},{'WidgetType':'yb-tag-param','ShowText':'#{店名}','Text':'店名','X':'2.6','Y':'55.0','Width':'34.8','Height':'2.8','Key':'#{店名}','FontFamily':'SimHei','FontWeight':'normal','FontSize':'2.35','FontStyle':'normal','TexAlign':'center','TextDecoration':'none','Color':'#7F7F7F','Transform':'rotate(0deg)'}]";

        /// <summary>
        /// 获取折扣码模板(本地模板 + 数据库中label_type=9的模板)
        /// </summary>
        public static List<LabelPrintingTemplate> GetAvailableTemplates()
        {
            // Built-ins always come first and in this order, so index 0 is the 40*30 layout. Their
            // uids -10001 to -10003 are the values GetTemplate matches for them.
            var availableTemplates = new List<LabelPrintingTemplate>
            {
                CreateLocalTemplate(-10001, "40*30", LocalTemplateA),
                CreateLocalTemplate(-10002, "60*40", LocalTemplateB),
                CreateLocalTemplate(-10003, "40*60", LocalTemplateC)
            };

            // This lookup can yield null, which the check below handles; in that case only the
            // three built-in layouts are returned.
            var repository = ObjectsContainer.GetObject<ILabelPrintingTemplateRepository>(false);
            if (repository != null)
            {
                // Keeps only labelType 9 and drops templates whose JSON is null, empty or
                // whitespace, so every returned template has content. Duplicate uids are not
                // removed; if a stored template shared a uid with a built-in, GetTemplate would
                // return the built-in because it comes first.
                availableTemplates.AddRange(
                    repository.GetAllLabelPrintingTemplate()
                        .Where(o => o.labelType == 9)
                        .Where(o => !string.IsNullOrWhiteSpace(o.templateJson)));
            }

            // Never null and always holds at least the three built-in entries.
            return availableTemplates;
        }

        /// <summary>
        /// 按uid获取模板
        /// </summary>
        public static LabelPrintingTemplate GetTemplate(long templateUid)
        {
            // Rebuilds the whole list for each call. For example, GetTemplate(-10002) returns the
            // 60*40 built-in, while a uid that matches nothing returns null, which callers must
            // handle.
            return GetAvailableTemplates().FirstOrDefault(o => o.uid == templateUid);
        }

        /// <summary>
        /// Wraps one layout constant in a template object whose fields match what the repository
        /// filter above expects, so built-ins pass the same checks as stored templates.
        /// </summary>
        private static LabelPrintingTemplate CreateLocalTemplate(long uid, string size, string templateJson)
        {
            // Replace(char, char) swaps every single quote, turning {'X':'2'} into {"X":"2"},
            // which standard JSON parsers accept.
            var normalizedJson = templateJson.Replace('\'', '"');
            // template and templateJson get the same normalized string. The title is localized
            // each time the object is built, so each GetAvailableTemplates call uses the language
            // in effect at that moment.
            return new LabelPrintingTemplate
            {
                uid = uid,
                labelType = 9,
                specType = (short)ContentType.Content_size,
                specTypeValue = size,
                title = LocalizeExtensions.Localize("系统推荐"),
                template = normalizedJson,
                templateJson = normalizedJson,
                isDefault = (int)TemplateType.STANDARD
            };
        }
    }
}
