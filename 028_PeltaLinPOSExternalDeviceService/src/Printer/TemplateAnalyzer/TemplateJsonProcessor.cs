/*
 * Turns a JSON label template, a list of positioned widgets, into print documents. Each row holds
 * one text, barcode or image cell placed by millimetre coordinates. The data provider supplies the
 * template, pre-processes it against a model, reads parameter values and lists the special keys.
 * In batches, rows from the non-special widgets are built when a model struct has none and are
 * cached on it. Each document receives a copy of that list, extended with rows for the special
 * widgets read from its own model. Helpers map the JSON alignment, decoration, weight, style and
 * font strings onto drawing types.
 */
using System;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using System.Drawing;
using PeltaLin.Infrastructure.Data;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public class TemplateJsonProcessor : ITemplateProcessor
    {
        /// <summary>
        /// These fields hold the templates of the latest single-document call; the batch method
        /// uses locals instead.
        /// </summary>
        protected string inputTemplate;//入模板,入模板可能包含有标签(例如:[#1#] )
        protected string currentTemplate;//当前处理的模板(例如:未删除标签时)
        public PeltalinPrintDocument GetPeltalinPrintDocument(object model, ITextTemplatePrintDataProvider reader)
        {
            inputTemplate = reader.GetTemplate();
            currentTemplate = reader.Pretreatment(model, inputTemplate, null, null);
            // The pre-processed text must deserialize as a JSON array of widget items; each item
            // becomes one row, in list order.
            List<TemplateJsonParamItem> templateJsonParamItems = JsonHelper.ToObject<List<TemplateJsonParamItem>>(currentTemplate);
            PeltalinPrintDocument doc = PeltalinPrintDocument.Create(reader, model);
            doc.InputTemplate = inputTemplate;
            doc.CurrentTemplate = currentTemplate;
            // Node keeps the whole pre-processed JSON as its template text; it is not split into
            // child elements here.
            var element = new TemplateElement { Template = currentTemplate };

            var rows = new List<TemplateRow>();
            foreach (TemplateJsonParamItem item in templateJsonParamItems)
            {
                GetPrintDocumentRow(model, reader, rows, item);
            }
            doc.Rows = rows;

            doc.Node = element;
            return doc;
        }

        public IEnumerable<PeltalinPrintDocument> GetPeltalinPrintDocuments(IEnumerable<TemplatePrintModelStruct> modelStructs,ITextTemplatePrintDataProvider reader)
        {
            List<TemplatePrintModelStruct> modelStructsList = null;
            // Only a List is accepted; any other sequence type, an array included, makes the
            // method return null.
            if (modelStructs is List<TemplatePrintModelStruct>)
                modelStructsList = modelStructs as List<TemplatePrintModelStruct>;
            if (modelStructsList == null)
                return null;
            List<PeltalinPrintDocument> result = new List<PeltalinPrintDocument>();
            for (int i = 0; i < modelStructsList.Count; i++)
            {
                #region 新业务
                
                var model = modelStructsList[i].model;//单张标签模板数据          
                var inputTemplate = reader.GetTemplate();//原始模板数据，包含头行未取值
                var specArrayRead = reader.GetSpecArrayRead();//特殊字符串数组
                // The template is fetched and pre-processed again for each model, so every label's
                // widget list reflects its own data.
                var currentTemplate = reader.Pretreatment(model, inputTemplate, null, null);//头行取值后的模板
                var templateJsonParamItems = JsonHelper.ToObject<List<TemplateJsonParamItem>>(currentTemplate);//头行取值后的模板参数对象组
                PeltalinPrintDocument doc = PeltalinPrintDocument.Create(reader, model);
                // Labels after the first take the column spacing as their left margin; Create
                // gives each document its own margin object, so the change stays on this document.
                if (i != 0)//修改标签对象左边距属性值
                    doc.MarginWithGraphicsUnit.marginLeft = doc.MarginWithGraphicsUnit.columnSpace;
                doc.InputTemplate = inputTemplate;
                doc.CurrentTemplate = currentTemplate;
                doc.Node = new TemplateElement { Template = currentTemplate };
                //判断标签数据对象是否存在渲染行模型（根据单标签模型创建的行模型，单标签打印只需要一份数据，多标签打印需要浅克隆一份行数据，所以当标签数据对象属性rows不为null时，浅克隆行数据），若A未创建，则创建
                if (modelStructsList[i].rows == null)//单标签数据对象未创建渲染行模型
                {
                    // Rows from non-special widgets are cached on the struct, while special
                    // widgets are rebuilt from the current model in both branches.
                    var rows = new List<TemplateRow>();//单标签数据对象的渲染行模型
                    List<TemplateJsonParamItem> specItems = new List<TemplateJsonParamItem>();//存储特殊行数据，最后在渲染行模型集合后面添加
                    for (int j = 0; j < templateJsonParamItems.Count; j++)
                    {
                        //渲染行模型创建
                        if (specArrayRead.Contains(templateJsonParamItems[j].Key))//标签数据对象有特殊数据结构，需要单独处理
                        {
                            specItems.Add(templateJsonParamItems[j]);
                        }
                        else//标签数据对象数据结构正常
                        {
                            GetPrintDocumentRow(model, reader, rows, templateJsonParamItems[j]);
                        }
                    }
                    // The cache holds only the non-special rows, e.g. five widgets with two
                    // special keys leave three rows here and five on the document.
                    modelStructsList[i].rows = rows;
                    //浅克隆A标签数据对象的渲染行模型给当前标签对象（浅克隆：对象里面有引用类型，可以使用对应构造方法克隆）
                    var rows2 = new List<TemplateRow>(rows);
                    // rows2 is a new list holding the same TemplateRow objects, so special rows
                    // appended here stay out of the cached list while the shared rows are common
                    // to both.
                    foreach (TemplateJsonParamItem item in specItems)
                    {
                        GetPrintDocumentRow(model, reader, rows2, item);
                    }
                    doc.Rows = rows2;
                }
                else//单标签数据对象已创建渲染行模型，直接用于当前标签数据对象，标签数据是一致的,无需浅克隆
                {
                    // Cached rows are reused without reading this model; only the special widgets
                    // below are read from it. Cached rows come first and special rows after,
                    // whatever the widget order.
                    List<TemplateRow> rows2 = new List<TemplateRow>(modelStructsList[i].rows);//浅克隆行模型，一是用于当前标签数据对象，二是给后续标签数据对象使用
                    for (int j = 0; j < templateJsonParamItems.Count; j++)
                    {
                        //自定义模板的部分属性替换
                        if (specArrayRead.Contains(templateJsonParamItems[j].Key))
                            GetPrintDocumentRow(model, reader, rows2, templateJsonParamItems[j]);
                    }
                    doc.Rows = rows2;
                }
                result.Add(doc);
                #endregion
            }
            return result;
        }
        /// <summary>
        /// 根据传入模板参数信息获取模板要素行对象
        /// </summary>
        /// <param name="model"></param>
        /// <param name="reader"></param>
        /// <param name="rows"></param>
        /// <param name="item"></param>
        private void GetPrintDocumentRow(object model, ITextTemplatePrintDataProvider reader, List<TemplateRow> rows, TemplateJsonParamItem item)
        {
            // param stays empty unless the widget type is yb-tag-param, so barcode cells from
            // other widget types get empty data.
            string param = string.Empty;
            //自定义模板的部分属性替换
            if (item.WidgetType.Equals("yb-tag-param"))
            {
                // The widget type check is case-sensitive. The read value replaces the key inside
                // ShowText on the item object itself, and an empty read blanks ShowText.
                param = reader.Read(model, item.Key, null, null, null);
                if (string.IsNullOrEmpty(param))
                    item.ShowText = "";
                else
                    item.ShowText = item.ShowText.Replace(item.Key, param);
            }
            //创建模板要素行对象，并事行模型添加
            TemplateRow row = new TemplateRow();
            // The key, not the widget type, picks the cell kind: the two barcode keys give Code128
            // barcodes, CustomImg an image, and every other key a text cell.
            switch (item.Key)
            {
                case "#{商品条码}":
                case "#{扩展条形码}":
                    BarcodeCell barcodeCell = new BarcodeCell(BarcodeType.Code128, param, item.Width, item.Height);
                    barcodeCell.Align = GetCellAlign(item);
                    barcodeCell.textFontStyle = GetFontStyle(item);
                    barcodeCell.textFontSize = item.FontSize;
                    barcodeCell.textFontFamily = SetFontFamily(item.FontFamily);
                    // Position and size are copied unscaled from the item and tagged as
                    // millimetres.
                    barcodeCell.RecF = new RecF {
                        graphicsUnit = GraphicsUnit.Millimeter, x = item.X, 
                        y = item.Y, width = item.Width, height = item.Height };

                    row.Cells.Add(barcodeCell);
                    rows.Add(row);
                    break;
                case "CustomImg":
                    // Image cells take only the image link and the rectangle; alignment and font
                    // settings are not applied.
                    ImageCell imageCell = new ImageCell(item.ImgUrl);
                    imageCell.RecF = new RecF {
                        graphicsUnit = GraphicsUnit.Millimeter,
                        x = item.X,
                        y = item.Y,
                        width = item.Width,
                        height = item.Height};
                    row.Cells.Add(imageCell);
                    rows.Add(row);
                    break;
                default:
                    // Text cells show ShowText, which for yb-tag-param widgets already has the key
                    // replaced.
                    TextCell textCell = new TextCell(item.ShowText);
                    textCell.Align = GetCellAlign(item);
                    textCell.FontStyle = GetFontStyle(item);
                    textCell.FontSize = item.FontSize;
                    textCell.FontFamily = SetFontFamily(item.FontFamily);
                    textCell.RecF = new RecF {
                        graphicsUnit = GraphicsUnit.Millimeter,
                        x = item.X,
                        y = item.Y,
                        width = item.Width,
                        height = item.Height};
                    row.Cells.Add(textCell);
                    rows.Add(row);
                    break;
            }
        }

        /// <summary>
        /// 获取元素的文本对齐方式
        /// cell对象的
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private static CellAlign GetCellAlign(TemplateJsonParamItem item)
        {
            // Matching is exact and case-sensitive; any other value, null included, keeps the Left
            // default.
            CellAlign align = CellAlign.Left;
            switch (item.TexAlign)
            {
                case "left":
                    align = CellAlign.Left;
                    break;
                case "right":
                    align = CellAlign.Right;
                    break;
                case "center":
                    align = CellAlign.Center;
                    break;
            }

            return align;
        }
        /// <summary>
        /// 获取元素的字体相关样式
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private static System.Drawing.FontStyle GetFontStyle(TemplateJsonParamItem item)
        {
            // Underline needs an exact match and takes precedence over strikeout, which only needs
            // line-through somewhere in the string, so at most one decoration is set. Bold and
            // italic each add their own flag, e.g. a bold italic underlined item combines three
            // flags.
            System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
            //设置下划线、删除线
            if (item.TextDecoration.Equals("underline"))
                fontStyle |= System.Drawing.FontStyle.Underline;
            else if (item.TextDecoration.Contains("line-through"))
                fontStyle |= System.Drawing.FontStyle.Strikeout;
            //设置粗体
            if (item.FontWeight.Equals("bold"))
                fontStyle |= System.Drawing.FontStyle.Bold;
            //设置斜体
            if (item.FontStyle.Equals("italic"))
                fontStyle |= System.Drawing.FontStyle.Italic;
            return fontStyle;
        }

        /// <summary>
        /// 设置也没要素字体属性，当字体族无法映射时进行异常处理
        /// </summary>
        /// <param name="textFontFamily">字体族</param>
        /// <returns></returns>
        private FontFamily SetFontFamily(string textFontFamily)
        {
            FontFamily fontFamily = null;
            try
            {
                // The constructor throws when the family cannot be resolved, for instance a font
                // that is not installed; any such exception falls back to SimHei.
                fontFamily = new FontFamily(textFontFamily);       
            }
            catch
            {                
                fontFamily = new FontFamily("SimHei");
            }
            return fontFamily;
        }
    }
}
