/*
 * Chooses the base address for outgoing API requests and moves to the next area domain after
 * repeated network failures. Build uses an explicit SchemeAndHost when the options carry one;
 * otherwise it lazily loads an area-domain list from IAreaDomainServices, keyed by the request
 * path or a CustomContextPath setting, and uses the entry at domainIdx. OnException advances
 * domainIdx through NextAreaDomains after every second WebException attempt, so later Build calls
 * target the next domain. With no area domains, the host comes from a fixed table keyed by path
 * segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Net.Http;

namespace PeltaLin.SystemModule.Api
{
    class PeltaLinApiDispatchAreaDomainHandler : IHttpExceptionHandler
    {
        /// <summary>
        /// OnException switches domain only when the attempt number is a multiple of this, e.g.
        /// after attempts 2 and 4 when counted consecutively, so each domain gets two failed tries.
        /// </summary>
        const int MaxRetryCount = 2;
        /// <summary>
        /// Loaded once on first use and then kept for the life of the handler, even if later
        /// requests have a different path.
        /// </summary>
        List<Uri> areaDomains;
        /// <summary>
        /// Index into areaDomains; -1 means no domain is chosen, and Build then falls back to the
        /// default host table.
        /// </summary>
        int domainIdx = -1;
        readonly IAreaDomainServices _areaDomainService;

        readonly Dictionary<string, string> _defaultHosts;

        public PeltaLinApiDispatchAreaDomainHandler()
        {
            _areaDomainService = Core.InstanceFactory.Current.GetInstance<IAreaDomainServices>();

            // Keys are matched with the default case-sensitive comparer, so they must match the
            // slashes and casing that ContextPathHelper returns; host values are read from
            // RemoteServicePaths once, here.
            _defaultHosts = new Dictionary<string, string>
            {
                { "/peltalin-api2/", RemoteServicePaths.ActivedJavaApiHost },
                { "/peltalin-api/", RemoteServicePaths.ActivedJavaApiHost },
                { "/peltalin-ext/", RemoteServicePaths.ActivedJavaApiHost },
                { "/pos/", RemoteServicePaths.ActivedStoreApiHost },
                { "/storeapi/", RemoteServicePaths.ActivedStoreApiHost },
                { "/pushnotification/", RemoteServicePaths.ActivedStoreApiHost },
                { "/storeimage/", "https://storeimg.example/" },
                { "/officialpay/", RemoteServicePaths.ActivedJavaPaymentApi },
                { "/peltalin-pay/", RemoteServicePaths.ActivedJavaPaymentApi },
                { "/pethospital/", RemoteServicePaths.ActivedPetHospitalApiHost },
                { "/zdwlapi/", RemoteServicePaths.ActivedLogServerHost },
                { "/orderservice/", RemoteServicePaths.ActivedOrderApi },
                { "/cartservice/", RemoteServicePaths.ActivedOrderApi },
                { "/logisticalservice/", RemoteServicePaths.ActivedOrderApi },
                { "/thirdpartycoupon/", RemoteServicePaths.ActivedOrderApi },
                { "/thirdcoupon/", RemoteServicePaths.ActivedOrderApi },
                { "/debt/", RemoteServicePaths.ActivedOrderApi },
                { "/travelerchangeeffectreport/", RemoteServicePaths.ActivedOrderApi },
                { "/point/", RemoteServicePaths.ActivedOrderApi },
                { "/couponuniversal/", RemoteServicePaths.ActivedOrderApi },
                { "/thirdpartycouponv2/", RemoteServicePaths.ActivedOrderApi },
                { "/thirdpospalcouponv2/", RemoteServicePaths.ActivedOrderApi },
                { "/data_report/", RemoteServicePaths.ActivedOrderApi },
                { "/mystore/", RemoteServicePaths.ActivedMyStoreApiHost },
                { "/speechsynthesis/", RemoteServicePaths.ActivedSpeechSynthesisApiHost },
                { "/zdcloud-gateway/", RemoteServicePaths.ActivedCouponServiceApi },
                { "/clientcheckenv/", RemoteServicePaths.ActiveNewUpgradeHost },
                { "/cloud-erp/",RemoteServicePaths.ActiveCloudERPHost},
                { "/callback/", "http://aitools.example" },
                { "/pcc/",RemoteServicePaths.ActivedPCCServiceApi},
                { "/cdpjavaapi/", RemoteServicePaths.ActiveADSystemApiHost },
                { "/support/", RemoteServicePaths.ActivedTSCHost},
                { "/orderNumber/", RemoteServicePaths.ActivedOrderNumberApi },
                { "/peltalin-baking/", RemoteServicePaths.ActivedBakingServiceApiHost },
            };
        }

        private Uri CreateHostUri(string schemeAndHost, string path)
        {
            // Setting Path replaces any path already in schemeAndHost while keeping its scheme,
            // host and port.
            var u = new System.UriBuilder(schemeAndHost);
            u.Path = path;
            return u.Uri;
        }

        Uri CreateHostUri(Uri baseUri, string path)
        {
            var u = new System.UriBuilder(baseUri);
            u.Path = path;
            return u.Uri;
        }

        public bool NextAreaDomains(HttpRequestOptions options)
        {
            var path = options.Path;
            string context;
            // A CustomContextPath setting overrides the request path as the lookup key for the
            // area-domain list.
            options.Settings.TryGetValue("CustomContextPath", out context);
            if(!string.IsNullOrEmpty(context))
            {
                path = context;
            }
            if (areaDomains == null)
            {
                // Fetched only while null; an empty list is kept, so it is not requested again.
                areaDomains = _areaDomainService.DispatchAreaDomains(path);
            }
            // Advances only when another entry exists: with three domains the index goes -1, 0, 1,
            // 2 and then stays at 2 while this returns false.
            if (areaDomains != null && areaDomains.Count > domainIdx + 1)
            {
                domainIdx++;
                return true;
            }
            else
                return false;

        }

        public Uri Build(HttpRequestOptions options)
        {
            if (!string.IsNullOrWhiteSpace(options.SchemeAndHost))
            {
                return CreateHostUri(options.SchemeAndHost, options.Path);
            }
            else
            {               
                // With no usable list, the index is reset and one load is tried; if that yields
                // nothing, domainIdx stays -1 and the default host is used below.
                if (areaDomains == null || !areaDomains.Any())
                {
                    domainIdx = -1;
                    NextAreaDomains(options);
                }

                // Pulls an unset or past-the-end index back to the first domain so the indexer
                // below stays in range.
                if (areaDomains != null && areaDomains.Any() && (domainIdx < 0 || (domainIdx != 0 && domainIdx >= areaDomains.Count)))
                {
                    domainIdx = 0;
                }

                if (domainIdx >= 0)
                {
                    return CreateHostUri(areaDomains[domainIdx], options.Path);
                }
                else
                {
                    var defaultHost = GetDefaultHost(options);                    
                    return CreateHostUri(defaultHost, options.Path);
                }
            }
        }

        public void OnException(HttpRequestOptions options, IHttpResult result)
        {
            string auto;
            options.Settings.TryGetValue("WebExceptionAutoNextAreaDomain", out auto);
            // A setting of "0" turns off automatic domain switching for this request.
            if(!string.IsNullOrEmpty(auto) && auto == "0")
            {
                return;
            }
            if (areaDomains == null || !areaDomains.Any()) return;
            if (domainIdx >= areaDomains.Count)
            {
                return;
            }
            // Only WebException failures count toward switching; other exceptions leave the
            // current domain in place.
            var webExc = result.LastException as System.Net.WebException;
            if (webExc != null)
            {
                if (result.Attempt % MaxRetryCount == 0)
                {
                    NextAreaDomains(options);
                }
            }
        }

        public string GetDefaultHost(HttpRequestOptions options)
        {         
            // A custom context path is tried first; if absent or not in the table, the first API
            // path segment is looked up, and null is returned when neither matches.
            var customContextPath = ContextPathHelper.GetCustomContextPath(options);
            string host;
            if (!string.IsNullOrEmpty(customContextPath) && _defaultHosts.TryGetValue(customContextPath, out host))
            {
                return host;
            }            
            var apiContextPath = ContextPathHelper.GetApiFirstPath(options);
            _defaultHosts.TryGetValue(apiContextPath, out host);
            return host;
        }
    }
}
