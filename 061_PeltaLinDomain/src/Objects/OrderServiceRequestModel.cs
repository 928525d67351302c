/*
 * Request body that pairs one order number with the fields BaseApiModel contributes.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class OrderServiceRequestModel : BaseApiModel
    {
        public string orderNo { get; set; }

    }
}
