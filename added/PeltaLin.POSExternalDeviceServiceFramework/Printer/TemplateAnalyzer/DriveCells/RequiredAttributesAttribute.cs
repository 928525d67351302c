using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// 标记驱动打印单元所需的模板属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class RequiredAttributesAttribute : Attribute
    {
    }
}
