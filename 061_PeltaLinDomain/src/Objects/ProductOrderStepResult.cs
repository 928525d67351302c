/*
 * Outcome of one order workflow step, with retry policy, cost and manual flag, stored by the step
 * result repository and rebuilt from a DataRow by Create.
 */
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class ProductOrderStepResult
    {
        public ProductOrderStepResult()
        {
            // Each new result gets a fresh uId and a zero retry interval.
            this.uId = UIdGenerator.CreateNew();
            this.RetryInterval = TimeSpan.Zero;
        }

        public long uId { get; set; }

        /// <summary>
        /// 是否允许重试
        /// </summary>
        public bool EnableRetry { get; set; }

        public TimeSpan RetryInterval { get; set; }

        /// <summary>
        /// 用于存储的
        /// </summary>
        public double RetryIntervalMilliseconds
        {
            // Exposes RetryInterval as milliseconds for storage; setting 1500 gives a 1.5-second
            // interval.
            get
            {
                return this.RetryInterval.TotalMilliseconds;
            }
            set
            {
                this.RetryInterval = TimeSpan.FromMilliseconds(value);
            }
        }

        public string Message { get; set; }

        public bool IsSuccess { get; set; }

        public int ExecutionCost { get; set; }

        public bool ManualExecute { get; set; }

        public ProductOrderStepResult Create (DataRow row) {
            // Does not use the instance it is called on; the uId read from the row replaces the
            // one the constructor generated, and retryInterval goes through the millisecond
            // setter.
            return new ProductOrderStepResult
            {
                EnableRetry = row.GetValue("enableRetry", false),
                ExecutionCost = row.GetValue("executionCost", 0),
                IsSuccess = row.GetValue("isSuccess", false),
                ManualExecute = row.GetValue("manualExecute", false),
                Message = row.GetValue("message", (String)null),
                RetryIntervalMilliseconds = row.GetValue("retryInterval", 0D),
                uId = row.GetValue("uId", 0L),
            };
        }
    }
}
