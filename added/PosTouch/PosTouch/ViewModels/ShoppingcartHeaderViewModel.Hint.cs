namespace PosTouch.ViewModels
{
    public partial class ShoppingcartHeaderViewModel
    {
        /// <summary>
        /// The notices a main page's header shows when the page opens: the network notice while the machine has
        /// no network.
        /// </summary>
        public void DefultOpenHint()
        {
            IsShowNetMsg = !System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
