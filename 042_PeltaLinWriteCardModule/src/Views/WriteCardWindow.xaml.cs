/*
 * Hosts the write-card screen and drives batch writing. Card numbers come from an Excel file that
 * is picked or dropped onto the window. Each number becomes a row whose write action is the view
 * model's WriteCard. While batch writing is on, a one-second timer reads the card on the device at
 * each tick. An empty read gets the first pending number written, and a read matching a pending
 * row marks that row written. A card already marked, or one not in the list, stops the timer and
 * asks whether to continue. The timer stops when the window unloads, and the view model can stop
 * it through the delegate it is given.
 */
using Microsoft.Win32;
using PeltaLin.ApplicationServices.Implementations;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.POSExternalDeviceServiceFramework.CardDevices;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.WriteCardModule.ViewModels;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DataReportService = PeltaLin.Domain.Services.DataReportServicesFactory;

namespace PeltaLin.WriteCardModule.Views
{
    /// <summary>
    /// WriteCardWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WriteCardWindow : WindowEx
    {
        /// <summary>
        /// 界面打开计时器
        /// </summary>
        private long beginTime;
        string initTipTxt = LocalizeExtensions.Localize("点击“开始写卡”后，按顺序刷卡");
        System.Windows.Threading.DispatcherTimer dispatcherTimer;
        private WriteCardViewModel _writeCardViewModel;

        public WriteCardWindow()
        {
            InitializeComponent();

            // Start tick for measuring load time; WriteCardWindow_Loaded reports the difference.
            beginTime = (long)DataReportService.DataReportService.SafeGetTickCount();

            dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            // Ticks once a second, but only after AutoWriteCard starts it.
            dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
            dispatcherTimer.Tick += DispatcherTimerMethod;

            //界面卸载后，结束窗口的计时器
            this.ExecuteOneTimeTaskOnControlUnloaded(() =>
            {
                DispatcherTimerStop();
            });
        }

        public WriteCardWindow(WriteCardViewModel writeCardViewModel)
            : this()
        {
            // Links the pair: the view model gets the timer's stop method and this window for
            // messages and closing, and the tip text starts at the initial prompt.
            writeCardViewModel.DispatcherTimerStop = this.DispatcherTimerStop;
            this._writeCardViewModel = writeCardViewModel;
            this._writeCardViewModel.windowService = this;
            this._writeCardViewModel.IsBatchWriteTipTxt = initTipTxt;

            this.DataContext = writeCardViewModel;
        }

        /// <summary>
        /// 启动拖拽
        /// </summary>
        private void Border_Drop(object sender, DragEventArgs e)
        {

            // Only the first dropped file is imported; drops that carry no file list are ignored.
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files != null && files.Count() > 0)
            {
                var file = files[0];
                this.ImportCardNumber(file);
            }
        }

        /// <summary>
        /// 导入卡号
        /// </summary>
        private void ImportCardNumber(string path)
        {
            //卡号编号：exacel xls，xlsx
            if (path.ToLower().EndsWith(".xls") || path.ToLower().EndsWith(".xlsx"))
            {
                // Reached only for names ending in .xls or .xlsx, compared case-insensitively;
                // other paths, such as shortcuts, get a message instead.
                string msg = string.Empty;
                IEnumerable<string> resultIEnum = new CardImportService().ReadImportDatas(path, out msg);
                var result = resultIEnum?.ToList();
                // A null result or an empty list leaves the current imported rows and flags as
                // they were, and the reader's msg isn't shown.
                int count = result?.Count() ?? 0;

                if (count > 0)
                {
                    List<WriteCardItemViewModel> dataa = new List<WriteCardItemViewModel>();
                    // Rows are numbered from 1 in file order, show the per-row write button and
                    // write through the view model's WriteCard.
                    for (int i = 0; i < count; i++)
                    {
                        dataa.Add(new WriteCardItemViewModel
                        {
                            Idx = i + 1,
                            CardNumber = result[i],
                            IsShowBatchWriteCardButton = true,
                            WriteCardAction = _writeCardViewModel.WriteCard
                        });
                    }

                    // Replacing the collection, rather than adding to it, discards any earlier
                    // import along with its success marks.
                    _writeCardViewModel.BatchWriteCardItems = new System.Collections.ObjectModel.ObservableCollection<WriteCardItemViewModel>(dataa);
                    _writeCardViewModel.IsImportCard = true;
                }
            }
            else
            {
                PeltaLin.UIKit.Controls.MessageBox.OKShow(this, LocalizeExtensions.Localize("不能识别快捷链接，请拖拽实际目录的文件"), LocalizeExtensions.Localize("提示"), LocalizeExtensions.Localize("确定"), null);
            }
        }

        public void DispatcherTimerStop()
        {
            dispatcherTimer.Stop();
        }

        /// <summary>
        /// 导入卡号按钮事件
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog
            {
                Filter = "Excel files (*.xlsx)|*.xlsx|All|*.*",
                FilterIndex = 1,
                RestoreDirectory = true,
            };
            // The dialog result isn't checked; a cancelled dialog leaves FileName empty, which the
            // check below catches.
            fileDialog.ShowDialog();

            var file = fileDialog.FileName;
            if (string.IsNullOrWhiteSpace(file))
            {
                return;
            }

            this.ImportCardNumber(file);
        }

        /// <summary>
        /// 卡号输入框按回车触发写卡
        /// </summary>
        private void TextBoxEx_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter triggers a single write of the entered number. Any exception is caught and
            // discarded, and the returned message isn't used.
            if (e.Key == Key.Return)
            {
                try
                {
                    string msg;
                    _writeCardViewModel.SingleWriteCardConfirmed(out msg);
                }
                catch (Exception)
                {

                }
            }

        }

        /// <summary>
        /// 模板下载按钮
        /// </summary>
        private void btnDownloadTemplate_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(new ProcessStartInfo(LocalizeExtensions.Localize("https://img.example/pc/卡号导入模板.xlsx")));
        }

        /// <summary>
        /// 窗口加载完成
        /// </summary>
        private void WriteCardWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // 界面耗时监控（写卡界面）
            long spendMs = (long)DataReportService.DataReportService.SafeGetTickCount() - beginTime;
            // Reports the milliseconds from construction to load.
            DataReportService.DataReportService.ReportValue(DataReportKey.RK_CUSTOMER_WRITE_CARD_VIEW_LOAD_TIME, spendMs);
        }

        /// <summary>
        /// 开始写卡
        /// </summary>
        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            AutoWriteCard();
        }

        /// <summary>
        /// 执行一键写卡
        /// </summary>
        private void AutoWriteCard()
        {
            // The same button starts and pauses writing: each call flips the writing flag, then
            // starts or stops the timer and sets the matching tip text.
            _writeCardViewModel.IsBatchWriteCarding = !_writeCardViewModel.IsBatchWriteCarding;

            if (_writeCardViewModel.IsBatchWriteCarding)
            {
                dispatcherTimer.Start();
                _writeCardViewModel.IsBatchWriteTipTxt = LocalizeExtensions.Localize("点击“暂停写卡”后，停止写卡");
            }

            else
            {
                dispatcherTimer.Stop();
                _writeCardViewModel.IsBatchWriteTipTxt = initTipTxt;
            }
        }

        public void DispatcherTimerMethod(object sender, EventArgs e)
        {
            // Each tick reads whatever card is on the device; deviceErrorTip isn't used.
            ILocalDeviceServices readNumberDeviceServices = ObjectsContainer.GetObject<ILocalDeviceServices>();
            string deviceErrorTip;
            string cardValue = readNumberDeviceServices.ReadCardNumber(out deviceErrorTip);
            // An empty read is treated as a card to fill, so the first pending number is written
            // to it.
            if (string.IsNullOrEmpty(cardValue))
            {
                //写卡
                WriteDefaultCard();
            }
            else
            {
                //指定写卡
                var selectedWriteCardItem = _writeCardViewModel.BatchWriteCardItems.FirstOrDefault(t => t.CardNumber == cardValue);
                // Matching is by exact card number, and only against the imported rows.
                if (selectedWriteCardItem != null)
                {
                    if (selectedWriteCardItem.IsSuccess)
                    {
                        // The timer is held while the prompt is open. Pausing calls AutoWriteCard,
                        // which toggles state and stops the timer; continuing restarts it.
                        dispatcherTimer.Stop();
                        if (PeltaLin.UIKit.Controls.MessageBox.OKCancelShow(this, LocalizeExtensions.Localize("该卡已经写过了,是否继续写卡"), LocalizeExtensions.Localize("提示"), LocalizeExtensions.Localize("继续"), LocalizeExtensions.Localize("暂停")) != PeltaLin.UIKit.Controls.MessageBoxResult.OK)
                        {
                            AutoWriteCard();
                        }
                        else if (this.IsLoaded)
                        {
                            // The IsLoaded check keeps a window that closed during the prompt from
                            // restarting its timer.
                            dispatcherTimer.Start();
                        }

                        return;
                    }
                    else
                    {
                        // WriteDefaultCard doesn't mark rows, so a row becomes successful here,
                        // when a later read returns its number. For example, row 2 is written on
                        // one tick and marked on a later one.
                        selectedWriteCardItem.IsSuccess = true;
                        selectedWriteCardItem.WriteCardTime = DateTime.Now;
                    }
                }
                else
                {
                    // A card whose number isn't in the imported list stops the timer and asks
                    // before it is overwritten.
                    dispatcherTimer.Stop();
                    if (PeltaLin.UIKit.Controls.MessageBox.OKCancelShow(this, LocalizeExtensions.Localize("该卡已被写过并不在导入列表中,是否更新并继续写卡"), LocalizeExtensions.Localize("提示"), LocalizeExtensions.Localize("继续"), LocalizeExtensions.Localize("暂停")) != PeltaLin.UIKit.Controls.MessageBoxResult.OK)
                    {
                        // Pausing goes through the toggle; continuing overwrites the card with the
                        // next pending number.
                        AutoWriteCard();
                    }
                    else
                    {
                        WriteDefaultCard();
                        if (this.IsLoaded)
                        {
                            dispatcherTimer.Start();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 写下一张卡
        /// </summary>
        private void WriteDefaultCard()
        {
            // Pending means not yet marked successful. Rows are taken in list order, and when none
            // is left nothing is written. The write result is ignored, because a row is marked
            // only when a later read matches it.
            var selectedWriteCardItem = _writeCardViewModel.BatchWriteCardItems.FirstOrDefault(t => !t.IsSuccess);
            if (selectedWriteCardItem != null)
            {
                _writeCardViewModel.WriteCard(selectedWriteCardItem.CardNumber);
            }
        }
    }
}
