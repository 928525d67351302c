/*
 * Reacts to server notifications that unbind this terminal, forcing the program to exit when the
 * signed-in cashier's VIP type no longer has a live device binding. Process validates the message
 * and signs the cashier in again to get the current bindings; its only effect is to start the
 * timer. The timer then ticks every 500 ms and shows the alert, uploads offline data and shuts
 * down. Both sides share the timer and the _isShutdown flag, guarded by asyncState.
 */
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Common;
using PeltaLin.UIKit.Controls;
using FenlaTra.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;

namespace PeltaLin.CashierManagerModule.Models
{
    class UserVipTypeTerminalDeviceBindingNotifySubscriber : INotifySubscriber
    {
        private Timer timer;
        private bool _isShutdown = false;
        /// <summary>
        /// Serializes ticks, because System.Timers.Timer raises Elapsed on pool threads and
        /// AutoReset ticks can overlap.
        /// </summary>
        private readonly object asyncState = new object();

        public UserVipTypeTerminalDeviceBindingNotifySubscriber()
        {
            timer = new Timer();
            timer.Elapsed += Timer_Elapsed;
            timer.Interval = 500;
            timer.AutoReset = true;
        }

        void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (asyncState)
            {
                // While the owner window is disabled, for example by a modal dialog, the tick
                // returns without stopping the timer, so it retries 500 ms later.
                bool isEnabled = NativeMethods.IsWindowEnabled(MenuRegisterManager.GetOwnerHandle());
                if (!isEnabled) return;

                // The timer is stopped before the flag is checked, so the alert, upload and exit
                // run at most once, even if a later notification restarts the timer.
                timer.Stop();
                {
                    if (_isShutdown) return;
                    _isShutdown = true;

                    //提示信息
                    var messageCtrler = InstanceFactory.Current.GetInstance<IMessageController>();
                    messageCtrler.SetOwner(MenuRegisterManager.GetOwnerHandle());
                    messageCtrler.Alert(LocalizeExtensions.Localize("设备已被管理员强制登出，程序即将退出！", "PeltaLin.CashierManagerModule"));

                    //上传离线数据
                    var offlineDataService = InstanceFactory.Current.GetInstance<IOfflineDataService>();
                    offlineDataService.TryUploadAll();

                    //关闭应用程序
                    Action mAction = () =>
                    {
                        System.Windows.Forms.Application.ExitThread();
                        Application.Current.Shutdown();
                    };
                    // Shutdown is marshalled through PeltalinApplication.Invoke because this
                    // handler runs on a timer thread rather than the UI thread.
                    PeltalinApplication.Invoke(mAction);
                }
            }
        }

        #region INotifySubscriber 接口实现
        public int type
        {
            get
            {
                return 4200;
            }
        }

        public void Process(NotifyMessage message, IEnumerable<SyncContent> syncContents)
        {
            var cashierService = InstanceFactory.Current.GetInstance<ICashierServices>();
            var cashierResultRepository = InstanceFactory.Current.GetInstance<ICashierResultRepository>();

            #region message 有效性验证
            var reponseMessage = JsonHelper.ToObject<NotifyMessageContent<UserVipTypeTerminalDeviceBinding>>(message.MessageContent);
            if (reponseMessage == null) return;
            // Unparsable content and any command other than unbind_device are ignored silently.
            if (reponseMessage.Cmd != "unbind_device") return;
            var deviceBindingInfo = reponseMessage.Param;
            if (deviceBindingInfo == null) return;
            // Each terminal reacts only to unbind messages carrying its own device number.
            if (deviceBindingInfo.clientDeviceNO != PosClientContext.DeviceId)
            {
                return;
            }

            var cashier = SecurityContext.Cashier;
            if (cashier == null || cashier.UId == 0)
            {
                return;
            }
            #endregion

            #region 更新收银员最后登录时间
            var lastCashierResult = cashierResultRepository.GetLastCashierResultByCashierId(cashier.UId);

            // Falls back to the current time when there is no earlier result or its LoginTime is
            // DateTime.MinValue.
            cashier.LastLoginTime = lastCashierResult != null && lastCashierResult.LoginTime > DateTime.MinValue ? lastCashierResult.LoginTime : DateTime.Now;

            var cr = new CashierResult
            {
                Id = UIdGenerator.CreateNew(),
                CashierUId = cashier.UId,
                LoginTime = cashier.LastLoginTime,
            };
            #endregion

            #region 收银员执行一次签到
            string opMsg;
            CashierSignInApiResult ret;
            var success = cashierService.CashierSignIn(cr, out opMsg, out ret, false);
            if (success)
            {
                // Logout starts only when the returned list has no unexpired binding of the
                // unbound vipType. For example, an empty list, or one whose only matching binding
                // expired yesterday, starts the timer; a null list does not.
                if (ret != null && ret.AlreadyDeviceBindings != null && !ret.AlreadyDeviceBindings.Any(o => o.expiredDateTime > DateTime.Now && o.vipType==deviceBindingInfo.vipType))
                {
                    //触发强制下线
                    if(!timer.Enabled)timer.Start();
                }
            }
            #endregion
        }
        #endregion
    }

    /// <summary>
    /// Holds the deserialized MessageContent: Cmd selects the action and Param carries the typed
    /// payload.
    /// </summary>
    public class NotifyMessageContent<T>
    {
        public string Cmd { get; set; }
        public T Param { get; set; }
        public string Uid { get; set; }
    }
}
