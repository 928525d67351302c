/*
 * The root of a settings tree: its top-level items and the currently selected page.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public interface IRootItem
    {
        List<ISettingItem> SettingProjects { get; }
        ISettingItem PageSelected { get; set; }
    }
}
