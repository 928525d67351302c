/*
 * Uploads locally held offline data through every registered IOfflineDataItemHandler, either once
 * on demand or in a background loop. The handlers are resolved once, in the constructor. Both
 * paths go through Upload, which takes a shared lock so a manual upload and the background loop
 * never run a handler at the same time. AutoUpload creates the cancellation source that
 * ExitAutoUpload later cancels.
 */
using System;
using System.Collections.Generic;

using PeltaLin.Core;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.Domain.Services.Implementations
{
    public class OfflineDataService : IOfflineDataService
    {
        public OfflineDataService()
        {
            offlineDataItemHandlers = InstanceFactory.Current.GetInstances<IOfflineDataItemHandler>();
        }
        private IEnumerable<IOfflineDataItemHandler> offlineDataItemHandlers;



        /// <summary>
        /// Every handler runs even after an earlier one fails. The result is false if any handler
        /// threw or still had records left afterwards.
        /// </summary>
        public bool TryUploadAll()
        {
            var success = true;
            foreach (var handler in offlineDataItemHandlers)
            {
                var handlerSuccess = Upload(handler);
                if (!handlerSuccess) success = handlerSuccess;
            }
            return success;
        }

        /// <summary>
        /// A handler counts as successful only when its offline count is zero after the upload.
        /// Exceptions are logged and reported as false.
        /// </summary>
        private bool Upload(IOfflineDataItemHandler handler)
        {
            lock (asyncState)
            {
                try
                {
                    handler.Upload();
                    return handler.GetOfflineCount() == 0;
                }
                catch (Exception ex)
                {
                    var logger = InstanceFactory.Current.GetInstance<ILogger>(null);
                    logger.ErrorAsync("上传离线数据数据失败！", ex);
                    return false;
                }
            }
        }

        private System.Threading.CancellationTokenSource source;
        private object asyncState = new object();

        /// <summary>
        /// Pause in milliseconds between passes of the background loop.
        /// </summary>
        private int interval = 5000;

        /// <summary>
        /// Each call replaces source, so ExitAutoUpload can only cancel the loop started by the
        /// most recent call.
        /// </summary>
        public void AutoUpload()
        {
            source = new CancellationTokenSource();
            CancellationToken token = source.Token;
            Task.Factory.StartNew(() =>
            {
                while (!token.IsCancellationRequested)
                {
                    try
                    {
                        foreach (var handler in offlineDataItemHandlers)
                        {
                            // Checked before each handler, so cancellation takes effect partway
                            // through a pass rather than only after the whole list.
                            if (token.IsCancellationRequested) return;
                            Upload(handler);
                            Thread.Sleep(0);
                        }

                        // Cancellation is not seen during this sleep. The loop stops at its next
                        // check, up to 5000 ms later.
                        Thread.Sleep(interval);
                    }
                    catch (Exception ex)
                    {
                        // The catch keeps the loop running after a failed pass. The next pass
                        // starts immediately, without the interval pause.
                        var logger = InstanceFactory.Current.GetInstance<ILogger>(null);
                        logger.ErrorAsync("上传离线数据数据失败！", ex);
                    }
                }
            }, token);

        }

        public void ExitAutoUpload()
        {
            if (source != null)
            {
                source.Cancel();
            }
        }
    }
}
