/*
 * A Binding whose source is a private ObjectItemAgent. The text for one hot-key action is computed
 * from the hot-key repository and stored in the agent's Data, which the "Data" path delivers to
 * the target. The action type and format are set through the internal Update methods. A hot-key
 * change event reloads the text when it concerns this type or names no types.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Event;
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;
using SystemSetting = PeltaLin.Domain.Objects.SystemSetting;

namespace PeltaLin.BizControlKit.MarkupExtensions
{
    public class ShortcutKeyExtension : Binding
    {
        #region Fields

        private ObjectItemAgent _objectItemAgent;
        private HotKeyActionType _hotKeyActionType;
        private IHotKeyRepository _hotKeyRepository;

        private EventHandler<HotKeyChangedEventArgs> _onHotKeyChangedHandler;

        /// <summary>
        /// Fallback format; any format that lacks "{0}" is replaced by it.
        /// </summary>
        private string _stringFormat = "{0}"; 
        #endregion

        #region Constructors

        /// <summary>
        /// The repository is resolved once here and reused for every later read.
        /// </summary>
        internal ShortcutKeyExtension()
            : base("Data")
        {
            _hotKeyRepository = InstanceFactory.Current.GetInstance<IHotKeyRepository>();
            Mode = BindingMode.TwoWay;
            _objectItemAgent = new ObjectItemAgent();
            Source = _objectItemAgent;

            _onHotKeyChangedHandler = new EventHandler<HotKeyChangedEventArgs>(OnHotKeyChanged);
            WeakEventManager<HotKey, HotKeyChangedEventArgs>.AddHandler(_onHotKeyChangedHandler);
        }

        public ShortcutKeyExtension(HotKeyActionType type)
            : this()
        {
            UpdateType(type);
        }

        #endregion

        #region Methods

        private void OnHotKeyChanged(object sender, HotKeyChangedEventArgs e)
        {
            // A null event or a null or empty type list is treated as "anything may have changed",
            // so the text is reloaded unconditionally; otherwise it is reloaded only when this
            // type is listed.
            if (e != null && e.ChangedTypes != null && e.ChangedTypes.Length > 0)
            {
                if (e.ChangedTypes.Contains(_hotKeyActionType))
                {
                    _objectItemAgent.Data = GetValue();
                }
            }
            else
            {
                _objectItemAgent.Data = GetValue();
            }
        }

        /// <summary>
        /// Returns null rather than text when there is no entry or no value. Otherwise, for
        /// example, format "({0})" with value "Ctrl+S" gives "(Ctrl+S)".
        /// </summary>
        protected virtual object GetValue()
        {
            var entity = _hotKeyRepository.Get(_hotKeyActionType);
            if (entity == null || string.IsNullOrEmpty(entity.Value))
            {
                return null;
            }
            return string.Format(_stringFormat, entity.Value);
        }

        #endregion

        internal void UpdateType(HotKeyActionType type)
        {
            _hotKeyActionType = type;
            _objectItemAgent.Data = GetValue();
        }

        internal void UpdateStringFormat(string format)
        {
            // A null, empty or placeholder-free format such as "Shortcut" falls back to "{0}". The
            // current Data is not recomputed here.
            if (string.IsNullOrEmpty(format) || format.IndexOf("{0}") < 0)
            {
                _stringFormat = "{0}"; 
                return;
            }
            _stringFormat = format;
        }
    }
}
