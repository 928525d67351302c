/*
 * Rewrites a print template so that package blocks become selector sections. ConvertTemplate
 * parses the template with a NormalTemplateInterceptor, which keeps a stack of open package
 * blocks. Each block start pushes an entry and writes marker lines. Rows that carry a package-info
 * field are moved to a position marked at the block start, and the matching block end pops the
 * entry and closes the selector.
 */
using System;
using System.Collections.Generic;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PosTouch.Printer.PrintDataReader
{
    public static class NormalTemplateConverter
    {
        public static string ConvertTemplate(string template)
        {
            TemplateParsingBuilder builder = new TemplateParsingBuilder();
            NormalTemplateInterceptor interceptor = new NormalTemplateInterceptor();
            new TemplateTagParser().Parse(template, builder, interceptor);
            builder.Accept(-1);
            return builder.ToString();
        }
    }

    class NormalTemplateInterceptor : ITemplateParsingInterceptor
    {
        /// <summary>
        /// Type is 1 for "套餐" and 2 for "套餐汇总". PackageMarkIndex stays -1 unless a type 1 block
        /// records a mark.
        /// </summary>
        class PackageElementInfo
        {
            private int type;
            private ItemListElement element;
            private int packageMarkIndex = -1;

            public PackageElementInfo(int type, ItemListElement elem)
            {
                this.type = type;
                this.element = elem;
            }

            public int Type
            {
                get { return type; }
            }
            public ItemListElement Element
            {
                get { return element; }
            }
            public int PackageMarkIndex
            {
                get { return packageMarkIndex; }
                set { packageMarkIndex = value; }
            }
        }
        /// <summary>
        /// Works as a stack: only the last entry is read, so nested packages resolve to the
        /// innermost one.
        /// </summary>
        List<PackageElementInfo> packageList = new List<PackageElementInfo>();

        public void OnBlockStart(TemplateParsingBuilder builder, ElementListBase list, int start, int length)
        {
            ItemListElement item_elem = list as ItemListElement;
            int type = 0;
            if (item_elem != null)
            {
                if (item_elem.Name == "套餐") type = 1;
                else if (item_elem.Name == "套餐汇总") type = 2;
            }

            // Type 0 means this is not a package block, so the builder is left to handle its text
            // unchanged.
            if (type > 0)
            {
                PackageElementInfo info = new PackageElementInfo(type, item_elem);
                packageList.Add(info);

                builder.AcceptAndSkip(start, length);

                //加上明细筛选标记
                builder.AppendLine("#selector-套餐");
                if (type == 1)
                {
                    //标记套餐明细的模板位置,并加上子级格式标记
                    info.PackageMarkIndex = builder.Mark();
                    if (item_elem != null)
                        builder.AppendLine("#item" + (item_elem.Level > 0 ? item_elem.Level.ToString() : string.Empty));
                    else
                        builder.AppendLine("#item" + string.Empty);
                }
            }
        }

        public void OnBlockEnd(TemplateParsingBuilder builder, ElementListBase list, int start, int length)
        {
            PackageElementInfo info = packageList.Count > 0 ? packageList[packageList.Count - 1] : null;
            // Only the end of the block on top of the stack is handled here. Other block ends pass
            // through unchanged.
            if (info != null && info.Element == list)
            {
                ItemListElement item_elem = (ItemListElement)list;
                packageList.RemoveAt(packageList.Count - 1);
                builder.AcceptAndSkip(start, length);
                if (info.Type == 1)
                {
                    //加上与套餐开始对应的子级格式标记
                    builder.AppendLine("#item" + (item_elem.Level > 0 ? item_elem.Level.ToString() : string.Empty));
                }
                //加上明细筛选结束标记
                builder.AppendLine("#selector:end");
            }
        }

        public void OnParseRow(TemplateParsingBuilder builder, RowElement row, int start, int length)
        {
            //将套餐中的明细行,加入套餐明细的markbuilder中
            PackageElementInfo info = packageList.Count > 0 ? packageList[packageList.Count - 1] : null;
            // Rows in a type 2 summary block stay in place. Non-package blocks are never pushed,
            // so rows inside them still see the enclosing package.
            if (info != null && info.Type == 1)
            {
                if (row.AnyChildren(delegate(ElementBase elem)
                {
                    FieldElement field_elem = elem as FieldElement;
                    return field_elem != null && field_elem.Name == "套餐信息";
                }))
                {
                    // The row is skipped at its own position and its raw template text is written
                    // into the mark instead.
                    builder.AcceptAndSkip(start, length);
                    string row_tpl = builder.Parser.CurrentTemplate.Substring(start, length);
                    builder.AppendInMark(info.PackageMarkIndex, row_tpl);
                }
            }
        }
    }
}
