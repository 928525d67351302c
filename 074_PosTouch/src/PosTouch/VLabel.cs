/*
 * A Windows Forms label whose IVritualControl, click and event-filter members all forward to a
 * single VControl. A constructor flag, true by default, is passed through as that control's second
 * argument. ToString is handed to VirtualControlExtension, so the label describes itself the same
 * way as the panel, repeater and repeater item.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace PosTouch
{
    class VLabel : System.Windows.Forms.Label, IVritualControl, IControlEventReceiver
    {
        /// <summary>
        /// The single backing VControl, set once per instance by the bool constructor that every
        /// constructor path ends in.
        /// </summary>
        private VControl innerControl;
        /// <summary>
        /// Chains to the bool constructor with true, so new VLabel() is set up exactly like new
        /// VLabel(true).
        /// </summary>
        public VLabel()
            : this(true)
        {
        }

        public VLabel(bool isVirtual)
        {
            // The third argument is always false for labels; only the second varies with the
            // caller's choice.
            innerControl = new VControl(this, isVirtual,false);
        }

        #region IVritualControl 成员

        public int VWidth
        {
            get
            {
                return innerControl.VWidth;
            }
            set
            {
                innerControl.VWidth = value;
            }
        }

        public int VHeight
        {
            get
            {
                return innerControl.VHeight;
            }
            set
            {
                innerControl.VHeight = value;
            }
        }

        public Point VLocation
        {
            get
            {
                return innerControl.VLocation;
            }
            set
            {
                innerControl.VLocation = value;
            }
        }

        public Size VSize
        {
            get
            {
                return innerControl.VSize;
            }
            set
            {
                innerControl.VSize = value;
            }
        }

        public string VText
        {
            get
            {
                return innerControl.VText;
            }
            set
            {
                innerControl.VText = value;
            }
        }

        public bool VVisible
        {
            get
            {
                return innerControl.VVisible;
            }
            set
            {
                innerControl.VVisible = value;
            }
        }

        public void SetVToolTip(ToolTip toolTip, string title)
        {
            innerControl.SetVToolTip(toolTip, title);
        }

        public ToolTip VToolTip
        {
            get
            { 
                return innerControl.VToolTip; 
            }
        }

        public string VToolTipTitle
        {
            get 
            {
                return innerControl.VToolTipTitle;
            }
        }

        #endregion

        public override string ToString()
        {
            // Formatting is delegated to VirtualControlExtension instead of the Label default,
            // which reports the type name and Text.
            return VirtualControlExtension.ToString(this);
        }
        /// <summary>
        /// 是否可接受点击事件
        /// </summary>
        public bool AllowClick
        {
            get { return innerControl.AllowClick; }
            set 
            {
                innerControl.AllowClick = value;
            }
        }

        public Action CacheExpiredHandler
        {
            get { return innerControl.CacheExpiredHandler; }
            set
            {
                innerControl.CacheExpiredHandler = value;
            }
        }

        #region IControlEventReceiver 成员

        public bool AllowEvent(ControlEventType eventType)
        {           
            // Answers for each event type by asking the inner control; the label adds no filtering
            // of its own.
            return innerControl.AllowEvent(eventType);
        }

        #endregion
    }
}
