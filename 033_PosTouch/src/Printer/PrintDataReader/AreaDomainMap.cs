using PeltaLin.Core;
using PeltaLin.Domain.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch.Printer.PrintDataReader
{
    internal static class AreaDomainMap
    {
        private static readonly Dictionary<string, GetDomainCallback> dic = new Dictionary<string, GetDomainCallback>(StringComparer.OrdinalIgnoreCase);

        static AreaDomainMap()
        {
            dic[@"peltalin://userBeta/"] = GetWeidianHost;
            dic[@"peltalin://云端/"] = GetWeidianHost;
            dic[@"peltalin://weidian/"] = GetUserBetaHost;
            dic[@"peltalin://微店/"] = GetUserBetaHost;
            dic[@"peltalin://zdwlapi/"] = GetZdwlapiHost;
        }

        public static bool TryParseUri(ref string uri)
        {
            GetDomainCallback callback;
            if (dic.TryGetValue(uri, out callback))
            {
                uri = callback(uri);
                return true;
            }
            return false;
        }

        private delegate string GetDomainCallback(string uri);

        /// <summary>
        /// The service is fetched from InstanceFactory on every call, and the first domain
        /// dispatched for the path is returned.
        /// </summary>
        private static string GetWeidianHost(string uri)
        {
            var ss = InstanceFactory.Current.GetInstance<IAreaDomainServices>();
            return ss.DispatchAreaDomains(@"/newUserbase/").FirstOrDefault(c => true).ToString();
        }

        private static string GetUserBetaHost(string uri)
        {
            var ss = InstanceFactory.Current.GetInstance<IAreaDomainServices>();
            return ss.GetStoreWebSizeFullDomain();
        }
        private static string GetZdwlapiHost(string uri)
        {
            var ss = InstanceFactory.Current.GetInstance<IAreaDomainServices>();
            return ss.DispatchAreaDomains("/zdwlapi/").FirstOrDefault(c => true).ToString();
        }
    }
}
