using System;
using System.Windows;
using System.Windows.Input;

namespace PeltaLin.UIKit.ShortcutKey
{
    /// <summary>
    /// A key gesture and the action it runs. The input and command bindings are built once, so
    /// the same pair can later be removed from the element they were added to.
    /// </summary>
    public class ShortcutKeyInfo
    {
        private readonly KeyGesture _keyGesture;
        private readonly Action _action;
        private readonly ICommand _command;
        private readonly ShortcutKey _shortcutKey;
        private readonly Func<bool> _canExecute;
        private Tuple<InputBinding, CommandBinding> _bindings;

        public ShortcutKeyInfo(KeyGesture keyGesture, Action action)
        {
            _keyGesture = keyGesture ?? throw new ArgumentNullException(nameof(keyGesture));
            _action = action;
        }

        /// <summary>
        /// A key gesture and the command it executes (when the command can execute).
        /// </summary>
        public ShortcutKeyInfo(KeyGesture keyGesture, ICommand command)
        {
            _keyGesture = keyGesture ?? throw new ArgumentNullException(nameof(keyGesture));
            _command = command;
        }

        /// <summary>
        /// A shortcut key and the action it runs (the gesture is made when the key is bound).
        /// </summary>
        public ShortcutKeyInfo(ShortcutKey shortcutKey, Action action)
            : this(shortcutKey, null, action)
        {
        }

        /// <summary>
        /// A shortcut key and the action it runs while canExecute allows it.
        /// </summary>
        public ShortcutKeyInfo(ShortcutKey shortcutKey, Func<bool> canExecute, Action action)
        {
            _shortcutKey = shortcutKey ?? throw new ArgumentNullException(nameof(shortcutKey));
            _canExecute = canExecute;
            _action = action;
        }

        protected ShortcutKeyInfo()
        {
        }

        /// <summary>
        /// For subclasses that give their key through GetShortcutKey; the command runs when the key is pressed.
        /// </summary>
        protected ShortcutKeyInfo(ICommand command)
        {
            _command = command;
        }

        /// <summary>
        /// The element the bindings were added to; null while not added.
        /// </summary>
        public UIElement Owner { get; internal set; }

        public bool IsGlobalKey { get; internal set; }

        protected virtual KeyGesture GetKeyGesture()
        {
            if (_keyGesture != null)
            {
                return _keyGesture;
            }
            var shortcutKey = GetShortcutKey();
            return shortcutKey == null ? null : new KeyGesture(shortcutKey.Key, shortcutKey.Modifiers);
        }

        /// <summary>
        /// The key of a subclass that has no fixed gesture; null when there is none.
        /// </summary>
        protected virtual ShortcutKey GetShortcutKey()
        {
            return _shortcutKey;
        }

        protected virtual void Execute()
        {
            if (_canExecute != null && !_canExecute())
            {
                return;
            }
            if (_action != null)
            {
                _action();
            }
            else if (_command != null && _command.CanExecute(null))
            {
                _command.Execute(null);
            }
        }

        internal Tuple<InputBinding, CommandBinding> GetKeyBindingAndCommandBinding()
        {
            if (_bindings == null)
            {
                var gesture = GetKeyGesture();
                if (gesture == null)
                {
                    return null;
                }
                var command = new RoutedCommand();
                _bindings = Tuple.Create(
                    new InputBinding(command, gesture),
                    new CommandBinding(command, (s, e) => { Execute(); e.Handled = true; }));
            }
            return _bindings;
        }

        internal Tuple<InputBinding, CommandBinding> GetShortcutKeyBindingAndCommandBinding()
        {
            return GetKeyBindingAndCommandBinding();
        }
    }

    /// <summary>
    /// Holds global shortcut keys: a key pressed in any window of the application runs the first
    /// global binding whose gesture matches.
    /// </summary>
    internal static class ShortcutKeyManager
    {
        internal static readonly UIElement globalElement = new UIElement();

        static ShortcutKeyManager()
        {
            EventManager.RegisterClassHandler(typeof(Window), Keyboard.PreviewKeyDownEvent, new KeyEventHandler(OnPreviewKeyDown));
        }

        private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Handled)
                return;
            foreach (InputBinding binding in globalElement.InputBindings)
            {
                if (binding.Gesture != null && binding.Gesture.Matches(sender, e) && binding.Command is RoutedCommand command)
                {
                    foreach (CommandBinding commandBinding in globalElement.CommandBindings)
                    {
                        if (commandBinding.Command == command)
                        {
                            command.Execute(binding.CommandParameter, globalElement);
                            e.Handled = true;
                            return;
                        }
                    }
                }
            }
        }
    }
}
