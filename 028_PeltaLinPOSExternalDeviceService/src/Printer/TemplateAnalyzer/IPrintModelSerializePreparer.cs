/*
 * A single void hook taking no arguments, so implementers rely on their own state.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 在打印模型被 UrlFormat 序列化上传前执行必要准备。
    /// </summary>
    public interface IPrintModelSerializePreparer
    {
        void PrepareForSerialize();
    }
}
