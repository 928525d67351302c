/*
 * Asks to attach tags, each given by uid, to one customer baby, with the account and password
 * copied from an Owner.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class PasteCustomerBabyTagsRequestModel : BaseApiModel
    {
        public PasteCustomerBabyTagsRequestModel(Owner vUser)
        {
            this.account = vUser.Account;
            this.password = vUser.Password;
        }
        public long customerBabyUid { get; set; }
        /// <summary>
        /// Several tag uids can be sent in one request.
        /// </summary>
        public List<long> tagUids { get; set; }
    }
}
