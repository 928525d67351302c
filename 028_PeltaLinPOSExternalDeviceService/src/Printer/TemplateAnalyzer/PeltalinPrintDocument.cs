/*
 * Carries one print job's page size, margins, templates and parsed content. Create builds it from
 * a task description and a data model, filling page size, margins and common properties. The
 * template processors then set the template strings, Node and Rows. Rows and FlowDocument are left
 * out of JSON serialization. Two protected helpers convert a FlowDocument to and from XAML text.
 */
using Newtonsoft.Json;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;
using System.Collections.Generic;
using System.IO;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Xml;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{ 
    public class PeltalinPrintDocument
    {
        public double PageWidth { get; set; }//纸张宽
        public double PageHeight { get; set; }//纸张高
        public  string InputTemplate { get; set; }//输入模板,入模板可能包含有标签(例如:[#1#] )
        public  string CurrentTemplate { get; set; }//当前处理的模板(例如:未删除标签时)
        public System.Windows.Forms.Padding Margin { get; set; }
        public PaddingWithGraphicsUnit MarginWithGraphicsUnit { get; set; }//边距设定
        public CommonProperty CommonProperty { get; set; }

        public TemplateElement Node { get; set; }

        /// <summary>
        /// Excluded from Newtonsoft serialization; it starts as an empty list, so callers can
        /// enumerate it before any processor assigns rows.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<TemplateRow> Rows { get; set; } = new List<TemplateRow>();

        //内部数据
        [JsonIgnore]
        public IEnumerable<FlowDocument> FlowDocument { get; set; }
        protected string FlowDocumentToXamlText(FlowDocument doc)
        {
            if (doc == null) return string.Empty;
            return XamlWriter.Save(doc);
        }

        protected FlowDocument FlowDocumentFormXamlText(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;

            StringReader stringReader = new StringReader(text);
            XmlReader xmlReader = XmlReader.Create(stringReader);
            // Parses the text as XAML; the cast throws if the root element is not a FlowDocument,
            // while null or empty text returns null instead.
            return (FlowDocument)XamlReader.Load(xmlReader);
        }
        /// <summary>
        /// 创建基本打印模板
        /// </summary>
        /// <param name="printTaskDescription"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public static PeltalinPrintDocument Create(IPrintTaskDescription printTaskDescription, object model)
        {
            // Common properties come from the description, evaluated against this model.
            var commonProperty = printTaskDescription.GetCommonProperty(model);
            // This builds a fresh copy for each document so that later edits, such as the
            // per-label left margin, do not touch the description's own instance. columnNum is
            // copied as well.
            var marginWithGraphicsUnit =  printTaskDescription.MarginWithGraphicsUnit!=null?new PaddingWithGraphicsUnit
            {
                columnNum= printTaskDescription.MarginWithGraphicsUnit.columnNum,
                columnSpace= printTaskDescription.MarginWithGraphicsUnit.columnSpace,
                marginLeft= printTaskDescription.MarginWithGraphicsUnit.marginLeft,
                marginTop= printTaskDescription.MarginWithGraphicsUnit.marginTop,
                marginRight= printTaskDescription.MarginWithGraphicsUnit.marginRight,
                marginBottom= printTaskDescription.MarginWithGraphicsUnit.marginBottom,
                graphicsUnit = printTaskDescription.MarginWithGraphicsUnit.graphicsUnit,
            }:new PaddingWithGraphicsUnit();
            // When the description has no margin settings, the default instance applies: one
            // column, no spacing, zero margins, millimetres. Margin is a Padding struct, so the
            // document gets its own value.
            var doc = new PeltalinPrintDocument
            {
                PageWidth = printTaskDescription.PageSize.Width,
                PageHeight = printTaskDescription.PageSize.Height,
                Margin = printTaskDescription.Margin,
                MarginWithGraphicsUnit = marginWithGraphicsUnit,
                CommonProperty = commonProperty
            };

            return doc;
        }
    }
}
