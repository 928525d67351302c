/*
 * Expands a text print template against a model in stages: provider pre-processing, then #item
 * blocks repeated once per collection element, then #{property} placeholders replaced by read
 * values. Plain values are wrapped in @p#1# and #1#p@ markers, while [?caption#{name}end?] groups
 * vanish for empty or zero-like values. TemplateFormatter parses the expanded text into an element
 * tree and rows. The document's CurrentTemplate is the same text with markers, brackets and
 * attribute tags removed.
 */
using System.Collections.Generic;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Formatters;

using System.Text.RegularExpressions;
using System.Collections;
using System.Text;
using System.Linq;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public class TemplateProcessor: ITemplateProcessor
    {
        protected string inputTemplate;//入模板,入模板可能包含有标签(例如:[#1#] )
        protected string currentTemplate;//当前处理的模板(例如:未删除标签时)
        public PeltalinPrintDocument GetPeltalinPrintDocument(IPrintAdapter adapter, object model,ITextTemplatePrintDataProvider reader)
        {
            inputTemplate = reader.GetTemplate();
            currentTemplate = reader.Pretreatment(model, inputTemplate, null, null);
            // The parameterless ReplaceItems overload reads the currentTemplate field, so the
            // pre-processed result must be stored there first.
            currentTemplate = ReplaceItems(model, reader);
            currentTemplate = RepalceProperties(model, reader, currentTemplate);

            var formatter = new TemplateFormatter();
            var element = new TemplateElement { Template = currentTemplate };
            formatter.Format(element);
            var rows =  formatter.RowFormat(element, false);
            //currentTemplate----【剔除[##]、[[]]、@p#p@、-si<18>】
            PeltalinPrintDocument doc = PeltalinPrintDocument.Create(reader, model);
            // Removes [[, ]], [%, %], the value markers and attribute tags such as -size<40*30>;
            // Node and Rows keep the marked text.
            doc.CurrentTemplate = Regex.Replace(currentTemplate, @"(\[\[|\[%|%\]|\]\]|@p#1#|#1#p@|-[\S]+?\<[^?>]+\>)", string.Empty);
            doc.InputTemplate = inputTemplate;
            doc.Rows = rows;
            doc.Node = element;
            return doc;
        }

        public IEnumerable<PeltalinPrintDocument> GetPeltalinPrintDocuments(IPrintAdapter adapter, IEnumerable<TemplatePrintModelStruct> modelStructs, ITextTemplatePrintDataProvider reader)
        {
            // This processor builds no batch; callers receive null.
            return null;
        }


        protected virtual string ReplaceItems(object model, ITextTemplatePrintDataProvider reader)
        {
            return ReplaceItems(currentTemplate, model, reader);
        }
      

        /// <summary>
        /// 转换  #item  标签内所有属性标签 [#属性名#] 将针对List<model> 显示临时模板 {@p#1#临时模板p@}，临时模板可替换
        /// </summary>
        /// <param name="model">实体</param>
        /// <param name="reader">上下文打印模板获取对象</param>
        /// <returns>替换[#属性名#]后的内容</returns>
        public virtual string ReplaceItems(string tpl, object model, ITextTemplatePrintDataProvider reader)
        {
            // Balancing groups pair an opening #item, optionally followed by -name for the
            // collection property, with the next whitespace-led closing #item; the block body must
            // start with whitespace.
            string tplItemPatten = @"(?'Open'([\s]?)#item((-(?<itemName>.+?))?))(?<itemContentTpl>\s[\s\S]+?)(?'-Open'[\s]#item([\s]?))(?(Open)(?!))";
            var tplItemRegex = new Regex(tplItemPatten, RegexOptions.Multiline);
            return tplItemRegex.Replace(tpl, match =>
            {
                Group itemTagContentTplGroup = match.Groups[tplItemRegex.GroupNumberFromName("itemContentTpl")];
                string itemContentText = itemTagContentTplGroup.Success ? itemTagContentTplGroup.Value : "";

                Group itemNameGroup = match.Groups[tplItemRegex.GroupNumberFromName("itemName")];
                string sourcePropertyName = itemNameGroup.Success ? itemNameGroup.Value : "";
                
                // Without -name an empty property name goes to the provider; a null collection
                // removes the whole block.
                IEnumerable sourceCollection = reader.ReadCollection(model, sourcePropertyName);
                if (sourceCollection != null)
                {
                    var itemContentContainer = new System.Text.StringBuilder();
                    foreach (object source in sourceCollection)
                    {
                        // Each element is pre-processed and its placeholders filled with the
                        // element as the model, and with the outer model and collection as
                        // context. Each block ends with a newline, e.g. two elements give two
                        // lines.
                        string preTpl = reader.Pretreatment(source, itemContentText, model, sourceCollection);
                        itemContentContainer.Append(RepalceProperties(source, reader, preTpl, model, sourceCollection) + "\n");
                    }

                    return itemContentContainer.ToString();
                }
                else
                {
                    return "";
                }
            });
        }
        
        public virtual string RepalceProperties(object model,
            ITextTemplatePrintDataProvider reader,
            string tpl,
            object source = null,
            IEnumerable sourceCollection = null)
        {
            // The propertyName group also contains any format suffix, e.g. #{Price:0.00} yields
            // propertyName "Price:0.00" and format "0.00", and a full-width colon works too. [?
            // and ?] around the placeholder mark the optional caption and trailing text.
            string propertyPatten = @"((\[\?)(?<caption>.*?))?(#{)(?<propertyName>.*?(([:：](?<format>.+?))?))(})((?<endWake>.*?)\?\])?";
            var textRegex = new Regex(propertyPatten, RegexOptions.Multiline);

            return textRegex.Replace(tpl, match =>
            {
                Group propertyNameGroup = match.Groups[textRegex.GroupNumberFromName("propertyName")];
                string propertyName = propertyNameGroup.Success ? propertyNameGroup.Value : string.Empty;

                Group formatGroup = match.Groups[textRegex.GroupNumberFromName("format")];
                string format = formatGroup.Success ? formatGroup.Value : null;

                // A null read is treated as empty.
                string propertyValue = reader.Read(model, propertyName, format, source, sourceCollection) ?? string.Empty;
                Group captionGroup = match.Groups[textRegex.GroupNumberFromName("caption")];
                if (captionGroup.Success)
                {
                    // Values listed here, such as 0.00, ¥0 or null spelled as text, count as
                    // absent, so the caption, value and trailing text all disappear.
                    string[] zeroValues = new string[] { "￥0", "￥0.0", "￥0.00", "¥0", "¥0.0", "¥0.00", "¥ 0", "¥ 0.0", "¥ 0.00", "0元", "0.0元", "0.00元", "0 元", "0.0 元", "0.00 元", "0", "0.0", "0.00", "0.000", "无", "null", "none", "default", "缺省" };

                    if (string.IsNullOrEmpty(propertyValue) || zeroValues.Contains(propertyValue))
                    {
                        return string.Empty;
                    }

                    Group endWakeGroup = match.Groups[textRegex.GroupNumberFromName("endWake")];
                    var endWakeValue = endWakeGroup.Success ? endWakeGroup.Value : string.Empty;

                    // Captioned output is not wrapped in value markers.
                    return captionGroup.Value + propertyValue + endWakeValue;
                }
                else if (string.IsNullOrWhiteSpace(propertyValue))
                {
                    // Empty or whitespace-only values go through without markers.
                    return propertyValue;
                }
                else
                {
                    return @"@p#1#" + propertyValue + @"#1#p@";
                }
            });
        }
    }
}
