/*
 * Carries a list of ServiceBell objects that starts as an empty list rather than null.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    public class ServiceBellAddRequestModel
    {
        public List<ServiceBell> ServiceBells { get; set; } = new List<ServiceBell>();
    }

}
