using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using AForge.Video;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch.ViewModels.Common;

namespace PosTouch.ViewModels.Products.AIProduct
{
    /// <summary>
    /// The camera of the selling page's AI product recognition (ProductImageScanView, the learn
    /// buttons): it runs the camera through CameraController, keeps the products the last scans
    /// recognised (AIScanProductNodeItem, the hidden ones in AIHideScanProductNodeItem, the raw
    /// detections in AIProductScanDetectResult) and the cart lines each scan added, grouped by scan
    /// batch (ScanBatchGroups). LastAIScanItemDateTime tells the product area whether the scan or the
    /// search shows its products last.
    /// </summary>
    public class ProductImageRecognitionCameraViewModel : BaseWPFViewModel<ProductImageRecognitionCameraViewModel>
    {
        private static readonly Lazy<ProductImageRecognitionCameraViewModel> current = new Lazy<ProductImageRecognitionCameraViewModel>(() => new ProductImageRecognitionCameraViewModel());
        private readonly object cameraSyncState = new object();
        private CameraController camera;
        private List<AiProductNodeViewModel> aiScanProductNodeItem = new List<AiProductNodeViewModel>();

        public ProductImageRecognitionCameraViewModel()
        {
            ScanBatchGroups = new ObservableCollection<AIScanBatchGroup>();
            AIHideScanProductNodeItem = new List<AiProductNodeViewModel>();
            AIProductScanDetectResult = new List<DetectResult>();
            DeviceName = string.Empty;
            DeviceResolution = new Size(640, 480);
            GetCameraImage = () => ReConnectToDevice();
        }

        public static ProductImageRecognitionCameraViewModel Current
        {
            get { return current.Value; }
        }

        /// <summary>
        /// The camera the recognition reads (its DirectShow name) and the resolution it asks for.
        /// </summary>
        public string DeviceName { get; set; }

        public Size DeviceResolution { get; set; }

        /// <summary>
        /// The running video source, null while no camera is connected.
        /// </summary>
        public IVideoSource VideoSource
        {
            get { return camera?.VideoSource; }
        }

        /// <summary>
        /// When the recognised products were last put in AIScanProductNodeItem.
        /// </summary>
        public DateTime LastAIScanItemDateTime { get; set; }

        /// <summary>
        /// What the view calls to take a new picture of the plate (after a learnt mapping changed).
        /// </summary>
        public Action GetCameraImage { get; set; }

        /// <summary>
        /// The raw detections (category name and score) of the last scan.
        /// </summary>
        public List<DetectResult> AIProductScanDetectResult { get; set; }

        /// <summary>
        /// The products recognised by the last scan.
        /// </summary>
        public List<AiProductNodeViewModel> AIScanProductNodeItem
        {
            get { return aiScanProductNodeItem; }
            set
            {
                aiScanProductNodeItem = value ?? new List<AiProductNodeViewModel>();
                LastAIScanItemDateTime = DateTime.Now;
                NotifyPropertyChanged(o => o.AIScanProductNodeItem);
            }
        }

        /// <summary>
        /// Recognised products that are kept out of the shown list (monitor results).
        /// </summary>
        public List<AiProductNodeViewModel> AIHideScanProductNodeItem { get; set; }

        /// <summary>
        /// The cart lines added by each scan.
        /// </summary>
        public ObservableCollection<AIScanBatchGroup> ScanBatchGroups { get; private set; }

        /// <summary>
        /// (Re)opens the camera; a camera that cannot be found is logged and leaves VideoSource null.
        /// </summary>
        public void ReConnectToDevice()
        {
            lock (cameraSyncState)
            {
                if (camera == null)
                {
                    camera = new CameraController(DeviceName, DeviceResolution);
                }
                string msg;
                if (!camera.FindVideoSource(DeviceName, DeviceResolution, out msg))
                {
                    LoggerFactory.GetLogger().Error("AI识别摄像头连接失败：" + msg);
                }
            }
            NotifyPropertyChanged(o => o.VideoSource);
        }

        /// <summary>
        /// Groups cart lines under their scan batch (a new group for a new batch).
        /// </summary>
        public AIScanBatchGroup AddScanBatchItems(Guid scanBatch, IEnumerable<V_TicketItem> items)
        {
            var group = ScanBatchGroups.FirstOrDefault(T => T.ScanBatch == scanBatch);
            if (group == null)
            {
                group = new AIScanBatchGroup(this) { ScanBatch = scanBatch, Sort = ScanBatchGroups.Count + 1 };
                ScanBatchGroups.Add(group);
            }
            group.ScanBatchTicketItemList.AddRange(items ?? Enumerable.Empty<V_TicketItem>());
            return group;
        }

        /// <summary>
        /// Takes the lines of one scan batch out of the cart and drops its group.
        /// </summary>
        public void DeleteScanBatchGroup(Guid batchId)
        {
            var group = ScanBatchGroups.FirstOrDefault(T => T.ScanBatch == batchId);
            if (group == null) return;
            var shoppingcart = ShoppingcartViewModel.Current?.ShoppingcartInstance;
            if (shoppingcart != null)
            {
                foreach (var item in group.ScanBatchTicketItemList.ToList())
                {
                    string msg;
                    if (!shoppingcart.RemoveProduct(item, ShoppingcartCheckoutMode.AsyncCheckout, out msg))
                    {
                        LoggerFactory.GetLogger().Error("删除AI识别批次商品失败：" + msg);
                        return;
                    }
                }
            }
            ScanBatchGroups.Remove(group);
        }
    }

    /// <summary>
    /// The scan view shown to start an order by image recognition (ProductImageScanView hides its
    /// learn and add buttons for it): the same camera, the scan as the first step of the order.
    /// </summary>
    public class ProductImageScanToImageRecognitionViewModel : BaseWPFViewModel<ProductImageScanToImageRecognitionViewModel>
    {
        public ProductImageRecognitionCameraViewModel Camera
        {
            get { return ProductImageRecognitionCameraViewModel.Current; }
        }
    }
}
