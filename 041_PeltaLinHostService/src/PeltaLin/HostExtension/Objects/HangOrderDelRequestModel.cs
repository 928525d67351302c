/*
 * Serializable request payload with table number, hang-order uid and order number as public
 * fields.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.HostExtension.Objects
{
    [Serializable]
    class HangOrderDelRequestModel: BaseApiModel
    {
        public string tableNo;
        public long hangOrderUid;

        public string orderNo;
    }
}
