using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace PosTouch
{
    /// <summary>
    /// The control tree of a (proxied) control as ControlInfo, and raising an event on a control of it by
    /// its path: what a proxy control (ProxyRepeater) reports of the virtual controls it draws. A path is
    /// the controls' names from the root's children down, joined by '/'. Held in no part: written from
    /// ProxyRepeater.
    /// </summary>
    public static class ProxyControlHelper
    {
        public static ControlInfo GetControlInfo(Control root)
        {
            return GetControlInfo(root, root?.Name ?? string.Empty);
        }

        private static ControlInfo GetControlInfo(Control control, string path)
        {
            if (control == null)
            {
                return null;
            }
            var info = new ControlInfo
            {
                type = control.GetType().Name,
                name = control.Name,
                path = path,
                text = control.GetText(),
                bounds = ControlRectangle.CreateByRectangle(control.GetBounds()),
                additionInfos = (control as IControlInfo)?.GetAdditionInfo(),
            };
            foreach (Control child in control.Controls)
            {
                if (!child.GetVisible())
                {
                    continue;
                }
                info.children.Add(GetControlInfo(child, string.IsNullOrEmpty(path) ? child.Name : path + "/" + child.Name));
            }
            return info;
        }

        /// <summary>
        /// Raises the event (its On... method, e.g. "Click" calls OnClick) on the control of the path under
        /// root; nothing happens when no control has that path or the control has no such event.
        /// </summary>
        public static void RaiseEvent(Control root, string path, string eventName)
        {
            var control = Find(root, path);
            if (control == null || string.IsNullOrEmpty(eventName))
            {
                return;
            }
            var method = control.GetType().GetMethod("On" + eventName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new[] { typeof(EventArgs) }, null);
            method?.Invoke(control, new object[] { EventArgs.Empty });
        }

        private static Control Find(Control root, string path)
        {
            if (root == null)
            {
                return null;
            }
            var names = (path ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            var control = root;
            // a path may start with the root's own name
            int start = names.Length > 0 && names[0] == root.Name ? 1 : 0;
            for (int i = start; i < names.Length && control != null; i++)
            {
                control = control.Controls.Cast<Control>().FirstOrDefault(o => o.Name == names[i]);
            }
            return control;
        }
    }
}
