using PeltaLin.Infrastructure.Data.Serialization;

namespace PeltaLin.PluginManage
{
    public interface IModulePlugin
    {
        void Init();
    }
}
