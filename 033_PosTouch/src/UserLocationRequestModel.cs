/*
 * Request body that carries only the owner's credentials, asking for the user's location.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch
{
    [Serializable]
    class UserLocationRequestModel : BaseApiModel
    {
        public UserLocationRequestModel() { }
        public UserLocationRequestModel(Owner user)
        {
            this.account = user.Account;
            this.password = user.Password;
        }
    }
}
