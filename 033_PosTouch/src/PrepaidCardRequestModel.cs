/*
 * Request and response pair for a prepaid card lookup. The request sends the card number as a
 * string, and the response's data is a PrepaidCardResult.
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

        public PrepaidCardRequestModel(Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }

        /// <summary>
        /// 激活卡号
        /// </summary>
        public string number { get; set; }
    }

    [Serializable]
    class PrepaidCardReponseModel : NewJsonResult
    {
        public PrepaidCardResult data { get; set; }
    }
}
