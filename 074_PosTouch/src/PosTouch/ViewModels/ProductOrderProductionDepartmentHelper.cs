/*
 * Builds the store choices for a production-department dropdown and picks the default store id.
 * BuildWebOrderProductionDepartmentShop first builds a fallback list from related users via
 * BuildAllProductionDepartmentShop. It then asks IAppointmentServices for the stores that can
 * receive orders, returning that list when it has any store and the fallback otherwise, and
 * reports the store flagged as default through an out parameter. Both builders insert a
 * placeholder item with Value 0 at the head of the lists they fill.
 * GetDefaultProductionDepartmentId checks the saved MachineId setting against that list and falls
 * back to the default receive store or 0.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch.ViewModels.SystemSettings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// 订烤下单对象（生产部门门店）选项：优先读取可接单门店，再加入当前账号。
    /// </summary>
    public static class ProductOrderProductionDepartmentHelper
    {
        public static List<SourceItem> BuildWebOrderProductionDepartmentShop(out int defaultReceiveStoreUid)
        {
            // Stays 0 unless a receive store is flagged default, including on the early fallback
            // return and on exceptions raised before the loop.
            defaultReceiveStoreUid = 0;
            var list = new List<SourceItem>();
            var allStores = new List<SourceItem>();
            try
            {
                var currentUid = 0;
                // An unparseable user id leaves currentUid at 0, which skips adding the current
                // store here and in the fallback list.
                int.TryParse(PeltaLin.Domain.Objects.SecurityContext.Account.UserId, out currentUid);

                // 接口失败时返回全部门店列表作为兜底。
                allStores = BuildAllProductionDepartmentShop(currentUid);

                var appointmentServices = ObjectsContainer.GetObject<IAppointmentServices>(false);
                string errMsg;
                // A null result means the call failed; errMsg is logged only when it is non-empty.
                var result = appointmentServices.GetReceiveStoreConfig(currentUid, out errMsg);
                if (result == null)
                {
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        LoggerFactory.GetLogger().WarnAsync("获取可接单门店配置失败：" + errMsg);
                    }
                    return allStores;
                }

                // When the service returns no stores, list stays empty and the fallback list is
                // returned at the end.
                if (result.ReceiveStores?.Any() == true)
                {
                    var defaultItem = new SourceItem { Value = 0, Text = "-请选择-".Localize() };
                    list.Insert(0, defaultItem);
                    // The current store goes right after the placeholder, labelled with the
                    // account's company or, if that is empty, its numeric id.
                    if (currentUid > 0)
                    {
                        list.Add(new SourceItem
                        {
                            Value = currentUid,
                            Text = string.IsNullOrEmpty(PeltaLin.Domain.Objects.SecurityContext.Account.Company)
                                ? currentUid.ToString()
                                : PeltaLin.Domain.Objects.SecurityContext.Account.Company,
                        });
                    }

                    foreach (var receiveStore in result.ReceiveStores)
                    {
                        // The default flag is read before the skip below, so the current store can
                        // still be reported as default; if several stores are flagged, the last
                        // one wins.
                        if (receiveStore.IsDefault)
                        {
                            defaultReceiveStoreUid = receiveStore.StoreId;
                        }

                        // The current store was already added above, so skipping it here avoids a
                        // duplicate entry.
                        if (receiveStore.StoreId == currentUid)
                        {
                            continue;
                        }

                        var item = new SourceItem();
                        item.Value = receiveStore.StoreId;
                        item.Text = receiveStore.StoreName;
                        if (receiveStore.IsDefault)
                        {
                            item.Text += "(默认)".Localize();
                        }

                        list.Add(item);
                    }
                }

                // 有接口可选门店时优先展示接口结果；一条都没有就保留全部门店兜底。
                return list.Any() ? list : allStores;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("构建生产部门门店列表异常", ex);
                // If the failure happened after the placeholder was inserted, the partly built
                // list is returned rather than the fallback.
                return list.Any() ? list : allStores;
            }
        }

        /// <summary>
        /// Lists related users as stores, adds the given store if it is missing and heads the list
        /// with a placeholder. Exceptions are logged, and whatever was built so far is returned,
        /// possibly empty.
        /// </summary>
        private static List<SourceItem> BuildAllProductionDepartmentShop(int storeId)
        {
            var list = new List<SourceItem>();
            try
            {
                var brotherUserServices = ObjectsContainer.GetObject<IBrotherUserServices>(false);
                var systemSettings = ObjectsContainer.GetObject<IUserConfigRepository>(false);
                // The setting value "1" widens the query to parent, sibling and child users; any
                // other value lists sibling users only.
                var brotherUsers = systemSettings.EqualsValue(UserConfigKeys.OrderingProcessingOrderAllowedOtherUser, "1")
                    ? brotherUserServices.QueryParentAndBrothersAndChildrenUsers()
                    : brotherUserServices.QueryAllBrotherUsers();
                var brotherUsersList = brotherUsers?.ToList();
                if (brotherUsersList != null && brotherUsersList.Count > 0)
                {
                    list = brotherUsersList.Select(t => new SourceItem
                    {
                        Text = t.Company,
                        Value = t.UserId,
                    }).ToList();
                }

                // Values are compared as strings so the check works whatever numeric type UserId
                // was boxed as; e.g. a user id 12 held as a long still matches storeId 12.
                if (storeId > 0 && !list.Any(t => Convert.ToString(t.Value) == storeId.ToString()))
                {
                    // 列表中没有当前门店时补回当前门店。
                    list.Insert(0, new SourceItem
                    {
                        Value = storeId,
                        Text = string.IsNullOrEmpty(PeltaLin.Domain.Objects.SecurityContext.Account.Company)
                            ? storeId.ToString()
                            : PeltaLin.Domain.Objects.SecurityContext.Account.Company,
                    });
                }

                // With storeId 0 and no related users the list stays empty and gets no
                // placeholder.
                if (list.Count > 0)
                {
                    list.Insert(0, new SourceItem { Value = 0, Text = "-请选择-".Localize() });
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("构建全部生产部门门店列表异常", ex);
            }

            return list;
        }

        public static int GetDefaultProductionDepartmentId(ISystemSettingRepository settingRepository)
        {
            // A saved positive id is returned at once when it appears in the current store list.
            var saved = settingRepository.GetValue(SystemSettingKey.MachineId, "");
            int id;
            int defaultReceiveStoreUid;
            // Building the list also yields the default receive store, which serves as the
            // fallback below.
            var productionDepartments = BuildWebOrderProductionDepartmentShop(out defaultReceiveStoreUid);
            // Example: a saved value of "12" returns 12 here when store 12 is in the list, without
            // consulting the default receive store.
            if (int.TryParse(saved, out id) && id > 0 && productionDepartments.Any(o => Convert.ToString(o.Value) == id.ToString()))
            {
                return id;
            }

            // Reaching here means the saved value is missing, non-numeric, not positive or not in
            // the store list; a non-numeric value falls back to the default receive store.
            if (!int.TryParse(settingRepository.GetValue(SystemSettingKey.MachineId, defaultReceiveStoreUid.ToString()), out id))
            {
                id = defaultReceiveStoreUid;
            }

            if (id > 0 && productionDepartments.Any(o => Convert.ToString(o.Value) == id.ToString()))
            {
                return id;
            }

            // The default receive store is returned even if it is absent from the list; e.g. saved
            // "12" not listed with default 7 gives 7, and no default gives 0.
            return defaultReceiveStoreUid > 0 ? defaultReceiveStoreUid : 0;
        }
    }
}
