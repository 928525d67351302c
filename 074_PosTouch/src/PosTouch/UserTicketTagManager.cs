/*
 * Gives code in this assembly the enabled user ticket tags and tag groups by passing straight
 * through to UserTicketTagService.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    public class UserTicketTagManager
    {
        internal static List<UserTicketTag> GetAllEnableUserTicketTags()
        {
            return UserTicketTagService.GetAllEnableUserTicketTags();
        }

        internal static List<UserTicketTagGroup> GetAllEnableUserTicketTagGroups()
        {
            return UserTicketTagService.GetAllEnableUserTicketTagGroups();
        }
    }
}
