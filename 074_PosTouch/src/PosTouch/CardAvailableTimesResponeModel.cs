/*
 * Response body on NewJsonResult whose data holds a list of CustomerPassProduct entries.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class CardAvailableTimesResponeModel : NewJsonResult
    {
        public List<CustomerPassProduct> data { get; set; }
    }
}
