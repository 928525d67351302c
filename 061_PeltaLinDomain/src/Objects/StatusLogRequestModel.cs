/*
 * Request body that carries a list of order numbers paired with one status string.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class StatusLogRequestModel : BaseApiModel
    {
        public List<string> orderNoList { get; set; }
        public string status { get; set; }

    }
}
