/*
 * Holds a template element's attributes as raw key/value strings. Each SetValue also runs a parser
 * chosen from a static, case-insensitive key table, which fills typed fields such as alignment,
 * size, font, spacing and filter tags. Keys with no parser are only kept raw. Parsers generally
 * ignore values they cannot read, which leaves the earlier typed value in place. Enumeration
 * yields the raw pairs, while HasStyleValue reports whether any visual style field differs from
 * its default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public class TemplateAttributeList : IEnumerable<KeyValuePair<string,string>>
    {
        #region 私有静态处理函数
        private delegate void ProcessAttributeCallback(TemplateAttributeList attrs, string key, string value);

        /// <summary>
        /// Built once in the static constructor and only read afterwards. The case-insensitive
        /// comparer means "LINEHEIGHT" and "lineheight" both reach ProcessLineHeight.
        /// </summary>
        private static Dictionary<string, ProcessAttributeCallback> dicProcess;
        private static bool EqualsString(string str1, string str2) {
            return StringComparer.OrdinalIgnoreCase.Equals(str1, str2);
        }
        static TemplateAttributeList() {
            dicProcess = new Dictionary<string, ProcessAttributeCallback>(StringComparer.OrdinalIgnoreCase);
            dicProcess["align"] = ProcessAlign;
            dicProcess["size"] = ProcessSize;
            dicProcess["font"] = ProcessFont;
            dicProcess["blod"] = ProcessBlod;
            dicProcess["prefix"] = ProcessPrefix;
            dicProcess["suffix"] = ProcessSuffix;
            dicProcess["check"] = ProcessCheck;
            dicProcess["args"] = ProcessFieldArgs;
            dicProcess["lineHeight"] = ProcessLineHeight;
            dicProcess["fontSize"]=ProcessFontSize;
            dicProcess["fontStyle"]= ProcessFontStyle;
            dicProcess["fontWeight"] = ProcessFontWeight;
            dicProcess["fontFamily"]= ProcessFontFamily;
            dicProcess["padding"] = ProcessPadding;
            dicProcess["margin"] = ProcessMargin;
            dicProcess["borderWeight"] = ProcessBorderWeight;
            dicProcess["borderStyle"] = ProcessBorderStyle;
            dicProcess["filterTag"] = ProcessFilterTag;
        }
        /// <summary>
        /// Matching is case-insensitive. Any other value leaves the current alignment unchanged.
        /// </summary>
        private static void ProcessAlign(TemplateAttributeList attrs, string key, string value) {
            if (EqualsString(value, "left")) {
                attrs.align = ElementAlign.Left;
            }else if (EqualsString(value, "center")) {
                attrs.align = ElementAlign.Center;
            }else if(EqualsString(value,"right")){
                attrs.align = ElementAlign.Right;
            }
        }
        /// <summary>
        /// Expects "width*height". For example, "200*100" gives Size(200, 100). Any value without
        /// exactly two integer parts is ignored.
        /// </summary>
        private static void ProcessSize(TemplateAttributeList attrs, string key, string value) {
            var sizes = value.Split('*');
            int width;
            int height;
            if (sizes.Length == 2 
                && int.TryParse(sizes[0],out width) 
                && int.TryParse(sizes[1],out height)) {
                attrs.size = new Size(width, height);
            }
        }
        /// <summary>
        /// A numeric value sets fontSizeValue without the positive check that the fontSize key
        /// applies, so "0" is stored here. A named size sets the enum instead, and the two fields
        /// are independent.
        /// </summary>
        private static void ProcessFont(TemplateAttributeList attrs, string key, string value) {
            int iValue;
            if (int.TryParse(value, out iValue)) {
                attrs.fontSizeValue = iValue;
            } else if (EqualsString(value, "normal")) {
                attrs.fontSize = ElementFontSize.Normal;
            } else if (EqualsString(value, "middle")) {
                attrs.fontSize = ElementFontSize.Middle;
            } else if (EqualsString(value, "large")) {
                attrs.fontSize = ElementFontSize.Large;
            } else if (EqualsString(value, "super")) {
                attrs.fontSize = ElementFontSize.SuperLarge;
            }
        }
        private static void ProcessBlod(TemplateAttributeList attrs, string key, string value) {
            // Any value other than "true", compared case-insensitively, sets this to false.
            attrs.isBlod = EqualsString(value, "true");
        }
        private static void ProcessPrefix(TemplateAttributeList attrs, string key, string value) {
            attrs.prefix = value;
        }
        private static void ProcessSuffix(TemplateAttributeList attrs, string key, string value) {
            attrs.suffix = value;
        }
        /// <summary>
        /// Strips the "#{" and "}" wrappers from each comma-separated name. For example, "#{a}, b
        /// ,#{c" becomes a, b and c. Empty entries are removed before trimming, so a
        /// whitespace-only entry survives as an empty string. A null or empty value leaves the
        /// previous list unchanged.
        /// </summary>
        private static void ProcessCheck(TemplateAttributeList attrs, string key, string value) {
            if (!string.IsNullOrEmpty(value)) {
                attrs.checkFields = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < attrs.checkFields.Length; i++) {
                    var entry = attrs.checkFields[i].Trim();
                    // 移除#{}
                    int start = 0;
                    int end = 0;
                    if (entry.StartsWith("#{")) {
                        start = 2;
                    }
                    if (entry.EndsWith("}")) {
                        end = 1;
                    }
                    if (start > 0 || end > 0) {
                        entry = entry.Substring(start, entry.Length - start - end);
                    }
                    attrs.checkFields[i] = entry;
                }
            }
        }
        /// <summary>
        /// An empty value is ignored. Otherwise, TemplateFieldArgs.Parse builds the typed
        /// arguments.
        /// </summary>
        private static void ProcessFieldArgs(TemplateAttributeList attrs, string key, string value) {
            if (!string.IsNullOrEmpty(value)) {
                attrs.fieldArgs = TemplateFieldArgs.Parse(value);
            }
        }
        /// <summary>
        /// Only positive integers are accepted. Zero, negative or non-numeric values keep the
        /// previous height.
        /// </summary>
        private static void ProcessLineHeight(TemplateAttributeList attrs, string key, string value) {
            int height;
            if (int.TryParse(value, out height) && height > 0) {
                attrs.lineHeight = height;
            }
        }
        private static void ProcessFontSize(TemplateAttributeList attrs, string key, string value) {
            int height;
            if (int.TryParse(value, out height) && height > 0) {
                attrs.fontSizeValue = height;
            }
        }
        private static void ProcessFontStyle(TemplateAttributeList attrs, string key, string value) {
            attrs.fontStyle = value;
        }
        private static void ProcessFontWeight(TemplateAttributeList attrs, string key, string value) {
            attrs.fontWeight = value;
        }
        private static void ProcessFontFamily(TemplateAttributeList attrs, string key, string value) {
            attrs.fontFamily = value;
        }
        /// <summary>
        /// Returns four values from a comma- or space-separated list. Unparsable entries keep
        /// defaultValue. One entry fills all four, so "5" gives [5,5,5,5]. With two or more
        /// entries, positions 2 and 3 copy positions 0 and 1, so "1,2" gives [1,2,1,2]. An empty
        /// string gives four defaults.
        /// </summary>
        private static int[] ParseMargin(string value, int defaultValue) {
            var entries = value.Split(new char[]{',',' '},StringSplitOptions.RemoveEmptyEntries);
            var ret = new int[4] { defaultValue, defaultValue, defaultValue, defaultValue };
            int count = ret.Length;
            if (count > entries.Length) {
                count = entries.Length;
            }
            for (int i = 0; i < count; i++) {
                int iValue;
                if (int.TryParse(entries[i], out iValue)) {
                    ret[i] = iValue;
                }
            }
            if (count == 1) {
                ret[3] = ret[2] = ret[1] = ret[0];
            } else {
                ret[2] = ret[0];
                ret[3] = ret[1];
            }
            return ret;
        }
        /// <summary>
        /// Padding, margin and border weight share ParseMargin with a default of 0. Once any of
        /// them is set, it is non-null and counts toward HasStyleValue even when all four values
        /// are zero.
        /// </summary>
        private static void ProcessPadding(TemplateAttributeList attrs, string key, string value) {
            attrs.padding = ParseMargin(value, 0);
        }
        private static void ProcessMargin(TemplateAttributeList attrs, string key, string value) {
            attrs.margin = ParseMargin(value, 0);
        }
        private static void ProcessBorderWeight(TemplateAttributeList attrs, string key, string value) {
            attrs.borders = ParseMargin(value, 0);
        }
        private static void ProcessBorderStyle(TemplateAttributeList attrs, string key, string value) {
            // Only "dot", compared case-insensitively, sets the dotted flag. Any other value
            // clears it.
            attrs.isDottedBorder = EqualsString(value, "dot");
        }
        private static void ProcessFilterTag(TemplateAttributeList attrs, string key, string value) {
            // Split on commas with no trimming and no removal of empty entries, so "a, b" yields
            // "a" and " b".
            attrs.filterTags = value.Split(',');
        }
        #endregion
        #region IEnumerable接口
        /// <summary>
        /// Yields the raw stored pairs, including keys that have no parser.
        /// </summary>
        IEnumerator<KeyValuePair<string, string>> IEnumerable<KeyValuePair<string, string>>.GetEnumerator() {
            return dicValues.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return dicValues.GetEnumerator();
        }
        #endregion
        #region 成员
        /// <summary>
        /// The raw string is stored before parsing. If a later value for the same key cannot be
        /// parsed, the raw entry is updated while the typed field keeps its old value.
        /// </summary>
        public void SetValue(string key, string value) {
            dicValues[key]=value;
            ProcessAttributeCallback callback;
            if (dicProcess.TryGetValue(key, out callback)) {
                callback(this, key, value);
            }
        }
        /// <summary>
        /// Uses the default case-sensitive comparer, unlike the parser table, so "Align" and
        /// "align" are stored as two raw entries even though both update the same typed field.
        /// </summary>
        private Dictionary<string, string> dicValues=new Dictionary<string,string>();
        #endregion
        #region 公共属性
        /// <summary>
        /// Returns null when the key is absent, and the lookup is case-sensitive.
        /// </summary>
        public string GetValue(string key){
            string value;
            dicValues.TryGetValue(key,out value);
            return value;
        }

        public bool HasStyleValue {
            get {
                // Compares against the defaults: Left alignment, Normal font size, an empty size,
                // zero line height, empty font strings and null spacing arrays. Prefix, suffix,
                // check fields, field args, filter tags and border style do not count as style.
                return align != ElementAlign.Left
                || size != Size.Empty
                || fontSize != ElementFontSize.Normal
                || isBlod || lineHeight > 0 || !string.IsNullOrEmpty(fontStyle) || !string.IsNullOrEmpty(fontWeight)
                || !string.IsNullOrEmpty(fontFamily) || padding != null || margin != null || borders != null || fontSizeValue>0;
            }
        }

        public ElementAlign Align {
            get { return align; }
        }
        public ElementFontSize FontSize {
            get { return fontSize; }
        }
        public Size Size {
            get { return size; }
        }
        public bool IsBlod {
            get { return isBlod; }
        }
        public string Prefix {
            get { return prefix; }
        }
        public string Suffix {
            get { return suffix; }
        }
        public string[] CheckFields {
            get { return checkFields; }
        }
        public TemplateFieldArgs FieldArgs {
            get { return fieldArgs; }
        }
        public string[] FilterTags {
            get { return filterTags; }
        }
        public int LineHeight {
            get { return lineHeight; }
        }
        public string FontStyle {
            get { return fontStyle; }
        }

        public string FontWeight {
            get { return fontWeight; }
        }

        public string FontFamily {
            get { return fontFamily; }
        }

        public int[] Padding {
            get { return padding; }
        }

        public int[] Margin {
            get { return margin; }
        }

        public int[] Borders {
            get { return borders; }
        }

        public int FontSizeValue {
            get {
                // Any value of zero or less, including "0" or a negative number given through the
                // font key, is reported as -1.
                if (fontSizeValue > 0) {
                    return fontSizeValue;
                } else {
                    return -1;
                }
            }
        }

        #endregion
        #region 私有成员
        private ElementAlign align;
        private ElementFontSize fontSize;
        private int fontSizeValue;
        private Size size;
        private bool isBlod;
        private string prefix;
        private string suffix;
        private string[] checkFields;
        private TemplateFieldArgs fieldArgs;
        private int lineHeight;
        private string fontStyle;
        private string fontWeight;
        private string fontFamily;
        private int[] padding;
        private int[] margin;
        private int[] borders;
        private bool isDottedBorder;
        private string[] filterTags;
        #endregion
    }
}
