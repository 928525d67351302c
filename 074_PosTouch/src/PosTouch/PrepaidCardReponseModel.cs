/*
 * Response on NewJsonResult whose data wraps one PrepaidCardResult.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class PrepaidCardReponseModel : NewJsonResult
    {
        public PrepaidCardResult data { get; set; }
    }
}
