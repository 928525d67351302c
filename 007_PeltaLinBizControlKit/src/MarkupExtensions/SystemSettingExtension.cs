/*
 * A Binding that supplies the raw value of one system setting, with DefaultValue as fallback,
 * through a private ObjectItemAgent used as Source with path "Data". The value is reloaded from
 * the repository when the extension is constructed with a key, when Key or DefaultValue is set,
 * and when a system-setting change event is a full refresh or lists this key's enum name.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Event;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;
using SystemSetting = PeltaLin.Domain.Objects.SystemSetting;

namespace PeltaLin.BizControlKit.MarkupExtensions
{
    public sealed class SystemSettingExtension : Binding
    {
        #region fields

        /// <summary>
        /// The binding's source object; its Data holds the last value read.
        /// </summary>
        private readonly ObjectItemAgent _objectItemAgent;
        private EventHandler<SystemSettingChangedEventArgs> _settingChangedHandler;
        private SystemSettingKey _key;
        private string _defaultValue = "";
        #endregion

        #region Constructors

        public SystemSettingExtension()
            : base("Data")
        {
            // Writes from the target in TwoWay mode land only in the agent; nothing here stores
            // them in the repository.
            Mode = BindingMode.TwoWay;
            _objectItemAgent = new ObjectItemAgent();
            Source = _objectItemAgent;

            _settingChangedHandler = new EventHandler<SystemSettingChangedEventArgs>(OnSettingChanged);
            // Subscribed in the base constructor, which every construction path runs once.
            WeakEventManager<Domain.Objects.SystemSetting, SystemSettingChangedEventArgs>.AddHandler(_settingChangedHandler);
        }

        public SystemSettingExtension(SystemSettingKey key)
            : this(key, "")
        {
        }

        /// <summary>
        /// Both fields are set before the single read, so the first value already uses the
        /// requested key and default.
        /// </summary>
        public SystemSettingExtension(SystemSettingKey key, string defaultValue)
            : this()
        {
            _key = key;
            _defaultValue = defaultValue;

            _objectItemAgent.Data = GetValue();
        }

        #endregion

        #region Properties

        /// <summary>
        /// System Setting Enum
        /// </summary>
        [ConstructorArgument("key")]
        public SystemSettingKey Key
        {
            get
            {
                return _key;
            }

            // Changing Key reloads the value at once, and the change-event filter uses the new key
            // from then on.
            set
            {
                _key = value;
                _objectItemAgent.Data = GetValue();
            }
        }

        /// <summary>
        /// Default Value
        /// </summary>
        [ConstructorArgument("defaultValue")]
        public string DefaultValue
        {
            get
            {
                return _defaultValue;
            }

            set
            {
                _defaultValue = value;
                _objectItemAgent.Data = GetValue();
            }
        }

        #endregion

        #region Methods

        private void OnSettingChanged(object sender, SystemSettingChangedEventArgs e)
        {
            if (e.AllRefresh)
            {
                _objectItemAgent.Data = GetValue();
            }
            else
            {
                if (e.ChangedKeys != null)
                {
                    if (e.ChangedKeys.Contains(Key.ToString()))
                    {
                        _objectItemAgent.Data = GetValue();
                    }
                }
            }
        }


        private object GetValue()
        {
            var repository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            // The repository resolves the value, with _defaultValue passed as the fallback.
            return repository.GetValue(_key, _defaultValue);
        }
        #endregion
    }
}
