/*
 * Links a customer to a guider and copies the guider's name, phone and job number. Both timestamps
 * are nullable, so unset times stay null instead of DateTime.MinValue.
 */
using System;
namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CustomerFllowupGuiders
    {
        public DateTime? createDateTime { get; set; }

        public long customerUid { get; set; }

        public long guiderCreaterUserId { get; set; }

        public long guiderJobNumber { get; set; }

        public string guiderName { get; set; }

        public string guiderTel { get; set; }

        public long guiderUid { get; set; }

        public long uid { get; set; }

        public DateTime? updateDateTime { get; set; }

        public long userId { get; set; }
    }
}
