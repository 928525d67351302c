/*
 * A Binding that yields the repository's comparison of one user-config entry with an expected
 * value (default "1"), through a private ObjectItemAgent used as Source. Key, EqualsValue and
 * DefaultValue are plain auto-properties. The value is read once in the constructor and afterwards
 * only on user-config change events, so assigning the properties later has no visible effect until
 * the next event.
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

namespace PeltaLin.BizControlKit.MarkupExtensions
{
    public sealed class UserConfigEqualExtension : Binding
    {
        #region fields

        private readonly ObjectItemAgent _objectItemAgent;
        private EventHandler<UserConfigChangedEventArgs> _userConfigChangedHandler;

        #endregion

        #region Constructors

        /// <summary>
        /// The shorter constructors chain to the three-argument one, supplying "1" and "" as
        /// defaults.
        /// </summary>
        public UserConfigEqualExtension(UserConfigKeys key)
            : this(key, "1")
        {

        }

        public UserConfigEqualExtension(UserConfigKeys key, string equalsValue)
            : this(key, equalsValue, "")
        {
        }

        public UserConfigEqualExtension(UserConfigKeys key, string equalsValue, string defaultValue)
            : base("Data")
        {
            // These must be assigned before GetValue runs below, since it reads them.
            this.EqualsValue = equalsValue;
            this.Key = key;
            this.DefaultValue = defaultValue;

            Mode = BindingMode.TwoWay;
            _objectItemAgent = new ObjectItemAgent();
            Source = _objectItemAgent;
            _objectItemAgent.Data = GetValue();

            // Subscribed only after the agent exists, because the handler writes to it.
            _userConfigChangedHandler = new EventHandler<UserConfigChangedEventArgs>(OnSettingChanged);
            WeakEventManager<Domain.Objects.UserConfig, UserConfigChangedEventArgs>.AddHandler(_userConfigChangedHandler);
        }

        #endregion

        #region Properties

        /// <summary>
        /// User Config Enum
        /// </summary>
        [ConstructorArgument("key")]
        public UserConfigKeys Key { get; set; }

        /// <summary>
        /// Default Value
        /// </summary>
        [ConstructorArgument("defaultValue")]
        public string DefaultValue { get; set; }


        /// <summary>
        /// Compare Value
        /// </summary>
        [ConstructorArgument("equalsValue")]
        public string EqualsValue { get; set; }

        #endregion

        #region Methods

        private void OnSettingChanged(object sender, UserConfigChangedEventArgs e)
        {
            if (e.AllRefresh)
            {
                _objectItemAgent.Data = GetValue();
            }
            else
            {
                if (e.ChangedKeys != null)
                {
                    // Keys are compared as UserConfigKeys values directly, not by name as in the
                    // system-setting bindings.
                    if (e.ChangedKeys.Contains(this.Key))
                    {
                        _objectItemAgent.Data = GetValue();
                    }
                }
            }
        }


        private object GetValue()
        {
            var repository = InstanceFactory.Current.GetInstance<IUserConfigRepository>();
            return repository.EqualsValue(Key, EqualsValue, DefaultValue);
        }
        #endregion
    }
}
