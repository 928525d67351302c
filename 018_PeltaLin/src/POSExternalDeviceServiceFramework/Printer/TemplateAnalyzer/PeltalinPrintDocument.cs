using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Markup;
using System.Windows.Documents;
using System.Windows.Xps.Packaging;
using System.Xml;
using System.Printing;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;
using PeltaLin.Comm.Serialize;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// Output of template processing: page geometry, margins, the template text, the tag provider
    /// and serialized model needed to rebuild it, and a lazily built set of flow documents.
    /// </summary>
    public partial class PeltalinPrintDocument
    {
        public double PageWidth { get; set; }
        public double PageHeight { get; set; }
        public string InputTemplate { get; set; }
        public string CurrentTemplate { get; set; }
        public Padding Margin { get; set; }
        public PaddingWithGraphicsUnit MarginWithGraphicsUnit { get; set; }

        public CommonProperty CommonProperty { get; set; }
        public TemplateElement Node { get; set; }
        public string TagProviderName { get; set; }
        public string TagModel { get; set; }

        private CreateFlowDocumentCallback flowDocumentCreator = null;
        private object flowDocumentCreateState = null;
        public void SetFlowDocumentCreator(CreateFlowDocumentCallback callback, object state)
        {
            this.flowDocumentCreator = callback;
            this.flowDocumentCreateState = state;
        }

        // Held as object, so loading the document (a network or serial print task) needs no WPF
        // type; only driver printing, which reads FlowDocument, uses the WPF documents.
        private object flowDocument = null;
        [JsonIgnore]
        public IEnumerable<FlowDocument> FlowDocument
        {
            get
            {
                // The flow documents are built once, on first read, from the creator and state
                // given to SetFlowDocumentCreator; later reads return the cached result. Assigning
                // through the setter replaces the cache, and assigning null lets the next read
                // build again.
                if (flowDocument == null && flowDocumentCreator != null)
                {
                    flowDocument = flowDocumentCreator(flowDocumentCreateState);
                }

                return (IEnumerable<FlowDocument>)flowDocument;
            }
            set
            {
                this.flowDocument = value;
            }
        }

        /// <summary>
        /// A null document gives an empty string, so a round trip through FlowDocumentFormXamlText
        /// gives null back.
        /// </summary>
        protected string FlowDocumentToXamlText(FlowDocument doc)
        {
            if (doc == null)
            {
                return string.Empty;
            }

            return XamlWriter.Save(doc);
        }

        protected FlowDocument FlowDocumentFormXamlText(string text)
        {
            // Null or empty text gives a null document rather than a XAML parse error.
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            return (FlowDocument)XamlReader.Load(XmlReader.Create(new System.IO.StringReader(text)));
        }


        /// <summary>
        /// Copies page size, margin and common properties from the task description. The unit-aware
        /// margin is copied field by field into a new object, so later edits on the document do not
        /// change the description.
        /// </summary>
        public static PeltalinPrintDocument Create(
            IPrintTaskDescription printTaskDescription,
            object model)
        {
            CommonProperty commonProp = printTaskDescription.GetCommonProperty(model);
            PaddingWithGraphicsUnit paddingObj;
            if (printTaskDescription.MarginWithGraphicsUnit != null)
            {
                paddingObj = new PaddingWithGraphicsUnit
                {
                    columnNum = printTaskDescription.MarginWithGraphicsUnit.columnNum,
                    columnSpace = printTaskDescription.MarginWithGraphicsUnit.columnSpace,
                    rowNum = printTaskDescription.MarginWithGraphicsUnit.rowNum,
                    rowSpace = printTaskDescription.MarginWithGraphicsUnit.rowSpace,
                    marginLeft = printTaskDescription.MarginWithGraphicsUnit.marginLeft,
                    marginTop = printTaskDescription.MarginWithGraphicsUnit.marginTop,
                    marginRight = printTaskDescription.MarginWithGraphicsUnit.marginRight,
                    marginBottom = printTaskDescription.MarginWithGraphicsUnit.marginBottom,
                    graphicsUnit = printTaskDescription.MarginWithGraphicsUnit.graphicsUnit
                };
            }
            else
            {
                // With no unit-aware margin in the description, a default instance is used so
                // MarginWithGraphicsUnit is never null.
                paddingObj = new PaddingWithGraphicsUnit();
            }

            return new PeltalinPrintDocument
                {
                    PageWidth = printTaskDescription.PageSize.Width,
                    PageHeight = printTaskDescription.PageSize.Height,
                    Margin = printTaskDescription.Margin,
                    MarginWithGraphicsUnit = paddingObj,
                    CommonProperty = commonProp
                };
        }

        /// <summary>
        /// One shared font family instance is the default for every document.
        /// </summary>
        private static readonly FontFamily DEFAULT_FONT_FAMILY = new FontFamily("宋体");

        [JsonIgnore]
        public IEnumerable<TemplateRow> Rows { get; set; } = new List<TemplateRow>();
        public FontFamily FontFamily { get; set; } = DEFAULT_FONT_FAMILY;
    }
}
