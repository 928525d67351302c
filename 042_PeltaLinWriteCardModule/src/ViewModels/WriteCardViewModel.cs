/*
 * Holds the state behind the write-card window: a list of cards written one by one, a list of
 * imported cards for batch writing, and flags that switch the window between single and batch
 * mode. A card number is first validated against the list of the current mode. WriteCard then
 * checks its length, loads the card device settings and sends a write request to a remote host,
 * parsing a status and a message from the reply. A successful write is logged in the background.
 * The window supplies windowService and DispatcherTimerStop, which this class uses to show
 * messages, close the window and stop batch polling.
 */
using PeltaLin.ApplicationServices.Implementations;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.CardDevices;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DataReportService = PeltaLin.Domain.Services.DataReportServicesFactory;

namespace PeltaLin.WriteCardModule.ViewModels
{
    public class WriteCardViewModel : Bindable
    {
        private ObservableCollection<WriteCardItemViewModel> writeCardItemList = new ObservableCollection<WriteCardItemViewModel>();
        private ObservableCollection<WriteCardItemViewModel> batchWriteCardItems = new ObservableCollection<WriteCardItemViewModel>();
        private bool isBatchWriteCard;
        private bool isImportCard;
        private string isBatchWriteTipTxt;
        private bool isBatchWriteCarding;
        private string cardNumber;
        /// <summary>
        /// Static, so consecutive connection failures are counted across every instance of this
        /// view model; WriteCard resets the remote client after two in a row.
        /// </summary>
        static int ResetErrorCount = 0;

        /// <summary>
        /// Set by the owning window to its timer's stop method; CloseCommand calls it when leaving
        /// batch mode so polling ends.
        /// </summary>
        public System.Action DispatcherTimerStop;

        public WriteCardViewModel()
        {
            // Each construction reports one usage count for the write-card feature.
            DataReportService.DataReportService.ReportCounter(DataReportKey.RK_CUSTOMER_WRITE_CARD);
        }

        /// <summary>
        /// The window that owns this view model. It is the owner of message boxes, and CloseCommand
        /// calls Close on it, so it needs to be set before that command runs.
        /// </summary>
        public System.Windows.Window windowService { get; set; }

        public ObservableCollection<WriteCardItemViewModel> WriteCardItems
        {
            get { return this.writeCardItemList; }
            set
            {
                this.writeCardItemList = value;
                this.RaiseNotifyPropertyChanged("WriteCardItems");
            }
        }

        public ObservableCollection<WriteCardItemViewModel> BatchWriteCardItems
        {
            get { return this.batchWriteCardItems; }
            set
            {
                this.batchWriteCardItems = value;
                this.RaiseNotifyPropertyChanged("BatchWriteCardItems");
            }
        }

        public bool IsBatchWriteCard
        {
            get { return this.isBatchWriteCard; }
            set
            {
                this.isBatchWriteCard = value;
                this.RaiseNotifyPropertyChanged("IsBatchWriteCard");
            }
        }

        public bool IsImportCard
        {
            get { return this.isImportCard; }
            set
            {
                this.isImportCard = value;
                this.RaiseNotifyPropertyChanged("IsImportCard");
            }
        }

        public string IsBatchWriteTipTxt
        {
            get { return this.isBatchWriteTipTxt; }
            set
            {
                this.isBatchWriteTipTxt = value;
                this.RaiseNotifyPropertyChanged("IsBatchWriteTipTxt");
            }
        }

        public bool IsBatchWriteCarding
        {
            get { return this.isBatchWriteCarding; }
            set
            {
                this.isBatchWriteCarding = value;
                this.RaiseNotifyPropertyChanged("IsBatchWriteCarding");
            }
        }

        public IViewCommand BatchWriteCardCommand
        {
            get
            {
                // Toggles between single and batch mode; nothing else is reset here.
                return new ActionCommand(delegate (object obj)
                {
                    this.IsBatchWriteCard = !this.IsBatchWriteCard;
                });
            }
        }

        public IViewCommand CloseCommand
        {
            get
            {
                // In batch mode a close only leaves batch mode: it stops the timer, clears the
                // mode and import flags and replaces the imported list with an empty one. Only a
                // close outside batch mode closes the window.
                return new ActionCommand(delegate (object obj)
                {
                    if (this.IsBatchWriteCard)
                    {
                        if (DispatcherTimerStop != null) DispatcherTimerStop();

                        this.IsBatchWriteCard = false;
                        this.IsBatchWriteCarding = false;
                        this.IsImportCard = false;
                        this.BatchWriteCardItems = new ObservableCollection<WriteCardItemViewModel>();
                    }
                    else
                    {
                        windowService.Close();
                    }

                });
            }
        }

        public string CardNumber
        {
            get { return this.cardNumber; }
            set
            {
                this.cardNumber = value;
                this.RaiseNotifyPropertyChanged("CardNumber");
            }
        }

        /// <summary>
        /// Writes the number currently entered and appends a successful row to the single-write
        /// list only when both validation and the write succeed. Idx is the count before the add
        /// plus one, e.g. 3 when two rows exist. msg is set to empty.
        /// </summary>
        public bool SingleWriteCardConfirmed(out string msg)
        {
            msg = "";

            bool result = false;

            string cardNumber = this.CardNumber;

            if (ValiateCardNumer(cardNumber))
            {
                //写卡
                if (WriteCard(cardNumber))
                {
                    WriteCardItems.Add(new WriteCardItemViewModel()
                    {
                        CardNumber = cardNumber,
                        Idx = WriteCardItems.Count + 1,
                        IsSuccess = true,
                        WriteCardTime = DateTime.Now
                    });
                }
            }

            return result;
        }

        /// <summary>
        /// 检查卡号是否符合规则
        /// </summary>
        private bool ValiateCardNumer(string cardNumber)
        {
            // Null or empty input shows a prompt to enter the card number and fails.
            if (string.IsNullOrEmpty(cardNumber))
            {
                ShowMessage(LocalizeExtensions.Localize("请先输入要写入的卡面号！"));
                return false;
            }

            // Duplicates are checked only against the list of the active mode, and only rows
            // already marked successful count, so a row that failed can be tried again.
            if (this.IsBatchWriteCard)
            {
                var card = this.BatchWriteCardItems.Any(t => t.CardNumber == cardNumber && t.IsSuccess);
                if (card)
                {
                    ShowMessage(cardNumber + LocalizeExtensions.Localize("已经写卡，请检查"));
                    return false;
                }
            }
            else
            {
                var card = this.WriteCardItems.Any(t => t.CardNumber == cardNumber && t.IsSuccess);
                if (card)
                {
                    ShowMessage(cardNumber + LocalizeExtensions.Localize("已经写卡，请检查"));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 写卡
        /// </summary>
        public bool WriteCard(string cardNumber)
        {
            // Batch writes call this method directly without ValiateCardNumer, so it checks
            // emptiness itself and rejects numbers longer than 16 characters before any device
            // work.
            if (string.IsNullOrEmpty(cardNumber))
            {
                ShowMessage(LocalizeExtensions.Localize("请确认要写入的卡面号！"));
                return false;
            }
            if (cardNumber.Length > 16)
            {
                ShowMessage(LocalizeExtensions.Localize("卡面号长度不能超过16位！"));
                return false;
            }

            bool result = false;
            ILocalDeviceServices readNumberDeviceServices = ObjectsContainer.GetObject<ILocalDeviceServices>();
            // Without device settings, or when the configured device type is SM, the method
            // returns false and shows no message.
            CardDeviceSetting deviceSetting = readNumberDeviceServices.InitCardDeviceSetting();
            if (deviceSetting == null) return false;

            if (deviceSetting.DeviceType == CardDeviceType.SM.ToString()) return false;

            WriteCardDeviceSetting writeCardDeviceSetting;
            try
            {
                // Locking the card device factory's shared state object keeps this write from
                // running at the same time as other code that locks the same object.
                lock (CardDeviceFactory.CardDeviceAsyncState)
                {
                    writeCardDeviceSetting = new WriteCardDeviceSetting(deviceSetting) { CardNumber = cardNumber };

                    // The settings, carrying the card number, are sent as JSON to the WriteNumber
                    // handler of the remote ReadCardNumber host. The reply is a status and a
                    // message separated by the two-character marker.
                    var remoteInvoke = PeltaLin.Core.Hosting.HostManager.RemoteInvoke("ReadCardNumber", true, typeof(ReadNumberCommand), "WriteNumber", JsonHelper.ToJson(writeCardDeviceSetting), PeltaLin.Core.Hosting.HostPlatform.OnlyPOS);
                    string[] resultArr = remoteInvoke.Split(new string[] { "&%" }, StringSplitOptions.None);
                    // A reply that doesn't split into exactly two parts counts as failure and
                    // leaves the connection-failure counter untouched.
                    if (resultArr.Length == 2)
                    {
                        // The message is compared with the localized could-not-connect-to-device
                        // text. A match adds to the consecutive failure count, and any other
                        // message resets it to zero.
                        if (resultArr[1].Contains(LocalizeExtensions.Localize("未能连接到设备")))
                        {
                            ResetErrorCount++;
                        }
                        else
                        {
                            ResetErrorCount = 0;
                        }

                        // The second consecutive connection failure resets the remote client and
                        // restarts counting. For example, fail, fail triggers a reset, while fail,
                        // other, fail does not.
                        if (ResetErrorCount == 2)
                        {
                            ResetErrorCount = 0;
                            PeltaLin.Core.Hosting.HostManager.ResetClient("ReadCardNumber", PeltaLin.Core.Hosting.HostPlatform.OnlyPOS);
                        }

                        // Only a status part exactly equal to "1" counts as success.
                        result = resultArr[0].Equals("1");
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
            catch (PeerErrorException peerError)
            {
                LoggerFactory.GetLogger().Error(string.Format(LocalizeExtensions.Localize("WriteCardViewModel辅助线程异常（Class：{0}，Message：{1}），ErrorStackTrace：\r\n{2}"),
                    peerError.ErrorClass,
                    peerError.ErrorMessage,
                    peerError.ErrorStacktrace), peerError);
                result = false;
            }
            catch (Exception ex)
            {
                result = false;
            }

            if (result)
            {
                this.AddLog(cardNumber);
            }

            return result;
        }

        /// <summary>
        /// 写卡日志
        /// </summary>
        public void AddLog(string cardNumber)
        {
            // The log entry, with the cashier's name and the card number, is written on a
            // background task, so the caller doesn't wait for the repository.
            Task.Factory.StartNew(() =>
            {
                string operateDescription = string.Format(LocalizeExtensions.Localize("会员写卡：收银员[{0}]写卡，卡号为{1}。"), Cashier.Current.Name, cardNumber);

                ObjectsContainer.GetObject<IAppLogRepository>().AddInfo(EventId.AddCustomerWriteCard, operateDescription);
            });
        }

        private void ShowMessage(string msg)
        {
            string caption = LocalizeExtensions.Localize("提示");

            ShowMessage(msg, caption);
        }

        private void ShowMessage(string msg, string caption)
        {
            // Empty messages are dropped without showing anything.
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }

            // Invoke runs the message box on the UI thread and blocks the caller until that call
            // finishes, so callers on background threads also wait.
            System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                PeltaLin.UIKit.Controls.MessageBox.OKShow(windowService, msg, caption, null, null, null, null);
            }));
        }
    }
}
