using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The travelling guest a scanned pay code found (ThirdPayPosScanCodePaymentViewModel): the member
    /// the guest already is, or the invitation to register (the receipt prints its register code).
    /// Written from its callers: the customer the dialog gives back and whether it existed before.
    /// </summary>
    public class RecommendCustomerRegisterViewModel : Bindable
    {
        public RecommendCustomerRegisterViewModel(GuestInfo guestInfo)
        {
            GuestInfo = guestInfo;
            Customer = guestInfo?.Customer;
            CustomerHasExist = Customer != null && Customer.UId != 0;
        }

        public GuestInfo GuestInfo { get; }

        /// <summary>The member of the guest (null while the guest is not registered).</summary>
        public Customer Customer { get; set; }

        /// <summary>The guest was a member before the dialog.</summary>
        public bool? CustomerHasExist { get; set; }

        public string InviteInfo => GuestInfo?.InviteInfo;

        public string RegisterQRCodeURL => GuestInfo?.RegisterQRCodeURL;
    }
}
