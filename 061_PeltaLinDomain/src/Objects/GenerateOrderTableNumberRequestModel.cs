/*
 * Serializable request that extends BaseApiModel with an order sn, a web number and a delivery
 * platform string.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    [System.Serializable]
    public class GenerateOrderTableNumberRequestModel : BaseApiModel
    {
        public string sn { get; set; }
        public string webNo { get; set; }

        public string deliveryPlatform { get; set; }
    }

}
