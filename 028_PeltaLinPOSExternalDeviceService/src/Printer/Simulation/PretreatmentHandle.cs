using System.Collections;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.Simulation
{
    /// <summary>
    /// 仿真测试预处理接口
    /// </summary>
    /// <param name="tpl"></param>
    /// <param name="model"></param>
    /// <param name="source">外层<see cref="TextCell"/>，或内层<see cref="TextCellType.Counter"/>元素对应数据集中的项值</param>
    /// <param name="sourceCollection">外层<see cref="TextCell"/>，或内层<see cref="TextCellType.Counter"/>元素对应数据集</param>
    /// <returns></returns>
    public delegate string PretreatmentHandle(object model, string tpl, object source = null, IEnumerable sourceCollection = null);
}
