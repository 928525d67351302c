/*
 * Request body for setting the enable status of a list of products, identified by their UIDs.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [System.Serializable]
    public class UpdateProductStatusRequestModel : BaseApiModel
    {
        /// <summary>修改状态的商品的UID列表</summary>
        public List<long> productUids { get; set; }

        /// <summary>商品状态</summary>
        public int enable { get; set; }
    }
}
