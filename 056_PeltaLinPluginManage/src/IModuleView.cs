/*
 * Contract for module views, which ModuleManager.GetModuleView selects by ModuleViewKey.
 */
namespace PeltaLin.PluginManage
{
    /// <summary>
    /// 模块视图
    /// </summary>
    public interface IModuleView
    {
        string ModuleViewKey { get; set; }
    }
}
