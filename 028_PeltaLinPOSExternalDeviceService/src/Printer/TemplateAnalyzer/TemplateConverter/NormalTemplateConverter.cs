/*
 * Turns a normal template into a driven template string by running TemplateTagParser over it with
 * a TemplateParsingBuilder as output and NormalTemplateInterceptor as hook. The interceptor
 * rewrites item lists named 套餐 and 套餐汇总 into regions opened by #selector-套餐 and closed by
 * #selector:end; for 套餐 it also adds #item lines and moves rows holding a 套餐信息 field to a mark
 * after the opening #item. Open package blocks are kept on a list in the interceptor across the
 * block start, row and block end callbacks, so those callbacks must arrive properly nested.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.TemplateConverter
{
    public static class NormalTemplateConverter
    {
        /// <summary>
        /// 将普通模版解析、转换成驱动模版
        /// </summary>
        public static string ConvertTemplate(string template)
        {
            var builder = new TemplateParsingBuilder();
            var interceptor = new NormalTemplateInterceptor();
            var normalParser = new TemplateTagParser();
            normalParser.Parse(template, builder, interceptor);
            builder.Accept(-1);
            return builder.ToString();
        }
    }

    /// <summary>
    /// 普通模版的解析拦截器
    /// </summary>
    internal class NormalTemplateInterceptor : ITemplateParsingInterceptor
    {
        /// <summary>
        /// Only ItemListElement blocks are handled: type 1 for 套餐, 2 for 套餐汇总, any other name
        /// passes through. The tag's range goes to AcceptAndSkip before the selector line is
        /// appended; for type 1 a mark is taken for OnParseRow and then #item plus the level is
        /// written, e.g. level 2 gives #item2 and level 0 gives #item.
        /// </summary>
        public void OnBlockStart(TemplateParsingBuilder builder, ElementListBase list, int start, int length)
        {
            var ele = list as ItemListElement;
            int type = 0;
            if (ele != null)
            {
                if (ele.Name == "套餐") type = 1;
                else if (ele.Name == "套餐汇总") type = 2;
            }
            if (type > 0)
            {
                var info = new PackageElementInfo(type, ele);
                this.packageList.Add(info);
                builder.AcceptAndSkip(start, length);
                builder.AppendLine("#selector-套餐");
                if (type == 1)
                {
                    info.PackageMarkIndex = builder.Mark();
                    builder.AppendLine("#item" + (ele != null ? (ele.Level > 0 ? ele.Level.ToString() : string.Empty) : string.Empty));
                }
            }
        }

        /// <summary>
        /// Open package blocks, innermost last; OnBlockEnd removes an entry only when its list is
        /// that last element.
        /// </summary>
        private List<PackageElementInfo> packageList = new List<PackageElementInfo>();

        private class PackageElementInfo
        {
            public PackageElementInfo(int type, ItemListElement elem)
            {
                this.type = type;
                this.element = elem;
            }

            private int type;
            /// <summary>
            /// 包单位类型 1：【套餐】 2：【套餐汇总】
            /// </summary>
            public int Type
            {
                get { return type; }
            }
            

            /// <summary>
            /// Stays -1 unless a mark is taken, which happens only for type 1.
            /// </summary>
            private int packageMarkIndex = -1;
            public int PackageMarkIndex
            {
                get { return packageMarkIndex; }
                set { packageMarkIndex = value; }
            }
	

            public ItemListElement Element
            {
                get { return element; }
            }

            private ItemListElement element;
        }

        public void OnBlockEnd(TemplateParsingBuilder builder, ElementListBase list, int start, int length)
        {
            // Only the end of the innermost open package is handled, matched by reference; other
            // block ends pass through. Type 1 writes a closing #item line before #selector:end,
            // type 2 writes only #selector:end.
            var info = this.packageList.Count > 0 ? this.packageList[this.packageList.Count - 1] : null;
            if (info != null && info.Element == list)
            {
                var ele = (ItemListElement)list;
                this.packageList.RemoveAt(this.packageList.Count - 1);
                builder.AcceptAndSkip(start, length);
                if(info.Type == 1)
                builder.AppendLine("#item" + (ele.Level > 0 ? ele.Level.ToString() : string.Empty));
                builder.AppendLine("#selector:end");
            }
        }

        public void OnParseRow(TemplateParsingBuilder builder, RowElement row, int start, int length)
        {
            // Rows are checked only while the innermost open package is type 1. When a
            // FieldElement named 套餐信息 is found, the row's range goes to AcceptAndSkip and the same
            // substring of the parser's current template is appended at the stored mark.
            var info = this.packageList.Count > 0 ? this.packageList[this.packageList.Count - 1] : null;
            if (info != null && info.Type == 1)
            {
                var any = row.AnyChildren(elem =>
                {
                    var f = elem as FieldElement;
                    return f != null && f.Name == "套餐信息";
                });
                if (any)
                {
                    builder.AcceptAndSkip(start, length);
                    var str =builder.Parser.CurrentTemplate.Substring(start, length);
                    builder.AppendInMark(info.PackageMarkIndex, str);
                }
            }
        }
    }
}
