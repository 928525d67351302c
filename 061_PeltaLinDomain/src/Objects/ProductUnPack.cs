/*
 * Request and response models for unpacking products. The request holds an UnPackDto, which names
 * the unpack uid and the items to unpack with their quantities, plus a sync-version string. The
 * response lists product uids, each with a buy price and stock.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class UnPackProductRequestModel:BaseApiModel
    {
        public UnPackDto unpackDto { get; set; }
        public string syncVersion { get; set; }
    }
    [Serializable]
    public class UnPackDto
    {
        public long unPackUid { get; set; }
        /// <summary>
        /// Several products can be unpacked in one request, each with its own decimal quantity.
        /// </summary>
        public List<UnPackItemDto> toUnpackItems { get; set; }

    }
    [Serializable]
    public class UnPackProductResponseModel : ApiResult
    {
        public List<UnPackProductResponseDto> data { get; set; }
    }
    [Serializable]
    public class UnPackProductResponseDto
    {
        public decimal buyPrice { get; set; }
        public long productUid { get; set; }
        public decimal stock { get; set; }
    }
    [Serializable]
    public class UnPackItemDto
    {
        public long productUid { get; set; }
        public decimal unpackQuantity { get; set; }
    }
}
