/*
 * Describes one KDS print job: the target address, the text content, the shared order properties
 * and an optional history record. A task is built either fresh from properties or from an existing
 * history for resending. A fresh task gets its history from CheckInitHistory on first execution; a
 * resent task copies the history's fields back into properties. The history repository is looked
 * up from ObjectsContainer on every save or update call.
 */
using PeltaLin.Infrastructure;
using System;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds
{
    /// <summary>
    /// KDS打印任务
    /// </summary>
    public class KdsTask
    {
        KdsHistory history;
        CommonProperty properties;
        string address;
        string content;
        byte[] kdsContent;
        KdsTaskExecuteCallback executecallback;

        public KdsTask(CommonProperty properties, string address, string content)
        {
            this.properties = properties;
            this.address = address;
            this.content = content;
        }

        /// <summary>
        /// Rebuilds a task from a stored record. The history is kept as it is, so its TryCounter
        /// and ErrorMessage carry over into further attempts.
        /// </summary>
        public KdsTask(KdsHistory h)
        {
            this.properties = new CommonProperty()
            {
                OrderSN = h.OrderSn,
                Description= h.Description,
                DeviceId = h.DeviceId,
                DeviceName = h.DeviceName,
                TableInfo = h.TableInfo,
                ProductInfo = h.ProductInfo,
                CashierInfo = h.CashierInfo
            };

            this.address = h.DeviceAddress;
            this.content = h.Content;
            this.history = h;
        }

        public CommonProperty Properties { get { return properties; } }

        public string Address { get { return address; } }

        public string Content { get { return content; } }

        /// <summary>
        /// Encoded once with the system default code page and cached. Null content yields null.
        /// </summary>
        public byte[] KdsContent { get { if (kdsContent == null && content != null) kdsContent = Encoding.Default.GetBytes(content); return kdsContent; } }

        public KdsHistory History { get { return history; } }

        /// <summary>
        /// KDS任务执行回调
        /// </summary>
        public KdsTaskExecuteCallback ExecuteCallback { get { return executecallback; } set { executecallback = value; } }

        public void CheckInitHistory()
        {
            // Only a task without a history gets one, and calling again does nothing. The record
            // starts as UnStarted with zero tries and is saved before any send attempt.
            if (history == null ) 
            {
                var repo = ObjectsContainer.GetObject<IKdsHistoryRepository>(false);

                var h = new KdsHistory();
                // The "N" format gives 32 hex digits without hyphens.
                h.Id = Guid.NewGuid().ToString("N");
                h.OrderSn = properties.OrderSN;
                h.Description = properties.Description;
                h.DeviceId = properties.DeviceId;
                h.DeviceName = properties.DeviceName;
                h.DeviceAddress = address;
                h.TableInfo = properties.TableInfo;
                h.ProductInfo = properties.ProductInfo;
                h.CashierInfo = properties.CashierInfo;
                h.Content = content;
                h.Status = KdsSendState.UnStarted;
                h.TryCounter = 0;
                h.ErrorMessage = string.Empty;
                h.CreateTime = DateTime.Now;
                h.UpdateTime = DateTime.Now;

                repo.SaveHistory(h);

                this.history = h;
            }
        }

        public void SaveHistory()
        {
            var repo = ObjectsContainer.GetObject<IKdsHistoryRepository>(false);
            repo.SaveHistory(this.history);
        }

        /// <summary>
        /// The send task calls this after each attempt, once CheckInitHistory has set history.
        /// </summary>
        public void UpdateHistoryStatus()
        {
            var repo = ObjectsContainer.GetObject<IKdsHistoryRepository>(false);
            repo.UpdateHistoryStatus(this.history);
        }
        
    }
}
