/*
 * Request body that asks for a customer's shopping cards, carrying the owner's credentials and the
 * customer uid.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using System;

namespace PosTouch
{
    [Serializable]
    class ShoppingCardRequestModel : BaseApiModel
    {
        public ShoppingCardRequestModel() { }
        public ShoppingCardRequestModel(Owner user)
        {
            this.account = user.Account;
            this.password = user.Password;
        }
        public long customerUid { get; set; }
        /// <summary>
        /// Returns the object's JSON form, so logging or string use shows the request body.
        /// </summary>
        public override string ToString()
        {
            return this.ToJson();
        }
    }
}
