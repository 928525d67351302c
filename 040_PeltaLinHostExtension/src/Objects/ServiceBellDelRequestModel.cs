/*
 * Carries a list of uids that starts as an empty list, not null.
 */
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    public class ServiceBellDelRequestModel
    {
        public List<long> Uids { get; set; } = new List<long>();
    }
}
