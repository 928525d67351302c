/*
 * Contract exposing SetPayPluginInfo, three List<ClientProcess> queries and a version string from
 * GetDefensePluginVersion.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IPayPluginServices : IBaseServices
    {
        void SetPayPluginInfo();
        List<ClientProcess> GetLanuchPayPlugins();
        List<ClientProcess> GetInstallPayPlugins();
        List<ClientProcess> GetLanuchAllProcess();
        string GetDefensePluginVersion();
    }
}
