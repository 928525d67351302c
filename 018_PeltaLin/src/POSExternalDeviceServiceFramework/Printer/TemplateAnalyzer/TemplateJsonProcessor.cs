/*
 * Builds print documents from a JSON label template: the reader supplies the raw template, and
 * Pretreatment fills it against the model. The result is deserialized into TemplateJsonParamItem
 * entries. GetPrintDocumentRow turns each entry into a one-cell TemplateRow (image, line, shape,
 * RFID, QR code, barcode or text) placed in millimetres, with helpers for alignment, font style,
 * font family and EAN-13 detection. The batch method caches the rows of ordinary entries on each
 * TemplatePrintModelStruct and rebuilds only the entries whose keys the reader lists in
 * GetSpecArrayRead. The single-document method stores the raw and filled templates in the
 * inputTemplate and currentTemplate fields, so one instance holds the state of its last call.
 */
using PeltaLin.Infrastructure.Barcode;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Formatters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public partial class TemplateJsonProcessor : ITemplateProcessor
    {
        /// <summary>
        /// 模板未经模型替换
        /// </summary>
        protected string inputTemplate;

        /// <summary>
        /// 模板已经经模型替换后
        /// </summary>
        protected string currentTemplate;

        /// <summary>
        /// Converts every entry of the filled template into rows, in template order; Node only
        /// wraps the filled text, and no formatter runs on it here. An entry whose conversion
        /// throws is logged inside GetPrintDocumentRow and leaves no row.
        /// </summary>
        public PeltalinPrintDocument GetPeltalinPrintDocument(IPrintAdapter adapter, object model, ITextTemplatePrintDataProvider reader)
        {
            inputTemplate = reader.GetTemplate();
            currentTemplate = reader.Pretreatment(model, inputTemplate, null);

            // The filled template must be a JSON array, and each element binds to one
            // TemplateJsonParamItem.
            TemplateJsonParamItem[] paramItems = JsonHelper.ToObject<TemplateJsonParamItem[]>(currentTemplate);

            var document = PeltalinPrintDocument.Create(reader, model);
            //设置模板本身
            document.InputTemplate = inputTemplate;
            document.CurrentTemplate = currentTemplate;

            //设置树形模型
            var tplElement = new TemplateElement { Template = currentTemplate };

            List<TemplateRow> rows = new List<TemplateRow>();

            Dictionary<string, FontFamily> customFonts = new Dictionary<string, FontFamily>();

            foreach (var item in paramItems)
            {
                GetPrintDocumentRow( model, reader, rows, item);
            }

            document.Rows = rows;
            document.Node = tplElement;

            //设置标签数据提供类型
            IPrinterInfoProvider printerInfoProvider = reader as IPrinterInfoProvider;
            // The tag provider name and serialized model are set only when the reader also
            // implements IPrinterInfoProvider; otherwise they keep what
            // PeltalinPrintDocument.Create gave them.
            if (printerInfoProvider != null)
            {
                document.TagProviderName = printerInfoProvider.GetTypeName(reader.GetType());
                document.TagModel = printerInfoProvider.SerializeModel(model);
            }

            return document;
        }

        /// <summary>
        /// Produces one document per model struct, in list order. Only a List is accepted: a null
        /// or any other IEnumerable returns null rather than an empty result. The raw template and
        /// the special-key list are read once for all models, while Pretreatment and JSON parsing
        /// run again for each model.
        /// </summary>
        public IEnumerable<PeltalinPrintDocument> GetPeltalinPrintDocuments(IPrintAdapter adapter, IEnumerable<TemplatePrintModelStruct> modelStructs, ITextTemplatePrintDataProvider reader)
        {
            List<TemplatePrintModelStruct> list = null;
            if (modelStructs is List<TemplatePrintModelStruct>)
            {
                list = modelStructs as List<TemplatePrintModelStruct>;
            }
            if (list == null)
            {
                return null;
            }

            List<PeltalinPrintDocument> docs = new List<PeltalinPrintDocument>();

            string inputTemplate = reader.GetTemplate();
            List<string> specArrayStr = reader.GetSpecArrayRead();

            IPrinterInfoProvider printerInfoProvider = reader as IPrinterInfoProvider;

            for (int i = 0; i < list.Count; i++)
            {
                object model = list[i].model;
                string currentTemplate = reader.Pretreatment(model, inputTemplate, null);

                TemplateJsonParamItem[] paramItems = JsonHelper.ToObject<TemplateJsonParamItem[]>(currentTemplate);

                var document = PeltalinPrintDocument.Create(reader, list[i].model);
                //设置模板本身
                document.InputTemplate = inputTemplate;
                document.CurrentTemplate = currentTemplate;

                //设置树形模型
                document.Node = new TemplateElement { Template = currentTemplate };

                //设置标签数据提供类型
                if (printerInfoProvider != null)
                {
                    document.TagProviderName = printerInfoProvider.GetTypeName(reader.GetType());
                    document.TagModel = printerInfoProvider.SerializeModel(model);
                }

                //无缓存的行模型
                if (list[i].rows == null)
                {
                    // First pass for this model: ordinary entries become rows, entries whose Key
                    // is in the special list are held back, and null entries are skipped.
                    List<TemplateRow> rows = new List<TemplateRow>();
                    List<TemplateJsonParamItem> specArray = new List<TemplateJsonParamItem>();

                    foreach (var item in paramItems)
                    {
                        if (item == null)
                        {
                            continue;
                        }

                        if (specArrayStr.Contains(item.Key))
                        {
                            specArray.Add(item);
                        }
                        else
                        {
                            GetPrintDocumentRow( model, reader, rows, item);
                        }
                    }

                    // Only the ordinary rows are cached on the struct, so a later call with the
                    // same struct skips rebuilding them.
                    list[i].rows = rows;

                    // A copy receives the special rows, which keeps them out of the cached list;
                    // the copy shares the same TemplateRow objects. Example: entries A, S, B with
                    // S special cache [A, B] and give the document [A, B, S].
                    List<TemplateRow> trows = new List<TemplateRow>(rows);

                    foreach (var item in specArray)
                    {
                        GetPrintDocumentRow(model, reader, trows, item);
                    }

                    document.Rows = trows;
                }
                else
                {
                    //克隆行模型，防止菜单模型被改变
                    List<TemplateRow> newRows = new List<TemplateRow>(list[i].rows);

                    // Cached rows are reused as they are; only special-key entries of the current
                    // template are converted again and appended after them. Ordinary entries of
                    // the new template are ignored on this path.
                    foreach (var item in paramItems)
                    {
                        if (item == null || !specArrayStr.Contains(item.Key))
                        {
                            continue;
                        }

                        GetPrintDocumentRow( model, reader, newRows, item);
                    }
                    document.Rows = newRows;
                }

                docs.Add(document);
            }

            return docs;
        }

        //判断是否为EAN13条码
        private bool IsEAN13Code(string content)
        {
            // Accepts only exactly 13 ASCII digits whose last digit equals the check digit
            // EAN13.GetCheckCode computes for the content. A 12-digit string, or one containing a
            // letter, returns false before the check digit is consulted.
            int length = content.Length;
            if (length != 13)
            {
                return false;
            }
            for (int i = 0; i < length; i++)
            {
                char c = content[i];
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }

            //校验码
            if (length == 13)
            {
                int last = content[length - 1] - '0';
                int validateCode = EAN13.GetCheckCode(content);
                return last == validateCode;
            }

            return true;
        }

        /// <summary>
        /// Converts one template entry into a TemplateRow holding a single cell and appends it to
        /// rows; Key picks the branch, and CodeType decides within the default branch. The item
        /// itself is modified: for bound-tag widgets its ShowText receives the model value. Each
        /// branch adds the row only as its last step, so an exception while building the cell is
        /// logged and no row is added.
        /// </summary>
        private void GetPrintDocumentRow(
            object model, ITextTemplatePrintDataProvider reader, List<TemplateRow> rows, TemplateJsonParamItem item)
        {
            string paramKey = string.Empty;
            // paramKey ends up holding the value read from the model, not a key. It is filled only
            // for 'yb-tag-param' widgets, so every other widget reaches the default branch with it
            // empty and becomes a text cell. Example: Key '#{Name}', ShowText 'Name: #{Name}' and
            // value 'Tea' give 'Name: Tea'; an empty value blanks the whole text.
            if (item.WidgetType.Equals("yb-tag-param"))
            {
                paramKey = reader.Read(model,item.Key);
                if (string.IsNullOrEmpty(paramKey))
                {
                    item.ShowText = "";
                }
                else
                {
                    item.ShowText = item.ShowText.Replace(item.Key, paramKey);
                }
            }
            //解析格式
            try
            {
                var tr = new TemplateRow();
                switch (item.Key)
                {
                    // Fixed Keys choose the non-text cells, and all geometry comes from the item
                    // in millimetres.
                    case "CustomImg":
                        {
                            ImageCell imageCell = new ImageCell(item.ImgUrl);
                            imageCell.RecF = new RecF()
                            {
                                graphicsUnit= GraphicsUnit.Millimeter,
                                x = item.X,
                                y = item.Y,
                                width = item.Width,
                                height = item.Height
                            };
                            tr.Cells.Add(imageCell);
                            rows.Add(tr);
                        }
                        break;
                    case "line":
                        {
                            LineCell labelCell = new LineCell();
                            labelCell.RecF = new RecF
                            {
                                graphicsUnit = GraphicsUnit.Millimeter,
                                x = item.X,
                                y = item.Y,
                                width = item.Width,
                                height = item.Height
                            };
                            labelCell.ColorString = item.Color;
                            labelCell.BorderWidth = item.BorderWidth;
                            labelCell.Transform = item.Transform;
                            tr.Cells.Add(labelCell);
                            rows.Add(tr);
                        }
                        break;
                    case "rectangle":
                    case"round":
                        {
                            // 'round' is drawn as a circle cell; both shapes take colour, border
                            // width and transform from the item.
                            GraphicalCell labelCell = new GraphicalCell(item.Key== "rectangle"? ContentType.Rectangle : ContentType.Circle);
                            labelCell.RecF = new RecF
                            {
                                graphicsUnit = GraphicsUnit.Millimeter,
                                x = item.X,
                                y = item.Y,
                                width = item.Width,
                                height = item.Height
                            };
                            labelCell.ColorString = item.Color;
                            labelCell.BorderWidth = item.BorderWidth;
                            labelCell.Transform = item.Transform;
                            tr.Cells.Add(labelCell);
                            rows.Add(tr);
                        }
                        break;
                    case "#{RFID}":
                        {
                            // The RFID cell carries only ShowText, with no position or style.
                            RFIDCell RFIDCell = new RFIDCell(item.ShowText);
                            tr.Cells.Add(RFIDCell);
                            rows.Add(tr);
                        }
                        break;
                    default:
                        {
                            //处理二维码，一维码、文本的时候需要从model 获取到具体值(绑定值)，绑定标签这里直接根据key即可获取值;
                            if ((item.CodeType == "1" || item.CodeType == "2") && !string.IsNullOrEmpty(paramKey) && !paramKey.Equals("无"))
                            {
                                // Codes are drawn only when a bound value exists and is not '无';
                                // otherwise the entry falls through to a text cell showing
                                // ShowText. CodeType '2' gives a QR code of the value, and '1' a
                                // barcode.
                                if (item.CodeType.Equals("2"))
                                {
                                    QRCodeCell qrCodeCell = new QRCodeCell(paramKey);
                                    qrCodeCell.RecF = new RecF
                                    {
                                        graphicsUnit = GraphicsUnit.Millimeter,
                                        x = item.X,
                                        y = item.Y,
                                        width = item.Width,
                                        height = item.Height
                                    };
                                    qrCodeCell.Transform = item.Transform;
                                    tr.Cells.Add(qrCodeCell);
                                    rows.Add(tr);
                                }
                                else if (item.CodeType.Equals("1"))
                                {
                                    BarcodeType type = BarcodeType.CODE128;
                                    // EAN-13 is used only when DrawStandardType is '2' and the
                                    // value passes the check; otherwise CODE128 is used. For
                                    // example, a requested EAN-13 with a wrong check digit still
                                    // prints as CODE128.
                                    if (item.DrawStandardType == "2" && IsEAN13Code(paramKey))
                                    {
                                        type = BarcodeType.EAN13;
                                    }
                                    var barcode = new BarcodeCell(type,paramKey,item.Width,item.Height);
                                    barcode.Align = GetCellAlign(item);
                                    barcode.textFontStyle = GetFontStyle(item);
                                    barcode.textFontSize = item.FontSize;
                                    barcode.textFontFamily = SetFontFamily(item.FontFamily);
                                    barcode.RecF = new RecF
                                    {
                                        graphicsUnit = GraphicsUnit.Millimeter,
                                        x = item.X,
                                        y = item.Y,
                                        width = item.Width,
                                        height = item.Height
                                    };
                                    barcode.ColorString = item.Color;
                                    barcode.Transform = item.Transform;
                                    // WidthSpecification '2' switches the barcode to fixed width.
                                    barcode.UseFixedWidth = item.WidthSpecification == "2";
                                    tr.Cells.Add(barcode);
                                    rows.Add(tr);
                                }
                                break;
                            }
                            else
                            {
                                // Text cells print ShowText, which already holds the bound value
                                // for tag widgets.
                                TextCell textCell = new TextCell(item.ShowText);
                                textCell.Align = GetCellAlign(item);
                                textCell.FontStyle = GetFontStyle(item);
                                textCell.FontSize = item.FontSize;
                                textCell.FontFamily = SetFontFamily(item.FontFamily);
                                textCell.RecF = new RecF
                                {
                                    graphicsUnit = GraphicsUnit.Millimeter,
                                    x = item.X,
                                    y = item.Y,
                                    width = item.Width,
                                    height = item.Height
                                };
                                textCell.ColorString = item.Color;
                                textCell.Transform = item.Transform;
                                tr.Cells.Add(textCell);
                                rows.Add(tr);
                            }
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                // The exception is logged asynchronously and swallowed, so one bad entry does not
                // stop the remaining entries.
                LoggerFactory.GetLogger().ErrorAsync("TemplateJson转换类型失败！", e);
            }
        }

        /// <summary>
        /// True only for a non-empty string made of ASCII letters, digits, underscores and hyphens;
        /// for example, 'AB-12_3' passes and 'AB 12' fails.
        /// </summary>
        private static bool IsBarcode(string value)
        {
            bool isBarcode = false;
            if (!string.IsNullOrEmpty(value))
            {
                Regex reg = new Regex("^[a-zA-Z0-9_-]+$");
                isBarcode = reg.IsMatch(value);
            }
            return isBarcode;
        }

        /// <summary>
        /// Maps TexAlign 'right' and 'center'; any other value, null included, aligns left.
        /// </summary>
        private static CellAlign GetCellAlign(TemplateJsonParamItem item)
        {
            CellAlign align = CellAlign.Left;
            switch (item.TexAlign)
            {
                case "right":
                    align = CellAlign.Right;
                    break;
                case "center":
                    align = CellAlign.Center;
                    break;
                case "left":
                default:
                    align = CellAlign.Left;
                    break;
            }
            return align;
        }

        /// <summary>
        /// Combines flags. A TextDecoration equal to 'underline' adds Underline; otherwise, one
        /// containing 'line-through' adds Strikeout, so a value naming both yields Strikeout only.
        /// 'bold' and 'italic' add Bold and Italic; for example, weight 'bold', style 'italic' and
        /// decoration 'none' give Bold | Italic. A null in any of the three properties throws, and
        /// GetPrintDocumentRow logs it.
        /// </summary>
        private static FontStyle GetFontStyle(TemplateJsonParamItem item)
        {
            FontStyle fontStyle = FontStyle.Regular;

            if (item.TextDecoration.Equals("underline"))
            {
                fontStyle = fontStyle | FontStyle.Underline;
            }
            else if (item.TextDecoration.Contains("line-through"))
            {
                fontStyle = fontStyle | FontStyle.Strikeout;
            }

            if (item.FontWeight.Equals("bold"))
            {
                fontStyle = fontStyle | FontStyle.Bold;
            }
            if (item.FontStyle.Equals("italic"))
            {
                fontStyle = fontStyle | FontStyle.Italic;
            }

            return fontStyle;
        }
        /// <summary>
        /// Falls back on the SimHei family whenever the FontFamily constructor throws, as it does
        /// for a font that is not installed; the fallback itself is not caught, so it has to be
        /// present on the machine.
        /// </summary>
        private FontFamily SetFontFamily(string textFontFamily)
        {
            FontFamily fontFamily = null;
            try
            {
                fontFamily = new FontFamily(textFontFamily);
            }
            catch
            {
                fontFamily = new FontFamily("SimHei");
            }
            return fontFamily;
        }
    }

    /// <summary>
    /// One element of the JSON template array, with properties bound from the JSON fields. Codes
    /// are kept as strings and compared with literals: CodeType '1' means barcode and '2' means QR
    /// code.
    /// </summary>
    [Serializable]
    public class TemplateJsonParamItem
    {
        public string WidgetType { get; set; }
        public string ShowText { get; set; }
        public string Key { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public string FontFamily { get; set; }
        public string FontWeight { get; set; }
        public float FontSize { get; set; }
        public string FontStyle { get; set; }
        public string LetterSpacing { get; set; }
        public string LineHeight { get; set; }
        public string TexAlign { get; set; }
        public string TextDecoration { get; set; }
        public string Color { get; set; }
        /// <summary>
        /// 打印纸不支持的标签方向（左右镜像或者上下镜像）
        /// </summary>
        public string Transform { get; set; }
        public string BorderWidth { get; set; }
        public string CodeType { get; set; }
        public string DrawStandardType { get; set; }
        public string WidthSpecification { get; set; }
        public string ImgUrl { get; set; }
    }
}
