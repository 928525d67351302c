/*
 * A setting item that is also a group holding child items, so groups can nest.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class GroupSettingItem : BaseSettingItem, ISettingGroup
    {
        public List<ISettingItem> SettingItems { get; private set; } = new List<ISettingItem>();

        /// <summary>
        /// 整体保存
        /// </summary>
        /// <param name="data">传递的大对象</param>
        public override bool OnSave(object data, out string msg)
        {
            // Without its own handler, the group saves each child with the same data object. It
            // stops at the first failing child and returns that child's message. Children saved
            // earlier stay saved, and an empty group succeeds.
            if (this.PersistenceHandler == null)
            {
                foreach (var item in SettingItems)
                {
                    if (!item.OnSave(data, out msg))
                        return false;
                }
                msg = string.Empty;
                return true;
            }
            // With its own handler, the group saves as one value and its children are not visited.
            return base.OnSave(data, out msg);
        }
    }
}
