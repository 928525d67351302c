/*
 * A check box that mirrors and edits one system setting. It is checked when the repository reports
 * that the setting under SettingKey equals EqualsValue, with DefaultValue passed along. Clicking
 * writes a value back through the same repository. It listens to the system-setting change event
 * and re-reads the repository on the UI thread for relevant changes, so edits made elsewhere
 * appear here. The first read is deferred to the dispatcher so that the key and values assigned
 * after construction are used.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Event;
using PeltaLin.UIKit;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SystemSetting = PeltaLin.Domain.Objects.SystemSetting;

namespace PeltaLin.BizControlKit.Controls
{
    /// <summary>
    /// System Setting Switch Button
    /// </summary>
    public class SystemSettingSwitch : CheckBox
    {
        public static readonly DependencyProperty SettingKeyProperty =
            DependencyProperty.Register("SettingKey", typeof(SystemSettingKey), typeof(SystemSettingSwitch), new PropertyMetadata(SystemSettingKey.None));

        /// <summary>
        /// Value
        /// </summary>
        public static readonly DependencyProperty DefaultValueProperty =
           DependencyProperty.Register("DefaultValue", typeof(string), typeof(SystemSettingSwitch), new PropertyMetadata(""));

        /// <summary>
        /// Value
        /// </summary>
        public static readonly DependencyProperty EqualsValueProperty =
           DependencyProperty.Register("EqualsValue", typeof(string), typeof(SystemSettingSwitch), new PropertyMetadata("1"));


        /// <summary>
        /// Kept as a field so the same delegate instance passed to AddHandler stays referenced by
        /// this control.
        /// </summary>
        private EventHandler<SystemSettingChangedEventArgs> _settingChangedHandler;

        /// <summary>
        /// Constructor
        /// </summary>
        public SystemSettingSwitch()
        {
            _settingChangedHandler = new EventHandler<SystemSettingChangedEventArgs>(OnSettingChanged);
            PeltaLin.Infrastructure.Event.WeakEventManager<Domain.Objects.SystemSetting, SystemSettingChangedEventArgs>.AddHandler(_settingChangedHandler);

            // Loaded priority runs after construction and after properties are assigned from
            // markup, so SettingKey, EqualsValue and DefaultValue hold their final values when the
            // repository is read. SetCurrentValue changes IsChecked without replacing a binding on
            // it.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                this.SetCurrentValue(IsCheckedProperty, GetValue());
            }), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        /// <summary>
        /// System Setting Enum
        /// </summary>
        public SystemSettingKey SettingKey
        {
            get { return (SystemSettingKey)GetValue(SettingKeyProperty); }
            set { SetValue(SettingKeyProperty, value); }
        }

        /// <summary>
        /// Default Value
        /// </summary>
        public string DefaultValue
        {
            get { return (string)GetValue(DefaultValueProperty); }
            set { SetValue(DefaultValueProperty, value); }
        }


        /// <summary>
        /// Value
        /// </summary>
        public string EqualsValue
        {
            get { return (string)GetValue(EqualsValueProperty); }
            set { SetValue(EqualsValueProperty, value); }
        }

        /// <summary>
        /// Get the setting value by key
        /// </summary>
        /// <returns></returns>
        private bool GetValue()
        {
            var repository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            // Leaves the whole comparison to the repository and passes DefaultValue along with
            // EqualsValue.
            return repository.EqualsValue(SettingKey, EqualsValue, DefaultValue);
        }

        /// <summary>
        /// On setting changed event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSettingChanged(object sender, SystemSettingChangedEventArgs e)
        {
            // Moves the handling onto the application dispatcher. AllRefresh refreshes
            // unconditionally; otherwise only a change list that contains this key's name triggers
            // a refresh, and a null list is ignored.
            PeltalinApplication.BeginInvoke(() =>
            {
                if (e.AllRefresh)
                {
                    RefreshValue();
                }
                else
                {
                    if (e.ChangedKeys != null)
                    {
                        // Keys are matched by enum name string, so SettingKey.ToString() must
                        // equal the names the event carries.
                        if (e.ChangedKeys.Contains(SettingKey.ToString()))
                        {
                            RefreshValue();
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 根据数据库中设置的值刷新控件状态
        /// </summary>
        private void RefreshValue()
        {
            // Re-posts itself when called off the UI thread, since IsChecked may only be touched
            // on the dispatcher thread.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(this.RefreshValue);
            }
            else
            {
                var curValue = this.GetValue();
                // Skips the write when the state already matches, which avoids needless change
                // notifications.
                if (this.IsChecked != curValue)
                {
                    this.SetCurrentValue(IsCheckedProperty, curValue);
                }
            }
        }

        /// <summary>
        /// On clicked
        /// </summary>
        protected override void OnClick()
        {
            // base.OnClick toggles IsChecked first, so the value written below reflects the new
            // state.
            base.OnClick();
            var repository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            // Checked writes EqualsValue. Unchecked or null writes "0" when EqualsValue is "1",
            // and "1" for any other EqualsValue; for example, EqualsValue "2" when unchecked
            // stores "1".
            repository.Set(SettingKey, this.IsChecked == true ? EqualsValue : (EqualsValue == "1" ? "0" : "1"), "");
        }
    }
}
