/*
 * Marks a class, at most once and inherited by subclasses, and carries an optional default
 * formatter type for its fields. The type is stored as set and is not checked here.
 */
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 标注Class可以是一个Template Field
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class TemplateClassAttribute : Attribute
    {
        public Type DefaultFieldFormatterType
        {
            get { return this.defaultFieldFormatterType; }
            set { defaultFieldFormatterType = value; }
        }
        private Type defaultFieldFormatterType;
    }
}
