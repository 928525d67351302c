/*
 * Owner subtype that adds a list of SdkTicket entries, which is null until set.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class SdkReverseTicket : Owner
    {
        public List<SdkTicket> sdkTickets { get; set; }
    }
}
