/*
 * Request to assign a new table number to a hang order.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class UpdateTableNoRequestModel:BaseApiModel
    {
        public long hangOrderUid { get; set; }
        
        public string tableNo { get; set; }
    }
}
