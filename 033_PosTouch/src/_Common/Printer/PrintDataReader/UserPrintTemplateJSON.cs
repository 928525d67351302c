/*
 * Describes a user print template as nested plain classes: the template carries an id, a type, a
 * size style and print parameters, plus a list of widgets. Each widget has a position, a
 * string-to-string style map and an attribute block; none of these classes holds any logic.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System.Collections.Generic;


namespace PosTouch._Common.Printer.PrintDataReader
{
    class UserPrintTemplateJson
    {
        public string uuid { set; get; }
        public string type { set; get; }
        public UserPrintTemplateStyle style { set; get; }
        public UserPrintTemplatePrintParam printParam { set; get; }
        public List<UserPrintTemplatePrintWidgets> widgets { set; get; }

        public class UserPrintTemplateStyle
        {
            /// <summary>
            /// Width and height are kept as strings, so any conversion to numbers happens wherever
            /// they are read.
            /// </summary>
            public string width { set; get; }
            public string height { set; get; }
        }

        public class UserPrintTemplatePrintParam
        {
            public int left { set; get; }
            public int top { set; get; }
            public bool isPaging { set; get; }
            public int tableLine { set; get; }
        }

        public class UserPrintTemplatePrintWidgets
        {
            public string uuid { set; get; }
            public string type { set; get; }
            /// <summary>
            /// Unlike the integer offsets in the print parameters, a widget's position is stored as
            /// text.
            /// </summary>
            public string left { set; get; }
            public string top { set; get; }
            public Dictionary<string, string> style { set; get; }
            public UserPrintTemplatePrintWidgetsAttr attr { set; get; }
        }



    }

    /// <summary>
    /// Declared outside the template class but referenced by its nested widget class through the
    /// attr property.
    /// </summary>
    class UserPrintTemplatePrintWidgetsAttr
    {
        public bool isCustomize { set; get; }
        public bool isShowLabel { set; get; }
        public List<string> value { set; get; }
        public List<string> sum { set; get; }
        public Dictionary<string, string> label { set; get; }
        public List<string> multiplier { set; get; }
        public string sortBy { set; get; }
        public List<string> footer { set; get; }
        public bool isShowSubtotal { set; get; }
        /// <summary>
        /// Starts at zero on every new attribute object.
        /// </summary>
        public int CurrentPageCount { get; set; } = 0;
    }
}
