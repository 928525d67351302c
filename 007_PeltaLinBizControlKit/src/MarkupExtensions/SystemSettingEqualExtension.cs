/*
 * A Binding that yields the repository's result of comparing one system setting with an expected
 * value. The result is kept in a private ObjectItemAgent that serves as Source with path "Data".
 * It is recomputed whenever Key, EqualsValue or DefaultValue is set, and when a system-setting
 * change event is a full refresh or lists Key. The expected value defaults to "1" and the default
 * value to empty.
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
    public sealed class SystemSettingEqualExtension : Binding
    {
        #region fields

        /// <summary>
        /// Created by the parameterless constructor, which every other constructor chains to, so it
        /// exists before any setter writes Data.
        /// </summary>
        private readonly ObjectItemAgent _objectItemAgent;
        private EventHandler<SystemSettingChangedEventArgs> _settingChangedHandler;
        private SystemSettingKey _key;
        private string _defaultValue = "";
        private string _equalsValue = "1";
        #endregion

        #region Constructors

        public SystemSettingEqualExtension()
            : base("Data")
        {
            // TwoWay lets a target write back into the agent's Data; that changes only the agent,
            // not the stored setting.
            Mode = BindingMode.TwoWay;
            _objectItemAgent = new ObjectItemAgent();
            Source = _objectItemAgent;

            _settingChangedHandler = new EventHandler<SystemSettingChangedEventArgs>(OnSettingChanged);
            WeakEventManager<Domain.Objects.SystemSetting, SystemSettingChangedEventArgs>.AddHandler(_settingChangedHandler);
        }

        public SystemSettingEqualExtension(SystemSettingKey key)
            : this(key, "1", "")
        {
        }

        public SystemSettingEqualExtension(SystemSettingKey key, string equalsValue)
            : this(key, equalsValue, "")
        {
        }

        /// <summary>
        /// Assigns the three fields directly, bypassing the setters, so construction does a single
        /// repository read.
        /// </summary>
        public SystemSettingEqualExtension(SystemSettingKey key, string equalsValue = "1", string defaultValue = "")
            : this()
        {
            _key = key;
            _defaultValue = defaultValue;
            _equalsValue = equalsValue;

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

            // Each setter re-reads the repository, so markup that sets Key, EqualsValue and
            // DefaultValue one at a time causes one read per assignment.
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

        /// <summary>
        /// Compare Value
        /// </summary>
        [ConstructorArgument("equalsValue")]
        public string EqualsValue
        {
            get
            {
                return _equalsValue;
            }

            set
            {
                _equalsValue = value;
                _objectItemAgent.Data = GetValue();
            }
        }
        #endregion

        #region Methods

        private object GetValue()
        {
            var repository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            return repository.EqualsValue(_key, _equalsValue, _defaultValue);
        }

        private void OnSettingChanged(object sender, SystemSettingChangedEventArgs e)
        {
            // AllRefresh recomputes regardless of keys. Otherwise a null key list is ignored and
            // Key is matched by its enum name.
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
        #endregion
    }
}
