namespace PosTouch.ViewModels.Payments
{
    /// <summary>
    /// What the store-order payment context reaches for its submit (ViewController.GalvoNiaager in
    /// StoreOrderPaymentCaculateContext.cs); written from that caller.
    /// </summary>
    public class StoreOrderViewController
    {
        public StoreOrderViewController()
        {
            GalvoNiaager = new StoreOrderGalvoNiaager();
        }

        public StoreOrderGalvoNiaager GalvoNiaager { get; private set; }
    }
}
