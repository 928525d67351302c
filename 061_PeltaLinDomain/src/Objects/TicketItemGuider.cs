/*
 * TicketItemGuider extends Guider with ticket text that shows the name, an optional job number and
 * the phone number.
 */
using System;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class TicketItemGuider : Guider
    {
        public string JobNumberAndNamePhoneTxt
        {
            get
            {
                string name;
                if (!string.IsNullOrEmpty(JobNumber))
                {
                    name = $"{Name}/{JobNumber}";
                }
                else
                {
                    name = Name;
                }
                // With Name "A", JobNumber "007" and LeftSpace 0, the text is "A/007" followed by
                // two spaces and Tel. A nonzero LeftSpace instead passes the name through
                // PadRightWhileDouble before Tel is appended.
                if (LeftSpace == 0)
                    return name + "  " + Tel;
                else
                    return name.PadRightWhileDouble(LeftSpace) + Tel;
            }
        }

        public int LeftSpace { get; set; }
    }
}
