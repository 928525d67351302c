/*
 * Internal API result whose result list holds pay plugin entries, each with an id, a type code and
 * content.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects.PayPlugin.ResponseModels
{
    internal class PayPluginResponseModel : ApiResult
    {
        public List<PayPluginInfo> result { get; set; }
    }

    internal class PayPluginInfo
    {
        public int id { get; set; }
        public int type { get; set; }
        public string content { get; set; }
    }
}
