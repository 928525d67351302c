/*
 * Shared customer-selector handler for the shopping cart panel. It accepts every customer change,
 * stores the chosen customer in Customer.Current and in the cart instance, and refreshes the main
 * form. It also exposes an IsOpen flag with change notification and a PNG-backed image for the
 * panel.
 */
using PosTouch.ViewModels;
using System.Windows.Media.Imaging;
using System.Drawing.Imaging;
using PosTouch.Member;
using System.Linq;
using PeltaLin.Core;
using System.ComponentModel;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch._Model;
using System.Windows;
using PosTouch.Views.Pages;

namespace PosTouch.Views.ChildViews.ShoppingcartPage
{
    public class CustomerPanelSelectorActionHander : Bindable, ICustomerPanelSelectorActionHander
    {
        /// <summary>
        /// Single shared instance, created closed; shoppingcartInstance must be assigned before
        /// customer changes reach it.
        /// </summary>
        public static CustomerPanelSelectorActionHander Current { get; set; } = new CustomerPanelSelectorActionHander() { IsOpen = false };
        internal ShoppingcartInstance shoppingcartInstance;
        #region ICustomerSelectorActionHander 成员 

        public bool ChangeCustomer(Customer customer, out string msg)
        {
            // Always accepts and produces no message.
            msg = string.Empty;
            return true;
        }

        public bool OnCustomerChanging(Customer currentCustomer, Customer newCustomer)
        {
            return true;
        }

        public void OnCustomerChanged(Customer previousCustomer, Customer currentCustomer)
        {
            // Sets the global customer first, then syncs the cart with SyncCheckout, then
            // refreshes the main form's customer display.
            Customer.Current = currentCustomer;
            this.shoppingcartInstance.SetCustomer(currentCustomer, ShoppingcartCheckoutMode.SyncCheckout);
            (Pages.ShoppingcartPage.Current.CurrentForm as frmMain).refreshCustomer(true, false);
        }

        /// <summary>
        /// This explicit implementation always returns null.
        /// </summary>
        Customer ICustomerSelectorActionHander.Customer
        {
            get { return null; }
        }

        public void OpenDetail(Customer customer)
        {
            using (var frm = new frmCustomer())
            {
                frm.SelectedCustomer = customer;
                // FromType is set to 3 before the dialog opens, and the form is disposed once the
                // dialog closes.
                frm.FromType = 3;
                frm.ShowDialogEx();
            }
        }

        public bool UnSelectCustomer(out string msg)
        {
             // Clears the customer with Customer.Empty rather than null, in the same order of
             // steps as OnCustomerChanged.
             Customer.Current = Customer.Empty;
            this.shoppingcartInstance.SetCustomer(Customer.Empty, ShoppingcartCheckoutMode.SyncCheckout);
            msg = string.Empty;
            (Pages.ShoppingcartPage.Current.CurrentForm as frmMain).refreshCustomer(true, false);
            return true;
        }
        #endregion
        public bool IsOpen
        {
            get
            {
                return isOpen;
            }
            set
            {
                isOpen = value;
                this.RaiseNotifyPropertyChanged("IsOpen");
            }
        }

        private bool isOpen;

        public BitmapImage CheckImageSource
        {
            get
            {
                // Re-encodes the resource bitmap as PNG bytes on each read, so every get returns a
                // new BitmapImage.
                var image = Properties.Resources.OpenRight;
                if (image == null) return null;
                byte[] imagedata;
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    image.Save(ms, ImageFormat.Png);
                    imagedata = ms.ToArray();
                }
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = new System.IO.MemoryStream(imagedata);
                // OnLoad reads the whole stream during EndInit, so the image does not depend on
                // the stream afterwards.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                return bitmapImage;
            }
        }

    }
}
