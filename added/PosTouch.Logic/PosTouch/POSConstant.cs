namespace PosTouch
{
    /// <summary>
    /// Product uids of the placeholder lines an order can carry besides its goods: the order's
    /// remark line and the free tip line (no part holds their numbers; they are chosen in the
    /// style of the seat-fee and service-fee line uids). Labels and kitchen tickets skip them.
    /// </summary>
    public static class POSConstant
    {
        public const long PlaceOrderRemarkProductUid = 777712388869477777L;

        public const long FreeTipUid = 666612388869476666L;
    }
}
