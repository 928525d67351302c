/*
 * Code-behind for the scale rule detail view. It binds Escape to closing the view while loaded and
 * handles the save/edit button. The button toggles the view model's save state. When IsSaveState
 * is false and the IP or port has changed, it validates them and sends the update through the
 * scale tool service. On success it writes the same values to the local repository and the item
 * view model, then toggles. A validation or service failure shows a message and leaves the state
 * unchanged.
 */
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.POSExternalDeviceServiceFramework;
using PeltaLin.POSExternalDeviceServiceFramework.Scales;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;
using PeltaLin.ScaleTool.ViewModels;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;

namespace PeltaLin.ScaleTool.Views
{
    /// <summary>
    /// 【称重规则详情】界面
    /// </summary>
    public partial class ScaleRuleDetailView : UserControlEx
    {
        /// <summary>
        /// Keeps the Escape registration so it can be removed on unload, or before registering
        /// again on a repeated Loaded.
        /// </summary>
        ShortcutKeyInfo shortcut;

        public ScaleRuleDetailView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 关闭本界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackToClose(object sender, MouseButtonEventArgs e)
        {
            // Closing goes through ReturnToMain on the view model. With any other DataContext
            // nothing happens.
            if ((this.DataContext as ScaleRuleDetailViewModel) is ScaleRuleDetailViewModel dataContext)
            {
                dataContext.ReturnToMain();
            }
        }

        private void UserControlEx_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once for a WPF control, so any earlier registration is
            // removed first to avoid two Escape handlers.
            if (shortcut != null)
            {
                this.RemoveShortcutKeyPreview(shortcut);
                shortcut = null;
            }
            shortcut = new ShortcutKeyInfo(new KeyGesture(Key.Escape), () =>
            {
                // Null sender and args are acceptable here because BackToClose reads neither.
                this.BackToClose(null, null);
            });
            this.AddShortcutKeyPreview(shortcut);
        }

        private void UserControlEx_Unloaded(object sender, RoutedEventArgs e)
        {
            if (shortcut != null)
            {
                this.RemoveShortcutKeyPreview(shortcut);
                shortcut = null;
            }
        }

        /// <summary>
        /// 【保存】/【编辑】Button事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if ((this.DataContext as ScaleRuleDetailViewModel) is ScaleRuleDetailViewModel dataContext)
            {
                if (!dataContext.IsSaveState)
                {
                    // Validation and the remote update run only when the edited IP or port differs
                    // from the item's stored values. If nothing changed, the state just toggles.
                    if (dataContext.ItemViewModel.IpAddress != dataContext.IpAddress || dataContext.ItemViewModel.PortNumber != dataContext.PortNumber)
                    {
                        // The pattern accepts exactly four dot-separated decimal octets from 0 to
                        // 255 without leading zeros. An octet of 255 passes, while 256 or 01 makes
                        // the whole address fail.
                        Regex regex = new Regex(@"^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$");
                        if (string.IsNullOrEmpty(dataContext.IpAddress) || !regex.IsMatch(dataContext.IpAddress))
                        {
                            MessageBox.OKShow(Window.GetWindow(this), "IP地址有误！".Localize(), "保存失败");
                            return;
                        }
                        int port;
                        // A port that isn't a positive integer is rejected, unless the item's
                        // model is CqsMaidalA02S_01 or CqsMaidalA02S_02. Those two pass with any
                        // port text, including empty.
                        if ((!int.TryParse(dataContext.PortNumber, out port) || port <= 0))
                        {
                            if (dataContext.ItemViewModel.modelName != BarcodeScaleDeviceType.CqsMaidalA02S_01.ToString())
                            {
                                if (dataContext.ItemViewModel.modelName != BarcodeScaleDeviceType.CqsMaidalA02S_02.ToString())
                                {
                                    MessageBox.OKShow(Window.GetWindow(this), "端口号有误！".Localize(), "保存失败");
                                    return;
                                }
                            }
                        }
                        // The service call comes first, and the repository and item view model are
                        // updated only after it reports success. A failed remote update therefore
                        // leaves local data as it was.
                        IScaleToolService _scaleToolService = InstanceFactory.GetObject<IScaleToolService>();
                        string message = "";
                        bool isSuccess = _scaleToolService.UpdateScaleIpPort(new UpdateScaleIpPortRequestModel
                        {
                            scaleRuleUid = dataContext.ItemViewModel.uid,
                            ipAddress = dataContext.IpAddress,
                            portNumber = dataContext.PortNumber
                        }, out message);
                        if (isSuccess)
                        {
                            var repositoryDomain = InstanceFactory.GetObject<IScaleToolRepository>();
                            repositoryDomain.UpdateScaleIpPort(dataContext.ItemViewModel.uid, dataContext.IpAddress, dataContext.PortNumber);
                            dataContext.ItemViewModel.IpAddress = dataContext.IpAddress;
                            dataContext.ItemViewModel.PortNumber = dataContext.PortNumber;
                            MessageBox.OKShow(Window.GetWindow(this), "保存成功！", "提示");
                        }
                        else
                        {
                            // Returning here skips ChangeSaveState, so the view stays in its
                            // current state with the unsaved values still shown.
                            MessageBox.OKShow(Window.GetWindow(this), message, "保存失败");
                            return;
                        }
                    }
                }
                // Reached after a successful save or when nothing changed, and flips the state.
                dataContext.ChangeSaveState();
            }
        }
    }
}
