using System;
using System.Collections.Generic;
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.entity;
using cn.dalrerio.peltalin.sync.query;
using PeltaLin.Domain.Enum;
using PeltaLin.Infrastructure;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 后台任务接口
    /// </summary>
    public interface ITask
    {
        /// <summary>
        /// 执行一次任务
        /// </summary>
        void Execute();
    }

    /// <summary>
    /// 优先级任务
    /// </summary>
    public interface IBackgroundTask : ITask
    {
        /// <summary>
        /// 任务级别，从大到小
        /// </summary>
        int TaskLevel { get; }
    }

    /// <summary>
    /// 循环任务
    /// </summary>
    public interface ILoopBackgroundTask : ITask
    {
        /// <summary>
        /// 有效
        /// </summary>
        bool Enable { get; }

        /// <summary>
        /// 下一次执行时间
        /// </summary>
        DateTime NextExecuteTime { get; }

        /// <summary>
        /// 执行完成/终止状态
        /// </summary>
        bool Finish { get; set; }
    }

    /// <summary>
    /// 支付消息处理
    /// </summary>
    public interface IPaymentMessageExecutor
    {
        /// <summary>
        /// The type of data and of the returned object depend on messageType, for example a prompt
        /// message or a password box. Callers cast the result according to the type they passed.
        /// </summary>
        object Execute(PaymentMessageType messageType, object data);
    }

    /// <summary>
    /// Handles one incoming sync content.
    /// </summary>
    public interface ISyncContentProcessor
    {
        /// <summary>
        /// Orders processors relative to each other, so two processors with the same Level have no
        /// defined order here.
        /// </summary>
        int Level { get; }

        /// <summary>
        /// Returns a bool result for the content it was given.
        /// </summary>
        bool Process(SyncContent content);
    }
    /// <summary>
    /// 数据过滤器接口
    /// </summary>
    public interface ISyncFilter
    {
        /// <summary>
        /// 过滤数据 如果返回true 则不保存
        /// </summary>
        /// <param name="data"></param>
        /// <returns>如果返回true 则不保存</returns>
        bool Filter(SyncDefinitionItem data);

        /// <summary>
        /// 过滤哪些名称的实体
        /// </summary>
        IEnumerable<string> FilterSyncEntitieNames { get; }

        /// <summary>
        /// Sets the sync stage at which this filter runs: Received (before parsing and saving) or
        /// SaveToDatabase (after saving).
        /// </summary>
        SyncState FilterInState { get; }
    }
    /// <summary>
    /// 数据过滤器接口， 第一次同步数据时过滤不需要的数据
    /// </summary>
    public interface IFirstSyncFilter
    {
        /// <summary>
        /// Returns nothing, so it must change rows in place to drop data during the first sync.
        /// </summary>
        void Filter(string syncEntityName,SelectResult rows);

        /// <summary>
        /// 过滤哪些名称的实体
        /// </summary>
        IEnumerable<string> FilterSyncEntitieNames { get; }

        /// <summary>
        /// Same stage rule as ISyncFilter.FilterInState.
        /// </summary>
        SyncState FilterInState { get; }
    }

    /// <summary>
    /// 系统通知订阅者
    /// </summary>
    public interface ISystemNotificationSubscriber
    {
        /// <summary>
        /// 感兴趣的通知类型
        /// </summary>
        int TypeNumber { get; }

        /// <summary>
        /// 处理系统通知
        /// </summary>
        /// <param name="notification"></param>
        void Process(SyncSystemNotification notification);
    }
}
