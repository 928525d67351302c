/*
 * Holds a control's position, size, text and visibility either in its own fields or by forwarding
 * to the owner Control, depending on the isVirtual flag given to the constructor. Every V-property
 * getter and setter branches on that flag, so a virtual instance never reads or writes the owner's
 * real Location, Size or Text. Visibility can also push the owner's internal visible state through
 * VirtualControlExtension.SetControlState. It also keeps a tooltip with its title, a cache-expiry
 * callback and a bit mask of allowed event types.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PosTouch
{

    /// <summary>
    /// 虚拟控件(让控件的属性除Virsual前缀外，支持被设置或者获取与控件属性一样的值而不凑效)。
    /// </summary>
    /// <remarks>
    /// 虚拟控件客户端要使用虚拟属性功能需要做以下三步，设置 <see cref="UseVirsualControl"/> 属性为True，
    /// 使用 <see cref="VirtualControlExtension"/> 扩展方法设置或者获取控件的属性，而非 <see cref="Control"/>
    /// 直接提供的属性(如VSize代替Size)，这些扩展方法会具体去在运行时判断控件是否具有虚拟性质。
    /// 如需扩展虚拟控件，实现 <see cref="IVritualControl"/> 接口便可。
    /// </remarks>
    internal class VControl : IVritualControl, IControlEventReceiver
    {
        #region Private field

        /// <summary>
        /// isVirtual's initialiser is always overwritten by the constructor; vVisible starts true,
        /// so a new virtual control counts as visible.
        /// </summary>
        private bool isVirtual = true, vVisible = true, syncVisible = false;
        private Point vLocation;
        private Size vSize;
        private string vText;
        private ToolTip vToolTip;
        private string vToolTipTitle;
        private Control owner;
        /// <summary>
        /// A weak reference to the handler; cacheExpiredHandler below keeps the handler alive
        /// while it is set.
        /// </summary>
        private WeakReference cacheExpiredHandlerRef;
        private Action cacheExpiredHandler;
        /// <summary>
        /// Bit mask of enabled event types. It starts as All, and AllowClick toggles only the Click
        /// bit.
        /// </summary>
        private ControlEventType allowEventTypes = ControlEventType.All;

        #endregion

        #region Public properties

        public VControl(Control owner, bool isVirtual, bool syncVisible = false)
        {
            this.owner = owner;
            this.isVirtual = isVirtual;
            this.syncVisible = syncVisible;
            // Created with a null target, so the getter and RefreshCache can read Target without
            // checking the reference itself for null.
            cacheExpiredHandlerRef = new WeakReference(null);
        }

        /// <summary>
        /// 宽度。
        /// </summary>
        public int VWidth
        {
            get { return isVirtual ? vSize.Width : owner.Width; }
            // In virtual mode a width assignment only updates the stored size and leaves the
            // owner's Width unchanged.
            set { if (isVirtual) vSize.Width = value; else owner.Width = value; }
        }

        /// <summary>
        /// 高度。
        /// </summary>
        public int VHeight
        {
            get { return isVirtual ? vSize.Height : owner.Height; }
            set { if (isVirtual) vSize.Height = value; else owner.Height = value; }
        }

        /// <summary>
        /// 位置。
        /// </summary>
        public Point VLocation
        {
            get { return isVirtual ? vLocation : owner.Location; }
            set { if (isVirtual) vLocation = value; else owner.Location = value; }
        }

        /// <summary>
        /// 大小。
        /// </summary>
        public Size VSize
        {
            get { return isVirtual ? vSize : owner.Size; }
            set { if (isVirtual) vSize = value; else owner.Size = value; }
        }

        /// <summary>
        /// 文本。
        /// </summary>
        public string VText
        {
            get { return isVirtual ? vText : owner.Text; }
            set { if (isVirtual) vText = value; else owner.Text = value; }
        }

        /// <summary>
        /// 获取或设置一个虚拟控件是否可见。
        /// </summary>
        public bool VVisible
        {
            get { return isVirtual ? vVisible : owner.Visible; }
            set
            {
                if (isVirtual)
                {
                    vVisible = value;
                    // With syncVisible, the owner's internal visible state is also set by
                    // reflection instead of through Control.Visible.
                    if (syncVisible) VirtualControlExtension.SetControlState(owner, 2 /*VISIBLE*/, value);
                }
                else owner.Visible = value;
            }
        }

        /// <summary>
        /// 设置一个控件是否可见(只改变控件的内部可见属性)。
        /// </summary>
        /// <param name="value">控件是否可见。</param>
        public bool SetVisibleCore(bool value)
        {
            // Unlike VVisible, this always updates the owner's internal state whatever syncVisible
            // is set to. In non-virtual mode it changes nothing and returns false.
            if (isVirtual)
            {
                vVisible = value;
                VirtualControlExtension.SetControlState(owner, 2 /*VISIBLE*/, value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置一个虚拟控件是否具有右击ToolTip功能。
        /// </summary>
        /// <param name="toolTip">ToolTip控件。</param>
        /// <param name="title">提示信息。</param>
        public void SetVToolTip(ToolTip toolTip, string title)
        {
            // A null or empty title clears the tooltip, so VToolTip is null whenever the title is
            // empty.
            if (string.IsNullOrEmpty(title)) toolTip = null;
            vToolTip = toolTip;
            vToolTipTitle = title;
        }

        /// <summary>
        /// 右键弹窗ToolTip。
        /// </summary>
        public ToolTip VToolTip { get { return vToolTip; } }

        /// <summary>
        /// 右键弹窗ToolTip的标题。
        /// </summary>
        public string VToolTipTitle { get { return vToolTipTitle; } }

        /// <summary>
        /// 指示控件是否允许点击事件。
        /// </summary>
        public bool AllowClick
        {
            get { return (allowEventTypes & ControlEventType.Click) != 0; }
            set
            {
                // Sets or clears only the Click bit and leaves the other flags as they are.
                if (value) allowEventTypes |= ControlEventType.Click;
                else allowEventTypes &= ~ControlEventType.Click;
            }
        }

        /// <summary>
        /// 缓存过期处理器。
        /// </summary>
        public Action CacheExpiredHandler
        {
            get { return cacheExpiredHandlerRef.Target as Action; }
            // Stores the handler both strongly and in the weak reference; assigning null clears
            // both.
            set { cacheExpiredHandler = value; cacheExpiredHandlerRef.Target = value; }
        }

        /// <summary>
        /// 刷新控件缓存。
        /// </summary>
        public void RefreshCache()
        {
            Action handler = cacheExpiredHandlerRef.Target as Action;
            // Does nothing when no handler is set.
            if (handler != null) handler();
        }

        /// <summary>
        /// 定义控件事件接收器是否允许指定类型的事件。
        /// </summary>
        public bool AllowEvent(ControlEventType eventType)
        {
            // True if any requested flag is allowed. With Click cleared, AllowEvent(Click) is
            // false, but a combined mask that includes another allowed flag still returns true.
            return (eventType & allowEventTypes) != 0;
        }

        #endregion

    }
}
