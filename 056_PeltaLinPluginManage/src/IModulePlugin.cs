/*
 * Contract for a module plugin that exposes a single initialisation call.
 */
namespace PeltaLin.PluginManage
{
    public interface IModulePlugin
    {
        void Init();
    }
}
