/*
 * Request body that waits on a customer's QR-code payment, identified by the local order number
 * and sent with the owner's credentials.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch
{
    [Serializable]
    class WaitForUserQrCodePayingRequestModel : BaseApiModel
    {
        public WaitForUserQrCodePayingRequestModel() { }

        public WaitForUserQrCodePayingRequestModel(Owner vUser)
        {
            this.account = vUser.Account;
            this.password = vUser.Password;
        }

        public string localOrderNo { get; set; }
    }
}
