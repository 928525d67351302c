/*
 * Request for one customer's deposits by customer uid, with credentials copied from the Owner.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch
{
    [Serializable]
    class QureyDepositModel : BaseApiModel
    {
        public QureyDepositModel() { }

        public QureyDepositModel(Owner vUser, long cUid) {
            account = vUser.Account;
            password = vUser.Password;
            customerUid = cUid;
        }

        public long customerUid { get; set; }

    }
}
