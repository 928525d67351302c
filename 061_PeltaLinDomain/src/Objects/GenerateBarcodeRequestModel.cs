/*
 * Request body for barcode generation, carrying a category UID and an optional app ID on top of
 * BaseApiModel.
 */
using Newtonsoft.Json;
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class GenerateBarcodeRequestModel : BaseApiModel
    {
        /// <summary>商品分类UID</summary>
        public long categoryUid { get; set; }

        /// <summary>商品所属应用ID</summary>
        public long? appId { get; set; }
    }
}
