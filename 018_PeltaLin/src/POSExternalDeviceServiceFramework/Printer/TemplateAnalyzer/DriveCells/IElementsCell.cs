using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// 含有子元素的接口
    /// </summary>
    public interface IElementsCell : IEnumerable<IDriveCell>
    {
        /// <summary>
        /// 返回子元素的数量
        /// </summary>
        int Count { get; }
    }
}
