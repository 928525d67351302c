/*
 * Request body that attaches a list of tag uids to one member. Neither constructor creates
 * tagUids, so it is null until the caller assigns it.
 */
using System;
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class PasteCustomerTagsModel : BaseApiModel
    {
        public PasteCustomerTagsModel()
        {
        }
        public PasteCustomerTagsModel(Owner user)
        {
            account = user.Account;
            password = user.Password;
        }
        public long customerUid { get; set; }

        public List<long> tagUids { get; set; }
    }
}
