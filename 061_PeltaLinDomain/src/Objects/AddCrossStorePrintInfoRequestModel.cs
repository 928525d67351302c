/*
 * Request body that carries a batch of print jobs, each a CrossStorePrintInfo.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class AddCrossStorePrintInfoRequestModel : BaseApiModel
    {
        public List<CrossStorePrintInfo> printInfos { get; set; }
    }
}
