/*
 * A PosBar push button extended with the IVritualControl members, each of which forwards unchanged
 * to a single VControl. That VControl is built in the constructor with the button, true and false.
 * No behaviour of the base button is overridden.
 */
using System;
using PosBar;
using System.Windows.Forms;
using System.Drawing;

namespace PosTouch
{
    class VPushButton : PosBar.PushButton, IVritualControl
    {
        /// <summary>
        /// The backing VControl, created once in the constructor and read by every member below.
        /// </summary>
        private VControl innerControl;
        public VPushButton()
        {
            // There is no bool overload here, so a push button is always created with true as the
            // VControl's second argument.
            innerControl = new VControl(this, true,false);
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

        /// <summary>
        /// The title and tooltip are handed over as given; any handling of an empty title is left
        /// to VControl.
        /// </summary>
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

        public Action CacheExpiredHandler
        {
            get { return innerControl.CacheExpiredHandler; }
            set
            {
                // The button itself never calls this handler; it only keeps it on the inner
                // control.
                innerControl.CacheExpiredHandler = value;
            }
        }
        #endregion
    }
}
