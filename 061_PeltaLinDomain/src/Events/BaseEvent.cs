/*
 * Gives each argument type one publish/subscribe channel. Every method fetches the shared
 * aggregator from EventAggregatorFactory, looks up the PubSubEvent<TArgs> for TArgs, and then
 * publishes to it, subscribes to it or unsubscribes from it. The class keeps no fields, so any
 * subclass or instance reaches whatever event the aggregator returns for that TArgs.
 */
using PeltaLin.Core;
using System;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// Subclasses add nothing to these methods; TArgs alone decides which event they reach.
    /// </summary>
    public abstract class BaseEvent<TArgs>
    {
        #region - Public Method -

        /// <summary>
        /// 触发事件
        /// </summary>
        /// <param name="args"></param>
        public void RaiseEvent(TArgs args)
        {
            var eventAggregator = EventAggregatorFactory.GetInstance();
            eventAggregator.GetEvent<PubSubEvent<TArgs>>().Publish(args);
        }
        /// <summary>
        /// 绑定事件方法
        /// </summary>
        /// <param name="action">注册的方法名</param>
        /// <param name="threadOption"></param>
        /// <param name="keepSubscriberReferenceAlive">保持对订阅者的引用Alive</param>
        /// <param name="filter">过滤器</param>
        /// <returns></returns>
        public SubscriptionToken AddEventHandler(Action<TArgs> action,
                                                 ThreadOption threadOption = ThreadOption.PublisherThread,
                                                 bool keepSubscriberReferenceAlive = false,
                                                 Predicate<TArgs> filter = null)
        {
            var eventAggregator = EventAggregatorFactory.GetInstance();
            // Hands back the token from the aggregator's Subscribe, and passes a null filter
            // through as given.
            return eventAggregator.GetEvent<PubSubEvent<TArgs>>().Subscribe(action, threadOption, keepSubscriberReferenceAlive, filter);
        }
        /// <summary>
        /// 移除绑定事件
        /// </summary>
        /// <param name="action"></param>
        public void RemoveEventHandler(Action<TArgs> action)
        {
            var eventAggregator = EventAggregatorFactory.GetInstance();
            // Removal matches the same delegate that was passed to AddEventHandler; the
            // subscription token is not used here.
            eventAggregator.GetEvent<PubSubEvent<TArgs>>().Unsubscribe(action);
        }
        #endregion - Public Method

    }
}
