/*
 * Shortcut keys are attached to a UI element by adding an input binding and a command binding,
 * both built by a ShortcutKeyInfo, to the element's collections. Each key records its Owner: the
 * add methods set it, and the remove methods check it and clear it, so removing a key from an
 * element that does not own it does nothing. Global keys go to the shared
 * ShortcutKeyManager.globalElement instead of a caller's element.
 */
using PeltaLin.UIKit.Util;
using System;
using System.Windows;
using System.Windows.Input;

namespace PeltaLin.UIKit.ShortcutKey
{
    /// <summary>
    /// A shortcut key that closes a window when its gesture fires; the gesture is fixed at
    /// construction.
    /// </summary>
    public class CloseWindowShortcutKey : ShortcutKeyInfo
    {
        private KeyGesture _keyGesture;

        public CloseWindowShortcutKey(KeyGesture keyGesture)
        {
            if (keyGesture == null)
            {
                // Rejecting null here means GetKeyGesture never returns null.
                throw new ArgumentNullException();
            }
            _keyGesture = keyGesture;
        }

        protected override KeyGesture GetKeyGesture()
        {
            return _keyGesture;
        }

        protected override void Execute()
        {
            // The owner may be the window itself or any element inside it, in which case
            // Window.GetWindow finds the hosting window; if the owner is unset or has no window,
            // nothing is closed.
            var window = this.Owner as Window;
            if (window != null)
            {
                window.Close();
            }
            else
            {
                window = Window.GetWindow(this.Owner);
                if(window!= null)
                {
                    window.Close();
                }
            }
        }
    }

    public static class ShortcutKeyExtensions
    {
        /// <summary>
        /// Clears every input and command binding on the element, including ones not added through
        /// these helpers, and leaves each key's Owner unchanged.
        /// </summary>
        public static void ClearShortcutKey(this UIElement target)
        {
            target.InputBindings.Clear();
            target.CommandBindings.Clear();
        }

        [Obsolete("该方法无法添加单键的快捷键。建议使用AddShortcutKeyPreview")]
        public static void AddShortcutKey(this UIElement target, ShortcutKeyInfo shortcutKeyInfo)
        {
            if (shortcutKeyInfo == null)
            {
                return;
            }
            // A key that already belongs to this element is skipped, so its bindings are not added
            // twice.
            if (shortcutKeyInfo.Owner == target)
            {
                return;
            }
            // Owner is set before the bindings are built because commands such as
            // CloseWindowShortcutKey.Execute read it when they run.
            shortcutKeyInfo.Owner = target;
            var item = shortcutKeyInfo.GetKeyBindingAndCommandBinding();
            if (item == null)
            {
                return;
            }
            target.InputBindings.Add(item.Item1);
            target.CommandBindings.Add(item.Item2);
        }

        /// <summary>
        /// 给元素添加快捷键，快捷键只有在元素获取焦点的时候才有效
        /// </summary>
        /// <param name="target"></param>
        /// <param name="shortcutKeyInfo"></param>
        public static void AddShortcutKeyPreview(this UIElement target, ShortcutKeyInfo shortcutKeyInfo)
        {
            if (shortcutKeyInfo == null)
            {
                return;
            }
            if (shortcutKeyInfo.Owner == target)
            {
                return;
            }
            shortcutKeyInfo.Owner = target;
            var item = shortcutKeyInfo.GetShortcutKeyBindingAndCommandBinding();
            target.InputBindings.Add(item.Item1);
            target.CommandBindings.Add(item.Item2);
        }

        /// <summary>
        /// 添加全局快捷键
        /// </summary>
        /// <param name="shortcutKeyInfo"></param>
        public static void AddGlobalShortcutKey(ShortcutKeyInfo shortcutKeyInfo)
        {
            if (shortcutKeyInfo == null)
            {
                return;
            }
            if (shortcutKeyInfo.Owner == ShortcutKeyManager.globalElement)
            {
                return;
            }
            // The global flag and owner are set before the bindings are built, in the same order
            // as AddShortcutKeyPreview.
            shortcutKeyInfo.IsGlobalKey = true;
            shortcutKeyInfo.Owner = ShortcutKeyManager.globalElement;
            var item = shortcutKeyInfo.GetShortcutKeyBindingAndCommandBinding();
            ShortcutKeyManager.globalElement.InputBindings.Add(item.Item1);
            ShortcutKeyManager.globalElement.CommandBindings.Add(item.Item2);
        }

        public static void RemoveShortcutKey(this UIElement target, ShortcutKeyInfo shortcutKeyInfo)
        {
            if (shortcutKeyInfo == null)
            {
                return;
            }
            if (shortcutKeyInfo.Owner != target)
            {
                return;
            }
            // This pairs with AddShortcutKey, which builds its bindings the same way; keys added
            // with AddShortcutKeyPreview are removed through RemoveShortcutKeyPreview.
            var item = shortcutKeyInfo.GetKeyBindingAndCommandBinding();
            if (item == null)
            {
                return;
            }
            // The bindings are only detached if the builder returns the same binding objects that
            // were added.
            target.InputBindings.Remove(item.Item1);
            target.CommandBindings.Remove(item.Item2);
            shortcutKeyInfo.Owner = null;
        }

        public static void RemoveGlobalShortcutKey(ShortcutKeyInfo shortcutKeyInfo)
        {
            if (shortcutKeyInfo == null)
            {
                return;
            }
            if (shortcutKeyInfo.Owner != ShortcutKeyManager.globalElement)
            {
                return;
            }
            var item = shortcutKeyInfo.GetShortcutKeyBindingAndCommandBinding();

            ShortcutKeyManager.globalElement.InputBindings.Remove(item.Item1);
            ShortcutKeyManager.globalElement.CommandBindings.Remove(item.Item2);
            // Owner is cleared so the key can be added again later, including to another element.
            shortcutKeyInfo.Owner = null;
        }

        public static void RemoveShortcutKeyPreview(this UIElement target, ShortcutKeyInfo shortcutKeyInfo)
        {
            if (shortcutKeyInfo == null)
            {
                return;
            }
            if (shortcutKeyInfo.Owner != target)
            {
                return;
            }
            var item = shortcutKeyInfo.GetShortcutKeyBindingAndCommandBinding();

            target.InputBindings.Remove(item.Item1);
            target.CommandBindings.Remove(item.Item2);
            shortcutKeyInfo.Owner = null;
        }

        /// <summary>
        /// 如果快捷键的命令存在，就执行命令
        /// </summary>
        /// <param name="target"></param>
        /// <param name="keyGesture"></param>
        public static void ExecuteCommandByShortcutKey(this UIElement target, KeyGesture keyGesture)
        {
            if (keyGesture == null)
            {
                return;
            }
            // Bindings are checked in order, and only the first key binding whose key and
            // modifiers both match is run. For Ctrl+S, a Ctrl+Shift+S binding differs in modifiers
            // and is skipped, and mouse gestures fail the KeyGesture cast.
            for (int i = 0; i < target.InputBindings.Count; i++)
            {
                var item = target.InputBindings[i];
                var kg = item.Gesture as KeyGesture;
                if (kg != null && kg.Modifiers == keyGesture.Modifiers && kg.Key == keyGesture.Key)
                {
                    item.Command.RunCommand(null);
                    return;
                }
            }
        }
    }
}
