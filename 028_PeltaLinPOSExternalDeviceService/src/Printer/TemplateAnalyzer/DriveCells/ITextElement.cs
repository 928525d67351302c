using System.Windows.Documents;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// 代表一个文本单元的接口
    /// </summary>
    public interface ITextElement
    {
        /// <summary>
        /// 获取要渲染的Inline对象
        /// </summary>
        /// <returns></returns>
        Inline GetInline();
    }
}
