/*
 * Request body that carries a prepaid card number string along with the credentials BaseApiModel
 * holds.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class PrepaidCardRequestModel : BaseApiModel
    {
        public PrepaidCardRequestModel()
        {

        }

        /// <summary>
        /// Only the credentials are filled in here, and number stays null until it is set.
        /// </summary>
        public PrepaidCardRequestModel(Owner vUser)
        {
            this.account = vUser.Account;
            this.password = vUser.Password;
        }

        public string number { get;set;}
    }
}
