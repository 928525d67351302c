/*
 * Request that carries one AppointmentModel; the Owner constructor copies the owner's Account and
 * Password into the inherited fields.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class AppointmentRequestModel : BaseApiModel
    {
        public AppointmentRequestModel() { }
        public AppointmentRequestModel(Owner user)
        {
            Account = user.Account;
            Password = user.Password;
        }
        /// <summary>
        /// 预约
        /// </summary>
        public AppointmentModel appointment { get; set; }
    }
}
