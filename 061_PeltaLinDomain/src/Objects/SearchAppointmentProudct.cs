/*
 * Search input for appointment products: a keyword and an optional category uid.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class SearchAppointmentProudct
    {
        public string keyWord { get; set; }
        public long? categoryUid { get; set; }
    }
}
