/*
 * Groups shortcut key entries under a shortcut type and takes the group's display name from that
 * type's description.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Extensions;
using System.Collections.Generic;

namespace PeltaLin.SystemModule.HotKeys.ViewModels
{
    public class ShortcutKeyGroup
    {
        public ShortcutKeyGroup()
        {
            // Starts with an empty list so that items can be added without a null check.
            ShortcutKeyInfos = new List<HoteKeysItem>();
        }

        /// <summary>
        /// 快捷键类型
        /// </summary>
        public ShortcutKeyType Type { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            // Computed on every read, so the name follows any later change to Type.
            get { return Type.GetDescription(); }
        }

        /// <summary>
        /// 此分组下的所有快捷键信息
        /// </summary>
        public List<HoteKeysItem> ShortcutKeyInfos { get; set; }
    }

}
