/*
 * A Windows Forms panel that exposes IVritualControl by forwarding every member to one VControl. A
 * constructor flag, true by default, is passed as that VControl's second argument. ToString goes
 * through VirtualControlExtension; the panel changes nothing else about its own behaviour.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace PosTouch
{
    class VPanel : System.Windows.Forms.Panel, IVritualControl
    {
        /// <summary>
        /// The backing VControl for all IVritualControl members, assigned once in the bool
        /// constructor.
        /// </summary>
        private VControl innerControl;
        
        /// <summary>
        /// Parameterless construction chains to the bool overload with true, so new VPanel() gets
        /// the same inner setup as new VPanel(true).
        /// </summary>
        public VPanel()
            : this(true)
        { 
        }

        public VPanel(bool isVirtual)
        {
            // Passes this panel, the caller's flag and a fixed false to VControl.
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

        /// <summary>
        /// Stored and read through the inner control; the panel itself never invokes the handler.
        /// </summary>
        public Action CacheExpiredHandler
        {
            get { return innerControl.CacheExpiredHandler; }
            set
            {
                innerControl.CacheExpiredHandler = value;
            }
        }
        #endregion

        public override string ToString()
        {
            // Uses the shared VirtualControlExtension formatter, so panels print the same way as
            // labels, repeaters and repeater items.
            return VirtualControlExtension.ToString(this);
        }
    }
}
