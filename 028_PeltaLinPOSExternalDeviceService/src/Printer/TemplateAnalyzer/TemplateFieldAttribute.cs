/*
 * Marks a method, property or field as a named template field and turns its value into the text
 * that gets printed. FormatValue picks a format string in a fixed priority: first the caller's
 * formatInfo, then Format, then the resource key FormatResx resolved against the assembly of
 * args.Instance. A formatter then gets the first try, either a new FormatterType instance or the
 * default from args, with IFormattable and plain ToString as fallbacks. IsLineVisible lets the
 * type named by LineVisible decide whether the line holding the field is shown.
 */
using System;
using System.Reflection;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 对属性或字段设置模板字段属性。在生成模板实例的时候，字段的值将设置到该类实例的属性或字段上。
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public class TemplateFieldAttribute : BaseTemplateFieldAttribute
    {
        private string format;
        private string nullText;
        private string formatResx;
        private Type formatterType;

        /// <summary>
        /// 初始化一个<see cref="TemplateFieldAttribute"/>类的新实例。
        /// </summary>
        /// <param name="name">字段名称。</param>
        public TemplateFieldAttribute(string name)
            : base(name)
        {
            // The base constructor has already received name, so this check only rejects it
            // afterwards; a usable name matters because TemplateFieldManager keys its lookups by
            // it.
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name", "name不能为null或空。");
        }

        /// <summary>
        /// 获取或设置字段值的格式。
        /// </summary>
        public string Format
        {
            get { return this.format; }
            set { this.format = value; }
        }

        /// <summary>
        /// 获取或设置字段值的格式的资源键名。
        /// </summary>
        public string FormatResx
        {
            get { return this.formatResx; }
            set { this.formatResx = value; }
        }

        /// <summary>
        /// 获取或设置字段值格式器的类型。
        /// </summary>
        public Type FormatterType
        {
            get { return this.formatterType; }
            set { this.formatterType = value; }
        }

        /// <summary>
        /// 获取或设置字段值为null或DBNull.Value的情况下显示的字符串。
        /// </summary>
        public string NullText
        {
            get { return this.nullText; }
            set { this.nullText = value; }
        }

        /// <summary>
        /// 获取或设置字段值为null或DBNull.Value的情况下所在的行是否显示。
        /// </summary>
        public Type LineVisible { get; set; }

        /// <summary>
        /// 格式化字段名对应的字段值。
        /// </summary>
        /// <param name="args"></param>
        /// <param name="value">字段值。</param>
        /// <param name="formatInfo">格式信息。</param>
        /// <returns></returns>
        public string FormatValue(TemplateBuildArgs args, object value, string formatInfo)
        {
            string text = null;
            // NullText may itself be null here, in which case the last step turns the result into
            // an empty string.
            if (IsNullValue(value))
            {
                text = this.NullText;
            }
            else
            {
                // An explicit formatInfo always wins, so for example an empty formatInfo with
                // Format "0.00" continues with "0.00".
                if (string.IsNullOrEmpty(formatInfo))
                    formatInfo = this.format;

                // The resource key is consulted only when both earlier sources are empty; Localize
                // receives an empty assembly name when args.Instance is null.
                if (string.IsNullOrEmpty(formatInfo) && !string.IsNullOrEmpty(this.formatResx))
                {
                    string assemblyName = args.Instance == null ? string.Empty : args.Instance.GetType().Assembly.GetName().Name;
                    formatInfo = this.formatResx.Localize(assemblyName);
                }

                ITemplateFieldFormatter formatter = null;
                // A new formatter is created on every call, so FormatterType needs a parameterless
                // constructor and must implement ITemplateFieldFormatter or the cast throws.
                if (this.formatterType != null)
                    formatter = (ITemplateFieldFormatter)Activator.CreateInstance(this.formatterType);
                else
                    formatter = args.GetDefaultFieldFormatter();

                // A formatter returning null counts as declining, and the built-in steps below
                // take over.
                if (formatter != null)
                    text = formatter.FormatFieldValue(this.Name, value, formatInfo);

                // Built-in formatting runs only when a format string exists; with a null provider
                // the current culture applies, so 3.5m with "0.00" gives "3.50" in a culture using
                // a dot separator.
                if (text == null && !string.IsNullOrEmpty(formatInfo))
                {
                    Type valueType = value.GetType();// 注意：这里没有使用 ExtendedTypeOf(value);方法，这是容器内的单个数据，只需要原始的类型信息。
                    if (TemplateFieldAttribute.IsNullable(valueType))
                    { // 若为可空类型则转换为真实类型，这样才具有格式接口
                        value = ToRealValue(value);
                        valueType = value.GetType();
                    }
                    if (value is IFormattable)
                        text = ((IFormattable)value).ToString(formatInfo, null);
                }
                // Without a format, a DateTime always gets the fixed year-month-day 24-hour
                // pattern regardless of culture, and any other value uses its own ToString.
                if (text == null)
                    text = value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss") : value.ToString();
            }

            // This guarantees callers never receive null, even when NullText is unset.
            if (text == null)
                text = string.Empty;

            return text;
        }

        /// <summary>
        /// 根据“LineVisible”属性,确定在该字段的值为空或DBNull.Value的情况下，所在行是否显示。
        /// </summary>
        /// <param name="args"></param>
        /// <returns>True表示当前行显示；否则，false表示不显示。</returns>
        public bool IsLineVisible(TemplateBuildArgs args)
        {
            // Without a LineVisible type the line stays visible; a type that does not implement
            // ITemplateLineVisible is created and then ignored, also leaving the line visible, and
            // a new instance is made on every call.
            Type type = this.LineVisible;
            bool isLineVisible = true;
            if (type != null)
            {
                object obj = Activator.CreateInstance(type);
                ITemplateLineVisible obj2 = obj as ITemplateLineVisible;
                if (obj2 != null)
                    isLineVisible = obj2.IsLineVisible(args, args.CurrentInstance, this);
            }
            return isLineVisible;
        }
    }
}
