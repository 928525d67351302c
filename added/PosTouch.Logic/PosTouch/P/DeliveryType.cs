namespace PosTouch.P
{
    /// <summary>
    /// How the order of a label reaches its customer (the labels' DeliverType, as the web order receipt
    /// numbers it: 0 delivered, 1 eaten in the store, 2 picked up).
    /// </summary>
    public enum DeliveryType
    {
        Delivery = 0,
        ComingModel = 1,
        SelfPickup = 2,
    }
}
