/*
 * Wraps an optional task that validates an order before it is placed, so callers can poll
 * IsCompleted or block in Wait for a pass or fail and a message. A null task, or a task whose
 * result is null, counts as a pass. A task that throws counts as a fail, with the exception
 * message returned. Success and Fail build the result values the task is expected to produce.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Threading.Tasks;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 下单异步业务校验句柄
    /// </summary>
    public class PlaceOrderAsyncValidation
    {
        private readonly Task<PlaceOrderAsyncValidationResult> validationTask;

        public PlaceOrderAsyncValidation(Task<PlaceOrderAsyncValidationResult> validationTask)
        {
            this.validationTask = validationTask;
        }

        /// <summary>
        /// 校验是否已经完成
        /// </summary>
        public bool IsCompleted
        {
            // A null task counts as already complete, so a caller polling this never waits on it.
            get { return validationTask == null || validationTask.IsCompleted; }
        }

        /// <summary>
        /// 等待校验完成
        /// </summary>
        public bool Wait(out string msg)
        {
            msg = string.Empty;

            if (validationTask == null)
            {
                return true;
            }

            try
            {
                // Reading Result blocks the calling thread until the task finishes. A faulted task
                // throws AggregateException here.
                PlaceOrderAsyncValidationResult result = validationTask.Result;
                if (result == null)
                {
                    return true;
                }

                msg = result.Message;
                return result.IsSuccess;
            }
            catch (AggregateException ex)
            {
                // GetBaseException digs down to the innermost exception, so the message shows the
                // real failure rather than the wrapper's generic text.
                Exception unwrapEx = ex.GetBaseException();
                msg = unwrapEx == null ? ex.Message : unwrapEx.Message;
                return false;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
        }
    }

    /// <summary>
    /// 下单异步业务校验结果
    /// </summary>
    public class PlaceOrderAsyncValidationResult
    {
        public static PlaceOrderAsyncValidationResult Success()
        {
            return new PlaceOrderAsyncValidationResult
            {
                IsSuccess = true,
                Message = string.Empty
            };
        }

        public static PlaceOrderAsyncValidationResult Fail(string message)
        {
            return new PlaceOrderAsyncValidationResult
            {
                IsSuccess = false,
                Message = message
            };
        }

        public bool IsSuccess { get; set; }

        public string Message { get; set; }
    }
}
