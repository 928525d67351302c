/*
 * Checks ContextPathHelper's matching of a request to context paths: the first segment of Path
 * matches case-insensitively even without a leading slash, and a CustomContextPath setting adds a
 * second path that also matches.
 */
using PeltaLin.Infrastructure.Net.Http;
using PeltaLin.SystemModule.Api;
using Xunit;

namespace PeltaLin.Tests.Modules.BackOffice
{
    public class SystemApiContextPathTests
    {
        [Fact]
        public void RequestMatchesByItsPath_OrByTheConfiguredCustomContextPath()
        {
            var options = new HttpRequestOptions { Path = "Data_Report/upload" };
            Assert.True(ContextPathHelper.IsRequestContextOption(options, new[] { "/data_report/" }));
            Assert.False(ContextPathHelper.IsRequestContextOption(options, new[] { "/api/" }));

            options.Settings["CustomContextPath"] = "API/";
            Assert.True(ContextPathHelper.IsRequestContextOption(options, new[] { "/api/" }));
            // GetApiFirstPath still derives from Path, lower-cased and wrapped in slashes,
            // ignoring the custom setting.
            Assert.Equal("/data_report/", ContextPathHelper.GetApiFirstPath(options));
        }
    }
}
