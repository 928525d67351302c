/*
 * Abstract base for product rows used when filling print templates: subclasses supply the product
 * id and package flags, and the base adds category fields plus helpers that read template
 * attributes. Attribute lookups start at a template element and walk up its Parent chain, checking
 * field and placeholder elements and stopping at the first element that is neither. The boolean
 * helpers answer true for the nearest element that sets the flag, and GetAttributeValue returns
 * the nearest string value. FormatProductTag uses both to put several tags on separate lines,
 * indented to match a prefix attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;

using PeltaLin.Infrastructure;

namespace PosTouch.P
{
    /// <summary>
    /// 菜品项(模板用)
    /// </summary>
    [Serializable]
    internal abstract class ProductItemTemp
    {
        #region 公共属性
        /// <summary>
        /// 大分类Uid
        /// </summary>
        public long CategoryUId { get; set; }
        /// <summary>
        /// 大分类名称
        /// </summary>
        public string CategoryName { get; set; }
        /// <summary>
        /// 大分类排序
        /// </summary>
        public long CategoryOrder { get; set; }
        /// <summary>
        /// 大分类中的序号1-n
        /// </summary>
        public int Index { get; set; }

        #endregion

        #region 抽象属性
        /// <summary>
        /// 菜品唯一Id
        /// </summary>
        internal abstract long ProductId { get; }
        /// <summary>
        /// 是否是自定义套菜
        /// </summary>
        internal abstract bool IsPackage { get; }
        /// <summary>
        /// 是否是标准套菜
        /// </summary>
        internal abstract bool IsStandardPackage { get; }
        #endregion

        #region 元素渲染处理
        /// <summary>
        /// 是否需要显示原始金额
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected bool HasShowOriginAmount(PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.ElementBase element)
        {
            // The flag counts when set on this element or on any field or placeholder ancestor
            // reached by the walk below.
            return HasAttributeField(element, "ShowOriginAmount");
        }

        /// <summary>
        /// 是否需要隐藏分类小计
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected bool HasHideCategorySubtotal(PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.ElementBase element)
        {
            return HasAttributeField(element, "HideSubtotal");
        }

        /// <summary>
        /// 格式化菜品标签
        /// </summary>
        /// <param name="args"></param>
        /// <param name="tagList"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        public static string FormatProductTag(PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.TemplateBuildArgs args, List<string> tagList, string tag)
        {
            // Tags are split over lines only when IsLineBreak is found on the element chain;
            // otherwise the caller's pre-built tag string is returned as is, and it is also
            // returned when tagList is null or empty.
            if (HasAttributeField(args.CurrentElement, "IsLineBreak"))
            {
                // 满足换行条件
                if (tagList != null && tagList.Count > 0)
                {
                    // A single tag needs no separator.
                    if (tagList.Count == 1) return tagList[0];

                    // 探查菜品行Name字段的前缀
                    string prefix = ProductItemTemp.GetAttributeValue(args.CurrentElement, "prefix");
                    // Each later line starts with one space per prefix character, so tags line up
                    // under the text after the prefix; e.g. a two-character prefix gives "\r\n"
                    // plus two spaces, and tags A, B, C become "A\r\n  B\r\n  C".
                    string lineSpliterSr = "\r\n";
                    if (prefix != null && prefix.Length > 0)
                    {
                        char[] cs = new char[prefix.Length];
                        for (int i = 0; i < prefix.Length; i++)
                            cs[i] = ' ';

                        lineSpliterSr += new string(cs);
                    }

                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < tagList.Count; i++)
                    {
                        // The separator goes only between tags, never before the first or after
                        // the last.
                        if (i > 0)
                            sb.Append(lineSpliterSr);

                        sb.Append(tagList[i]);
                    }

                    return sb.ToString();
                }
            }
            return tag;
        }

        /// <summary>
        /// Wraps attrName in a getter that reads it as a boolean from each attribute list on the
        /// chain.
        /// </summary>
        protected static bool HasAttributeField(
            PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.ElementBase element, string attrName)
        {
            return HasAttributeField(element,
                attrList => HasAttributeField(attrList, attrName));
        }

        /// <summary>
        /// Returns true as soon as the getter succeeds; it returns false when the top of the chain
        /// is reached (Parent is null), or at the first element that is neither a field nor a
        /// placeholder, even if a higher ancestor would match. A null element also ends the walk
        /// with false.
        /// </summary>
        private static bool HasAttributeField(
            PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.ElementBase element,
            Func<PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.TemplateAttributeList, bool> getter)
        {
            do
            {
                var field = element as PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.FieldElement;
                if (field != null)
                {
                    if (getter(field.AttributeList))
                        return true;
                }
                else
                {
                    var placeholder = element as PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.PlaceholderElement;
                    if (placeholder == null)
                        break;
                    if (getter(placeholder.AttributeList))
                        return true;
                }
                element = element.Parent;
            } while (element != null);

            return false;
        }

        private static bool HasAttributeField(
            PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.TemplateAttributeList attributeList, string attrName)
        {
            // A null list or null FieldArgs counts as not set, and GetBooleanValue is asked for
            // false as its default, so a missing attribute reads as false.
            if (attributeList != null && attributeList.FieldArgs != null)
            {
                if (attributeList.FieldArgs.GetBooleanValue(attrName, false))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The local validator stores the value and returns true, which stops the walk, so the
        /// nearest element holding attrName wins; result stays null when no element on the chain
        /// has it.
        /// </summary>
        protected static string GetAttributeValue(
            PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.ElementBase element, string attrName)
        {
            string result = null;
            bool HasAttributeField_Validator(PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.TemplateAttributeList attrList)
            {
                if (attrList != null && attrList.TryGetValue(attrName, out string attrValue))
                {
                    result = attrValue;
                    return true;
                }
                return false;
            }
            HasAttributeField(element, HasAttributeField_Validator);
            return result;
        }
        #endregion
    }
}
