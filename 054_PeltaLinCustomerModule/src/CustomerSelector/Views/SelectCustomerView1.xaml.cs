/*
 * Connects a card-reader control's customer search service to a CustomerEditViewModel and adds a
 * timer-driven face recognition loop for picking a customer. SetPageData has to run before the
 * view loads, because Loaded returns early without a view model. Once it has one, Loaded registers
 * the selection, confirm and add-customer callbacks, loads the four last-used customers and
 * prepares face detection. Visibility changes start or stop the 400 ms timer. Each tick refreshes
 * the camera, takes a snapshot and hands a copy to a background task that detects and searches
 * faces, reporting progress through the DetectMsg dependency property, while the lock-guarded
 * isScaning flag keeps overlapping tasks from scanning at once.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PosTouch;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace PeltaLin.CustomerModule.CustomerSelector.Views
{
    /// <summary>
    /// SelectCustomerView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectCustomerView1 : UserControl
    {
        /// <summary>
        /// Defaults to an empty string; the face loop writes status text here with SetCurrentValue,
        /// and SetPageData makes this view the DataContext of txtDetectMsg so that text can bind to
        /// it.
        /// </summary>
        public static readonly DependencyProperty DetectMsgProperty = DependencyProperty.Register("DetectMsg", typeof(string), typeof(SelectCustomerView1), new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnDetectMsgChanged)));
        // 会员认证的，标记是否是会员,如果是会员的话，检测人脸会提示会员功能
        private bool isFaceVIP = false;
        /// <summary>
        /// 检测多少次后，提示没有会员
        /// </summary>
        private int FaceCount=0;
        /// <summary>
        /// Background-priority DispatcherTimer, so Tick runs on the dispatcher thread; its interval
        /// and Tick handler are only set by InitFaceData.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer(DispatcherPriority.Background);
        /// <summary>
        /// Set under the lock below so a task started by a later tick returns early while a scan is
        /// running; cleared when the task completes or throws.
        /// </summary>
        private bool isScaning = false;
        private readonly object isScaningOnject = new object();
        /// <summary>
        /// Resolved once at construction; each failed face search reads the ScanTime limit through
        /// it.
        /// </summary>
        private ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();

        public SelectCustomerView1()
        {
            InitializeComponent();
            Loaded += SelectCustomerView1_Loaded;
            IsVisibleChanged += SelectCustomerView1_IsVisibleChanged;
        }

        private CustomerEditViewModel _customerEditViewModel;
        /// <summary>
        /// Calls InitData before the model becomes the DataContext, and stores it in
        /// _customerEditViewModel, which Loaded requires; the keyboard toggle is set to mirror
        /// CardReader.AllowUseScreenKeyboard.
        /// </summary>
        public void SetPageData(CustomerEditViewModel customerEditViewModel)
        {
            customerEditViewModel.InitData();
            this.DataContext = _customerEditViewModel = customerEditViewModel;

            OpenKeyboard.IsChecked = CardReader.AllowUseScreenKeyboard;

            //绑定人脸识别信息
            txtDetectMsg.DataContext = this;
        }

        void SelectCustomerView1_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a view model from SetPageData, nothing is wired and face detection is never
            // set up.
            if (_customerEditViewModel == null) return;

            IMessageController messageController = InstanceFactory.Current.GetInstance<IMessageController>(null, false);

            messageController.SetOwner(this);
            var service = this.CardReader.CustomerSearchService;
            Action<string> requestCreateCustomer = RequestAddCustomer;
            _customerEditViewModel.CustomerSearchService = service;
            _customerEditViewModel.MessageController = messageController;
            // The first callback returns the Customer of the first selected item in Customers, or
            // null when none is selected; the second is the view model's Confirm and the third
            // opens the add-customer flow.
            service.SetCallback(() =>
            {
                var item = _customerEditViewModel.Customers.FirstOrDefault(o => o.IsSelected);
                return item == null ? null : item.Customer;
            }, _customerEditViewModel.Confirm, requestCreateCustomer);

            // The four most recently used customers become the view model's history list.
            var trust = service.LastUsedCustomers(4);
            if (_customerEditViewModel != null)
            {
                _customerEditViewModel.SetHistoryCustomers(trust);
            }

            // Runs after the null check above because InitFaceData reads SelectedCustomer from the
            // view model.
            InitFaceData();
        }

        /// <summary>
        /// Passed to the search service as an Action&lt;string&gt;; raises AddCustomerModuleEvent
        /// with args carrying the given customer number.
        /// </summary>
        private void RequestAddCustomer(string customerNumber = "")
        {
            AddCustomerModuleArgs args = new AddCustomerModuleArgs(string.Empty);
            args.CustomerNumber = customerNumber;
            AddCustomerModuleEvent.Current.RaiseEvent(args);
            var needChangeCustomer = args.CurrentCustomer;
        }


        #region 人脸识别相关逻辑
        public string DetectMsg
        {
            get { return (string)GetValue(DetectMsgProperty); }
            set { SetValue(DetectMsgProperty, value); }
        }

        private static void OnDetectMsgChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CustomerCameraControl)
            {
                var oldValue = e.OldValue;
                var newValue = e.NewValue;
            }
        }

        private void InitFaceData()
        {
            // Face detection is set up only when the FaceDetect setting is exactly "1"; an unset
            // value reads as "0", so the Tick handler is never attached.
            string faceValue = ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue((SystemSettingKey)SystemSettingDefine.PeltalinFaceDetect.FaceDetect, "0");
            //会员系统
            if (faceValue == "1")
            {
                // The VIP check and face-info query run on a thread-pool task so their network
                // calls don't hold up loading; isFaceVIP can still be false during the first
                // ticks.
                Task.Factory.StartNew(() =>
                {
                    CheckFaceAIIsVip();
                    string msg = "";
                    var result = PeltaLinFaceDetectServiceExpand.Instance.QueryCustomerFaceInfo(out msg);
                });
                timer.Interval = TimeSpan.FromMilliseconds(400);

                // Removing before adding keeps exactly one Tick subscription even when Loaded runs
                // InitFaceData again.
                timer.Tick -= Timer_Tick;
                timer.Tick += Timer_Tick;
                if (_customerEditViewModel.SelectedCustomer != null)
                {
                    var customerGuid = _customerEditViewModel.SelectedCustomer.CustomerUid;
                }
            }
        }
        /// <summary>
        /// 检测是否是收费的
        /// </summary>
        /// <returns></returns>
        private bool CheckFaceAIIsVip()
        {
            // Once true, isFaceVIP is returned without re-reading config. Otherwise IsOpen 1 with
            // FacePlatform 1 gives true, and with FacePlatform 2 gives true unless bill_type is 1,
            // where the VIP service decides using current network connectivity. A null or closed
            // config leaves it false.
            if (!isFaceVIP)
            {
                FaceConfigModel faceConfig = ObjectsContainer.GetObject<IApiConfigRepository>().GetFaceConfig();
                if (faceConfig != null && faceConfig.IsOpen == 1 && faceConfig.FacePlatform == 2)
                {
                    if (faceConfig.bill_type == 1)
                    {
                        ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                        string showMsg = string.Empty;
                        bool isConnected = NetWorkHelper.IsConnectNetwork();
                        IVipUserServices vipUserServices = ObjectsContainer.GetObject<IVipUserServices>();
                        isFaceVIP = vipUserServices.CheckFaceAIIsVipTypeTerminalDevice(isConnected, out showMsg);
                        // Queued to the UI thread because this method can run on the background
                        // task started by InitFaceData.
                        PeltalinApplication.BeginInvoke(() =>
                        {
                            if (!string.IsNullOrWhiteSpace(showMsg))
                            {
                                AppMessageBox.Show(showMsg);
                            }
                        });
                    }
                    else
                    {
                        isFaceVIP = true;
                    }
                }
                else if (faceConfig != null && faceConfig.IsOpen == 1 && faceConfig.FacePlatform == 1)
                {
                    isFaceVIP = true;
                }
            }

            return isFaceVIP;
        }

        public void SetTimerStart()
        {
            // Starting is idempotent: an already enabled timer is left running and the button
            // state is not touched.
            if (timer != null && !timer.IsEnabled)
            {
                timer.Start();
                Extensions.Invoke(Application.Current.Dispatcher, () =>
                {
                    btnFaceDetect.Visibility = Visibility.Hidden;
                });
            }
        }

        public void SetTimerStop()
        {
            // Only stops the timer; callers set the face button's visibility themselves.
            if (timer != null && timer.IsEnabled)
            {
                timer.Stop();
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            //刷新图片，更新实时相机画面
            if (this.customerCameraControl.IsImageExpired)
            {
                customerCameraControl.Start();
            }

            // Without face VIP rights the manual detect button is shown and no snapshot is taken,
            // but the timer keeps ticking.
            if (!isFaceVIP)
            {

                Extensions.Invoke(Application.Current.Dispatcher, () =>
                {
                    btnFaceDetect.Visibility = Visibility.Visible;
                });
                return;
            }
            // 获取当前图片
            using (var bitmap = customerCameraControl.TakeSnapshotWithBitmap())
            {
                if (bitmap != null)
                {
                    var screen = bitmap.Clone() as System.Drawing.Bitmap;
                    var customerCont_A1 = this.customerCameraControl.CustomerSearchService;

                    //异步调用，直接返回
                    Task.Factory.StartNew(() =>
                     {
                         try
                         {
                             // The check and the set happen under one lock, so two queued tasks
                             // cannot both see isScaning false and scan together.
                             lock (isScaningOnject)
                             {
                                 if (this.isScaning)
                                 {
                                     return;
                                 }
                                 else
                                 {
                                     if (customerCont_A1 == null) return;
                                     isScaning = true;
                                 }
                             }
                             System.Drawing.Image img = null;
                             string msg = "";

                             LoggerFactory.GetLogger().Debug("人脸识别--开始检测");

                             // Detection decides whether a face search follows; msg from it is
                             // shown when non-empty, otherwise the localized no-face text.
                             bool scanResult = customerCont_A1.ProcessStepFrameDetectFace(screen, out img, out msg);

                             Extensions.Invoke(Application.Current.Dispatcher, () =>
                             {
                                 if (!string.IsNullOrEmpty(msg))
                                 {
                                     this.SetCurrentValue(DetectMsgProperty, msg);
                                 }
                                 else
                                 {
                                     this.SetCurrentValue(DetectMsgProperty, "画面无人脸".Localize("PeltaLin.CustomerModule"));
                                 }
                             });

                             if (scanResult)
                             {
                                 /*提取人脸, 会检测图片是否包含人脸, 如果包含人脸, 才进行 人脸识别*/
                                 LoggerFactory.GetLogger().Debug("人脸识别--检测成功，开始识别人脸");

                                 // The timer is stopped while AiFaceSearch runs so no further
                                 // snapshots are queued during the search.
                                 Extensions.Invoke(Application.Current.Dispatcher, () =>
                                 {
                                     //检测到人脸后，开始界面检测不发生变化
                                     this.SetCurrentValue(DetectMsgProperty, "识别中...".Localize("PeltaLin.CustomerModule"));
                                     SetTimerStop();
                                 });

                                 // On a failed search the message is shown and the timer restarted
                                 // for another try; on success the timer stays stopped.
                                 if (!customerCont_A1.AiFaceSearch(img, out msg))
                                 {
                                     Extensions.Invoke(Application.Current.Dispatcher, () =>
                                     {
                                         this.SetCurrentValue(DetectMsgProperty, msg);
                                         SetTimerStart();
                                     });
                                     FaceCount++;

                                     //检测从设置中取，默认为3次，3次之后就退出检测
                                     LoggerFactory.GetLogger().Debug("人脸识别--开始检测次数：" + FaceCount);
                                     // The limit is read on every failure with a default of "3".
                                     // With 3, the third failure resets FaceCount to 0, shows the
                                     // not-recognized text, reveals the button and stops the timer
                                     // again. A non-numeric setting throws here and lands in the
                                     // catch below.
                                     int checkTime = Convert.ToInt32(settingRepository.GetValue((SystemSettingKey)SystemSettingDefine.PeltalinFaceDetect.ScanTime, "3"));
                                     if (FaceCount == checkTime)
                                     {
                                         LoggerFactory.GetLogger().Debug("人脸识别--检测停止，次数：" + FaceCount);
                                         //检测结束后开始界面恢复为检测状态
                                         FaceCount = 0;
                                         Extensions.Invoke(Application.Current.Dispatcher, () =>
                                         {
                                             this.SetCurrentValue(DetectMsgProperty, "识别不到该会员".Localize("PeltaLin.CustomerModule"));
                                             btnFaceDetect.Visibility = Visibility.Visible;
                                             SetTimerStop();
                                         });
                                     }
                                 }

                                 // img comes from the detection step and is disposed only on this
                                 // path, where detection succeeded.
                                 img.Dispose();
                                 img = null;
                             }
                             isScaning = false;
                         }
                         catch (Exception exce)
                         {
                             // Clearing the flag on failure lets the next tick start a fresh scan
                             // instead of being blocked.
                             isScaning = false;
                             LoggerFactory.GetLogger().ErrorAsync("人脸识别出错：", exce);
                         }
                         finally
                         {
                             // Runs on every path, including the early returns inside the lock, so
                             // the cloned bitmap is always released.
                             screen.Dispose();
                             screen = null;
                         }
                     });
                }
            }
        }

        private void OpenKeyboard_Click(object sender, RoutedEventArgs e)
        {
            // Cashiers lacking the I107_CanReceiveMoney right are forced to keyboard-off
            // regardless of the toggle. Otherwise the flag flips, the full screen keyboard is
            // closed and the numeric keyboard's visibility follows the new flag.
            var user = InstanceFactory.Current.GetInstance<ICashierServices>(null, false, null);
            if (!user.Authentication(CashierAuthKey.I107_CanReceiveMoney))
            {
                ScreenKeyboard.Close();
                numericKeyboard.Visibility = Visibility.Hidden;
                CardReader.AllowUseScreenKeyboard = false;
                OpenKeyboard.IsChecked = false;
                return;
            }
            CardReader.AllowUseScreenKeyboard = !CardReader.AllowUseScreenKeyboard;
            if (CardReader.AllowUseScreenKeyboard)
            {
                ScreenKeyboard.Close();
                numericKeyboard.Visibility = Visibility.Visible;
            }
            else
            {
                ScreenKeyboard.Close();
                numericKeyboard.Visibility = Visibility.Hidden;
            }
        }

        void SelectCustomerView1_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hiding the view turns off the reader, closes the search device and stops scanning.
            if (!IsVisible)
            {
                CardReader.TurnOff();
                var cader = CardReader.CustomerSearchService;
                if (cader != null)
                {
                    cader.CloseDevice();
                }
                SetTimerStop();
            }
            else
            {
                // On becoming visible, the camera and timer start only when a search service
                // exists, and the previous search keyword is cleared.
                var cader = CardReader.CustomerSearchService;
                if (cader != null)
                {
                    customerCameraControl.Visibility = Visibility.Visible;
                    SetTimerStart();
                    cader.ClearLastKeyword();
                }
            }
        }

        /// <summary>
        /// 人脸扫描开始识别
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFaceDetect_Click(object sender, RoutedEventArgs e)
        {
            // A non-VIP terminal gets a fresh synchronous check here; if it still fails, the click
            // does nothing visible.
            string msg = string.Empty;
            //增加判断是否是会员开启的人脸功能
            if (!isFaceVIP)
            {
                CheckFaceAIIsVip();
            }
            if (isFaceVIP)
            {
                var faceInfo = PeltaLinFaceDetectServiceExpand.Instance.QueryCustomerFaceInfo(out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().Debug("人脸信息查询QueryCustomerFaceInfo：" + msg);
                }
                SetDetecting();
            }
        }

        /// <summary>
        /// 进行人脸识别窗口提示
        /// 查询成功 or 人脸查询失败
        /// </summary>
        private void SetDetecting()
        {
            // Collapses the button and shows the recognizing text before starting the timer;
            // SetTimerStart changes the button to Hidden only when the timer was stopped.
            Extensions.Invoke(Application.Current.Dispatcher, () =>
            {
                btnFaceDetect.Visibility = Visibility.Collapsed;
                this.SetCurrentValue(DetectMsgProperty, "识别中...".Localize("PeltaLin.CustomerModule"));
                SetTimerStart();
            });
        }
        #endregion

        private void CardReader_CustomersChanged(object sender, RoutedEventArgs e)
        {
            // Events whose args are not CustomerChangedRoutedEventArgs are ignored; otherwise the
            // found list and used customer go to the view model.
            var args = e as CustomerChangedRoutedEventArgs;
            if (args != null)
            {
                _customerEditViewModel.SetCustomers(args.customers, args.usedCustomer);
            }
        }

        private void fullKeyboard_Click(object sender, RoutedEventArgs e)
        {
            // The card reader is focused first so the on-screen keyboard types into it.
            if (Keyboard.FocusedElement != CardReader)
            {
                CardReader.Focus();
            }

            PeltaLin.UIKit.Controls.ScreenKeyboard.Show(CardReader);
        }

        /// <summary>
        /// 右键图片刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Image_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Stopping then starting forces the camera to reload its picture on right-click.
            customerCameraControl.Stop();
            customerCameraControl.Start();
        }
    }
}
