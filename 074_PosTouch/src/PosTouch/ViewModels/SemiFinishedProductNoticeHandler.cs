/*
 * Schedules and fires shelf-life reminders for semi-finished products. InitTask reads the stored
 * notices, drops those whose product no longer exists, and for each product not sold out today
 * queues timed tasks in TaskCenter: an early reminder ahead of the deadline and an overdue
 * reminder at it. When a task fires, CompleteNotice or OverdueNotice publishes a popup with spoken
 * text unless the product sold out today, records the reminder in the repository and removes its
 * own task. Refresh stores new notices produced now for the given products and then reruns
 * InitTask under the same lock.
 */
namespace PosTouch.ViewModels
{
    using Newtonsoft.Json;
    using PeltaLin;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Services;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data.Log;
    using PeltaLin.MsgFramework.Core.Interfaces;
    using PeltaLin.MsgFramework.Core.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using JsonHelper = PeltaLin.Infrastructure.Data.JsonHelper;

    internal class SemiFinishedProductNoticeHandler
    {
        /// <summary>
        /// Product uids that have already had an overdue popup. Nothing here removes entries, so
        /// later overdue tasks for the same product publish nothing but still update the repository
        /// and remove themselves.
        /// </summary>
        private static readonly List<long> _openNoticeList = new List<long>();

        /// <summary>
        /// Serializes InitTask and Refresh; Refresh calls InitTask while holding it, which works
        /// because a C# lock can be re-entered by the thread that holds it.
        /// </summary>
        private static readonly object asyncState = new object();

        public static void InitTask()
        {
            try
            {
                lock (asyncState)
                {
                    var repository = ObjectsContainer.GetObject<ISemiFinishedProductRepository>();
                    var noticeList = repository.GetSemiFinishedProductNotices();
                    if (noticeList == null || noticeList.Count == 0)
                    {
                        return;
                    }

                    // Prunes the list in place, so the loop below only sees notices whose product
                    // still exists.
                    RemoveDeletedProductNotice(noticeList);

                    foreach (var notice in noticeList)
                    {
                        var saleoff = repository.GetSemiFinishedSaleOffByUid(notice.uId);
                        // Only a sale-off record updated today skips the notice; one from an
                        // earlier day does not block scheduling.
                        if (saleoff != null && saleoff.UpdateTime.Date == DateTime.Now.Date)
                        {
                            //当天已经卖光，则不进行下面的设置计算
                            continue;
                        }

                        var semiProduct = repository.GetSemiFinishedProductByUid(notice.uId);
                        var spanHour = notice.ShelfliftTime ?? 0; // 保质期
                        var spanMinute = notice.ShelfLifeMinute ?? 0;
                        // Example: production 10:00, ShelfliftTime 2, ShelfLifeMinute 30,
                        // ExpiredRemindTime 15 gives a deadline of 12:30 and an early reminder at
                        // 12:15. Missing values count as zero, so with no semi-finished product
                        // record the early reminder falls on the deadline.
                        var noticeTime = notice.ProductionTime.AddHours(spanHour) // 保质期，单位为小时
                            .AddMinutes(spanMinute)
                            .AddMinutes(-(semiProduct?.ExpiredRemindTime ?? 0)); //过期提前提醒分钟数
                        var deadLine = notice.ProductionTime.AddHours(spanHour) // 保质期，单位为小时
                            .AddMinutes(spanMinute); //小时和分钟可以无缝结合

                        // Only deadlines within the next 24 hours get tasks, e.g. something
                        // produced today with a three-day shelf life is skipped in this pass.
                        if (deadLine > DateTime.Now.AddDays(1))
                        {
                            // 保质期超过一天的，不进行提醒
                            continue;
                        }

                        // Notices whose IsRemind is not 1 get both tasks. The early reminder is
                        // queued only while its time is still ahead, so a late start goes straight
                        // to the overdue task.
                        if (notice.IsRemind != 1)
                        {
                            // 需要提醒
                            if (DateTime.Now <= noticeTime)
                            {
                                // Each task gets its own guid in N format, so DeleteTask can
                                // remove exactly that task when it fires.
                                var noticeTaskUid = Guid.NewGuid().ToString("N");
                                TaskCenter.Current().AddTask(
                                    new TaskContent()
                                    {
                                        StartTime = noticeTime,
                                        Task = new SemiFinishedTimedTask(noticeTaskUid, notice.uId, notice.ProductName,
                                            CompleteNotice),
                                        ProductUid = notice.uId,
                                        UId = noticeTaskUid
                                    });
                            }

                            var deadLineTaskUid = Guid.NewGuid().ToString("N");
                            TaskCenter.Current().AddTask(new TaskContent()
                            {
                                StartTime = deadLine > DateTime.Now ? deadLine : DateTime.Now.AddSeconds(10),
                                Task = new SemiFinishedTimedTask(deadLineTaskUid, notice.uId, notice.ProductName,
                                    OverdueNotice),
                                ProductUid = notice.uId,
                                UId = deadLineTaskUid
                            });
                        }
                        else
                        {
                            // 上次已经提醒完成，但还未超过到期时间
                            if (notice.LastRemindTime != null)
                            {
                                // 上次提醒过，并且停留在过期前提醒阶段，则3分钟后再次过期提醒
                                var deadLineTaskUid = Guid.NewGuid().ToString("N");
                                // Re-reminds 3 minutes after the last reminder, e.g. last at 12:31
                                // and now 12:32 gives 12:34, while now 12:40 gives 12:40:10.
                                var last = notice.LastRemindTime.Value;
                                TaskCenter.Current().AddTask(new TaskContent()
                                {
                                    StartTime = DateTime.Now >= last.AddMinutes(3) ? DateTime.Now.AddSeconds(10) : last.AddMinutes(3),
                                    Task = new SemiFinishedTimedTask(deadLineTaskUid, notice.uId, notice.ProductName,
                                        OverdueNotice),
                                    ProductUid = notice.uId,
                                    UId = deadLineTaskUid
                                });
                            }
                            else
                            {
                                // 上次未提醒过，并且停留在过期前提醒阶段，则当过期时提醒一次
                                var deadLineTaskUid = Guid.NewGuid().ToString("N");
                                TaskCenter.Current().AddTask(new TaskContent()
                                {
                                    StartTime = DateTime.Now > deadLine ? DateTime.Now.AddSeconds(10) : deadLine,
                                    Task = new SemiFinishedTimedTask(deadLineTaskUid, notice.uId, notice.ProductName,
                                        OverdueNotice),
                                    ProductUid = notice.uId,
                                    UId = deadLineTaskUid
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the whole pass and is only logged; tasks added before the
                // failure stay queued.
                LoggerFactory.GetLogger().ErrorFormatAsync("设置生产制作提醒失败 ex:{0}".Localize(),
                    ex?.ToString());
            }
        }

        /// <summary>
        /// 提前提醒
        /// </summary>
        /// <param name="uid">任务id</param>
        /// <param name="productUid">商品uid</param>
        /// <param name="productName">菜品名</param>
        private static void CompleteNotice(string uid, long productUid, string productName)
        {
            try
            {
                var repository = ObjectsContainer.GetObject<ISemiFinishedProductRepository>();
                var saleoff = repository.GetSemiFinishedSaleOffByUid(productUid);
                // Publishes unless the product was sold out today; a sale-off record from an
                // earlier day does not suppress it.
                if (saleoff == null || (saleoff != null && saleoff.UpdateTime.Date < DateTime.Now.Date))
                {
                    var messageService = InstanceFactory.Current.GetInstance<INotificationService>();
                    var body = string.Format("注意添加{0}啦", productName).Localize();
                    var msg = new Message()
                    {
                        Id = Guid.NewGuid(),
                        Type = "SemiFinishedProduct",
                        SubType = "SemiFinishedRemind",
                        Title = "生产制作提前提醒".Localize(),
                        Body = body,
                        TtsText = body,
                        Priority = 10,
                        BusinessKey = JsonHelper.ToJson(new SemiFinishedProduct { ProductUid = productUid }),
                        CreatedAt = DateTimeOffset.Now,
                        DelayUntil = null
                    };

                    // Shows a popup and plays the text as speech, with no toast.
                    var options = new PublishOptions
                    {
                        ShowPopup = true,
                        ShowToast = false,
                        PlayTts = true
                    };
                    messageService.Publish(msg, options);
                }

                // The notice is marked as reminded, and its task then removed, even when a
                // same-day sale-off suppressed the message.
                repository.SemiFinishedProductNoticed(new List<long> { productUid });

                //清除任务
                DeleteTask(uid);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("半成品提前提醒 ex:{0}".Localize(),
                    ex?.ToString());
            }
        }

        /// <summary>
        /// 过期提醒
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="productUid"></param>
        /// <param name="productName"></param>
        private static void OverdueNotice(string uid, long productUid, string productName)
        {
            try
            {
                var repository = ObjectsContainer.GetObject<ISemiFinishedProductRepository>();
                var saleoff = repository.GetSemiFinishedSaleOffByUid(productUid);
                // Returning here also skips the repository update and the task removal below.
                if (saleoff != null && saleoff.UpdateTime.Date == DateTime.Now.Date)
                {
                    //当天已经卖光，则不进行过期提醒
                    return;
                }

                // Locking the list keeps the contains check and the add together if overdue tasks
                // run on more than one thread.
                lock (_openNoticeList)
                {
                    if (!_openNoticeList.Contains(productUid))
                    {
                        var messageService = InstanceFactory.Current.GetInstance<INotificationService>();
                        var body = string.Format("该添加{0}啦", productName).Localize();
                        var msg = new Message()
                        {
                            Id = Guid.NewGuid(),
                            Type = "SemiFinishedProduct",
                            SubType = "SemiFinishedOverdueRemind",
                            Title = "生产制作到时提醒".Localize(),
                            Body = body,
                            TtsText = body,
                            Priority = 10,
                            BusinessKey = JsonHelper.ToJson(new SemiFinishedProduct { ProductUid = productUid }),
                            CreatedAt = DateTimeOffset.Now,
                            DelayUntil = null
                        };

                        var options = new PublishOptions
                        {
                            ShowPopup = true,
                            ShowToast = false,
                            PlayTts = true
                        };
                        messageService.Publish(msg, options);
                        // The uid is recorded only after Publish returns; if Publish throws, the
                        // catch logs the error and the product can still get a popup later.
                        _openNoticeList.Add(productUid);

                    }
                }

                // Runs even when the popup was skipped because the product was already in the
                // list.
                repository.SemiFinishedProductChangeNoticeTime(new List<long> { productUid });

                //清除任务
                DeleteTask(uid);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("半成品到时间提醒 ex:{0}".Localize(),
                    ex?.ToString());
            }
        }

        /// <summary>
        /// Shape of the JSON written to BusinessKey; its single property is the whole payload.
        /// </summary>
        public class SemiFinishedProduct
        {
            public long ProductUid { get; set; }
        }

        /// <summary>
        /// 清除任务列表
        /// </summary>
        /// <param name="taskUid"></param>
        private static void DeleteTask(string taskUid)
        {
            try
            {
                // Removes the task that just fired, then resets TaskCenter; failures are logged
                // here and do not reach the caller's catch.
                TaskCenter.Current().RemoveTask(taskUid);
                TaskCenter.Current().Reset();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("删除任务 ex:{0}".Localize(),
                    ex?.ToString());
            }
        }

        /// <summary>
        /// 保存生产制作提醒设置
        /// </summary>
        /// <param name="uidProducerDic"></param>
        public static void Refresh(Dictionary<long, string> uidProducerDic)
        {
            // The lock spans both adding the notices and InitTask, so scheduling reads the notices
            // just added.
            lock (asyncState)
            {
                var repository = ObjectsContainer.GetObject<ISemiFinishedProductRepository>();
                // Keys are product uids; values are producer names stored on each new notice.
                foreach (var productUid in uidProducerDic.Keys)
                {
                    var product = ProductManager.GetProductByUId(productUid);
                    var semiProduct = repository.GetSemiFinishedProductByUid(product.uId);
                    if (semiProduct == null)
                    {
                        continue;
                    }

                    var saleoff = repository.GetSemiFinishedSaleOffByUid(product.uId);
                    if (saleoff != null && saleoff.UpdateTime.Date == DateTime.Now.Date)
                    {
                        //数据库中有设置数据，且当天卖光了，则不保存设置数据
                        continue;
                    }

                    // Because && binds tighter than ||, a product is skipped when both shelf-life
                    // fields are null, or when ExpiredRemindTime is null, e.g. ShelfLife 2,
                    // ShelfLifeMinute null and ExpiredRemindTime 10 is kept.
                    if (semiProduct.ShelfLife == null && semiProduct.ShelfLifeMinute == null || 
                        semiProduct.ExpiredRemindTime == null)
                    {
                        continue;
                    }

                    // ProductionTime is now, IsRemind is 0 and LastRemindTime is null, so InitTask
                    // schedules both tasks. ExpiredRemindTime is not copied; InitTask reads it
                    // from the semi-finished product again.
                    var notice = new SemiFinishedProductNotice()
                    {
                        uId = product.uId,
                        ProductName = product.name,
                        ProductionTime = DateTime.Now,
                        LastRemindTime = null,
                        ShelfliftTime =   semiProduct.ShelfLife,
                        IsRemind = 0,
                        Producer = uidProducerDic[productUid],
                        ShelfLifeMinute = semiProduct.ShelfLifeMinute
                    };
                    repository.AddSemiFinishedProductNotice(notice);
                }

                InitTask();
            }
            
        }

        /// <summary>
        /// 数据中保存的提醒商品中，有些已经取消了半成品设置，则把他们从提醒表中清除
        /// </summary>
        private static void RemoveDeletedProductNotice(List<SemiFinishedProductNotice> notices)
        {
            if (notices == null || notices.Count == 0)
            {
                return;
            }

            // Valid products are the semi-finished uids from the produce config query for the
            // current account, then checked against the product repository.
            var operatorName = SecurityContext.Account;
            var productUids = SemiFinishedProductManager.QueryProduceConfig(operatorName, out var sqlWhere)
                .Select(p => p.semiFinishedProductUid)
                .ToList();

            //菜品管理的编辑领域没有的菜品，即已被删除
            var productRepository = ObjectsContainer.GetObject<IProductRepository>();
            var exits = productRepository.IsProductByUids(productUids);
            // Iterates backwards so removing an entry does not shift the indexes still to be
            // visited.
            for (int i = notices.Count - 1; i >= 0; i--)
            {
                // Any notice whose uid is missing from the existence map is deleted from storage
                // and from the list the caller goes on to use.
                if (!exits.ContainsKey(notices[i].uId))
                {
                    var repository = ObjectsContainer.GetObject<ISemiFinishedProductRepository>();
                    repository.DeleteSemiFinishedProductNotice(notices[i].uId);
                    notices.Remove(notices[i]);
                }
            }
        }
    }
}
