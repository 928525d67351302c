/*
 * Request carrying one hang order to be saved online.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class SaveHangOrderInOnlineRequestModel : BaseApiModel
    {
        public HangOrderTemp hangOrderTemp { get; set; }
    }
}
