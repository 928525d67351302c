/*
 * Passes guider operations straight through to GuiderService, adding only guards for null input.
 * For add, delete and modify calls, a null entity or list returns true without touching the
 * service, so callers see a no-op as success. Other calls forward their arguments and return the
 * service result unchanged.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PosTouch.DAL;

namespace PosTouch
{
    internal static class GuiderManager
    {
        /// <summary>
        /// 添加营业员
        /// </summary>
        /// <param name="guider">实体对象</param> 
        internal static bool AddGuider(Guider guider)
        {
            // Null returns true, so callers treat a missing guider as nothing to add rather than
            // as a failure.
            if (guider == null)
                return true;
            return GuiderService.AddGuider(guider);
        }

        internal static bool AddGuiderList(List<Guider> guiderList)
        {
            // Only null is short-circuited; an empty list is still passed to the service.
            if (guiderList == null)
                return true;

            return GuiderService.AddGuiderList(guiderList);
        }

        /// <summary>
        /// 删除营业员
        /// </summary>
        /// <param name="guider">实体对象</param>
        internal static bool DeleteGuider(Guider guider)
        {
            if (guider == null)
                return true;
            return GuiderService.DeleteGuider(guider);
        }

        /// <summary>
        /// 根据唯一主键删除营业员
        /// </summary>
        /// <param name="uId">主键</param>
        internal static bool DeleteGuiderByUId(long uId)
        {
            return GuiderService.DeleteGuiderByUId(uId);
        }

        /// <summary>
        /// 批量逻辑删除营业员
        /// </summary>
        /// <param name="ids">ID集合</param>
        internal static bool LogicDeleteGuiderForBatch(List<long> ids)
        {
            // The id list is forwarded as given, with no null check, unlike the entity methods
            // above.
            return GuiderService.LogicDeleteGuiderForBatch(ids);
        }

        /// <summary>
        /// 修改营业员
        /// </summary>
        /// <param name="guider">实体对象</param>
        internal static bool ModifyGuider(Guider guider)
        {
            if (guider == null)
                return true;
            return GuiderService.ModifyGuider(guider);
        }

        /// <summary>
        /// 批量修改营业员
        /// </summary>
        /// <param name="guider">实体列表</param>
        internal static bool ModifyGuiders(List<Guider> guider)
        {
            if (guider == null)
                return true;
            return GuiderService.ModifyGuiders(guider);
        }

        /// <summary>
        /// 获取营业员列表
        /// </summary>
        internal static List<Guider> GetAllGuiders(long? productUid = null)
        {
            // With no productUid, null is passed through and the service decides what an absent
            // filter means.
            return GuiderService.GetAllGuiders(productUid);
        }

        /// <summary>
        /// 根据分页获取营业员列表（分页）
        /// </summary>
        /// <param name="recordCount">总条数</param>
        /// <param name="pageIndex">页索引</param>
        /// <param name="pageSize">页大小</param>
        internal static IList<Guider> GetGuiderListPager(ref int recordCount, int pageIndex, int pageSize)
        {
            // recordCount is passed by ref so the service can write the total back to the caller.
            return GuiderService.GetGuiderListPager(ref recordCount, pageIndex, pageSize);
        }

        /// <summary>
        /// 根据营业员Id获取实体对象
        /// </summary>
        /// <param name="uId">Id</param>
        internal static Guider GetGuiderByUId(long uId)
        {
            return GuiderService.GetGuiderByUId(uId);
        }

        /// <summary>
        /// 根据收银员编号获取营业员编号
        /// </summary>
        /// <param name="uId">Id</param>
        internal static long GetGuiderBycashierUId(long uId)
        {
            return GuiderService.GetGuiderBycashierUId(uId);
        }

        /// <summary>
        /// 是否存在营业员
        /// </summary>
        public static bool IsExistsGuider()
        {
            return GuiderService.IsExistsGuider();
        }

        public static string GetGuiderNameByUIds(List<long> uids)
        {
            // A null list yields an empty string without a service call, while an empty list is
            // still forwarded.
            return uids != null ? GuiderService.GetGuiderNameByUIds(uids) : "";
        }
    }
}
