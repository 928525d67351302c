/*
 * Handles notify messages of type 141 by turning each sync content's JSON into a self-service
 * take-out reminder, then passing it to Notification. Notification looks up the deposit order by
 * order number, builds a table label from the table and its area, and prints the reminder through
 * the view controller. If a notification service is registered, it then publishes a high-priority
 * popup listing the products. A failed or empty order query ends handling of that item quietly,
 * and the remaining items are still processed.
 */
using cn.dalrerio.peltalin.sync;
using FenlaTra.Entity;
using cn.dalrerio.peltalin.sync.query;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PeltaLin.BeverageDepositModule.Models
{
    /// <summary>
    /// 自助取酒提醒通知消息订阅者
    /// </summary>
    internal class BeverageDepositTakeOutRemindNotifySubscriber : INotifySubscriber
    {
        /// <summary>
        /// 消息类型
        /// </summary>
        public int type => 141;

        /// <summary>
        /// 处理消息内容
        /// </summary>
        /// <param name="message">消息对象</param>
        /// <param name="syncContents">同步消息列表</param>
        public void Process(NotifyMessage message, IEnumerable<SyncContent> syncContents)
        {
            // A null or empty list is ignored without error.
            if (syncContents != null && syncContents.Any())
            {
                foreach (var item in syncContents)
                {
                    var syncDefinition = JsonHelper.ToObject<SyncDefinition>(item.Json);
                    // A definition that fails to parse or has no items produces no reminder.
                    if (syncDefinition != null && syncDefinition.syncDefinitionItems?.Any() == true)
                    {
                        // Only the first definition item is read, and any further items are
                        // ignored.
                        var syncDefinitionItem = syncDefinition.syncDefinitionItems.FirstOrDefault();
                        if (syncDefinitionItem != null)
                        {
                            var takeOutRemindNotify = new BeverageDepositTakeOutRemindNotify();
                            // Each value is picked by matching the field name. If no expression is
                            // named orderNo, the order number stays null.
                            var strOrderNo = syncDefinitionItem.assignExpressions?.FirstOrDefault(o => o.field?.name == "orderNo")?.parameter?.ToString();
                            takeOutRemindNotify.orderNo = strOrderNo?.ToString();

                            var strTableNo = syncDefinitionItem.assignExpressions?.FirstOrDefault(o => o.field?.name == "tableNo")?.parameter?.ToString();
                            long numTableNo = 0;
                            // If tableNo is missing or not numeric, it stays 0. For example, "12"
                            // gives 12 and "A3" gives 0, and 0 is then used as the table UID
                            // lookup.
                            if (long.TryParse(strTableNo, out numTableNo))
                            {
                                takeOutRemindNotify.tableNo = numTableNo;
                            }

                            // The products parameter is itself JSON text for an array of
                            // productUid/quantity entries, so it is deserialized a second time.
                            var products = syncDefinitionItem.assignExpressions?.FirstOrDefault(o => o.field?.name == "products")?.parameter?.ToString();
                            takeOutRemindNotify.products = JsonHelper.ToObject<List<TakeOutProduct>>(products);

                            Notification(takeOutRemindNotify);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 提醒通知
        /// </summary>
        /// <param name="takeOutRemindNotify"></param>
        private void Notification(BeverageDepositTakeOutRemindNotify takeOutRemindNotify)
        {
            if (takeOutRemindNotify == null)
            {
                return;
            }

            var beverageDepositOrderService = InstanceFactory.Current.GetInstance<IBeverageDepositOrderService>();
            IEnumerable<BeverageDepositOrder> ditList;
            string outErrMsg;
            // The search is limited to orders since one year before today. A false result or an
            // empty list ends the reminder without printing or publishing.
            var isSuccess = beverageDepositOrderService.QueryBeverageDepositOrderDetails(0, 10, takeOutRemindNotify.orderNo, DateTime.Today.AddYears(-1), out ditList, out outErrMsg);
            if (!isSuccess || ditList?.Any() != true)
            {
                return;
            }

            var entity = ditList.FirstOrDefault();
            if (entity == null)
            {
                return;
            }

            // The resolved order UID is stored on the reminder so that the printout and
            // BusinessKey carry it.
            takeOutRemindNotify.beverageDepositOrderUid = entity.uid;

            var restaurantAreaRepsoitory = InstanceFactory.Current.GetInstance<IRestaurantAreaRepsoitory>();
            var restaurantTableRepository = InstanceFactory.Current.GetInstance<IRestaurantTableRepository>();
            var restaurantTable = restaurantTableRepository.GetRestaurantTableByUId(takeOutRemindNotify.tableNo);
            var restArea = restaurantAreaRepsoitory.GetByUid(restaurantTable?.RestaurantAreaUId ?? 0);
            // tableNo is used as the table UID. If the area is "Hall" and the table is "A1", the
            // label is "Hall A1". If either is missing, that part is empty.
            entity.tableNo = restArea?.Name + " " + restaurantTable?.Name;

            // Printing happens before the notification-service check, so a printout is made even
            // when no service is registered.
            var beverageDepositOperateService = ViewModels.ViewControllerFactory.Create();
            beverageDepositOperateService.OnPrint(entity, OperateType.TakeOutRemind, takeOutRemindNotify);

            var notificationService = InstanceFactory.Current.GetInstance<INotificationService>(null, true);
            if (notificationService == null)
            {
                return;
            }

            var body = new StringBuilder();
            body.AppendLine(string.Format("桌台：{0}".Localize("PeltaLin.BeverageDepositModule"), entity.tableNo));
            if (takeOutRemindNotify?.products?.Any() == true)
            {
                var products = InstanceFactory.Current.GetInstance<IProductRepository>().GetPoductList();
                foreach (var product in takeOutRemindNotify.products)
                {
                    // Lines with zero or negative quantity are left out of the popup body.
                    if (product.quantity <= 0)
                    {
                        continue;
                    }

                    // A product UID not found in the repository falls back to the localized
                    // unknown-product label.
                    var dbProduct = products?.FirstOrDefault(o => o.uId == product.productUid);
                    // The name is padded to 14 characters so quantities line up. "0.##" shows 2.50
                    // as "2.5" and 3 as "3".
                    body.AppendLine($"{(dbProduct?.name ?? "未知商品".Localize("PeltaLin.BeverageDepositModule")).PadRight(14, ' ')}x{product.quantity.ToString("0.##")}");
                }
            }

            var message = new Message
            {
                Id = Guid.NewGuid(),
                Type = "BeverageDeposit",
                SubType = nameof(BeverageDepositTakeOutRemindNotify),
                Title = "顾客自助取酒提醒".Localize("PeltaLin.BeverageDepositModule"),
                Body = body.ToString(),
                TtsText = $"顾客自助取酒，请及时处理！".Localize("PeltaLin.BeverageDepositModule"),
                Priority = 10, // 设置高优先级
                BusinessKey = JsonHelper.ToJson(takeOutRemindNotify, null)
            };
            var options = new PublishOptions
            {
                ShowToast = false,
                ShowPopup = true,
                NotificationViewStyleName = "Theme.NotificationView.Warning.Style1",
            };
            notificationService.Publish(message, options);
        }
    }
}
