/*
 * Request and response shapes for checking the payment status of a list of orders. The request
 * copies account and password from an Owner, and the response carries an OrderStatusResult.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Infrastructure.Log;

namespace PosTouch
{
    [Serializable]
    class ValidatePaymentStatusRequestModel : BaseApiModel
    {
        public ValidatePaymentStatusRequestModel()
        {

        }
        public ValidatePaymentStatusRequestModel(PeltaLin.Domain.Objects.Owner user)
        {
            this.account = user.Account;
            this.password = user.Password;
        }
        public List<ValidateOrder> orders { get; set; }

    }

    [Serializable]
    class ValidatePaymentStatusResponeModel : NewJsonResult
    {
        public OrderStatusResult result { get; set; }
    }
}
