/*
 * Holds one added TV screen in an editable list: its address, a connection flag set by pinging
 * that address, and commands the UI binds to. Delete does not remove the item itself; it calls
 * RemoveAction, which the owning list assigns.
 */
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Input;

namespace PeltaLin.KDS.ViewModels
{
    public class KDSServerItem : Bindable
    {
        private string ipAddress;
        private bool isConnect;

        public Action<KDSServerItem> RemoveAction { get; set; }

        public KDSServerItem()
        {
            ConnectCommand = new ActionCommand(Connect);
            // Does nothing when no owner has assigned RemoveAction.
            DeleteCommand = new ActionCommand(()=> { RemoveAction?.Invoke(this);});
        }

        public string IpAddress
        {
            get
            {
                return ipAddress;
            }

            set
            {
                ipAddress = value;
                RaiseNotifyPropertyChanged(nameof(IpAddress));
            }
        }

        public bool IsConnect
        {
            get
            {
                return isConnect;
            }

            set
            {
                isConnect = value;
                RaiseNotifyPropertyChanged(nameof(IsConnect));
            }
        }
        /// <summary>
        /// 点击连接KDS屏
        /// </summary>
        public void Connect()
        {
            if (string.IsNullOrEmpty(ipAddress))
            {
                MessageBox.OKShow(null, "请填写电视TV显示屏IP！", "提醒");
                return;
            }
            // A value that is not an IP address returns without a message and leaves IsConnect
            // unchanged.
            if (!IPAddress.TryParse(ipAddress, out IPAddress address))
            {
                return;
            }
            Ping ping = new Ping();
            // Ping.Send blocks the calling thread for up to the 30 ms timeout; any status other
            // than Success marks the screen as not connected.
            PingReply pingReply = ping.Send(ipAddress, 30);
            IsConnect = pingReply.Status == IPStatus.Success;
        }
        public ICommand ConnectCommand
        {
            get;
        }

        public ICommand DeleteCommand { get; }
    }
}
