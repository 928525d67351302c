/*
 * A PosBar RepeaterItem that implements IVritualControl through a VControl and is linked to an
 * optional real front-end control whose size it keeps in step. Width, height and size written
 * through the V properties are copied onto that control, and so is every size change of the item
 * itself. Location is not copied; the real control is pinned at 0,0 when attached. String flags
 * can also be set and removed, and IControlInfo exposes them as a JSON object.
 */
using System;
using System.Collections.Generic;
using PosBar;
using System.Windows.Forms;
using System.Drawing;

namespace PosTouch
{
    internal class VRepeaterItem : RepeaterItem, IVritualControl, IControlInfo
    {
        private VControl innerControl;

        /// <summary>
        /// 与前端UI关联的真实控件
        /// </summary>
        private Control realControl;

        public VRepeaterItem()
            : this(true)
        {
        }

        public VRepeaterItem(bool isVirtual)
        {
            // Unlike the other controls here, repeater items pass true as the VControl's third
            // argument.
            innerControl = new VControl(this, isVirtual,true);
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

                // The virtual value is stored first; then the real control, if one is attached, is
                // resized to the same width.
                if (realControl != null)
                {
                    realControl.SetWidth(value);
                }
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

                if (realControl != null)
                {
                    realControl.SetHeight(value);
                }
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
                // Location is only stored virtually; the real control keeps the 0,0 position it
                // was given when attached.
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

                if (realControl != null)
                {
                    realControl.SetSize(value);
                }
            }
        }

        /// <summary>
        /// 当控件大小有改变时，设置 realControl 的大小
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            if (realControl != null)
            {
                // After the base handling, pushes this.GetSize() onto the real control, so resizes
                // not made through VWidth, VHeight or VSize still reach it.
                realControl.SetSize(this.GetSize());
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

        Dictionary<string, string> dicFlags;
        public void SetFlag(string flagKey, string flagValue)
        {
            // A null value deletes the key, which does nothing if no flag was ever set. Any other
            // value creates the dictionary on first use and overwrites an existing key.
            if (flagValue == null)
            {
                if(dicFlags!=null)dicFlags.Remove(flagKey);
            }
            else
            {
                if (dicFlags == null)dicFlags = new Dictionary<string, string>();

                dicFlags[flagKey] = flagValue;
            }
        }

        protected override void SetVisibleCore(bool value)
        {
            // The inner control gets the first chance; the base implementation applies the change
            // only when the inner SetVisibleCore returns false.
            if (!innerControl.SetVisibleCore(value)) base.SetVisibleCore(value);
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
        /// 与真实前端控件相关联
        /// </summary>
        public Control RealControl
        {
            get
            {
                return this.realControl;
            }
            set
            {
                // Assigning the same instance again does nothing. A new non-null control is moved
                // to 0,0 and sized with GetSize(), while null simply detaches it, so later size
                // changes are no longer forwarded.
                if (this.realControl != value)
                {
                    this.realControl = value;

                    if (realControl != null)
                    {
                        realControl.SetLocation(0, 0);
                        realControl.SetSize(this.GetSize());
                    }
                }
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

        public override string ToString()
        {
            return VirtualControlExtension.ToString(this);           
        }

        #region IControlInfo 成员

        Newtonsoft.Json.Linq.JObject IControlInfo.GetAdditionInfo()
        {
            // Returns null when no flag is set or all flags were removed; otherwise each flag
            // becomes a string property. For example, SetFlag("a","1"), SetFlag("b","2"),
            // SetFlag("a",null) yields {"b":"2"}.
            if (dicFlags != null && dicFlags.Count > 0)
            {
                Newtonsoft.Json.Linq.JObject data = new Newtonsoft.Json.Linq.JObject();

                foreach (var item in dicFlags)
                {
                    data[item.Key] = item.Value;
                }
                return data;
            }
            else
            {
                return null;
            }
        }

        #endregion
    }
}
