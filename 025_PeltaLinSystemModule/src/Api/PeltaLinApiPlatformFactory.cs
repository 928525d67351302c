/*
 * Supplies the HTTP pipeline with its request options and helpers, and moves requests started on
 * the WPF UI thread onto the thread pool behind a delayed loading dialog. CreateOptions must be
 * called first: it creates a new options object that the factory then hands out as exception
 * handler, result handler, signature and URI builder until the next CreateOptions call replaces
 * it. The execution wrapper is one instance shared by all requests from this factory.
 */
using System;
using System.Threading;
using System.Windows;
using PeltaLin.Infrastructure.Net.Http;
using PeltaLin.Infrastructure.Net.Http.Platform;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule.Api
{
    class PeltaLinApiPlatformFactory : IHttpPlatformFactory
    {
        private readonly IHttpRequestExecutionWrapper executionWrapper = new PeltaLinApiRequestExecutionWrapper();

        /// <summary>
        /// Shared by every getter below; null until CreateOptions runs.
        /// </summary>
        private PeltaLinApiHttpRequestOptions peltaLinApiHttpRequestOptions;

        public HttpRequestOptions CreateOptions()
        {
            peltaLinApiHttpRequestOptions = new PeltaLinApiHttpRequestOptions();

            return peltaLinApiHttpRequestOptions;
        }

        public IHttpExceptionHandler GetExceptionHandler()
        {
            return peltaLinApiHttpRequestOptions;
        }

        public IHttpResultHandler GetResultHandler()
        {
            return peltaLinApiHttpRequestOptions;
        }

        public IHttpSignature GetSignature()
        {
            return peltaLinApiHttpRequestOptions;
        }

        public IHttpUriBuilder GetUriBuilder()
        {
            return peltaLinApiHttpRequestOptions;
        }

        public IHttpRequestExecutionWrapper GetExecutionWrapper()
        {
            return executionWrapper;
        }
    }

    class PeltaLinApiRequestExecutionWrapper : IHttpRequestExecutionWrapper
    {
        private const int ApiRequestLoadingDelayMilliseconds = 400;

        public bool ShouldWrap(HttpRequestOptions options)
        {
            try
            {
                var appCurrent = Application.Current;
                // True only on the dispatcher thread of the current application; no application or
                // any exception means requests run unwrapped.
                return appCurrent != null && appCurrent.Dispatcher != null && appCurrent.Dispatcher.Thread == Thread.CurrentThread;
            }
            catch
            {
                return false;
            }
        }

        public TResult Execute<TResult>(HttpRequestOptions options, Func<TResult> requestAction)
        {
            // Both variables are captured by the worker closure and set on the worker thread
            // before it signals the event.
            var result = default(TResult);
            Exception executeException = null;

            using (var requestCompletedEvent = new ManualResetEvent(false))
            {
                ThreadPool.QueueUserWorkItem(x =>
                {
                    try
                    {
                        result = requestAction();
                    }
                    catch (Exception ex)
                    {
                        executeException = ex;
                    }
                    finally
                    {
                        requestCompletedEvent.Set();
                    }
                });

                // Requests finishing within 400 ms show no dialog; slower ones show a loading
                // window whose callback blocks until the worker signals and reports success when
                // no exception was caught.
                if (!requestCompletedEvent.WaitOne(ApiRequestLoadingDelayMilliseconds))
                {
                    LoadingWindow.ShowDialog(IntPtr.Zero, "处理中...", () =>
                    {
                        requestCompletedEvent.WaitOne();
                        return executeException == null;
                    });
                }
            }

            // An exception from the request is raised on the calling thread, so callers see the
            // failure as they would from an unwrapped call.
            if (executeException != null)
            {
                throw executeException;
            }

            return result;
        }
    }
}
