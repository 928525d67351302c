/*
 * A Windows Forms check box that also exposes the IVritualControl members, each forwarding
 * unchanged to one VControl created in the constructor. Its own logic is limited to two things:
 * refreshing that inner control's cache after every Checked change, and a helper that looks up the
 * nearest ProxyRepeater among its ancestors.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace PosTouch
{
    class VCheckBox : System.Windows.Forms.CheckBox, IVritualControl
    {
        /// <summary>
        /// Backs every IVritualControl member below; it is assigned once in the constructor and
        /// never replaced.
        /// </summary>
        private VControl innerControl;
        public VCheckBox()
        {
            // There is no bool overload here, so every check box passes the same fixed arguments,
            // true and false, to VControl.
            innerControl = new VControl(this, true, false);
        }
        private ProxyRepeater FindParentRepeater()
        {          

            // Walks up the Parent chain one level at a time and returns the first ancestor that is
            // a ProxyRepeater. If the top is reached without a match, or the box has no parent
            // yet, it returns null.
            for (Control parentControl = this.Parent; parentControl != null; parentControl = parentControl.Parent)
            {
                if (parentControl is ProxyRepeater) return (ProxyRepeater)parentControl;
            }

            return null;
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            // The base call raises CheckedChanged first, so subscribers see the new state before
            // the inner control's cache is refreshed.
            base.OnCheckedChanged(e);

            innerControl.RefreshCache();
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

        public Action CacheExpiredHandler
        {
            get { return innerControl.CacheExpiredHandler; }
            set
            {
                innerControl.CacheExpiredHandler = value;
            }
        }
        #endregion
    }
}
