/*
 * Contract for a module entry point that ModuleManager initialises after loading and resets on
 * demand.
 */
namespace PeltaLin.PluginManage
{
    /// <summary>
    /// 模块
    /// </summary>
    public interface IModule
    {
        bool Init();

        bool Reset();
    }
}
