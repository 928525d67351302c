/*
 * Holds one configurable menu entry, built from a data row, and works out which image key or image
 * to show for it. Create maps a DataRow column by column into a new instance. The caption goes
 * through the Caption setter, so the stored text is already localized. GetImage and GetImageKey
 * pick the key the same way: the main-menu key for MenuMode.MainMenu and the shortcut key for
 * every other mode. Either can switch that key to a message-icon variant.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 主菜单或快捷菜单项目配置
    /// </summary>
    public class MenuItemConfig
    {
        /// <summary>
        /// Backing store for Caption. Only the Caption setter writes it, so it holds the localized
        /// form of whatever was assigned.
        /// </summary>
        private string caption;

        /// <summary>
        /// ID
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// 主菜单项目ID
        /// </summary>
        public MenuIds MenuButtonId { get; set; }
        /// <summary>
        /// 热键ID
        /// </summary>
        public HotKeyActionType HotKeyId { get; set; }
        /// <summary>
        /// 是否显示在快键菜单中
        /// </summary>
        public bool InShortcutMenu { get; set; }
        /// <summary>
        /// 是否允许显示在快捷菜单中
        /// </summary>
        public bool EnableShowInShortcutMenu { get; set; }
        /// <summary>
        /// 是否允许显示在主菜单中
        /// </summary>
        public bool EnableShowInMainMenu { get; set; }
        /// <summary>
        /// 快捷菜单中的排序
        /// </summary>
        public int ShortcutMenuSortNumber { get; set; }
        /// <summary>
        /// 插件Key
        /// </summary>
        public string PluginKey { get; set; }
        /// <summary>
        /// 排序编号
        /// </summary>
        public int SortNumber { get; set; }
        /// <summary>
        /// 是否启用
        /// </summary>
        public bool Enable { get; set; }
        /// <summary>
        /// 标题名称
        /// </summary>
        public string Caption
        {
            get { return caption; }
            set { caption = value.Localize(); }
        }
        /// <summary>
        /// 菜单分类
        /// </summary>
        public int? MenuCategory { get; set; }
        /// <summary>
        /// Like PluginKey, this is not filled by Create and stays null until other code assigns it.
        /// </summary>
        public IMenuAction PluginAction { get; set; }

        /// <summary>
        /// 第二个产品的版本
        /// </summary>
        public SecondIndustryVersion? SecondIndustryVersion { get; set; }

        /// <summary>
        /// 适用产品版本
        /// </summary>
        public IndustryVersion IndustryVersion { get; set; } = IndustryVersion.All;

        /// <summary>
        /// 菜单按钮图片的Key
        /// </summary>
        public string ImageKeyForShortcutMenu { get; set; }

        /// <summary>
        /// 菜单按钮图片的Key
        /// </summary>
        public string ImageKeyForMainMenu { get; set; }

        /// <summary>
        /// Loads the image for the given mode. It returns null when the chosen key is null or
        /// empty, so callers must handle a missing image.
        /// </summary>
        public System.Drawing.Image GetImage(MenuMode mode = MenuMode.MainMenu, bool loadMessageIcon = false)
        {
            string imageKey;
            if (mode == MenuMode.MainMenu)
            {
                imageKey = ImageKeyForMainMenu;
            }
            else
            {
                imageKey = ImageKeyForShortcutMenu;
            }

            // The message variant is made by renaming the file suffix: for example "order.png"
            // becomes "order_msg.png", and a key without ".png" is left unchanged. The empty check
            // keeps Replace from running on a null key.
            if (loadMessageIcon && !string.IsNullOrEmpty(imageKey))
                imageKey = imageKey.Replace(".png", "_msg.png");

            if (!string.IsNullOrEmpty(imageKey))
            {
                // The lookup goes through ResourceManager with its default resources. What comes
                // back for an unknown key is decided there, not here.
                return ResourceManager.GetImageWithDefaultResources(imageKey);
            }
            return null;
        }

        /// <summary>
        /// Chooses the key the same way GetImage does, but returns the key instead of loading an
        /// image.
        /// </summary>
        public string GetImageKey(MenuMode mode = MenuMode.MainMenu, bool loadMessageIcon = false)
        {
            string imageKey;
            if (mode == MenuMode.MainMenu)
            {
                imageKey = ImageKeyForMainMenu;
            }
            else
            {
                imageKey = ImageKeyForShortcutMenu;
            }

            if (loadMessageIcon)
                imageKey = imageKey.Replace(".png", "_msg.png");

            return imageKey;
        }

        /// <summary>
        /// 菜单配置项，是否被编辑过的标志。
        /// 默认是新增加的没有编辑过的。
        /// 编辑过的后续需要重置成默认值的时候，需要保留，这个标志不应该被重置。
        /// 默认不为true。
        /// </summary>
        public bool IsEdited { get; set; }

        /// <summary>
        /// Builds an instance from a row. Every column is read with GetValue except
        /// SecondIndustryVersion, which uses GetNullableValue so that property can come back as
        /// null instead of an enum value. Caption is localized here through its setter. PluginKey
        /// and PluginAction are not read from the row.
        /// </summary>
        internal static MenuItemConfig Create(DataRow row)
        {
            return new MenuItemConfig()
            {
                Caption = row.GetValue<string>("Caption"),
                Enable = row.GetValue<bool>("Enable"),
                EnableShowInMainMenu = row.GetValue<bool>("EnableShowInMainMenu"),
                EnableShowInShortcutMenu = row.GetValue<bool>("EnableShowInShortcutMenu"),
                HotKeyId = row.GetValue<HotKeyActionType>("HotKeyId"),
                Id = row.GetValue<long>("Id"),
                ImageKeyForMainMenu = row.GetValue<string>("ImageKeyForMainMenu"),
                ImageKeyForShortcutMenu = row.GetValue<string>("ImageKeyForShortcutMenu"),
                IndustryVersion = row.GetValue<IndustryVersion>("IndustryVersion"),
                SecondIndustryVersion = row.GetNullableValue<SecondIndustryVersion>("SecondIndustryVersion"),
                InShortcutMenu = row.GetValue<bool>("InShortcutMenu"),
                IsEdited = row.GetValue<bool>("IsEdited"),
                MenuButtonId = row.GetValue<MenuIds>("MenuButtonId"),
                ShortcutMenuSortNumber = row.GetValue<int>("ShortcutMenuSortNumber"),
                SortNumber = row.GetValue<int>("SortNumber"),
                MenuCategory = row.GetValue<int?>("MenuCategory")
            };
        }
    }
}
