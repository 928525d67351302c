/*
 * Fluent extension methods that build a settings tree: adding top-level projects to the root,
 * adding items to groups, creating typed items and attaching handlers. Each method returns its
 * receiver, so calls chain. A null receiver or null item makes the add methods return early
 * without adding anything.
 */
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    public static class SystemSettingLinq
    {
        /// <summary>
        /// Skips the add when any project already has an Id equal by == to the item's. The root's
        /// project list must be non-null.
        /// </summary>
        public static IRootItem IfNotExistSetProject(this IRootItem rootItem,ISettingItem item)
        {
            if (rootItem == null)
                return null;
            if (item == null)
                return rootItem;
            if (rootItem.SettingProjects.Any(o=>o.Id==item.Id))
                return rootItem;


            rootItem.SettingProjects.Add(item);
            return rootItem;
        }

        /// <summary>
        /// Adds with no duplicate check, so the same item can appear twice.
        /// </summary>
        public static IRootItem SetProject(this IRootItem rootItem, ISettingItem item)
        {
            if (rootItem == null)
                return null;
            if (item == null)
                return rootItem;
            rootItem.SettingProjects.Add(item);
            return rootItem;
        }

        /// <summary>
        /// Like SetItem, but skips items whose Id already exists in the group; a skipped item keeps
        /// its old Parent.
        /// </summary>
        public static ISettingGroup IfNotExistSetItem(this ISettingGroup group, ISettingItem item)
        {
            if (group == null)
                return group;
            if (item == null)
                return group;
            if (group.SettingItems.Any(o => o.Id == item.Id))
                return group;

            group.SettingItems.Add(item);
            // Unlike the project methods, group adds also set the item's Parent to the group,
            // linking the tree upward.
            item.Parent = group;
            return group;
        }

        public static ISettingGroup SetItem(this ISettingGroup group, ISettingItem item)
        {
            if (group == null)
                return group;
            if (item == null)
                return group;

            group.SettingItems.Add(item);
            item.Parent = group;
            return group;
        }

        /// <summary>
        /// Only the caption is set on the new group.
        /// </summary>
        public static ISettingGroup CreateGroup(this SettingId setting,string caption)
        {
            return new GroupSettingItem() { Caption=caption};
        }

        public static ISettingItem CreateTextBox(this SettingId setting, string caption)
        {
            return new TextBoxSettingItem() {Caption=caption };
        }

        public static ISettingItem CreateCheckBox(this SettingId setting, string caption)
        {
            return new CheckBoxSettingItem() { Caption = caption };
        }

        /// <summary>
        /// Attaches a SystemSettingPersistenceHandler for the key and passes defaultValue on to the
        /// repository reads. Any existing handler is replaced.
        /// </summary>
        public static ISettingItem UseDefualtHandler(this ISettingItem item,SystemSettingKey settingKey,string defaultValue="")
        {
            var handler=new SystemSettingPersistenceHandler(settingKey,defaultValue);
            return item.SetPersistenceHandler(handler);
        }

        /// <summary>
        /// Overwrites any existing handler. The item must be non-null because it is dereferenced
        /// directly.
        /// </summary>
        public static ISettingItem SetPersistenceHandler(this ISettingItem item,IPersistenceHandler handler)
        {
            item.PersistenceHandler = handler;
            return item;
        }

        public static ISettingItem SetActionHandler(this ISettingItem item, IItemActionHandler actionHandler)
        {
            item.ActionHandler = actionHandler;
            return item;
        }
    }
}
