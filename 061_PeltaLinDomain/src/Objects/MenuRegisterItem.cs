/*
 * Keeps a process-wide registry of menu items. MenuRegisterManager.Create returns the existing
 * item for a MenuId or creates and stores a new one, and the fluent MenuRegisterLinq extensions
 * then fill in its command, visibility, sort numbers, images, hot key and per-industry entries.
 * GetMenuCommand finds the item for a menu under a three-step industry fallback and asks the
 * item's GetIndustryCommand for the command, which applies its own fallback chain. Menu properties
 * such as message counts live in a static dictionary keyed "menuId.property". Each set publishes a
 * MenuPropertyChangedEventArgs through the event aggregator and, for the message-center count,
 * calls a weakly held callback.
 */
using PeltaLin.Core;
using PeltaLin.UIKit.ShortcutKey;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Configuration of one menu entry. It is normally created through MenuRegisterManager.Create
    /// and then mutated in place by the MenuRegisterLinq extension methods, which each return the
    /// same instance for chaining.
    /// </summary>
    public class MenuRegisterItem
    {
        public MenuIds MenuId { get; set; }
        public bool InMainMenu { get; set; }
        public bool InShortcutMenu { get; set; }
        public bool EnableShowInShortcutMenu { get; set; }
        public DataReportKey? DataReportKey { get; set; }

        /// <summary>
        /// Items sort at 999 in the main menu until SetSort supplies a number.
        /// </summary>
        public int DefualtSortNumberInMainMenu { get; set; } = 999;
        public int? DefualtSortNumberInShortcutMenu { get; set; }
        public ICommand Command { get; set; }
        public List<IndustryVersionInfo> VersionInfos { get; set; }
        public string Caption { get; set; }
        public string ShortcutMenuImage { get; set; }
        public string MainMenuImage { get; set; }
        public MenuCategory MenuCategory { get; set; }
        public bool IsPopupItem { get; set; } = false;
        public Func<FrameworkElement> PopupContentCreator { get; set; }
        //是否启用菜单的绑定的回调方法,只有商店版才需要
        public Func<bool> CheckStateCallback { get; set; }

        public HotKeyActionType? HotKeyId { get; set; }

        /// <summary>
        /// The setter is internal, so code outside this assembly assigns the callback through
        /// SetReload.
        /// </summary>
        public Action<MenuRegisterItem> ReloadCallback { get; internal set; }

        /// <summary>
        /// 默认的快捷键设置
        /// </summary>
        public ShortcutKey DefaultShortcutKey { get; set; }



        /// <summary>
        /// Example: DisplayInShortcut() with its default leaves InShortcutMenu false and
        /// EnableShowInShortcutMenu true. Such an item matches ShortcutMenuEdit but not
        /// ShortcutMenu, so it can be offered for adding without being shown yet.
        /// </summary>
        public bool IsModeMenu(MenuMode mode)
        {
            return (mode == MenuMode.MainMenu && InMainMenu)
                || (mode == MenuMode.ShortcutMenu && InShortcutMenu)
                || (mode == MenuMode.ShortcutMenuEdit && (EnableShowInShortcutMenu || InShortcutMenu));
        }

        /// <summary>
        /// Builds an unregistered item. Only MenuRegisterManager.Create adds it to the shared list
        /// that GetMenuCommand searches.
        /// </summary>
        public static MenuRegisterItem Create(string caption, MenuIds menuId, MenuCategory menuCategory = MenuCategory.Else)
        {
            var instance = new MenuRegisterItem
            {
                Caption = caption,
                MenuId = menuId,
                MenuCategory = menuCategory
            };

            return instance;
        }

        /// <summary>
        /// Fallback order: the exact edition pair, then the industry's Normal edition, then an
        /// entry registered for IndustryVersion.All, then the entry's own Command. A match whose
        /// Command is null is skipped.
        /// </summary>
        public ICommand GetIndustryCommand(IndustryVersion industryVersion, SecondIndustryVersion secondIndustryVersion)
        {
            // Requires VersionInfos to have been created by one of the AddIndustryVersion methods;
            // on a fresh item it is null. FirstOrDefault means that when a pair was added twice,
            // the earlier entry wins.
            var configItem1 = VersionInfos.FirstOrDefault(o => o.IndustryVersion == industryVersion && o.SecondIndustryVersion == secondIndustryVersion);
            //特别版的命令不存在
            if (configItem1 != null && configItem1.Command != null)
                return configItem1.Command;
            //特别版的命令不存在，则使用标准版的命令
            var configItem2 = VersionInfos.FirstOrDefault(o => o.IndustryVersion == industryVersion && o.SecondIndustryVersion == SecondIndustryVersion.Normal);
            // Reached when the exact pair is absent or has a null command, for example one added
            // through AddIndustryVersions.
            if (configItem2 != null && configItem2.Command != null)
                return configItem2.Command;
            // Unlike the two lookups above, the null-command test is inside the predicate. With
            // entries (All, null) then (All, cmd), this returns cmd instead of stopping at the
            // first All entry.
            var configItem3 = VersionInfos.FirstOrDefault(o => o.IndustryVersion == IndustryVersion.All && o.Command != null);
            if (configItem3 != null)
                return configItem3.Command;

            // Last resort: the item-wide command from SetCommand, SetActionCommand or
            // SetEventCommand. This can be null if none was set.
            return Command;
        }
    }

    /// <summary>
    /// One industry and second-version pair an item is registered for, with an optional command
    /// that overrides the item's own Command for that pair.
    /// </summary>
    public class IndustryVersionInfo
    {
        /// <summary>
        /// Registers the pair with no command, so GetIndustryCommand skips this entry and falls
        /// through to broader matches.
        /// </summary>
        public IndustryVersionInfo(IndustryVersion industryVersion, SecondIndustryVersion secondIndustryVersion)
            : this(industryVersion, secondIndustryVersion, null)
        {
        }

        public IndustryVersionInfo(IndustryVersion industryVersion, SecondIndustryVersion secondIndustryVersion, ICommand command)
        {
            IndustryVersion = industryVersion;
            SecondIndustryVersion = secondIndustryVersion;
            Command = command;
        }

        public IndustryVersion IndustryVersion { get; set; }
        public SecondIndustryVersion SecondIndustryVersion { get; set; }
        public ICommand Command { get; set; }
        public int? DefualtSortNumberInShortcutMenu { get; set; }
        public int? DefualtSortNumberInMainMenu { get; set; }
    }

    /// <summary>
    /// 菜单注册的LINQ扩展
    /// </summary>
    public static class MenuRegisterLinq
    {
        /// <summary>
        /// 使用自定义的ActionCommand
        /// </summary>
        /// <param name="menuRegisterItem"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static MenuRegisterItem SetActionCommand(this MenuRegisterItem menuRegisterItem, Action<object> action, Predicate<object> canExecute = null)
        {
            // ActionCommand takes canExecute before the action. A null canExecute is passed
            // through unchanged.
            return menuRegisterItem.SetCommand(new ActionCommand<object>(canExecute, action));
        }

        /// <summary>
        /// 集成到事件流
        /// </summary>
        /// <typeparam name="TPayload"></typeparam>
        /// <param name="menuRegisterItem"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
        public static MenuRegisterItem SetEventCommand<TPayload>(this MenuRegisterItem menuRegisterItem, Func<TPayload>  getPayload) where TPayload : class
        {
            // canExecute tests only that the getPayload delegate exists. The payload itself is
            // produced fresh by calling getPayload on every execution, and then published by its
            // own type.
            return menuRegisterItem.SetCommand(new ActionCommand<object>(obj => getPayload != null,
                obj => RaiseEvent(getPayload())));
        }

        public static MenuRegisterItem SetEventCommand<TPayload>(this MenuRegisterItem menuRegisterItem, TPayload payload) where TPayload : class
        {
            // The payload is captured once at registration, so every execution publishes the same
            // instance. A null payload makes the command report it cannot execute.
            return menuRegisterItem.SetCommand(new ActionCommand<object>(obj => payload != null,
                obj => RaiseEvent(payload)));
        }

        /// <summary>
        /// 设置状态启用的回调方法
        /// </summary>
        /// <param name="callback"></param>
        /// <returns></returns>
        public static MenuRegisterItem SetEnable(this MenuRegisterItem menuRegisterItem, Func<bool> callback)
        {
            // Stored only; the code that evaluates CheckStateCallback lives outside this class.
            menuRegisterItem.CheckStateCallback = callback;
            return menuRegisterItem;
        }

        public static MenuRegisterItem SetReload(this MenuRegisterItem menuRegisterItem, Action<MenuRegisterItem> callback)
        {
            menuRegisterItem.ReloadCallback = callback;
            return menuRegisterItem;
        }

        /// <summary>
        /// The event is looked up by PubSubEvent&lt;TPayload&gt;, so only subscribers for exactly
        /// that payload type receive it.
        /// </summary>
        private static void RaiseEvent<TPayload>(TPayload payload)
        {
            var eventAggregator = EventAggregatorFactory.GetInstance();
            var menuEvent = eventAggregator.GetEvent<PubSubEvent<TPayload>>();
            menuEvent.Publish(payload);
        }


        public static MenuRegisterItem SetCommand(this MenuRegisterItem menuRegisterItem, ICommand command)
        {
            menuRegisterItem.Command = command;
            return menuRegisterItem;
        }

        public static MenuRegisterItem SetDataReport(this MenuRegisterItem menuRegisterItem, DataReportKey dataReportKey)
        {
            menuRegisterItem.DataReportKey = dataReportKey;
            return menuRegisterItem;
        }

        public static MenuRegisterItem Popup(this MenuRegisterItem menuRegisterItem, Func<FrameworkElement> creator)
        {
            menuRegisterItem.IsPopupItem = true;
            menuRegisterItem.PopupContentCreator = creator;
            return menuRegisterItem;
        }

        /// <summary>
        /// The shortcut sort is always overwritten. Calling SetSort(5) clears an earlier shortcut
        /// number back to null.
        /// </summary>
        public static MenuRegisterItem SetSort(this MenuRegisterItem menuRegisterItem, int  mainMenu, int? shortcutMenu = default)
        {
            menuRegisterItem.DefualtSortNumberInShortcutMenu = shortcutMenu;
            menuRegisterItem.DefualtSortNumberInMainMenu = mainMenu;
            return menuRegisterItem;
        }

        public static MenuRegisterItem DisplayInMainMenu(this MenuRegisterItem menuRegisterItem)
        {
            menuRegisterItem.InMainMenu = true;
            return menuRegisterItem;
        }

        /// <summary>
        /// Marks the item as offerable in the shortcut menu. It appears there only when
        /// inShortcutMenu is true; otherwise it shows only in edit mode.
        /// </summary>
        public static MenuRegisterItem DisplayInShortcut(this MenuRegisterItem menuRegisterItem, bool inShortcutMenu = false)
        {
            menuRegisterItem.InShortcutMenu = inShortcutMenu;
            menuRegisterItem.EnableShowInShortcutMenu = true;
            return menuRegisterItem;
        }
        /// <summary>
        /// Pins the item into the shortcut menu. IsModeMenu still matches ShortcutMenuEdit through
        /// InShortcutMenu, even though EnableShowInShortcutMenu is false.
        /// </summary>
        public static MenuRegisterItem MustDisplayInShortcut(this MenuRegisterItem menuRegisterItem)
        {
            menuRegisterItem.InShortcutMenu = true;
            menuRegisterItem.EnableShowInShortcutMenu = false;
            return menuRegisterItem;
        }

        public static MenuRegisterItem SetImage(this MenuRegisterItem menuRegisterItem, string shortcutMenuImage, string mainMenuImage)
        {
            menuRegisterItem.ShortcutMenuImage = shortcutMenuImage;
            menuRegisterItem.MainMenuImage = mainMenuImage;
            return menuRegisterItem;
        }

        /// <summary>
        /// The (ICommand) cast is needed because a bare null would match both the ICommand overload
        /// and the Action&lt;object&gt; overload, which is ambiguous.
        /// </summary>
        public static MenuRegisterItem AddIndustryVersion(this MenuRegisterItem menuRegisterItem, IndustryVersion industryVersion, SecondIndustryVersion secondIndustryVersion = SecondIndustryVersion.Normal)
        {
            return menuRegisterItem.AddIndustryVersion(industryVersion, secondIndustryVersion, (ICommand)null);
        }

        /// <summary>
        /// Wraps the action and forwards to the ICommand overload, which records the Normal second
        /// version.
        /// </summary>
        public static MenuRegisterItem AddIndustryVersion(this MenuRegisterItem menuRegisterItem, IndustryVersion industryVersion, Action<object> action, Predicate<object> canExecute = null)
        {
            return menuRegisterItem.AddIndustryVersion(industryVersion, new ActionCommand<object>(canExecute, action));
        }

        /// <summary>
        /// Creates the list on first use. Duplicate pairs are not checked; lookups take the first
        /// match.
        /// </summary>
        public static MenuRegisterItem AddIndustryVersion(this MenuRegisterItem menuRegisterItem, IndustryVersion industryVersion, ICommand command)
        {
            if (menuRegisterItem.VersionInfos == null)
            {
                menuRegisterItem.VersionInfos = new List<IndustryVersionInfo>();
            }
            menuRegisterItem.VersionInfos.Add(new IndustryVersionInfo(industryVersion, SecondIndustryVersion.Normal, command));
            return menuRegisterItem;
        }

        /// <summary>
        /// Same as the overload above but for a specific second version; canExecute may be null.
        /// </summary>
        public static MenuRegisterItem AddIndustryVersion(this MenuRegisterItem menuRegisterItem, IndustryVersion industryVersion, SecondIndustryVersion secondIndustryVersion, Action<object> action, Predicate<object> canExecute = null)
        {
            return menuRegisterItem.AddIndustryVersion(industryVersion, secondIndustryVersion, new ActionCommand<object>(canExecute, action));
        }

        /// <summary>
        /// 添加行业的命令，添加了命令就从Command属性中的命令切换到此命令上
        /// </summary>
        /// <param name="menuRegisterItem"></param>
        /// <param name="industryVersion"></param>
        /// <param name="secondIndustryVersion"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public static MenuRegisterItem AddIndustryVersion(this MenuRegisterItem menuRegisterItem, IndustryVersion industryVersion, SecondIndustryVersion secondIndustryVersion, ICommand command)
        {
            // Creates the list on first use, then appends, so entries keep their registration
            // order.
            if (menuRegisterItem.VersionInfos == null)
            {
                menuRegisterItem.VersionInfos = new List<IndustryVersionInfo>();
            }
            menuRegisterItem.VersionInfos.Add(new IndustryVersionInfo(industryVersion, secondIndustryVersion, command));
            return menuRegisterItem;
        }

        /// <summary>
        /// Adds Normal entries with no command. These only make the item findable by GetMenuCommand
        /// for those industries; the command still comes from a broader entry or the item's
        /// Command.
        /// </summary>
        public static MenuRegisterItem AddIndustryVersions(this MenuRegisterItem menuRegisterItem, params IndustryVersion[] industryVersions)
        {
            if (menuRegisterItem.VersionInfos == null)
            {
                menuRegisterItem.VersionInfos = new List<IndustryVersionInfo>();
            }
            foreach (var industryVersion in industryVersions)
            {
                menuRegisterItem.VersionInfos.Add(new IndustryVersionInfo(industryVersion, SecondIndustryVersion.Normal));
            }
            return menuRegisterItem;
        }

        /// <summary>
        /// 设置快捷键的Id
        /// </summary>
        /// <param name="menuRegisterItem"></param>
        /// <param name="hotKeyId"></param>
        /// <returns></returns>
        public static MenuRegisterItem SetHotKey(this MenuRegisterItem menuRegisterItem, HotKeyActionType actionType)
        {
            // Sets the action with no default key, clearing any DefaultShortcutKey set earlier.
            return menuRegisterItem.SetHotKey(actionType, null);
        }

        /// <summary>
        /// 设置快捷键
        /// </summary>
        /// <param name="menuRegisterItem"></param>
        /// <param name="hotKeyId"></param>
        /// <param name="defaultShortcutKey"></param>
        /// <returns></returns>
        public static MenuRegisterItem SetHotKey(this MenuRegisterItem menuRegisterItem, HotKeyActionType actionType, ShortcutKey defaultShortcutKey)
        {
            // HotKeyId becoming non-null is what makes GetHotKeyActionTypes list this item.
            menuRegisterItem.HotKeyId = actionType;
            menuRegisterItem.DefaultShortcutKey = defaultShortcutKey;
            return menuRegisterItem;
        }
    }

    /// <summary>
    /// Static registry shared by the whole process; all of its state lives in static fields.
    /// </summary>
    public class MenuRegisterManager
    {
        /// <summary>
        /// Create keeps at most one entry per MenuId in this list, as long as items are added only
        /// through Create.
        /// </summary>
        protected readonly static List<MenuRegisterItem> menuItemConfigs = new List<MenuRegisterItem>();



        /// <summary>
        /// Holds IntPtr.Zero until SetOwnerHandle is called; GetOwnerHandle returns whatever was
        /// last stored.
        /// </summary>
        static IntPtr mainWindowHandle = IntPtr.Zero;
        public static void SetOwnerHandle(IntPtr owner)
        {
            mainWindowHandle = owner;
        }
        public static IntPtr GetOwnerHandle()
        {
            return mainWindowHandle;
        }
        

        private static void RegisterMenuItemConfig(MenuRegisterItem menuItemConfig)
        {
            menuItemConfigs.Add(menuItemConfig);
        }

        /// <summary>
        /// When the MenuId is already registered, the existing item is returned unchanged and
        /// caption and menuCategory are ignored. Chained setters then modify that same shared item.
        /// </summary>
        public static MenuRegisterItem Create(string caption, MenuIds menuId, MenuCategory menuCategory = MenuCategory.Else)
        {
            var item = menuItemConfigs.FirstOrDefault(o => o.MenuId == menuId);
            if (item != null)
                return item;
            item = MenuRegisterItem.Create(caption, menuId, menuCategory);
            RegisterMenuItemConfig(item);
            return item;
        }

        /// <summary>
        /// 获取快捷键枚举
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<HotKeyActionType> GetHotKeyActionTypes()
        {
            // Returns a list in registration order, one entry per item that has a hot key. Two
            // items with the same action produce duplicates.
            return menuItemConfigs.Where(o => o.HotKeyId != null).Select(o => o.HotKeyId ?? HotKeyActionType.None).ToList();
        }

        /// <summary>
        /// 获取菜单命令
        /// </summary>
        /// <param name="menuId"></param>
        /// <returns></returns>
        public static MenuCommandConfigItem GetMenuCommand(MenuIds menuId)
        {
            // Uses the industry and second version currently held in PosClientContext.
            return GetMenuCommand(menuId, PosClientContext.IndustryVersion, PosClientContext.SecondIndustryVersion);
        }

        public static MenuCommandConfigItem GetMenuCommand(MenuIds menuId, IndustryVersion industryVersion, SecondIndustryVersion secondIndustryVersion = SecondIndustryVersion.Normal)
        {
            // The && short-circuits, so only items with this MenuId evaluate VersionInfos.Any. Any
            // such item must already have a VersionInfos list.
            var item = menuItemConfigs.FirstOrDefault(o => o.MenuId == menuId && o.VersionInfos.Any(v => v.IndustryVersion == industryVersion && v.SecondIndustryVersion == secondIndustryVersion));
            // Example: a non-Normal second version that was never registered, for an industry
            // whose Normal edition was registered, is found by this second search.
            if (item == null && secondIndustryVersion != SecondIndustryVersion.Normal)
            {
                item = menuItemConfigs.FirstOrDefault(o => o.MenuId == menuId && o.VersionInfos.Any(v => v.IndustryVersion == industryVersion && v.SecondIndustryVersion == SecondIndustryVersion.Normal));
            }
            if (item == null)
            {
                // Final fallback: an item registered for IndustryVersion.All serves every
                // industry.
                item = menuItemConfigs.FirstOrDefault(o => o.MenuId == menuId && o.VersionInfos.Any(v => v.IndustryVersion == IndustryVersion.All));
            }
            if (item != null)
            {
                // Passes the requested versions, not the matched entry, so GetIndustryCommand
                // reapplies its own fallback chain. Command can still end up null.
                var menuCommandConfigItem = new MenuCommandConfigItem
                {
                    Command = item.GetIndustryCommand(industryVersion, secondIndustryVersion),
                    IndustryVersion = industryVersion,
                    MenuId = menuId
                };
                return menuCommandConfigItem;
            }
            // Returns null when the menu has no entry covering the requested industry, so callers
            // must check the result.
            return null;
        }

        /// <summary>
        /// 获取菜单的消息记数
        /// </summary>
        /// <param name="menuId"></param>
        /// <returns></returns>
        public static int GetMessageCount(MenuIds menuId)
        {
            // An unset count reads as 0, because GetMenuProperty returns default(int) for a
            // missing key.
            return GetMenuProperty<int>(menuId, "MessageCount");
        }

        /// <summary>
        /// Held weakly so the registry does not keep the callback's owner alive. The caller must
        /// keep its own reference for the callback to keep firing.
        /// </summary>
        static WeakReference _callBack;

        public static void SetCallback(Action<MenuIds, int> callBack)
        {
            _callBack = new WeakReference(callBack);
        }
        /// <summary>
        /// 设置菜单的记数,如果为0，则不显示
        /// </summary>
        /// <param name="menuId"></param>
        /// <param name="messageCount"></param>
        public static void SetMessageCount(MenuIds menuId, int messageCount = 1)
        {
            SetMenuProperty(menuId, "MessageCount", messageCount);
        }
        /// <summary>
        /// 数值加
        /// </summary>
        /// <param name="menuId"></param>
        /// <param name="messageCount"></param>
        public static void AddMessageCount(MenuIds menuId, int messageCount = 1)
        {
            // A read-modify-write: a stored 3 plus the default 1 stores 4 and publishes one change
            // event with old 3 and new 4.
            SetMessageCount(menuId, GetMessageCount(menuId) + messageCount);
        }

        /// <summary>
        /// 设置菜单刷新
        /// </summary>
        /// <param name="menuId"></param>
        public static void SetMenuRefresh(MenuIds menuId)
        {
            // Stores null under "Refresh" purely so that a change event with this menu id is
            // published.
            SetMenuProperty(menuId, "Refresh", null);
        }

        /// <summary>
        /// 设置菜单属性，发布菜单属性变化事件
        /// </summary>
        /// <param name="menuId"></param>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public static void SetMenuProperty(MenuIds menuId, string propertyName, object value)
        {
            // Enum formatting gives the member name, so the key looks like
            // "MessageCenter.MessageCount".
            string key = string.Format("{0}.{1}", menuId, propertyName);

            // The previous value is read before the overwrite so the published event carries both
            // the old and the new value.
            object oldValue = GetMenuProperty<object>(menuId, propertyName);

            // The indexer adds or replaces the entry, so setting null keeps the key with a null
            // value.
            menuProperties[key] = value;

            var eventAggregator = EventAggregatorFactory.GetInstance();
            var menuEvent = eventAggregator.GetEvent<PubSubEvent<MenuPropertyChangedEventArgs>>();
            menuEvent.Publish(new MenuPropertyChangedEventArgs(menuId, propertyName, oldValue, value));

            // Target is null once the delegate has been collected or if SetCallback was never
            // called; the callback is then skipped.
            var action = _callBack?.Target as Action<MenuIds, int>;

            if (action != null && menuId == MenuIds.MessageCenter && propertyName == "MessageCount")
            {
                // The unboxing cast requires an int value. SetMessageCount always passes one, but
                // a direct SetMenuProperty call with another type for this key would throw.
                action(menuId, (int)value);
            }
        }

        /// <summary>
        /// 获取菜单属性
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="menuId"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public static T GetMenuProperty<T>(MenuIds menuId, string propertyName)
        {
            // A missing key leaves objValue null, so the method returns default(T). A stored value
            // is cast directly and must match T.
            string key = string.Format("{0}.{1}", menuId, propertyName);
            object objValue;
            menuProperties.TryGetValue(key, out objValue);
            if (objValue == null)
                return default(T);
            return (T)objValue;
        }

        /// <summary>
        /// Shared store for all menu properties, keyed by menu id and property name. Values are
        /// held as objects.
        /// </summary>
        static Dictionary<string, object> menuProperties = new Dictionary<string, object>();
    }

    /// <summary>
    /// 菜单命令配置项
    /// </summary>
    public class MenuCommandConfigItem
    {
        public MenuIds MenuId { get; set; }

        /// <summary>
        /// Holds the requested industry, not necessarily the one the matching entry was registered
        /// under.
        /// </summary>
        public IndustryVersion IndustryVersion { get; set; }

        public ICommand Command { get; set; }


    }
}
