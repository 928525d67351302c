/*
 * A Binding that supplies the raw value of one user-config entry, with DefaultValue as fallback,
 * through a private ObjectItemAgent used as Source with path "Data". The value is read in the
 * constructor and re-read only when a user-config change event is a full refresh or lists Key. Key
 * and DefaultValue are plain properties, so changing them later takes effect only at the next such
 * event.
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
    public sealed class UserConfigExtension : Binding
    {
        #region fields

        private readonly ObjectItemAgent _objectItemAgent;
        private EventHandler<UserConfigChangedEventArgs> _userConfigChangedHandler;

        #endregion

        #region Constructors

        /// <summary>
        /// Uses an empty string as the fallback value.
        /// </summary>
        public UserConfigExtension(UserConfigKeys key)
            : this(key, "")
        {
            
        }

        public UserConfigExtension(UserConfigKeys key, string defaultValue)
            : base("Data")
        {
            // Key and DefaultValue are set first because GetValue reads them.
            Key = key;
            DefaultValue = defaultValue;
            // Writes from the target in TwoWay mode change only the agent's Data, not the stored
            // config.
            Mode = BindingMode.TwoWay;
            _objectItemAgent = new ObjectItemAgent();
            Source = _objectItemAgent;
            _objectItemAgent.Data = GetValue();
            // Subscribed after the agent is created, since the handler writes to it.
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
                    // When AllRefresh is false and ChangedKeys is null, the value stays unchanged.
                    if (e.ChangedKeys.Contains(Key))
                    {
                        _objectItemAgent.Data = GetValue();
                    }
                }
            }
        }


        private object GetValue()
        {
            var repository = InstanceFactory.Current.GetInstance<IUserConfigRepository>();
            return repository.GetValue(Key, DefaultValue);
        }
        #endregion
    }
}
