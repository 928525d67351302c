/*
 * Calls WriteOffServices through the object container, resolved as IWriteOffService, for
 * group-purchase, plain-order and bargain-order write-offs. The store-API client is replaced by a
 * recorder whose reply each test sets first. Each test then checks three things: the boolean or
 * object returned, the message built from the server's reply, and the path and JSON body the
 * service sent. The mappings are put in place in the constructor and removed in Dispose, so each
 * test instance gets its own recorder.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using Xunit;

namespace PeltaLin.Tests.Modules.BackOffice
{
    using ApiResult = PeltaLin.Domain.Objects.ApiResult;
    using IApiSignature = PeltaLin.Domain.Services.IApiSignature;

    // WriteOffServices as the write-off module maps and the WriteOff view models call it. The store
    // back end is not here, so the test maps a double at the store-API client (IStoreApiServices):
    // it records the path and the JSON body and answers with the reply JSON given.
    [Collection("Domain database")]
    public class WebOrderWriteOffTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so Paths and Bodies start empty and index 0 is
        /// always that test's first request.
        /// </summary>
        private readonly StoreApi api = new StoreApi();
        private readonly PeltaLin.Tests.PosTouch.TillStart till = new PeltaLin.Tests.PosTouch.TillStart();

        public WebOrderWriteOffTests()
        {
            // The delegate hands back this same instance on every resolution, so every call the
            // service makes lands in this test's lists.
            InstanceFactory.Current.MapDelegateIfExitReplace<IStoreApiServices>(() => api);
            InstanceFactory.Current.MapDelegateIfExitReplace<IWriteOffService>(() => new WriteOffServices());
        }

        public void Dispose()
        {
            // Removing both mappings keeps later tests in the shared collection from resolving
            // this test's recorder or service.
            InstanceFactory.Current.RemoveMap<IStoreApiServices>(null);
            InstanceFactory.Current.RemoveMap<IWriteOffService>(null);
            till.Dispose();
        }

        [Fact]
        public void GroupPurchaseOrder_IsWrittenOffByItsUid()
        {
            // A status of 2 is the reply this service takes as success, as the true result shows.
            api.Reply = "{\"status\":2}";
            string msg;
            Assert.True(ObjectsContainer.GetObject<IWriteOffService>(false).WriteOffGroupPurchaseOrder("4711", out msg));

            Assert.Equal("peltalin-api2/grouppurchase/v1/groupPurchase/verification", api.Paths[0]);
            // The uid passed as the string 4711 is sent as a JSON number.
            Assert.Contains("\"purchaseOrderUid\":4711", api.Bodies[0]);
        }

        [Fact]
        public void WriteOffRefusedByServer_IsFalseWithTheServersMessage()
        {
            // The refusal carries both a message and a messages array, to show how the two are
            // combined.
            api.Reply = "{\"status\":0,\"message\":\"already used\",\"messages\":[\"order 9\"]}";
            string msg;
            Assert.False(ObjectsContainer.GetObject<IWriteOffService>(false).WriteOffOrder("NO9", out msg));

            // The service joins message and each entry of messages with semicolons: already used
            // plus order 9 gives already used;order 9.
            Assert.Equal("already used;order 9", msg);
            Assert.Equal("peltalin-api2/pos/v1/productOrder/completeOrder", api.Paths[0]);
            Assert.Contains("\"orderNo\":\"NO9\"", api.Bodies[0]);
        }

        [Fact]
        public void BargainDetail_IsTheServersData_OrNullWhenRefused()
        {
            var service = ObjectsContainer.GetObject<IWriteOffService>(false);
            // A success reply with a data object is deserialized into the detail, so
            // productOrderNo comes straight from the reply.
            api.Reply = "{\"status\":2,\"data\":{\"uid\":12,\"productOrderNo\":\"P1\"}}";
            var detail = service.QueryBargainOrderDetail(12);
            Assert.Equal("P1", detail.productOrderNo);
            Assert.Contains("\"bargainOrderUid\":12", api.Bodies[0]);

            api.Reply = "{\"status\":0,\"message\":\"none\"}";
            // With status 0 the same call yields null instead of a detail, even though the reply
            // has a message.
            Assert.Null(service.QueryBargainOrderDetail(13));
        }

        // also used by ExpressServiceAddressListTests (order API)
        internal class StoreApi : IStoreApiServices
        {
            /// <summary>
            /// The JSON every recorded request is answered with; tests set it before calling, and
            /// it can change between calls within one test.
            /// </summary>
            public string Reply;
            /// <summary>
            /// Paths and Bodies grow in step, one entry each per recorded call, so the same index
            /// pairs a path with its body.
            /// </summary>
            public readonly List<string> Paths = new List<string>();
            public readonly List<string> Bodies = new List<string>();

            /// <summary>
            /// Records the path and the content serialized with JsonHelper, so Bodies holds the
            /// JSON the tests search with Contains. It then deserializes Reply into the requested
            /// result type; timeout, cancel and the optional arguments are ignored.
            /// </summary>
            public TResult DoJavaApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5120, int setRetryTimes = 2, bool disableDispatchAreaDomains = false)
                where TApiModel : BaseApiModel where TResult : ApiResult, new()
            {
                Paths.Add(apiPath);
                Bodies.Add(JsonHelper.ToJson(content));
                return JsonHelper.ToObject<TResult>(Reply);
            }

            /// <summary>
            /// Every entry point except DoJavaApiRequest and DoOrderApiRequest throws
            /// NotSupportedException, so a service call through any other path fails the test
            /// instead of passing silently.
            /// </summary>
            public string DoRequest(string url, string query, int timeout = 3000, int setRetryTimes = 2, IApiSignature apiSignature = null) { throw new NotSupportedException(); }
            public TResult DoRequest<TApiModel, TResult>(string host, string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5120, int setRetryTimes = 2, bool disableDispatchAreaDomains = false) where TResult : ApiResult, new() where TApiModel : BaseApiModel { throw new NotSupportedException(); }
            public TResult DoRequest<TResult>(string host, string apiPath, string content, int timeout, ref Delegate cancelDelegate, int gzipLimitSize = 5120, int setRetryTimes = 2, bool disableDispatchAreaDomains = false, IApiSignature apiSignature = null) where TResult : ApiResult, new() { throw new NotSupportedException(); }
            public string DoJavaApiRequestForH5(string apiPath, string content, int timeout, ref Delegate cancel, int gzipLimitSize = 5120, int setRetryTimes = 2, bool disableDispatchAreaDomains = false) { throw new NotSupportedException(); }
            public string DoStoreApiRequestForH5(string apiPath, string content, int timeout, ref Delegate cancel, int gzipLimitSize = 5120, int setRetryTimes = 2, bool disableDispatchAreaDomains = false) { throw new NotSupportedException(); }
            public TResult DoStoreApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5120, int setRetryTimes = 2, bool disableDispatchAreaDomains = false) where TApiModel : BaseApiModel where TResult : ApiResult, new() { throw new NotSupportedException(); }
            /// <summary>
            /// Order-API calls are forwarded to DoJavaApiRequest, so they are recorded and answered
            /// the same way, dropping the gzip, retry and dispatch arguments.
            /// </summary>
            public TResult DoOrderApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5120, int setRetryTimes = 2, bool disableDispatchAreaDomains = false) where TApiModel : BaseApiModel where TResult : ApiResult, new() { return DoJavaApiRequest<TApiModel, TResult>(apiPath, content, timeout, ref cancel); }
            public TResult DoCouponServiceApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5120, int setRetryTimes = 2, bool disableDispatchAreaDomains = false) where TApiModel : BaseApiModel where TResult : ApiResult, new() { throw new NotSupportedException(); }
            public TResult DoPCCServiceApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5120, int setRetryTimes = 2, bool disableDispatchAreaDomains = false) where TApiModel : BaseApiModel where TResult : ApiResult, new() { throw new NotSupportedException(); }
            public TResult DoKDSServiceApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5120, int setRetryTimes = 2, bool disableDispatchAreaDomains = false) where TApiModel : BaseApiModel where TResult : ApiResult, new() { throw new NotSupportedException(); }
            public TResult DoAreaWinApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5120, int setRetryTimes = 2, bool disableDispatchAreaDomains = false) where TApiModel : BaseApiModel where TResult : ApiResult, new() { throw new NotSupportedException(); }
            public TResult DoOrderNumberApiRequest<TApiModel, TResult>(string apiPath, TApiModel content, int timeout, ref Delegate cancel, int gzipLimitSize = 5120, int setRetryTimes = 2, bool disableDispatchAreaDomains = false) where TApiModel : BaseApiModel where TResult : ApiResult, new() { throw new NotSupportedException(); }
            public bool RefreshAccessToken(string account, string oldToken, out string token) { throw new NotSupportedException(); }
            public bool RefreshAccessToken(string account, string oldToken, out string token, IApiSignature apiSignature) { throw new NotSupportedException(); }
            public TResult DoRequestByGet<TResult>(string url, int timeout = 3000) { throw new NotSupportedException(); }
        }
    }
}
