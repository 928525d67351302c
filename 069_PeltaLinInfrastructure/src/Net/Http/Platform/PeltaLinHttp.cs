/*
 * Builds preconfigured HttpRequestOptions for two endpoints. UseFileSite returns new GET options
 * aimed at a fixed host. UsePeltaLinApi looks up the IHttpPlatformFactory registered under
 * PELTALIN_API and has CreateOptions copy onto the new options that factory's signature, URI
 * builder, exception and result handlers, and execution wrapper.
 */
using PeltaLin.Core;
using PeltaLin.Infrastructure.Net.Http.Linq;

namespace PeltaLin.Infrastructure.Net.Http.Platform
{
    public static class PeltaLinHttp
    {
        #region 属性

        public const string PELTALIN_API = "PeltaLinApi";

        #endregion

        #region 公共方法

        public static HttpRequestOptions UseFileSite()
        {
            var url = "https://file.peltalin.example";
            // Creates a new options object on each call, so one caller's changes do not affect
            // others.
            var httpOptions= new HttpRequestOptions();
            httpOptions.SetSchemeAndHost(url)
               .HttpGet();
            return httpOptions;
        }


        /// <summary>
        /// Resolves the factory registered under PELTALIN_API; the meaning of the false argument
        /// lies with InstanceFactory.
        /// </summary>
        public static HttpRequestOptions UsePeltaLinApi()
        {
            var peltaLinStoreApiFactory = InstanceFactory
                .Current
                .GetInstance<IHttpPlatformFactory>(PELTALIN_API, false);

            return CreateOptions(peltaLinStoreApiFactory);
        }

        #endregion

        #region 私有方法

        private static HttpRequestOptions CreateOptions(IHttpPlatformFactory storeApiFactory)
        {
            var options = storeApiFactory.CreateOptions();
            options.Signature = storeApiFactory.GetSignature();
            options.UriBuilder = storeApiFactory.GetUriBuilder();
            options.ExceptionHandler = storeApiFactory.GetExceptionHandler();
            options.ResultHandler = storeApiFactory.GetResultHandler();
            options.ExecutionWrapper = storeApiFactory.GetExecutionWrapper();
            // Set last, so POST replaces any method the factory's options carried.
            options.HttpPost();

            return options;
        }

        #endregion
    }
}
