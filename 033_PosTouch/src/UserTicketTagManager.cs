/*
 * Static entry points that return the enabled user ticket tags and tag groups by passing straight
 * through to UserTicketTagService, with no caching or filtering of their own.
 */
using PeltaLin.Domain.Objects;
using PosTouch.BLL;
using System.Collections.Generic;

namespace PosTouch
{
    public class UserTicketTagManager
    {
        /// <summary>
        /// 获取所有启用的自定义标签
        /// </summary>
        /// <returns></returns>
        public static List<UserTicketTag> GetAllEnableUserTicketTags()
        {
            return UserTicketTagService.GetAllEnableUserTicketTags();
        }
        /// <summary>
        /// 获取所有启用的自定义标签集合
        /// </summary>
        /// <returns></returns>
        public static List<UserTicketTagGroup> GetAllEnableUserTicketTagGroups()
        {
            return UserTicketTagService.GetAllEnableUserTicketTagGroups();
        }
    }
}
