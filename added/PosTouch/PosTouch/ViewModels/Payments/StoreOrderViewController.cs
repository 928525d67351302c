namespace PosTouch.ViewModels.Payments
{
    /// <summary>
    /// What the store-order payment context reaches for its submit (ViewController.Manager in
    /// StoreOrderPaymentCaculateContext.cs); written from that caller.
    /// </summary>
    public class StoreOrderViewController
    {
        public StoreOrderViewController()
        {
            Manager = new StoreOrderManager();
        }

        public StoreOrderManager Manager { get; private set; }
    }
}
