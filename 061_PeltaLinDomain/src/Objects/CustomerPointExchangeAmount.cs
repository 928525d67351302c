/*
 * Plain serializable record pairing a customer's point exchange amount with an amount to exchange,
 * both held as whole longs.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CustomerPointExchangeAmount
    {
        public long UserId { set; get; }
        public long Uid { set; get; }
        public long PointExchangeAmount { set; get; }
        public long AmountToExchange { set; get; }
    }
}
