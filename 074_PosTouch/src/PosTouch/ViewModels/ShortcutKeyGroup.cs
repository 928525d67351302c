/*
 * Groups shortcut-key items under one ShortcutKeyType and takes the group's display name from that
 * type's description.
 */
using Microsoft.Win32;
using PeltaLin.ApplicationServices;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.UIKit;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// 快捷键
    /// </summary>
    public class ShortcutKeyGroup
    {
        public ShortcutKeyGroup()
        {
            // The list starts empty, so callers can add items without a null check.
            ShortcutKeyInfos = new List<HoteKeysItem>();
        }

        public PeltaLin.Domain.Objects.ShortcutKeyType Type { get; set; }

        /// <summary>
        /// Name has no setter and is recomputed from Type on each read.
        /// </summary>
        public string Name { get { return Type.GetDescription(); } }

        public List<HoteKeysItem> ShortcutKeyInfos { get; set; }
    }
}
