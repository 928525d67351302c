using System;
using System.Collections.Generic;

namespace PeltaLin.UIKit.Controls.Setting
{
    /// <summary>
    /// Saves a changed setting value; false (with msg) stops the save.
    /// </summary>
    public delegate bool SaveChangeCallBack<T>(T value, out string msg);

    /// <summary>
    /// Editor holding a value of type T: Load reads it through the get-value callback, a change is
    /// reported to the value-change callback (new value, old value), and Save hands a value that
    /// differs from the loaded one to the save callback.
    /// </summary>
    public class SettingItemViewModel<T> : SystemSettingItemChildViewModel
    {
        private T _value;
        private T _loadedValue;
        private Func<T> _getValueCallBack;
        private SaveChangeCallBack<T> _saveChangeCallBack;

        public T Value
        {
            get { return _value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value))
                {
                    return;
                }
                var oldValue = _value;
                _value = value;
                RaiseNotifyPropertyChanged(nameof(Value));
                OnValueChanged(value, oldValue);
                ValueChanged?.Invoke(value, oldValue);
            }
        }

        /// <summary>
        /// Raised with (new value, old value) after every change, loading included.
        /// </summary>
        public event Action<T, T> ValueChanged;

        protected virtual void OnValueChanged(T newValue, T oldValue)
        {
        }

        public SettingItemViewModel<T> SetGetValueCallBack(Func<T> getValueCallBack)
        {
            _getValueCallBack = getValueCallBack;
            return this;
        }

        public SettingItemViewModel<T> SetSaveChangeCallBack(SaveChangeCallBack<T> saveChangeCallBack)
        {
            _saveChangeCallBack = saveChangeCallBack;
            return this;
        }

        public SettingItemViewModel<T> SetValueChangeCallBack(Action<T, T> valueChangeCallBack)
        {
            if (valueChangeCallBack != null)
            {
                ValueChanged += valueChangeCallBack;
            }
            return this;
        }

        /// <summary>
        /// target is enabled while predicate holds for this value.
        /// </summary>
        public SettingItemViewModel<T> EnableTo(SystemSettingItemChildViewModel target, Func<T, bool> predicate)
        {
            if (target == null || predicate == null)
            {
                throw new ArgumentNullException(target == null ? nameof(target) : nameof(predicate));
            }
            target.IsEnabled = predicate(Value);
            ValueChanged += (newValue, oldValue) => target.IsEnabled = predicate(newValue);
            return this;
        }

        /// <summary>
        /// Loads the value now (before the group loads), so code building the group can read it.
        /// </summary>
        public SettingItemViewModel<T> ToLoad(SystemSettingGroupViewModel group)
        {
            Load();
            return this;
        }

        public override void Load()
        {
            if (_getValueCallBack != null)
            {
                Value = _getValueCallBack();
            }
            _loadedValue = Value;
        }

        public override bool IsValueChanged => !EqualityComparer<T>.Default.Equals(_value, _loadedValue);

        public override bool Save(out string msg)
        {
            msg = string.Empty;
            if (!IsValueChanged || _saveChangeCallBack == null)
            {
                return true;
            }
            if (!_saveChangeCallBack(Value, out msg))
            {
                return false;
            }
            _loadedValue = Value;
            return true;
        }
    }
}
