/*
 * Declares area domain handling: requesting config for an account with an out message, clearing
 * the cache, mapping an API url to Uris, and initialising paths.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface IAreaDomainServices : IBaseServices
    {
        bool RequestAreaDomainConfig(string account, out string msg);

        void ClearAreaDomainCache();

        List<System.Uri> DispatchAreaDomains(string forApiUrl);

        void InitPath();
    }
}
