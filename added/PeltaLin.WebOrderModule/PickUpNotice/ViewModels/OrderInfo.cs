namespace PeltaLin.WebOrderModule.PickUpNotice.ViewModels
{
    /// <summary>
    /// An order picked for a pick-up notice (held in no part; written from PickUpNoticeViewModel):
    /// its id, by which selections are matched, and its number, which the notice is sent for.
    /// </summary>
    public class OrderInfo
    {
        public OrderInfo(long orderId, string orderNo)
        {
            OrderId = orderId;
            OrderNo = orderNo;
        }

        public long OrderId { get; private set; }

        public string OrderNo { get; private set; }
    }
}
