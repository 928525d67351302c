/*
 * Request and response models for packing products into a case product. The request names the pack
 * uid, the target product uid and quantity, plus sync-version and operation-type strings. The
 * response lists product uids, each with a buy price and stock.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class PackProductRequestModel : BaseApiModel
    {
        public decimal packToCaseProductQuantity { get; set; }
        public long packToCaseProductUid { get; set; }
        public long packUid { get; set; }
        public string syncVersion { get; set; }
        public string operateType { get; set; }
    }
    [Serializable]
    public class PackProductResponseModel : ApiResult
    {
        public List<PackProductResponseDto> data { get; set; }
    }
    [Serializable]
    public class PackProductResponseDto
    {
        public decimal buyPrice { get; set; }
        public long productUid { get; set; }
        public decimal stock { get; set; }
    }
}
