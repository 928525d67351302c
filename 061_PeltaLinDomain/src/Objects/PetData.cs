/*
 * Holds the request and result shapes for the pet service API: register types, cashiers, register
 * requests and per-pet record counts. It also holds PetBeautyListPrintDataProvider, which turns a
 * PetBeautyListPrintModel into one WPF FlowDocument for the printing framework. GetDocument stacks
 * five blocks top to bottom: the Header table, the GetItems table, a feedback label, an empty
 * bordered box and the Footer table. The same provider passes the printer list through its filter
 * unchanged and supplies the model's description text as the print job's common property.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System.Drawing;
using System.Windows.Forms;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class ConfirmPetDiagnosisRequest : BaseApiModel
    {
        public long uid { get; set; }
    }

    [Serializable]
    public class PetRegisterQueryResult : BaseApiModel
    {
        public List<PetRegisterType> result { get; set; }
    }

    [Serializable]
    public class PetRegisterType
    {
        public long uid { get; set; }
        public string name { get; set; }
        public decimal sellPrice { get; set; }
    }
    [Serializable]
    public class PetCashierQueryResult : BaseApiModel
    {
        public List<PetCashier> result { get; set; }
    }
    [Serializable]
    public class PetCashier
    {
        public long uid { get; set; }
        public string name { get; set; }
        public string jobNumber { get; set; }
    }

    [Serializable]
    public class PetRegisterRecordNumberRequest : BaseApiModel
    {
        public long customerUid { get; set; }
        public string passWord { get; set; }
    }

    /// <summary>
    /// One request registers several products (registers) for one pet of one customer, and records
    /// the cashier who made the registration.
    /// </summary>
    [Serializable]
    public class PetRegisterRequest : BaseApiModel
    {
        public long customerUid { get; set; }
        public long customerPetUid { get; set; }
        public List<PetRegister> registers { get; set; }
        public string remark { get; set; }

        public long registerCashierUid { get; set; }
    }

    [Serializable]
    public class PetRegister
    {
        public long productUid { get; set; }
        public string productName { get; set; }
        /// <summary>
        /// Nullable, so a register line can be sent without a price.
        /// </summary>
        public decimal? sellPrice { get; set; }
    }

    [Serializable]
    public class PetRegisterRecordResult : BaseApiModel
    {
        public List<PetRegisterRecord> result { get; set; }
    }
    [Serializable]
    public class PetRegisterRecord
    {
        public long petUid { get; set; }
        /// <summary>
        /// Number of register records found for the pet identified by petUid.
        /// </summary>
        public int count { get; set; }
    }


    /// <summary>
    /// Serves the framework three ways: building the printable document, choosing printers, and
    /// describing the print task. All three read only the model passed in, plus the Margin and
    /// PageSize properties.
    /// </summary>
    public class PetBeautyListPrintDataProvider : IXpsPrintDataProvider, IPrinterFilter, IPrintTaskDescription
    {
        /// <summary>
        /// Defaults to 30 on every side. GetDocument copies it into the FlowDocument's PagePadding,
        /// where WPF reads the numbers as device-independent units.
        /// </summary>
        public System.Windows.Forms.Padding Margin { get; set; } = new System.Windows.Forms.Padding(30);

        public System.Drawing.Size PageSize { get; set; }

        public PaddingWithGraphicsUnit MarginWithGraphicsUnit => null;
        /// <summary>
        /// 获取文档
        /// </summary>
        /// <param name="model">打印model</param>
        /// <returns>打印节点信息</returns>
        public IEnumerable<FlowDocument> GetDocument(object model)
        {
            // A null model or one of another type produces an empty sequence rather than null, so
            // nothing is printed.
            List<FlowDocument> documents = new List<FlowDocument>();
            if (model != null && model is PetBeautyListPrintModel)
            {
                FlowDocument document = new FlowDocument();
                PetBeautyListPrintModel printData = model as PetBeautyListPrintModel;

                // Thickness takes left, top, right, bottom in that order, which matches the
                // Padding fields read here.
                document.PagePadding = new Thickness(Margin.Left, Margin.Top, Margin.Right, Margin.Bottom);

                document.Blocks.Add(Header(printData));
                document.Blocks.Add(GetItems(printData));

                document.Blocks.Add(new Paragraph(new Run("反馈意见：") { FontSize = 14 }));
                // An empty paragraph with 100 units of top padding and a 1-unit black border draws
                // a blank box. This box sits under the feedback label, leaving room for
                // handwriting before the footer.
                document.Blocks.Add(
                    new Paragraph()
                    {
                        Padding = new Thickness(0.0, 100.0, 0.0, 0.0),
                        BorderThickness = new Thickness(1.0),
                        BorderBrush = System.Windows.Media.Brushes.Black,
                        Margin = new Thickness(0.0),
                    });
                document.Blocks.Add(Footer(printData));


                documents.Add(document);
            }

            return documents;
        }
        /// <summary>
        /// Three columns: the first takes the remaining width as a blank spacer, and the other two
        /// are fixed at 80 units each. This pushes the groomer and signature lines to the right
        /// edge of the page.
        /// </summary>
        private System.Windows.Documents.Block Footer(PetBeautyListPrintModel model)
        {
            Table table = new Table();

            table.Columns.Add(new TableColumn() { }); //长度没有设置，默认长度
            table.Columns.Add(new TableColumn() { Width = new GridLength(80) });
            table.Columns.Add(new TableColumn() { Width = new GridLength(80) });


            var rowGroup = new TableRowGroup();
            table.RowGroups.Add(rowGroup);
            TableRow tr = null;
            {
                tr = new TableRow() { };
                rowGroup.Rows.Add(tr);

                tr.Cells.Add(new TableCell());//占位用
                tr.Cells.Add(new TableCell(new Paragraph(new Run("美容师：") { FontSize = 14}) { TextAlignment = TextAlignment.Right }) { });
                tr.Cells.Add(new TableCell(new Paragraph(new Run(model.GuiderName) { FontSize = 14 }) { }) { });
            }
            {
                tr = new TableRow() { };
                rowGroup.Rows.Add(tr);

                tr.Cells.Add(new TableCell());//占位用
                // This row has no third cell, so the space right of the signature label stays
                // empty for a handwritten signature.
                tr.Cells.Add(new TableCell(new Paragraph(new Run("客户签名：") { FontSize = 14 }) { TextAlignment = TextAlignment.Right }) { });
            }
            return table;
        }

        /// <summary>
        /// Six columns alternate between a fixed 45-unit label column and a value column that takes
        /// the remaining width. Each later row fills them as label/value pairs.
        /// </summary>
        public Table Header(PetBeautyListPrintModel model)
        {
            Table table = new Table();
            table.Columns.Add(new TableColumn() { Width = new GridLength(45) });
            table.Columns.Add(new TableColumn() { }); //长度没有设置，默认长度
            table.Columns.Add(new TableColumn() { Width = new GridLength(45) });
            table.Columns.Add(new TableColumn() { }); //长度没有设置，默认长度
            table.Columns.Add(new TableColumn() { Width = new GridLength(45) });
            table.Columns.Add(new TableColumn() { }); //长度没有设置，默认长度


            var rowGroup = new TableRowGroup();
            table.RowGroups.Add(rowGroup);
            TableRow tr = null;
            {
                tr = new TableRow() { };
                rowGroup.Rows.Add(tr);

                tr.Cells.Add(new TableCell(new Paragraph(new Run(model.StoreName) { FontSize = 20, FontWeight = FontWeights.Bold }) { }) { ColumnSpan = 3 });
                // The timestamp uses a four-digit year and 24-hour time, so the same order prints
                // identically regardless of the machine's culture date pattern.
                tr.Cells.Add(new TableCell(new Paragraph(new Run("日期： " + model.HangOrderDateTime.ToString("yyyy-MM-dd HH:mm:ss")) { FontSize = 12 }) { TextAlignment = TextAlignment.Right }) { ColumnSpan = 6 });
            }
            {
                tr = new TableRow() { };
                rowGroup.Rows.Add(tr);

                tr.Cells.Add(new TableCell(new Paragraph(new Run("会员：") { FontSize = 14 }) {TextAlignment = TextAlignment.Left }) { });
                tr.Cells.Add(new TableCell(new Paragraph(new Run(model.CustomerName) { FontSize = 14})
                { TextAlignment = TextAlignment.Left}) { });
                tr.Cells.Add(new TableCell(new Paragraph(new Run("余额：") { FontSize = 14 }) { TextAlignment = TextAlignment.Left }) { });
                // The "0.##" format drops trailing zeros and rounds to two places. For example,
                // 12.50 prints as "12.5", 12.00 as "12" and 3.456 as "3.46".
                tr.Cells.Add(new TableCell(new Paragraph(new Run(model.CustomerMoney.ToString("0.##")) { FontSize = 14 }) 
                { TextAlignment = TextAlignment.Left }) { });
                tr.Cells.Add(new TableCell(new Paragraph(new Run("手机：") { FontSize = 14 }) { TextAlignment = TextAlignment.Left }) { });
                tr.Cells.Add(new TableCell(new Paragraph(new Run(model.CustomerTel) { FontSize = 14 })
                { TextAlignment = TextAlignment.Left }) { });
            }
            {
                tr = new TableRow() { };
                rowGroup.Rows.Add(tr);

                tr.Cells.Add(new TableCell(new Paragraph(new Run("宠物：") { FontSize = 14 }) { TextAlignment=TextAlignment.Left }) { });
                // This row fills only the first label/value pair. The last four columns are left
                // without cells.
                tr.Cells.Add(new TableCell(new Paragraph(new Run(model.PetName) { FontSize = 14 }) { TextAlignment = TextAlignment.Left }) { });
            }
            {
                tr = new TableRow() { };
                rowGroup.Rows.Add(tr);

                tr.Cells.Add(new TableCell(new Paragraph(new Run("地址：") { FontSize = 14 }) { TextAlignment = TextAlignment.Left }) { });
                // The address value is meant to run across the rest of the row after its label
                // instead of sitting in one narrow value column.
                tr.Cells.Add(new TableCell(new Paragraph(new Run(model.CustomerAddress) { FontSize = 14}) 
                { TextAlignment = TextAlignment.Left}) { ColumnSpan = 7 });
            }
            {
                tr = new TableRow() { };
                rowGroup.Rows.Add(tr);

                tr.Cells.Add(new TableCell(new Paragraph(new Run("备注：") { FontSize = 14 })
                { TextAlignment = TextAlignment.Left }) { });
                tr.Cells.Add(new TableCell(new Paragraph(new Run(model.Remark) { FontSize = 14})
                { TextAlignment = TextAlignment.Left}) { ColumnSpan = 7 });
            }


            return table;
        }
        /// <summary>
        /// Six columns of equal width sit under a bold, light-gray header row. Each item is added
        /// in its own new row group, so the header styling does not carry over to the item rows.
        /// </summary>
        public Table GetItems(PetBeautyListPrintModel model)
        {
            Table table = new Table() { BorderThickness = new Thickness(1.0) };
            //头部
            table.Columns.Add(new TableColumn());
            table.Columns.Add(new TableColumn());
            table.Columns.Add(new TableColumn());
            table.Columns.Add(new TableColumn());
            table.Columns.Add(new TableColumn());
            table.Columns.Add(new TableColumn());
            var headerRowGroup = new TableRowGroup { FontWeight = FontWeights.Bold, Background = System.Windows.Media.Brushes.LightGray };
            table.RowGroups.Add(headerRowGroup);
            {
                var bodyRow = new TableRow();
                headerRowGroup.Rows.Add(bodyRow);

                bodyRow.Cells.Add(new TableCell(new Paragraph(new Run("编码") { FontSize = 14})));
                bodyRow.Cells.Add(new TableCell(new Paragraph(new Run("项目") { FontSize = 14 })));
                bodyRow.Cells.Add(new TableCell(new Paragraph(new Run("单价") { FontSize = 14 })));
                bodyRow.Cells.Add(new TableCell(new Paragraph(new Run("折扣价") { FontSize = 14 })));
                bodyRow.Cells.Add(new TableCell(new Paragraph(new Run("数量") { FontSize = 14 })));
                bodyRow.Cells.Add(new TableCell(new Paragraph(new Run("小计") { FontSize = 14 })));
            }
            // With a null item list, three empty rows are added under the header and the table is
            // returned early. An empty but non-null list gives the header row alone.
            if (model.Items == null)
            {
                headerRowGroup.Rows.Add(new TableRow());
                headerRowGroup.Rows.Add(new TableRow());
                headerRowGroup.Rows.Add(new TableRow());
                return table;
            }
            foreach (PetBeautyListPrintModelItem item in model.Items)
            {
                // The variable is reused, but each pass creates a fresh row group with default
                // styling.
                headerRowGroup = new TableRowGroup { };
                table.RowGroups.Add(headerRowGroup);
                {
                    var bodyRow = new TableRow();
                    headerRowGroup.Rows.Add(bodyRow);

                    bodyRow.Cells.Add(new TableCell(new Paragraph(new Run(item.Barcode) { FontSize = 14 })));
                    bodyRow.Cells.Add(new TableCell(new Paragraph(new Run(item.ProductName) { FontSize = 14 })));
                    // SystemPrice fills the plain unit-price column and SalePrice fills the
                    // discounted-price column after it. Swapping the two lines would swap what the
                    // printed headers describe.
                    bodyRow.Cells.Add(new TableCell(new Paragraph(new Run(item.SystemPrice.ToString("0.##")) { FontSize = 14 })));
                    bodyRow.Cells.Add(new TableCell(new Paragraph(new Run(item.SalePrice.ToString("0.##")) { FontSize = 14 })));
                    bodyRow.Cells.Add(new TableCell(new Paragraph(new Run(item.Number.ToString("0.##")) { FontSize = 14 })));
                    // Subtotal is printed as supplied by the model. It is not worked out here from
                    // price and number.
                    bodyRow.Cells.Add(new TableCell(new Paragraph(new Run(item.Subtotal.ToString("0.##")) { FontSize = 14 })));
                }
            }
            return table;
        }
        /// <summary>
        /// 过滤
        /// </summary>
        /// <param name="printers"></param>
        /// <param name="action"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public IEnumerable<IPrintAdapter> Filter(IEnumerable<IPrintAdapter> printers, PrintAction action, object model)
        {
            // The input sequence is handed back as is, so the action and model never narrow the
            // set of printers.
            return printers;
        }

        /// <summary>
        /// 获取打印批注
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public CommonProperty GetCommonProperty(object model)
        {
            // A new CommonProperty is returned on every call. Its Description is set only when the
            // model is a PetBeautyListPrintModel.
            CommonProperty commper = new CommonProperty();
            if (model != null && model is PetBeautyListPrintModel)
            {
                PetBeautyListPrintModel printModel = model as PetBeautyListPrintModel;
                commper.Description = printModel.GetPrintDescription();
            }

            return commper;
        }
    }

    /// <summary>
    /// Every field is a string, including the print time, so the values are already formatted for
    /// display.
    /// </summary>
    public class PrintHistoryUiModel  
    {
        public string Id { get; set; }
        public string PrintType { get; set; }
        public string PrintStatus { get; set; }
        public string Description { get; set; }
        public string DeviceName { get; set; }
        public string PrintDateTime { get; set; }
    }

    /// <summary>
    /// 美容单打印model
    /// </summary>
    public class PetBeautyListPrintModel
    {
        /// <summary>
        /// Read-only and fetched from the logged-in account's company on every access. The printed
        /// store name therefore always follows the current SecurityContext, not a stored value.
        /// </summary>
        public string StoreName { get { return SecurityContext.Account.Company; } }
        public string GuiderName { get; set; }
        public string CustomerName { get; set; }
        public string CustomerTel { get; set; }
        public string CustomerLevel { get; set; }
        public decimal CustomerMoney { get; set; }
        public string CustomerAddress { get; set; }
        public string PetName { get; set; }
        public string PetType { get; set; }

        public string Remark { get; set; }

        public DateTime HangOrderDateTime { get; set; }

        /// <summary>
        /// A null list still prints the item header, followed by three empty rows; see GetItems.
        /// </summary>
        public List<PetBeautyListPrintModelItem> Items { get; set; }

        public string GetPrintDescription()
        {
            return "";
        }
    }
    /// <summary>
    /// One printed line of the grooming sheet. Number is decimal, so fractional quantities print
    /// through the same "0.##" format as the prices.
    /// </summary>
    public class PetBeautyListPrintModelItem
    {
        public string ProductName { get; set; }
        public string Barcode { get; set; }
        public decimal SalePrice { get; set; }
        public decimal SystemPrice { get; set; }
        public decimal Number { get; set; }
        public decimal Subtotal { get; set; }
    }
}
