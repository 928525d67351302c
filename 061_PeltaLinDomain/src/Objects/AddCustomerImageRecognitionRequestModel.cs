/*
 * Sends a batch of customer image-recognition log entries in one request; each
 * AddCustomerImageRecognitionLog holds the user, record uid, time, result code, customer and image
 * URL.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class AddCustomerImageRecognitionRequestModel : BaseApiModel
    {
        public List<AddCustomerImageRecognitionLog> logs { get; set; }
    }

    public class AddCustomerImageRecognitionLog
    {
        public long userId { get; set; }
        public long uid { get; set; }
        public DateTime datetime { get; set; }
        public int resultCode { get; set; }
        public long customerUid { get; set; }
        public string imageUrl { get; set; }
    }
}
