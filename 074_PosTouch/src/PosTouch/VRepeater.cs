/*
 * A PosBar Repeater that implements IVritualControl on its own, without a VControl. A flag fixed
 * at construction decides whether each V property uses private fields or the real Width, Height,
 * Location, Size, Text and Visible. In field mode, visibility changes, including those made
 * through the ordinary Visible property, go into vVisible and the control state rather than the
 * base implementation.
 */
using System;
using PosBar;
using System.Windows.Forms;
using System.Drawing;

namespace PosTouch
{  
    class VRepeater : Repeater,IVritualControl
    {
        /// <summary>
        /// Set once in the constructor and never changed, so a repeater stays in one mode for its
        /// whole lifetime.
        /// </summary>
        private bool isVirtual;
        public VRepeater()
            : this(true)
        { 
        }


        public VRepeater(bool isVirtual)
        {
            this.isVirtual = isVirtual;
        }

        #region IVritualControl 成员

        public int VWidth
        {
            get
            {
                return isVirtual?this.vSize.Width:this.Width;
            }
            set
            {
                // vSize is a field, not a property, so assigning its Width changes the stored size
                // in place, and VSize then reads back the new width.
                if (isVirtual) this.vSize.Width=value;
                else this.Width = value;

            }
        }

        public int VHeight
        {
            get
            {
                return isVirtual ? this.vSize.Height : this.Height;
            }
            set
            {
                if (isVirtual) this.vSize.Height = value;
                else this.Height = value;
            }
        }

        private Point vLocation;
        public Point VLocation
        {
            get
            {
                return isVirtual ? this.vLocation : this.Location;
            }
            set
            {
                if (isVirtual) this.vLocation = value;
                else this.Location = value;
            }
        }

        private Size vSize;
        public Size VSize
        {
            get
            {
                return isVirtual ? this.vSize : this.Size;
            }
            set
            {
                if (isVirtual) this.vSize = value;
                else this.Size = value;
            }
        }

        string vText;
        public string VText
        {
            get
            {
                return isVirtual ? this.vText : this.Text;
            }
            set
            {
                if (isVirtual) this.vText = value;
                else this.Text = value;

            }
        }

        private bool vVisible = true;
        public bool VVisible
        {
            get
            {
                return isVirtual ? this.vVisible : this.Visible;
            }
            set
            {
                if (isVirtual)
                {
                    vVisible = value;

                    // Keeps the Repeater control state in step with vVisible, so both hold the
                    // same value.
                    this.SetControlState(ControlState.Visible, value);
                }
                else this.Visible = value;
            }
        }

        protected override void SetVisibleCore(bool value)
        {
            // The ordinary Visible property ends up here. In field mode, Visible = false therefore
            // changes vVisible and the control state but skips the base implementation.
            if (isVirtual)
            {
                vVisible = value;

                this.SetControlState(ControlState.Visible, value);
            }
            else base.SetVisibleCore(value);
        }

        private ToolTip vToolTip;
        private string vToolTipTitle;
        public void SetVToolTip(ToolTip toolTip, string title)
        {
            // A null or empty title discards the tooltip. For example, SetVToolTip(tip, "") stores
            // a null tooltip and an empty title.
            if (string.IsNullOrEmpty(title)) toolTip = null;

            vToolTip = toolTip;
            vToolTipTitle = title;
        }

        public ToolTip VToolTip
        {
            get 
            {
                return vToolTip;
            }
        }

        public string VToolTipTitle
        {
            get
            {
                return vToolTipTitle;
            }
        }

        public Action CacheExpiredHandler
        {
            get
            {
                // Handlers are not stored: the setter ignores its value and the getter always
                // yields null.
                return null;
            }
            set
            {
            }
        }
        #endregion

        public override string ToString()
        {
            return VirtualControlExtension.ToString(this); 
        }
    }
}
