/*
 * Full-screen window for teaching the AI product recognizer. A product selector lets the operator
 * pick the item, and the nested handler stores the choice as the view model's CurrentProduct. The
 * camera and its scan rectangle are configured from system settings. When AIIsGather is on, a 200
 * ms timer grabs frames and compares perceptual hashes to detect a large change followed by a
 * still picture. It then runs recognition and uploads that frame as a collected sample. Buttons
 * learn the selected product from the current frame, collect or rescan manually, or open the study
 * list.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.ProductModule.ViewModels.AI;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PeltaLin.ProductModule.Views.AI
{
    /// <summary>
    /// AIStudyWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AIStudyWindow : WindowEx
    {
        /// <summary>
        /// Selector hosted in RightGrid. It is shared with AIStudyProductHandler, which reaches the
        /// view model through the selector's DataContext.
        /// </summary>
        ProductSelectorView productSelectorView;
        /// <summary>
        /// Created in the constructor before anything else uses it; the handlers below still
        /// null-check it.
        /// </summary>
        private AIStudyViewModel aIStudyViewModel;

        /// <summary>
        /// A DispatcherTimer raises Tick on the UI thread, so frame processing runs there too. It
        /// is started only when AIIsGather is true.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Background);

        /// <summary>
        /// True while no frame is being processed. Timer_Tick clears it during processing so that a
        /// tick arriving in the meantime skips its frame.
        /// </summary>
        private bool isScaning = true;
        private readonly object isScaningOnject = new object();
        private readonly object hamMingDistanceAsyncState = new object();

        /// <summary>
        /// Null until ScanThreshold is first read. From then on the parsed value is reused for the
        /// lifetime of the window.
        /// </summary>
        private int? scanThreshold = null;//相似度阈值

        /// <summary>
        /// 获取相似度
        /// </summary>
        public int ScanThreshold
        {
            // Reads the setting once, defaulting to "6". A stored value that is not an integer
            // also falls back to 6.
            get
            {
                if (scanThreshold == null)
                {
                    //相似度阈值
                    if (!int.TryParse(ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.AIRecognitioninitialThreshold, "6"), out int initialThreshold))
                    {
                        initialThreshold = 6;
                    }
                    scanThreshold = initialThreshold;
                }
                return scanThreshold.Value;
            }
        }

        /// <summary>
        /// 上次商品图的相似度哈希值
        /// </summary>
        private long lastImageHash = 0;
        /// <summary>
        /// Set when two consecutive frames differ by fewer than 3 hash bits.
        /// </summary>
        private bool isStable = false;
        /// <summary>
        /// Armed by a change of at least ScanThreshold bits. It is cleared once a stable frame has
        /// been processed, so each change triggers at most one recognition.
        /// </summary>
        private bool isScan = false;
        public AIStudyWindow()
        {
            // The camera control comes from the XAML, so CameraInit can only run after
            // InitializeComponent.
            InitializeComponent();

            aIStudyViewModel = new AIStudyViewModel();
            this.DataContext = aIStudyViewModel;
            productSelectorView = new ProductSelectorView();

            // The same handler goes both to the view model and to the selector setting, so
            // selections made in the tree reach CurrentProduct.
            AIStudyProductHandler aIStudyProductHandler = new AIStudyProductHandler(productSelectorView);
            aIStudyViewModel.ProductHandler = aIStudyProductHandler;

            ProductSelectorViewSetting productSelectorViewSetting = new ProductSelectorViewSetting
            {
                EnableShowCreateCategoryNode = false,
                EnableShowCreateProductNode = false,
                EnableShowPassProductCategoryNode = false,
                EnableShowPromotionComboNode = false,
                EnableMergeMultiSpecProduct = false,
                EnableShowNullBarcodeProductNode = false,
                StartMode = ProductSelectorMode.Standard,
                SearchPromotionComboEnabled = false,
                ProductHandler = aIStudyProductHandler
            };

            productSelectorView.SetProductHandler(productSelectorViewSetting);

            this.RightGrid.Children.Add(productSelectorView);

            // The camera is configured before the timer starts, so the first tick already sees the
            // configured scan rectangle.
            CameraInit();//摄像头初始化

            // Covers the whole primary screen.
            this.Left = 0;
            this.Top = 0;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.Height = SystemParameters.PrimaryScreenHeight;
            if (aIStudyViewModel.AIIsGather)
            {
                timer.Interval = TimeSpan.FromMilliseconds(200);
                timer.Tick += Timer_Tick;
                timer.Start();
            }
        }

        /// <summary>
        /// The using block disposes the bitmap even when ProcessStepFrame returns early. GetBitmap
        /// may return null here, which ProcessStepFrame ignores.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (isScaning)
            {
                lock (isScaningOnject)
                {
                    isScaning = false;
                    using (Bitmap image = this.GetBitmap())
                    {
                        ProcessStepFrame(image);
                    }
                    isScaning = true;
                }
            }
        }

        /// <summary>
        /// 视频分析
        /// </summary>
        /// <param name="image">帧</param>
        public void ProcessStepFrame(Bitmap image)
        {
            // A null frame means the scan rectangle is not set up; the hash history stays
            // unchanged.
            if (image == null) return;

            try
            {
                lock (hamMingDistanceAsyncState)
                {
                    //获取图片相似度
                    long imageHash = ImagePHash.ImageHash(image);
                    //比较相似度
                    int index = ImagePHash.HamMingDistance(lastImageHash, imageHash);
                    // The previous hash is kept so it can be restored if this frame triggers
                    // recognition.
                    long lastImageHashTemp = lastImageHash;
                    //替换新的hash码
                    lastImageHash = imageHash;

                    //判断是否稳定
                    {
                        // Example with threshold 6: a distance of 10 arms scanning, and a next
                        // distance of 1 marks the picture stable and triggers. Distances from 3 to
                        // 5 change neither flag, so the state waits for a clearly still frame.
                        if (index >= ScanThreshold)
                        {
                            isScan = true;
                            isStable = false;
                        }
                        else if (index < 3)
                        {
                            isStable = true;
                        }
                    }

                    if (isStable && isScan)
                    {
                        // The hash reverts to the previous stable frame's value, so the next
                        // comparison is made against that frame.
                        lastImageHash = lastImageHashTemp;

                        // Both flags are reset before the slow recognition call. Later stable
                        // frames then do nothing until another large change arms scanning again.
                        isScan = false;
                        isStable = false;

                        byte[] buffer = AIProductServices.GetImageBuffer(image);

                        AIProductScanRequestModel aIProductScanRequestModel = new AIProductScanRequestModel()
                        {
                            IsStudy = true,
                            Buffer = buffer,
                        };

                        // IsStudy marks this as a study-mode request. A sample is uploaded only
                        // when the call succeeds and reports at least one product area.
                        AIProductScanResponseModel aIProductScanResponseModel = AIRecognitionServiceFactory.Create().AIRecognize(aIProductScanRequestModel);
                        if (aIProductScanResponseModel.Result)
                        {
                            if (aIProductScanResponseModel.ProductAreas?.Count() > 0)
                            {
                                aIStudyViewModel.ProductAreaBulidToAiProductNodeViewModel(aIProductScanResponseModel.ProductAreas);
                                //自动学习
                                if (aIStudyViewModel.CollectionUpload(buffer))
                                {
                                    //采集成功
                                    ToastWindow.Show(this, "采集成功".Localize(), TimeSpan.FromSeconds(2), "Theme.ToastPresenter.IconTextStyle4");
                                }
                                else
                                {
                                    //采集失败
                                    ToastWindow.Show(this, "采集失败".Localize());
                                }
                            }
                        }
                        buffer = null;
                    }
                    // The caller's using block disposes the same bitmap again afterwards.
                    image.Dispose();
                }
            }
            catch (System.Exception ex)
            {
                // Any failure in hashing, recognition or upload is only logged. The timer keeps
                // running.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
        }

        private void WindowEx_Loaded(object sender, RoutedEventArgs e)
        {   //首次识别画交易区
            // Runs one recognition as soon as the window is shown, without waiting for the timer
            // or a button.
            this.ScanReult();
        }

        //摄像头初始化
        private void CameraInit()
        {
            // If either the camera device or its resolution setting is empty, the camera is not
            // configured or started. In that case GetBitmap yields a frame only if the XAML
            // already gives the camera a non-empty InnerSize.
            string _CameraDeviceName = string.Empty;
            string _CameraResolution = string.Empty;

            var settings = ObjectsContainer.GetObject<ISystemSettingRepository>();
            _CameraDeviceName = settings.GetValue(SystemSettingKey.ProductCamera, "");
            _CameraResolution = settings.GetValue(SystemSettingKey.ProductCameraResolution, "");

            if (string.IsNullOrEmpty(_CameraDeviceName) || string.IsNullOrEmpty(_CameraResolution))
            {
                return;
            }

            // SizeConverter parses a "width, height" string, for example "1280, 720", into a Size.
            System.Drawing.Size cameraResolution = (System.Drawing.Size)new System.Drawing.SizeConverter().ConvertFromString(_CameraResolution);

            this.camera.DeviceName = _CameraDeviceName;
            this.camera.Resolution = cameraResolution;

            if (this.camera.IsImageExpired)
            {
                this.camera.Stop();
            }

            //属性设置
            double _InnerLocationX = Convert.ToDouble(settings.GetValue(SystemSettingKey.AiRectX, "20"));
            if (_InnerLocationX < 0)
                _InnerLocationX = 0;
            double _InnerLocationY = Convert.ToDouble(settings.GetValue(SystemSettingKey.AiRectY, "20"));
            if (_InnerLocationY < 0)
                _InnerLocationY = 0;

            // Width and height default to 100 and are capped at the camera resolution. Example: a
            // width of 2000 with 1280x720 becomes 1280. A zero resolution dimension leaves the
            // value uncapped.
            double _InnerSizeWidth = Convert.ToDouble(settings.GetValue(SystemSettingKey.AiRectWidth, "100"));
            if (_InnerSizeWidth > this.camera.Resolution.Width)
                if (this.camera.Resolution.Width != 0)
                    _InnerSizeWidth = this.camera.Resolution.Width;

            double _InnerSizeHeight = Convert.ToDouble(settings.GetValue(SystemSettingKey.AiRectHeight, "100"));
            if (_InnerSizeHeight > this.camera.Resolution.Height)
                if (this.camera.Resolution.Height != 0)
                    _InnerSizeHeight = this.camera.Resolution.Height;

            camera.InnerLocation = new System.Windows.Point(_InnerLocationX, _InnerLocationY);
            camera.InnerSize = new System.Windows.Size(_InnerSizeWidth, _InnerSizeHeight);
            // The capture size for AI frames equals the displayed inner rectangle.
            camera.AiScanSize = new System.Windows.Size(_InnerSizeWidth, _InnerSizeHeight);

            // Restarting makes the new device, resolution and rectangle take effect.
            this.camera.Stop();
            this.camera.Start();
        }

        /// <summary>
        /// Returns null when no scan rectangle has been set or its width is 0. Every caller checks
        /// for null before using the frame.
        /// </summary>
        private Bitmap GetBitmap()
        {
            if (camera.InnerSize == System.Windows.Size.Empty || camera.InnerSize.Width == 0)
            {
                return null;
            }
            else
            {
                return camera.GetAiScanBitmap();
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Learns CurrentProduct from the current frame. If no product is chosen, it alerts and
        /// stops without taking a frame.
        /// </summary>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (aIStudyViewModel != null)
                {
                    IMessageController mc = ObjectsContainer.GetObject<IMessageController>();
                    mc.SetOwner(this);

                    if (aIStudyViewModel.CurrentProduct == null)
                    {
                        mc.Alert("请先选择商品".Localize());
                        return;
                    }

                    Bitmap image = this.GetBitmap();
                    if (image != null)
                    {
                        byte[] buffer = AIProductServices.GetImageBuffer(image);

                        bool success = false;

                        // When the study button is shown, learning uses the bordered method.
                        // Otherwise it uses the borderless method, which in the Retail industry
                        // version is only allowed for weighed products or products whose category
                        // has isCounting equal to 1.
                        if (aIStudyViewModel.IsShowStudyButton)
                        {
                            success = aIStudyViewModel.AILearnOfflineWithBorder(buffer);
                        }
                        else
                        {
                            if (PosClientContext.IndustryVersion == IndustryVersion.Retail)
                            {
                                bool weighting = ObjectsContainer.GetObject<IProductRepository>().IsWeighProduct(aIStudyViewModel.CurrentProduct.uId);
                                Domain.Objects.Cate cate = ObjectsContainer.GetObject<ICateRepository>().GetCateByProductUId(aIStudyViewModel.CurrentProduct.uId);
                                if (weighting || (cate != null && cate.isCounting == 1))
                                {
                                    success = aIStudyViewModel.AILearnOfflineNotBorder(buffer);
                                }
                                else
                                {
                                    mc.Alert("请选择称重、计重/计数商品！".Localize());
                                    return;
                                }
                            }
                            else
                            {
                                success = aIStudyViewModel.AILearnOfflineNotBorder(buffer);
                            }
                        }

                        // On success, the operation is logged with the product barcode and the
                        // frame bytes are saved locally under the full barcode. The product name
                        // is then shown to the operator.
                        if (success)
                        {
                            ObjectsContainer.GetObject<ILogServices>().AddAIScanOperate(AIScanEmun.Study, AIScanOperateEmun.StudyProduct, 0, $"ai study add barcode: {aIStudyViewModel.CurrentProduct.barcode}");

                            //保存图片到本地
                            ObjectsContainer.GetObject<IAIProductImageRepository>().Add(aIStudyViewModel.CurrentProduct.fullBarcode, aIStudyViewModel.CurrentProduct.fullBarcode, buffer, "学习插入".Localize());

                            mc.Alert("学习【".Localize() + aIStudyViewModel.CurrentProduct.name + "】成功".Localize());
                        }
                        else
                        {
                            mc.Alert("学习失败".Localize());
                        }
                        image.Dispose();

                        buffer = null;
                        image = null;
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures here are logged and show no alert to the operator.
                LoggerFactory.GetLogger().ErrorAsync("学习按钮点击确认报错".Localize(), ex);
            }
        }

        /// <summary>
        /// Opens the study list as a modal dialog owned by this window.
        /// </summary>
        private void BtnStudy_Click(object sender, RoutedEventArgs e)
        {
            AIStudyListWindow studyListWin = new AIStudyListWindow();
            studyListWin.SetOwner(this);
            studyListWin.ShowDialog();
        }

        /// <summary>
        /// Manual version of the automatic collection. It uploads the current frame without hashing
        /// or running recognition first, and reports the result in a toast.
        /// </summary>
        private void BtnCollection_Click(object sender, RoutedEventArgs e)
        {
            if (aIStudyViewModel != null)
            {
                Bitmap image = this.GetBitmap();
                if (image != null)
                {
                    byte[] buffer = AIProductServices.GetImageBuffer(image);

                    if (aIStudyViewModel.CollectionUpload(buffer))
                    {
                        //采集成功
                        ToastWindow.Show(this, "采集成功".Localize(), null, "Theme.ToastPresenter.IconTextStyle4");
                    }
                    else
                    {
                        //采集失败
                        ToastWindow.Show(this, "采集失败".Localize());
                    }
                    image.Dispose();

                    buffer = null;
                    image = null;
                }
            }
            else
            {
                ToastWindow.Show(this, "初始化错误".Localize(), null);
            }
        }

        private void BtnScan_Click(object sender, RoutedEventArgs e)
        {
            this.ScanReult();
        }

        /// <summary>
        /// Used on load and by the scan button. The same frame buffer is passed to ScanResult and
        /// to GetAILastProduct. A missing frame is only written to the debug log.
        /// </summary>
        private void ScanReult()
        {
            if (aIStudyViewModel != null)
            {
                Bitmap image = this.GetBitmap();
                if (image != null)
                {
                    byte[] buffer = AIProductServices.GetImageBuffer(image);
                    aIStudyViewModel.ScanResult(buffer);
                    aIStudyViewModel.GetAILastProduct(buffer, 3);

                    image.Dispose();

                    buffer = null;
                    image = null;
                }
                else
                {
                    LoggerFactory.GetLogger().DebugAsync("[AI学习]获取图片失败".Localize());
                }
            }
        }

        /// <summary>
        /// Stops automatic capture when the window leaves the visual tree. This also happens when
        /// the timer was never started.
        /// </summary>
        private void WindowEx_Unloaded(object sender, RoutedEventArgs e)
        {
            this.timer.Stop();
        }

        /// <summary>
        /// Connects the product selector to this window. Only selection has an effect; removal and
        /// search-key changes do nothing here.
        /// </summary>
        public class AIStudyProductHandler : IProductHandler
        {
            private ProductSelectorView productSelectorView = null;
            public AIStudyProductHandler(ProductSelectorView productSelectorView)
            {
                this.productSelectorView = productSelectorView;
            }
            public void OnRemoved(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected)
            {
            }

            public bool OnSearchKeyChanged(string keyword)
            {
                // Returns false without using the keyword.
                return false;
            }

            /// <summary>
            /// Reacts only to "Product" nodes whose result carries at least one product. The first
            /// product becomes CurrentProduct and its name becomes LearnProductTips. If the
            /// selector's DataContext is not an AIStudyViewModel, the selection is ignored.
            /// </summary>
            public void OnSelected(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected)
            {
                {
                    if (productSelected.NodeType.Equals("Product") && productSelected is ProductSelectedResult)
                    {
                        if ((productSelected as ProductSelectedResult).Products is IEnumerable<Product> products && products.Count() > 0)
                        {
                            AIStudyViewModel aIStudyViewModel = productSelectorView.DataContext as AIStudyViewModel;
                            if (aIStudyViewModel != null)
                            {
                                Product product = products.ToList()[0];
                                aIStudyViewModel.LearnProductTips = product.name;
                                aIStudyViewModel.CurrentProduct = product;
                            }
                        }
                    }
                }
            }
        }
    }
}
