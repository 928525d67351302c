/*
 * Timed task that holds an order number and a callback, and hands the number to the callback when
 * it runs.
 */
using log4net;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using System;

namespace PeltaLin.Domain.Services.Implementations
{
    public class DispatchTimedTask : ITimedTask
    {
        public DispatchTimedTask(string orderNo, Action<string> action)
        {
            OrderNo = orderNo;
            ExecuteAction = action;
        }

        public string OrderNo { get; set; }

        public Action<string> ExecuteAction { get; set; }

        public void AddAction()
        {
        }

        /// <summary>
        /// The signature matches the thread-pool work-item callback, so the method can be queued
        /// directly. The state argument is ignored, and a null callback makes the call do nothing.
        /// </summary>
        public void Execute(object state)
        {
            ExecuteAction?.Invoke(OrderNo);
        }

        public void RemoveAction()
        {
        }
    }
}
