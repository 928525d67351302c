/*
 * Backs a WPF list of scale rules, where each row can open a detail view and shows whether its
 * device answers a ping. LoadCommand fills ScaleRuleList from the repository and starts a
 * two-second timer, and UnloadCommand clears that state and stops the timer. Each timer tick pings
 * every row with a well-formed IPv4 address on a background task, and the result updates that
 * row's DevicePingSuccess. Rows open their detail through an Action callback that LoadData points
 * back at ShowDetailAction.
 */
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.ScaleTool.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace PeltaLin.ScaleTool.ViewModels
{
    /// <summary>
    /// Owns the row list, the open detail view model and the ping timer, so the load and unload
    /// commands must run as a pair.
    /// </summary>
    public class ScaleRuleViewModel : Bindable
    {
        public List<ScaleRuleItemViewModel> ScaleRuleList { get; set; }

        private System.Windows.Threading.DispatcherTimer dispatcherTimer;

        private ScaleRuleDetailViewModel currentRuleDetailViewModel;
        public ScaleRuleDetailViewModel CurrRuleDetailViewModel
        {
            get { return currentRuleDetailViewModel; }
            set
            {
                currentRuleDetailViewModel = value;
                RaiseNotifyPropertyChanged("CurrRuleDetailViewModel");
            }
        }

        public IViewCommand LoadCommand
        {
            get
            {
                // The detail view is cleared before reloading, so no detail stays open for a row
                // from the previous list.
                return new ActionCommand((obj) =>
                {
                    CurrRuleDetailViewModel = null;
                    LoadData();

                    // This DispatcherTimer constructor starts the timer at once, so
                    // RefreshDevicePing runs on the UI dispatcher every 2000 ms at background
                    // priority until UnloadCommand stops it.
                    dispatcherTimer = new System.Windows.Threading.DispatcherTimer(new TimeSpan(0, 0, 0, 0, 2000), System.Windows.Threading.DispatcherPriority.Background, RefreshDevicePing, Application.Current.Dispatcher);
                });
            }
        }
        public IViewCommand UnloadCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // Setting the list to null makes any tick that still fires skip its work,
                    // because RefreshDevicePing checks for null first.
                    CurrRuleDetailViewModel = null;
                    ScaleRuleList.Clear();
                    ScaleRuleList = null;
                    if (dispatcherTimer != null) { dispatcherTimer.Stop(); dispatcherTimer = null; }
                });
            }
        }

        private void LoadData()
        {
            IScaleToolRepository repository = InstanceFactory.Current.GetInstance<IScaleToolRepository>();
            IEnumerable<SyncScaleRule> resultData = repository.GetScaleRules();
            List<ScaleRuleItemViewModel> dataList = new List<ScaleRuleItemViewModel>();
            // With no rules, the list becomes empty rather than null, and the repository lookup
            // for entity types is skipped.
            if (resultData != null && resultData.Any())
            {
                // The entity types of all rules are fetched in one batch call keyed by rule uid,
                // not with a query per row.
                int i = 1;
                //找出规则对应的第一个商品uid，进而得到应用到对应的类型
                Dictionary<long, string> dicTypeResult = repository.GetScaleRuleItemFirst(resultData.Select(t => t.uid).ToArray());
                foreach (SyncScaleRule item in resultData)
                {
                    ScaleRuleItemViewModel deviceViewItem = new ScaleRuleItemViewModel();

                    // SerialNumber is a display position starting at 1, so three rules get 1, 2
                    // and 3 in repository order.
                    deviceViewItem.SerialNumber = i++;
                    deviceViewItem.uid = item.uid;
                    deviceViewItem.userId = item.userId;
                    deviceViewItem.scaleNumber = item.scaleNumber;
                    deviceViewItem.scaleName = item.scaleName;
                    deviceViewItem.brandName = item.brandName;
                    deviceViewItem.modelName = item.modelName;
                    deviceViewItem.IpAddress = item.ipAddress;
                    deviceViewItem.PortNumber = item.portNumber;
                    deviceViewItem.operateUserId = item.operateUserId;
                    deviceViewItem.enable = item.enable;
                    deviceViewItem.remark = item.remark;
                    deviceViewItem.createDatetime = item.createDatetime;
                    deviceViewItem.sysUpdateDatetime = item.sysUpdateDatetime;
                    // A rule that has no entry gets an empty string, and entityTypeString shows
                    // that as "无".
                    deviceViewItem.entityType = (dicTypeResult.ContainsKey(item.uid) ? dicTypeResult[item.uid] : "");

                    deviceViewItem.DevicePingSuccess = false;
                    deviceViewItem.Action = ShowDetailAction;

                    dataList.Add(deviceViewItem);
                }
            }
            // ScaleRuleList is a plain auto-property, so the change has to be raised by hand for
            // the binding to see the new list.
            ScaleRuleList = new List<ScaleRuleItemViewModel>(dataList);
            RaiseNotifyPropertyChanged("ScaleRuleList");
        }

        public void ShowDetailAction(ScaleRuleItemViewModel item)
        {
            // The callback passed in lets the detail view close itself by setting
            // CurrRuleDetailViewModel back to null.
            CurrRuleDetailViewModel = new ScaleRuleDetailViewModel(item, () =>
            {
                CurrRuleDetailViewModel = null;
            });
        }
        private void RefreshDevicePing(object sender, EventArgs e)
        {
            if (ScaleRuleList != null)
            {
                foreach (var item in ScaleRuleList)
                {
                    var reg = new Regex(@"^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$");
                    if (!string.IsNullOrEmpty(item.IpAddress) && reg.IsMatch(item.IpAddress))
                    {
                        // Ping.Send blocks until a reply or a timeout, so each address is pinged
                        // on a thread-pool task to keep the UI dispatcher free.
                        Task.Factory.StartNew(() =>
                        {
                            Ping objpingsender = new Ping();
                            item.DevicePingSuccess = (objpingsender.Send(item.IpAddress).Status == IPStatus.Success);
                        });
                    }
                }
            }
        }
    }

    public class ScaleRuleItemViewModel : Bindable
    {
        /// <summary>
        /// This must be set before ShowDetailCommand runs, since the command invokes it with this
        /// row. LoadData sets it to ShowDetailAction.
        /// </summary>
        public Action<ScaleRuleItemViewModel> Action;

        public int SerialNumber { get; set; }

        public long uid { get; set; }

        public int userId { get; set; }

        public string scaleNumber { get; set; }

        public string scaleName { get; set; }

        public string brandName { get; set; }

        public string modelName { get; set; }

        private string ipAddress;
        public string IpAddress
        {
            get { return ipAddress; }
            set
            {
                ipAddress = value;
                RaiseNotifyPropertyChanged("IpAddress");
            }
        }

        private string portNumber;
        public string PortNumber
        {
            get { return portNumber; }
            set
            {
                portNumber = value;
                RaiseNotifyPropertyChanged("PortNumber");
            }
        }
        public int operateUserId { get; set; }

        public int enable { get; set; }

        public string remark { get; set; }

        public DateTime? createDatetime { get; set; }

        public string CreateDatetimeString
        {
            // A '/' in a custom format is replaced by the culture's date separator, so Replace
            // turns a '-' separator back into '/' for display.
            get { return (createDatetime.HasValue ? createDatetime.Value.ToString("yyyy/MM/dd").Replace('-', '/') : ""); }
        }

        public DateTime? sysUpdateDatetime { get; set; }

        public string entityType;
        public string entityTypeString
        {
            get
            {
                // Maps the stored type code to its display label, and any other value, including
                // empty or null, shows as "无".
                switch (entityType)
                {
                    case "product":
                        return "按商品";
                    case "category":
                        return "按分类";
                    case "productTag":
                        return "按商品标签";
                    default:
                        return "无";
                }
            }
        }

        private bool devicePingSuccess;
        /// <summary>
        /// 设备连接状态
        /// </summary>
        public bool DevicePingSuccess
        {
            get { return devicePingSuccess; }
            set
            {
                devicePingSuccess = value;
                // This is raised from the ping task's thread, not the UI thread.
                RaiseNotifyPropertyChanged("DevicePingSuccess");
            }
        }

        public IViewCommand ShowDetailCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    Action(this);
                });
            }
        }
    }
}
