namespace PosTouch.P
{
    /// <summary>
    /// How a labelled order reaches its customer (a cashier label's DeliverType, as the label
    /// readers test it: 0 delivered, 1 and 2 collected, 3 reserved). A till sale is collected in
    /// the store.
    /// </summary>
    public enum DeliveryType
    {
        ComingModel = 1
    }
}
