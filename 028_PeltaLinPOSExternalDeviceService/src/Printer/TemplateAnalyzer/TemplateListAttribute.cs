/*
 * Marks a method, property or field as a named template list source, and one member may carry it
 * several times. The parameterless constructor passes null, which the base class stores as an
 * empty name. ElementFilter holds an optional filter type.
 */
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 列表属性，能将一个IEnumerable中的所有数据获取出来，放到List列表中
    /// 方法或属性，必须返回一个IEnumerable类型。
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public class TemplateListAttribute : BaseTemplateFieldAttribute
    {
        public TemplateListAttribute()
            : base(null)
        {
        }
        public TemplateListAttribute(string name)
            : base(name)
        {
        }

        /// <summary>
        /// 元素过滤器
        /// </summary>
        public Type ElementFilter { get; set; }
    }
}
