using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch
{
    /// <summary>
    /// When a view registers its hot keys (AppHotKeyManager's second argument in the views that pass one).
    /// </summary>
    public enum AppHotKeyRegisterTimeType
    {
        PageLoading = 0
    }

    /// <summary>
    /// The hot key group (hotKey.isShow) of a screen whose keys are registered as a set.
    /// </summary>
    public enum AppHotKeyCategory
    {
        DailyCashiserSummaries = 2
    }

    /// <summary>
    /// Binds the cashier's configured hot keys (IHotKeyRepository: the key and modifiers set for an action) to the
    /// commands of a WPF view: RegisterHotKey adds a key binding on the view for the action's key, so the key runs the
    /// command while the view has the focus. An action without a key set binds nothing. With a category, the keys of
    /// that group are read once and looked up by action.
    /// </summary>
    public class AppHotKeyManager
    {
        private readonly UIElement element;
        private readonly List<HotKey> categoryHotKeys;

        public AppHotKeyManager(UIElement element, long category = 0)
        {
            this.element = element;
            if (category > 0)
            {
                categoryHotKeys = ObjectsContainer.GetObject<IHotKeyRepository>().GetByType((int)category);
            }
        }

        /// <summary>
        /// A view that names the shortcut groups it takes (074 ProductPackView): its keys are bound by
        /// the RegisterHotKey calls that follow (registered when the page loads, as the views that pass a
        /// register time; the optional argument keeps a plain 0 bound to the category constructor).
        /// </summary>
        public AppHotKeyManager(UIElement element, HotKeyActionType actionTypes, AppHotKeyRegisterTimeType registerTime = AppHotKeyRegisterTimeType.PageLoading) : this(element)
        {
        }

        public bool RegisterHotKey(HotKeyActionType actionType, ICommand command, object commandParameter = null)
        {
            if (element == null || command == null)
            {
                return false;
            }
            var hotKey = categoryHotKeys?.FirstOrDefault(o => o.Id == (int)actionType)
                ?? ObjectsContainer.GetObject<IHotKeyRepository>().Get(actionType);
            if (hotKey == null || hotKey.Keys <= 0)
            {
                return false;
            }
            var key = KeyInterop.KeyFromVirtualKey(hotKey.Keys);
            var modifiers = (ModifierKeys)(int)hotKey.KeyModifier;
            try
            {
                element.InputBindings.Add(new KeyBinding(command, key, modifiers) { CommandParameter = commandParameter });
                return true;
            }
            catch (NotSupportedException)
            {
                // WPF takes a plain letter or digit only with a modifier: such a key is not bound.
                return false;
            }
        }

        public bool RegisterHotKey(HotKeyActionType actionType, Action action)
        {
            return action != null && RegisterHotKey(actionType, new ActionCommand(o => action()));
        }

        /// <summary>
        /// A key whose action reports whether it handled the key (074 ScaleTransferView closes its window).
        /// </summary>
        public bool RegisterHotKey(HotKeyActionType actionType, Func<bool> action)
        {
            return action != null && RegisterHotKey(actionType, new ActionCommand(o => action()));
        }
    }
}
