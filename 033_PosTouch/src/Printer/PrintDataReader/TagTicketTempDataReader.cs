/*
 * Extends TagTicketDataReader with a step that converts the source model into a template object. A
 * source that already implements IBaseTemp passes through untouched. Any other source is rebuilt
 * by the builder class named in the first PrintTempBuilderAttribute on its type, for the template
 * type that each subclass returns from GetTemplateType.
 */
using System;
using PeltaLin.Domain.Objects;
using PosTouch.P;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PosTouch.Printer.PrintDataReader
{
    public abstract class TagTicketTempDataReader : TagTicketDataReader, IPrintDataTempProvider
    {
        /// <summary>
        /// 获取模板类型
        /// </summary>
        protected abstract PrintTemplateType GetTemplateType();

        /// <summary>
        /// Inherited attributes count, and only the first is used. Type.GetType is called with
        /// throwOnError true, so an unresolvable name throws. A resolved type that does not
        /// implement IPrintTempBuilder yields null through the as cast.
        /// </summary>
        private IPrintTempBuilder GetTempBuilder(Type sourceType)
        {
            var attribArr = sourceType.GetCustomAttributes(typeof(PrintTempBuilderAttribute), true);
            if (attribArr != null && attribArr.Length > 0)
            {
                var item = attribArr[0] as PrintTempBuilderAttribute;
                var tempBuilderType = Type.GetType(item.FullTypeName, true);
                if (tempBuilderType != null) return Activator.CreateInstance(tempBuilderType) as IPrintTempBuilder;
            }
            return null;
        }

        /// <summary>
        /// Returns true only when source was replaced by the built object. An IBaseTemp returns
        /// false unchanged. A null source, or a type with no usable builder, throws.
        /// </summary>
        public bool CheckDataTemp(ref object source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (!(source is IBaseTemp))
            {
                var sourceType = source.GetType();
                var tempBuilder = GetTempBuilder(sourceType);
                if (tempBuilder == null)
                    throw new ArgumentOutOfRangeException("source", $"类型“{sourceType.FullName}”未指定模板构造类，无法转化成模板所需的对象。");
                var templateType = GetTemplateType();
                // The ref parameter lets the caller continue with the converted object in place of
                // the original.
                source = tempBuilder.Build(templateType, source);
                return true;
            }
            return false;
        }
    }
}
