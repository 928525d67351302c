using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PeltaLin.ProductModule.ViewModels.RFIDBinding
{
    /// <summary>
    /// View model for binding UHF tags to one product; it splits each read tag into already bound
    /// to this product or new to bind.
    /// </summary>
    public class UhfRFIDBindDetailViewModel : ProductNodeViewModel
    {
        private string attribute4;
        private string nameColorAndSize;
        private int productBindTotal;
        private int rfidBindTagsCount;
        private int alreadyBindingCount;
        /// <summary>
        /// Tag EPCs already bound to this product, loaded once in InitData; reads are checked
        /// against this list.
        /// </summary>
        private IUhfRFIDBindingRepository uhfRFIDBindingRepository = ObjectsContainer.GetObject<IUhfRFIDBindingRepository>();
        private UIKit.Controls.IMessageController messageController = Core.InstanceFactory.Current.GetInstance<UIKit.Controls.IMessageController>();
        /// <summary>
        /// Tags read this session that are not yet bound to this product; only these are uploaded
        /// on confirm.
        /// </summary>
        private List<string> ProductRFIDBindingList = new List<string>();
        private List<string> RFIDBindList = new List<string>();
        private List<string> AlreadyBindList = new List<string>();
        private readonly object lockObject = new object();

        public UhfRFIDBindDetailViewModel(Domain.Objects.Product product, ProductSelector productSelector)
            : base(product, productSelector)
        {
            this.InitData();
        }

        private void InitData()
        {
            // Empty when the product has no attribute4, so the view shows nothing rather than a
            // bare label.
            this.Attribute4 = string.IsNullOrEmpty(product.attribute4) ? "" : "货号:".Localize() + product.attribute4;

            StringBuilder builder = new StringBuilder(product.name);
            List<string> attributes = new List<string>();
            // Attributes equal to "y" or "n" in any case are left out of the name suffix; others
            // are lowercased, e.g. "Red","XL" gives "name(red/xl)".
            var attriStr = product?.attribute1;
            if (!String.IsNullOrEmpty(attriStr))
            {
                attriStr = attriStr.ToLower();
                if (attriStr != "y" && attriStr != "n")
                {
                    attributes.Add(attriStr);
                }
            }
            attriStr = product?.attribute2;
            if (!String.IsNullOrEmpty(attriStr))
            {
                attriStr = attriStr.ToLower();
                if (attriStr != "y" && attriStr != "n")
                {
                    attributes.Add(attriStr);
                }
            }
            // Parentheses are added only when at least one attribute survives, so a plain name
            // stays unchanged.
            if (attributes.Count > 0)
            {
                builder.Append("(");
                builder.Append(String.Join("/", attributes));
                builder.Append(")");
            }
            NameColorAndSize = builder.ToString();

            using (DBThreadConnection.GetThreadConnection(default(Databases), 1000))
            {
                // The product's bindings are read under a thread-bound database connection, which
                // is released when the using block ends.
                this.ProductRFIDBindingList = uhfRFIDBindingRepository.GetUhfRFIDProductBindingList(this.ProductUid).Select(T => T.rfidCardEpc).ToList();
                this.ProductBindTotal = ProductRFIDBindingList.Count();
            }
        }

        public void RFIDData(ExtDeviceModuleEventArgs eventArgs)
        {
            // Reads can arrive while a confirm is running; the lock keeps the lists and counts
            // consistent with each other.
            lock (this.lockObject)
            {
                // Only events without a barcode are treated as tag reads; the tag number comes
                // from extSign.
                if (eventArgs.barcode == null)
                {
                    var tagNum = eventArgs.extSign;
                    // A tag already bound to this product is counted once and never queued for
                    // binding again.
                    if (this.ProductRFIDBindingList.Contains(tagNum))
                    {
                        if (!this.AlreadyBindList.Contains(tagNum))
                        {
                            this.AlreadyBindList.Add(tagNum);
                            this.AlreadyBindingCount = this.AlreadyBindList.Count;
                        }
                        return;
                    }
                    else
                    {
                        // Duplicate reads of the same new tag are ignored, so the count is of
                        // distinct tags.
                        if (!this.RFIDBindList.Contains(tagNum))
                        {
                            this.RFIDBindList.Add(tagNum);
                            this.RFIDBindTagsCount = this.RFIDBindList.Count;
                        }
                    }
                }
            }
        }

        public void RFIDDispose()
        {
            
        }

        public bool ConfirmBindCommand()
        {
            bool saveResult = false;
            lock (lockObject)
            {
                // With no new tags read, nothing is uploaded and the user is told no data was
                // read.
                if (this.RFIDBindList?.Count() > 0)
                {
                    Dictionary<string, long> bindList = new Dictionary<string, long>();
                    DateTime dateTime = DateTime.Now.ToLocalTime();
                    string msg = string.Empty;
                    string message = string.Empty;

                    // The steps run in order server upload, local store, then access control; each
                    // failure stops the chain, so a local write only follows a successful upload.
                    WaitingWorkerThread.LockForWPF("系统正在上传绑定数据，请稍后！".Localize(), () =>
                    {
                        foreach (var rfidCardNumber in this.RFIDBindList)
                        {
                            // Every tag maps to this product's uid; the dictionary key also drops
                            // any duplicate tag.
                            bindList[rfidCardNumber] = ProductUid;
                        }

                        saveResult = uhfRFIDBindingRepository.UhfRfidProductBindingUploadSave(bindList, 1, out msg);
                        if (!saveResult)
                        {
                            message = string.Format("线上绑定失败：{0}".Localize(), string.IsNullOrEmpty(msg) ? "网络异常".Localize() : msg);
                            return false;
                        }

                        saveResult = uhfRFIDBindingRepository.AddBinding(bindList, 1, false);
                        if (!saveResult)
                        {
                            message = "绑定失败：本地存储异常！".Localize();
                            return false;
                        }

                        // Access control is notified only when the attachment-card access-control
                        // setting has a value.
                        if (!string.IsNullOrEmpty(Core.InstanceFactory.Current.GetInstance<ISystemSettingRepository>().GetValue(SystemSettingKey.UseAttachmentCardAccessControl)))
                        {
                            var rfidUsedlogService = ObjectsContainer.GetObject<Domain.Services.IRFIDUsedlogService>();
                            saveResult = rfidUsedlogService.Rebind(this.RFIDBindList, out msg);
                            if (!saveResult)
                            {
                                message = string.Format("通知门禁失败：{0}！".Localize(), string.IsNullOrEmpty(msg) ? "网络异常".Localize() : msg);
                                return false;
                            }
                        }
                        message = "绑定成功".Localize();
                        saveResult = true;
                        return saveResult;
                    }, 0);

                    // The message set inside the worker is shown once the wait returns, so success
                    // and each failure stage get their own text.
                    messageController.Alert(message);
                }
                else
                {
                    this.messageController.Alert("当前未读到数据！".Localize());
                }
            }
            return saveResult;
        }

        public string Attribute4
        {
            get
            {
                return this.attribute4;
            }
            set
            {
                base.RaiseNotifyPropertyChanged(ref this.attribute4, value);
            }
        }

        public string NameColorAndSize
        {
            get
            {
                return this.nameColorAndSize;
            }
            set
            {
                base.RaiseNotifyPropertyChanged(ref this.nameColorAndSize, value);
            }
        }

        public int ProductBindTotal
        {
            get
            {
                return this.productBindTotal;
            }
            set
            {
                base.RaiseNotifyPropertyChanged(ref this.productBindTotal, value);
            }
        }

        public int RFIDBindTagsCount
        {
            get
            {
                return this.rfidBindTagsCount;
            }
            set
            {
                base.RaiseNotifyPropertyChanged(ref this.rfidBindTagsCount, value);
            }

        }

        public int AlreadyBindingCount
        {
            get
            {
                return this.alreadyBindingCount;
            }
            set
            {
                base.RaiseNotifyPropertyChanged(ref this.alreadyBindingCount, value);
            }
        }
    }
}
