using System;
using System.Drawing;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace PosTouch
{
    /// <summary>
    /// A virtual control (VControl, VLabel, VPanel, VPushButton, VRepeater, VRepeaterItem, VCheckBox,
    /// DonateControl): its V properties hold a size, place, text and visibility of their own, which a
    /// proxy control (ProxyRepeater) lays out and draws instead of a window. VirtualControlExtension reads
    /// and sets them in place of the control's own. Held in no part: written from its implementations.
    /// </summary>
    public interface IVritualControl
    {
        int VWidth { get; set; }

        int VHeight { get; set; }

        Point VLocation { get; set; }

        Size VSize { get; set; }

        string VText { get; set; }

        bool VVisible { get; set; }

        /// <summary>Gives the control a right-click tooltip (an empty title turns it off).</summary>
        void SetVToolTip(ToolTip toolTip, string title);

        ToolTip VToolTip { get; }

        string VToolTipTitle { get; }

        /// <summary>Called when the control's drawing cache is out of date (its proxy redraws).</summary>
        Action CacheExpiredHandler { get; set; }
    }

    /// <summary>The kinds of event a proxy control passes on to its virtual controls.</summary>
    [Flags]
    public enum ControlEventType
    {
        None = 0,
        Click = 1,
        MouseOver = 2,
        All = Click | MouseOver,
    }

    /// <summary>A control that says which events (clicks, hovering) its proxy may pass to it.</summary>
    public interface IControlEventReceiver
    {
        bool AllowEvent(ControlEventType eventType);
    }

    /// <summary>A virtual control that draws itself in the proxy's area given.</summary>
    public interface IDrawSelfControl
    {
        void Draw(Graphics g, Rectangle clientArea);
    }

    /// <summary>
    /// Draws one kind of control (label, push button, repeater item, check box) for a proxy control: true
    /// when it drew the control, false to let the next drawer try.
    /// </summary>
    public interface IControlDrawable
    {
        bool DrawControl(Graphics g, Control control, Rectangle clientArea);
    }

    /// <summary>A control that adds its own information (its flags) to the control tree it reports.</summary>
    public interface IControlInfo
    {
        JObject GetAdditionInfo();
    }

    /// <summary>
    /// A control that draws and handles virtual controls (ProxyRepeater): it reports their tree, a field
    /// of its state, and raises an event on one of them by its path.
    /// </summary>
    public interface IProxyControl
    {
        ControlInfo GetControlInfo();

        object GetFieldValue(string field);

        void RaiseEvent(string path, string eventName);
    }

    /// <summary>The index of the item that has the focus in a proxied control, or -1.</summary>
    public delegate int GetFocusedIndexCallback(Control control);
}
