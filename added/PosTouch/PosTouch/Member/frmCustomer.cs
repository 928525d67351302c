using System;
using System.Windows.Forms;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;

namespace PosTouch.Member
{
    /// <summary>
    /// The member window of the till (opened by the last-member button, the prepaid card sale and the cart's member
    /// panel): it shows SelectedCustomer's details in the member module's detail window (RequestCustomerDetailEvent,
    /// owned by this form) and closes when that window does. A member the detail window hands back becomes the
    /// till's current member (GlobalProperty.CURRENTCUSTOMER) and the form's SelectedCustomer, with DialogResult OK.
    /// FromType tells where the window was opened from.
    /// </summary>
    public class frmCustomer : Form
    {
        public frmCustomer()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Opacity = 0;
        }

        public Customer SelectedCustomer { get; set; }

        public int FromType { get; set; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            DialogResult = ShowDetail() ? DialogResult.OK : DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Asks the member module for the detail window of SelectedCustomer; returns whether it handed a member back.
        /// </summary>
        internal bool ShowDetail()
        {
            if (SelectedCustomer == null)
            {
                return false;
            }
            var args = new RequestCustomerDetailArgs
            {
                Customer = SelectedCustomer,
                SelectorStyle = CustomerDetailOperationType.Default,
                OwnerHandle = IsHandleCreated ? Handle : IntPtr.Zero
            };
            new RequestCustomerDetailEvent().RaiseEvent(args);
            if (!args.IsSuccess || args.Customer == null)
            {
                return false;
            }
            SelectedCustomer = args.Customer;
            GlobalProperty.CURRENTCUSTOMER = args.Customer;
            return true;
        }
    }
}
