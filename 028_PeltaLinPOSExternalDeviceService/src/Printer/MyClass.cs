/*
 * Supplies data to a print template. PrintObject holds a list of named PrintProperty values and
 * answers field, list and selector lookups by name without regard to case. Each property formats
 * its own value, and typed properties pass the work to TemplateFieldFormatter. That formatter
 * rounds decimals according to a short format code and otherwise uses IFormattable or a fixed date
 * pattern. Collection properties hold nested PrintObjects for repeated sections.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class PrintObject : TemplateAnalyzer.ITemplateInstance, PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.ISelectorSource
    {
        /// <summary>
        /// Only assigning a new list resets the lookup cache; adding to or removing from the
        /// current list after a lookup is not seen.
        /// </summary>
        public List<PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProperty> Properties
        {
            get { return properties; }
            set { properties = value; dicProperties = null; }
        }

        public string Selector { get; set; }

        Dictionary<string, PrintProperty> dicProperties;

        /// <summary>
        /// The case-insensitive dictionary is built on first lookup. If two properties share a
        /// name, the later one wins; with a null or empty list, every lookup returns null.
        /// </summary>
        PrintProperty GetProperty(string field)
        {
            if (dicProperties == null && (properties != null && properties.Count > 0)) {
                var dic = new Dictionary<string, PrintProperty>(StringComparer.OrdinalIgnoreCase);
                foreach(var p in properties)  dic[p.Name] = p;
                dicProperties = dic;
            }
            PrintProperty property = null;
            if (dicProperties != null) dicProperties.TryGetValue(field, out property);
            return property;
        }

        public string GetFieldValue(POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.TemplateBuildArgs args, string field)
        {
            var p = GetProperty(field);
            // Passing null lets the property fall back to its own Format, and a field that is not
            // found yields empty text rather than null.
            if (p != null) return p.FormatValue(null);
            return string.Empty;
        }

        public System.Collections.IEnumerable GetListValue(POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.TemplateBuildArgs args, string field)
        {
            var p = GetProperty(field);
            // This returns null both when the field is missing and when its value does not
            // implement IEnumerable.
            if (p != null) return p.GetValue() as System.Collections.IEnumerable;
            return null;
        }

        public bool IsSelector(string selectorName)
        {
            // A null Selector never matches, and a set Selector matches the given name without
            // regard to case.
            return Selector != null && string.Equals(Selector, selectorName, StringComparison.OrdinalIgnoreCase);
        }

        public CommonProperty CommonProperty { get; set; }

        List<PrintProperty> properties;
    }


    /// <summary>
    /// A single typed value together with its fallback text and default format.
    /// </summary>
    public class PrintProperty<T> : PrintProperty
    {
        public T Value { get; set; }
        /// <summary>
        /// 值为空时的默认文本
        /// </summary>
        public string DefaultText { get; set; }
        /// <summary>
        /// 格式化字符串雷同winform
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// 获取属性对应的字符串值
        /// </summary>
        /// <returns></returns>
        public string GetText()
        {
            // A null Value gives DefaultText, which may itself be null; with no Format, the
            // value's plain ToString is used.
            if (Value == null)
                return DefaultText;
            if (string.IsNullOrEmpty(Format))
                return Value.ToString();
            else
                return FormatValue(null);
        }

        public override object GetValue() => this.Value;
        public override string FormatValue(string formatInfo)
        {
            if (Value == null)
                return DefaultText;
            // An explicit format argument overrides Format; otherwise the stored Format is used.
            if (string.IsNullOrEmpty(formatInfo))
                formatInfo = Format;
            return TemplateFieldFormatter.FormatValue(Value, formatInfo);
        }
    }

    public class PrintCollectionsProperty : PrintProperty, IEnumerable<PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintObject>
    {
        public IEnumerable<PrintObject> Value { get; set; }
        public string DefaultText { get; set; }
        public override object GetValue() => this.Value;
        /// <summary>
        /// A collection never formats as text; templates read it through GetListValue or
        /// enumeration instead.
        /// </summary>
        public override string FormatValue(string format) => string.Empty;
        public IEnumerator<PrintObject> GetEnumerator() => this.Value.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => ((System.Collections.IEnumerable)this.Value).GetEnumerator();
    }

    public abstract class PrintProperty
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public string TypeName { get; set; }
        public abstract object GetValue();
        public abstract string FormatValue(string format);
    }

    class TemplateFieldFormatter
    {
        /// <summary>
        /// The open generic Nullable&lt;&gt; definition that IsNullable compares against.
        /// </summary>
        static readonly Type NullableType = typeof(Nullable<>).GetGenericTypeDefinition();

        static bool IsNullable(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == NullableType;
        }

        static object ToRealValue(object nullableValue)
        {
            var prop = nullableValue.GetType().GetProperty("Value");
            if (prop != null)
                return prop.GetValue(null, null);
            return nullableValue;
        }

        static string ConvertToString(decimal value, int format)
        {
            // The number of decimal places equals the number of '0' characters in the code: 100
            // gives 2, 1000 gives 3, and 5 gives 0.
            var digCount = format.ToString().Count(o => o == '0');
            return Math.Round(value, digCount, MidpointRounding.AwayFromZero).ToString();
        }
        static string ConvertToString(decimal value)
        {
            // With no usable code, decimals round to two places.
            return ConvertToString(value, 100);
        }

        public static string FormatValue(object value, string formatInfo)
        {
            string text = null;
            decimal decValue=0;
            bool isDecimal = false;
            // Both a decimal and a nullable decimal go down the numeric path; a null nullable
            // becomes 0.
            if(value is decimal?)
            {
                decValue = ((decimal?)value).GetValueOrDefault();
                isDecimal=true;

            }
            else if(value is decimal)
            {
                decValue = (decimal)value;
                isDecimal = true;
            }
            if (isDecimal)
            {
                // "%" rounds to two places and appends the sign without multiplying, so 0.125
                // becomes "0.13%". "$" uses "0.##", so 12.50 becomes "12.5". A numeric code such
                // as "10" rounds 12.345 to "12.3". Anything else rounds to two places, away from
                // zero, so 12.345 becomes "12.35".
                if (formatInfo == "%")
                    return ConvertToString(decValue) + "%";
                else if (formatInfo == "$")
                    return decValue.ToString("0.##");
                else if (formatInfo != null && int.TryParse(formatInfo, out var format))
                    return ConvertToString(decValue, format);
                else
                    return ConvertToString(decValue);
            }
            else
            {
                // Non-decimal values use the format string only when they implement IFormattable.
                if (!string.IsNullOrEmpty(formatInfo))
                {
                    var type = value.GetType();
                    if (IsNullable(type))
                    {
                        value = ToRealValue(value);
                    }
                    if (value is IFormattable)
                        text = ((IFormattable)value).ToString(formatInfo, null);
                }

                // Without a usable format, DateTime values use "yyyy-MM-dd HH:mm:ss" and
                // everything else uses ToString.
                if (text == null)
                    text = value is DateTime time ? time.ToString("yyyy-MM-dd HH:mm:ss") : value.ToString();//缺省使用日期格式化：如为日期格式化为"yyyy-MM-dd HH:mm:ss"
                return text;
            }
        }

    }
}
