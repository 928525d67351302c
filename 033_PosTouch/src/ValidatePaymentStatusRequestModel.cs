/*
 * Request body that asks for the payment status of several orders in one call, each named by pay
 * method and local order number.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class ValidatePaymentStatusRequestModel: BaseApiModel
    {
        public ValidatePaymentStatusRequestModel() { }

        public ValidatePaymentStatusRequestModel(Owner user) {
            account = user.Account;
            password = user.Password;
        }
        public List<ValidateOrder> orders { get; set; }
    }

    /// <summary>
    /// One order to check; the pay method and local order number together identify it.
    /// </summary>
    [Serializable]
    class ValidateOrder
    {
        public string paymethod { get; set; }
        public string localOrderNo { get; set; }
    }
}
