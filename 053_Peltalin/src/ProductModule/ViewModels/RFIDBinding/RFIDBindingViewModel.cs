using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PeltaLin.ProductModule.ViewModels.RFIDBinding
{
    /// <summary>
    /// View model for binding RFID cards to one product, and for clearing all of that product's
    /// bindings on the server and locally.
    /// </summary>
    public class RFIDBindingViewModel : ProductNodeViewModel
    {
        protected Domain.Objects.Product Product;
        private int productBindTotal;  //商品绑定数
        private int currentBindNumber;  //本次绑定数
        private List<string> rfidBindTags = new List<string>();
        private int rfidBindTagsCount;
        /// <summary>
        /// Existing bindings, for any product, of the cards in the current read; passed to the
        /// local store together with the new bindings.
        /// </summary>
        private List<RFIDProductBinding> rfidAlreadyBindTags;

        private IRFIDProductBindingRepository rfidProductBindingRepository = ObjectsContainer.GetObject<IRFIDProductBindingRepository>();
        private IRFIDProductBindingServices rfidProductBindingServices = ObjectsContainer.GetObject<IRFIDProductBindingServices>();
        private UIKit.Controls.IMessageController messageController = Core.InstanceFactory.Current.GetInstance<UIKit.Controls.IMessageController>();
        /// <summary>
        /// All bindings across all products, loaded once in InitData and used to find cards already
        /// bound elsewhere.
        /// </summary>
        private List<RFIDProductBinding> allRFIDProductBindingList = new List<RFIDProductBinding>();
        private readonly object lockObject = new object();

        public RFIDBindingViewModel(Domain.Objects.Product product, ProductSelector productSelector) : base(product, productSelector)
        {
            this.InitData();
        }

        private void InitData()
        {
            using (DBThreadConnection.GetThreadConnection(default(Databases), 1000))
            {
                var productBindingList = rfidProductBindingRepository.GetRFIDProductBindingList(this.ProductUid);
                this.allRFIDProductBindingList = this.rfidProductBindingRepository.GetRFIDProductBindingAll()?.ToList();
                // A null list from the repository counts as zero bindings.
                this.ProductBindTotal = productBindingList != null ? productBindingList.Count() : 0;
            }
        }

        public void RFIDData(object obj)
        {
            lock (this.lockObject)
            {
                // Each read replaces the whole set of tags instead of adding to it; anything other
                // than a list of strings is ignored.
                if (obj is List<string> list)
                {
                    // Worked out before the tag list is replaced, from the bindings loaded in
                    // InitData; null when that load returned null.
                    this.RFIDAlreadyBindTags = this.allRFIDProductBindingList?.Where(t => list.Contains(t.rfidCardId)).ToList();
                    this.RFIDBindTags.Clear();
                    this.RFIDBindTags.AddRange(list);
                    this.RFIDBindTagsCount = this.RFIDBindTags.Count;
                    Console.WriteLine("RFIDBindTags个数：".Localize() + RFIDBindTags.Count + "  RFIDBindTags哈希：".Localize() + RFIDBindTags.GetHashCode());
                }
            }
        }

        public void RFIDDispose()
        {
            
        }

        public IViewCommand ClearBindCommand
        {
            get { return new ActionCommand(this.ClearButtonAction); }
        }

        public bool ConfirmBindCommand()
        {
            lock (this.lockObject)
            {
                bool confirmResult = false;
                // All new bindings share one timestamp, so a batch shares a single create and
                // update time.
                if (this.RFIDBindTags?.Count() > 0)
                {
                    List<RFIDProductBinding> productRfidBindList = new List<RFIDProductBinding>();
                    List<rfidProducts> rfidProductList = new List<rfidProducts>();

                    DateTime dateTime = DateTime.Now;
                    foreach (var rfidTag in this.RFIDBindTags)
                    {
                        productRfidBindList.Add(new RFIDProductBinding()
                        {
                            productUid = this.ProductUid,
                            rfidCardId = rfidTag,
                            createDateTime = dateTime,
                            updateDateTime = dateTime
                        });

                        rfidProductList.Add(new rfidProducts()
                        {
                            productUid = this.ProductUid,
                            rfidCardId = rfidTag,
                        });
                    }


                    string message = string.Empty;
                    var requestModel = new RFIDProductBindingRequestModel
                    {
                        rfidProducts = rfidProductList
                    };

                    // The server save must succeed before the local write; any server failure is
                    // shown as a network error whatever message came back.
                    if (this.rfidProductBindingServices.Save(requestModel, out message))
                    {
                        if (rfidProductBindingRepository.AddBinding(productRfidBindList, this.RFIDAlreadyBindTags))
                        {
                            confirmResult = true;
                            messageController.Alert("绑定成功".Localize());
                        }
                        else
                        {
                            this.messageController.Alert("绑定失败：本地存储异常！".Localize());
                        }
                    }
                    else
                    {
                        this.messageController.Alert("绑定失败：网络异常！".Localize());
                    }
                }
                else
                {
                    this.messageController.Alert("当前未读到数据！".Localize());
                }

                return confirmResult;
            }
        }

        private void ClearButtonAction(object obj)
        {
            lock (this.lockObject)
            {
                // Clearing is offered only when the product has bindings as counted at the last
                // InitData.
                if (this.ProductBindTotal > 0)
                {
                    string message = string.Empty;
                    var requestModel = new RFIDProductClearBindingRequestModel
                    {
                        productUids = new List<long>() { this.ProductUid }
                    };
                    if (this.rfidProductBindingServices.ClearBindings(requestModel, out message))
                    {
                        if (this.rfidProductBindingRepository.DeleteBindingProduct(this.ProductUid))
                        {
                            this.messageController.Alert("清除绑定成功".Localize());
                            // After a clear, counts and the all-bindings cache are reloaded so the
                            // next read sees the cards as free.
                            this.InitData();
                        }
                        else
                        {
                            this.messageController.Alert("清除绑定失败：本地存储异常！".Localize());
                        }
                    }
                    else
                    {
                        this.messageController.Alert("清除绑定失败：网络异常！".Localize());
                    }
                }
                else
                {
                    this.messageController.Alert("当前未有绑定数据，无需清空！".Localize());
                }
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

        public int CurrentBindNumber
        {
            get
            {
                return this.currentBindNumber;
            }
            set
            {
                base.RaiseNotifyPropertyChanged(ref this.currentBindNumber, value);
            }
        }

        public List<string> RFIDBindTags
        {
            get { return this.rfidBindTags; }
            set
            {
                this.rfidBindTags = value;
                // Setting the list also updates the count; a null value throws here.
                this.RFIDBindTagsCount = value.Count;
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

        public List<RFIDProductBinding> RFIDAlreadyBindTags
        {
            get { return this.rfidAlreadyBindTags; }
            set
            {
                base.RaiseNotifyPropertyChanged(ref this.rfidAlreadyBindTags, value);
            }
        }
    }
}
