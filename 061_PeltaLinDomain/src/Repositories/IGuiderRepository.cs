/*
 * Reads guider records and their tags, tag mappings, tag groups, positions and schedule data,
 * optionally narrowed by product uid.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Persistence;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IGuiderRepository
    {
        /// <summary>
        /// 获取所有导购信息
        /// </summary>
        /// <param name="productUId"></param>
        /// <param name="isGetGuiderStatus"></param>
        /// <returns></returns>
        IEnumerable<Guider> GetGuiders(long? productUId = null, bool isGetGuiderStatus = false);

        Guider GetGuiderByUId(long uId);

        /// <summary>
        /// Returns guiders, tags and tag mappings from one call through out parameters. It takes
        /// the same product filter and status flag as GetGuiders, so callers can join the three
        /// sets themselves.
        /// </summary>
        void GetGuiderAndTagsAndTagMapping(long? productUId, bool isGetGuiderStatus,
            out IEnumerable<Guider> guiders, out IEnumerable<GuiderTag> guiderTags, out IEnumerable<GuiderTagMapping> guiderTagMappings);
        IEnumerable<GuiderTag> GetGuiderTagAll();
        IEnumerable<GuiderTagMapping> GetGuiderTagMappingAll();
        IEnumerable<GuiderScheduleSetting> GetGuiderScheduleSettingAll();
        IEnumerable<GuiderScheduleRuleItem> GetGuiderScheduleRuleItemAll();
        /// <summary>
        /// When called with no argument, the group name defaults to the literal in the signature.
        /// </summary>
        IEnumerable<GuiderTagGroup> GetGuiderTagGroup(string name = "角色");
        IEnumerable<GuiderPosition> GetGuiderPositionAll();
        IEnumerable<Guider> GetGuiderByTag(string tagName);
    }
}
