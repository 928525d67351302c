using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A product a member keeps in store (a deposit), as the take-deposit form lists it and the
    /// customer request carries it (RequestCustomerArgs.CustomerProductDepositItem). Held in no part;
    /// its fields are the ones its callers read, named as the server's deposit rows name them
    /// (PosTouch's CustomerProductDeposit).
    /// </summary>
    [Serializable]
    public class CustomerProductDepositItem
    {
        public long uid { get; set; }

        public int chargeUserId { get; set; }

        public int customerUserId { get; set; }

        public long customerUid { get; set; }

        public long productUid { get; set; }

        public decimal quantity { get; set; }

        public long baseProductUnitUid { get; set; }

        public string depositStoreName { get; set; }

        public string remark { get; set; }
    }
}
