/*
 * Reads setting plans and their items. It also turns notice plans into a map from uid to time,
 * returning the plan name through an out parameter, and stamps update times on plans.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IClientSystemSettingPlanRepository
    {
        /// <summary>
        /// 获取通知时间方案的方案数据,并返回方案的名称
        /// </summary>
        /// <param name="planUids"></param>
        /// <param name="planName">通知方案的名称</param>
        /// <returns>key为方案Uid, value为通知时间</returns>
        Dictionary<long, DateTime> GetNoticePlanList(long[] planUids, out string planName);

        IEnumerable<ClientSystemSettingPlan> GetPlanList();

        /// <summary>
        /// planUid picks the plan whose items are returned, while GetPlanList supplies the plans
        /// themselves.
        /// </summary>
        IEnumerable<ClientSystemSettingPlanItem> GetItems(long planUid);
      
        /// <summary>
        /// 设置游客提醒配置方案更新时间
        /// </summary>
        /// <param name="planUids"></param>
        void SetUpdateTime(IEnumerable<long> planUids);
    }
}
