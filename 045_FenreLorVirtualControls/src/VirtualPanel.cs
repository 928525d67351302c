/*
 * Lays out and draws a tree of virtual child controls inside a panel. A parent measures the panel
 * through OnMeasure, which arranges the children by this panel's own layout mode: anchored fixed,
 * row grid, horizontal or vertical flow, or wrapping rows. Each child's Location is set and the
 * child is measured, then the panel's ActualSize is recorded. Drawing draws only the children
 * whose rectangle meets the visible scroll area. Children added through
 * VirtualControlCollection.Add get their Parent, Canvas and the owner's Depth set from the owning
 * panel.
 */
using DevAge.Drawing;
using FenreLor.Themes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
namespace FenreLor.VirtualControls
{
    [Serializable]
    public class VirtualPanel : BaseVirtualControl
    {
        /// <summary>
        /// Created in the constructor with Owner set to this panel, so that Add on it can wire
        /// children to the panel.
        /// </summary>
        public VirtualControlCollection Controls;

        public VirtualPanel()
        {
            this.Controls = new VirtualControlCollection()
            {
                Owner = this,
            };
        }

        public VirtualPanelLayoutMode VirtualPanelLayoutMode { get; set; }
        public bool UseDefaultCellFullRow { get; set; } = false;
        public bool UniformWidthInChilds { get; set; }
        public bool UniformHeightInChilds { get; set; }
        public BaseVirtualControl DefaultCell { get; set; }

        /// <summary>
        /// Controls.Add assigns Parent again, copies this panel's Canvas even when it is null, and
        /// raises this panel's Depth.
        /// </summary>
        public virtual void AddVirtualControl(BaseVirtualControl control)
        {
            if(this.Canvas != null)
            {
                control.Canvas = this.Canvas;
            }
            control.Parent = this;
            this.Controls.Add(control);
        }

        /// <summary>
        /// For a panel child, RemoveListenClick recurses, so its whole subtree stops listening
        /// before it is removed.
        /// </summary>
        public virtual void RemoveVirtualControl(BaseVirtualControl control)
        {
            control.RemoveListenClick();
            this.Controls.Remove(control);
        }

        public override void RemoveListenClick()
        {
            base.RemoveListenClick();
            if(this.Controls == null || !this.Controls.Any())
                return;

            foreach(var control in this.Controls)
            {
                control.RemoveListenClick();
            }
        }

        public virtual void ClearVirtualControl()
        {
            foreach(var control in this.Controls)
            {
                control.RemoveListenClick();
            }
            this.Controls.Clear();
        }

        public override MetroCanvas Canvas
        {
            get
            {
                return base.Canvas;
            }
            // Children get the canvas before the panel itself. Canvas is virtual, so a child panel
            // runs this same setter and the value reaches every descendant.
            protected internal set
            {
                foreach(var item in this.Controls)
                {
                    item.Canvas = value;
                }
                base.Canvas = value;
            }
        }

        /// <summary>
        /// Runs in two passes. The first sets ShowInDisplayArea on every child and clears
        /// DisplayVirtualRectangle for hidden ones. The second draws only the visible children, in
        /// collection order.
        /// </summary>
        public void OnDrawItems(GraphicsCache graphics, RectangleF scrollArea, RectangleF panelArea)
        {
            var vList = new List<BaseVirtualControl>();
            for(int i = 0; i < this.Controls.Count; i++)
            {
                var control = this.Controls[i];
                var vr = control.GetClientRectangle();
                // Offsets the child's client rectangle by the panel's position in the canvas. With
                // panelArea at (100, 50) and a client rectangle (10, 20, 30, 40), the visibility
                // test uses (110, 70, 30, 40).
                var vp = new RectangleF(vr.X + panelArea.X, vr.Y + panelArea.Y, vr.Width, vr.Height);
                if(scrollArea.IntersectsWith(vp))
                {
                    control.ShowInDisplayArea = true;
                    vList.Add(control);
                }
                else
                {
                    control.ShowInDisplayArea = false;
                    control.DisplayVirtualRectangle = RectangleF.Empty;
                }
            }

            foreach(var control in vList)
            {
                control.OnDraw(graphics,scrollArea,panelArea);
            }
        }

        public override void OnDraw(GraphicsCache graphics, RectangleF scrollDisplayArea, RectangleF panelArea)
        {
            base.OnDraw(graphics, scrollDisplayArea, panelArea);
            // Children are positioned against this panel's own rectangle in the canvas, not
            // against the panelArea that came from the parent.
            this.OnDrawItems(graphics, scrollDisplayArea, this.ClientRectangleInCanvas);
        }

        /// <summary>
        /// The switch uses this panel's own VirtualPanelLayoutMode; panelLayoutMode only tells how
        /// the parent lays this panel out. Fixed and Grid keep the offered size, while the flow
        /// modes replace one or both dimensions with what the children need.
        /// </summary>
        protected internal override void OnMeasure(System.Drawing.SizeF measureSizeInPanel, VirtualPanelLayoutMode panelLayoutMode)
        {
            float measureWidth = measureSizeInPanel.Width;
            float measureHeight = measureSizeInPanel.Height;

            switch(this.VirtualPanelLayoutMode)
            {
                case VirtualPanelLayoutMode.Fixed:
                    // OnMeasureFixed reads the previous ActualSize, so it must run before
                    // ActualSize is overwritten below.
                    OnMeasureFixed(measureWidth, measureHeight);
                    break;
                case VirtualPanelLayoutMode.FlowWrapContents:
                    OnMeasureFlowContents(measureWidth, measureHeight, out measureWidth, out measureHeight);
                    break;
                case VirtualPanelLayoutMode.FlowVertical:
                    DoFlowVertical(measureWidth, out measureWidth, out measureHeight);
                    break;
                case VirtualPanelLayoutMode.FlowHorizontal:
                    DoFlowHorizontal(measureWidth, out measureWidth, out measureHeight);
                    break;
                case VirtualPanelLayoutMode.Grid:
                    OnMeasureGrid(measureWidth, measureHeight);
                    break;
                default:
                    break;
            }
            this.ActualSize = new SizeF(measureWidth, measureHeight);
        }

        /// <summary>
        /// The change since the last measure, new size minus previous ActualSize, is shared out per
        /// child by its draw ratios. Going from 200 to 260 wide, a child with XOrWidthDrawRatio 0.5
        /// receives 30. A shrink gives negative amounts.
        /// </summary>
        public virtual void OnMeasureFixed(float newWidth, float newHeight)
        {
            var widthRange = this.ActualSize.Width;
            var heightRange = this.ActualSize.Height;

            foreach(var control in this.Controls)
            {
                this.OnMeasureVirtualControlFixed(control,
                                              (newWidth - widthRange) * control.XOrWidthDrawRatio,
                                              (newHeight - heightRange) * control.YOrHeigthDrawRatio);
            }
        }

        /// <summary>
        /// True when every flag of equalsStyles is set in ctrlStyles, so Top|Left contains Top.
        /// </summary>
        protected bool AnchorStylesContains(System.Windows.Forms.AnchorStyles ctrlStyles, System.Windows.Forms.AnchorStyles equalsStyles)
        {
            return (ctrlStyles & equalsStyles) == equalsStyles || ctrlStyles == equalsStyles;
        }

        /// <summary>
        /// Anchoring works as in Windows Forms: when both sides of an axis are anchored the control
        /// stretches, a single side pins it or pushes it, and with no anchor it moves by half. With
        /// addWidth 40, a Right-only control moves 40, an unanchored one moves 20, and a Left one
        /// stays put.
        /// </summary>
        public virtual void OnMeasureVirtualControlFixed(BaseVirtualControl control, float addWidth, float addHeight)
        {
            float X = 0;
            float Y = 0;
            float width = 0;
            float height = 0;

            var anchorTop = AnchorStylesContains(control.Anchor, System.Windows.Forms.AnchorStyles.Top);
            var anchorBottom = AnchorStylesContains(control.Anchor, System.Windows.Forms.AnchorStyles.Bottom);
            var anchorLeft = AnchorStylesContains(control.Anchor, System.Windows.Forms.AnchorStyles.Left);
            var anchorRight = AnchorStylesContains(control.Anchor, System.Windows.Forms.AnchorStyles.Right);

            height = control.ActualSize.Height;
            if(anchorTop && anchorBottom) // Stretch
            {
                height += addHeight;
            }

            width = control.ActualSize.Width;
            if(anchorLeft && anchorRight) // Stretch
            {
                width += addWidth;
            }

            X = control.Location.X;
            Y = control.Location.Y;

            if(anchorLeft) // align left no moved            
            {

            }
            else if(anchorRight)// moved to right
            {
                X += addWidth;
            }
            else
            {
                X += addWidth / 2;
            }

            if(anchorTop)
            {

            }
            else if(anchorBottom)// moved to bottom
            {
                Y += addHeight;
            }
            else
            {
                Y += addHeight / 2;
            }

            control.Location = new PointF(X, Y);
            // A child panel measured here then lays out its own children by its own mode.
            control.OnMeasure(new System.Drawing.SizeF(width, height), VirtualPanelLayoutMode.Fixed);
        }

        /// <summary>
        /// Rows come from RowIndex in the order each index first appears, not sorted. Controls run
        /// left to right, and each row is as tall as its tallest control including margins.
        /// </summary>
        public virtual void OnMeasureGrid(float width, float height)
        {
            var controlGroup = this.Controls.GroupBy(o => o.RowIndex);
            var offsetY = 0f;
            foreach(var group in controlGroup)
            {
                if(group == null || group.Count() == 0)
                {
                    continue;
                }

                var marginWidth = group.Sum(o => o.Margin.Left + o.Margin.Right);
                var marginHeight = group.Sum(o => o.Margin.Top + o.Margin.Bottom);

                // Scales design sizes to the offered size with the row's margins left out.
                // Size.Width 300, an offered 600 and margins of 20 give 580 / 280, about 2.07.
                // Margins themselves are not scaled.
                var rateX = (width - marginWidth) / (this.Size.Width - marginWidth);
                var rateY = (height - marginHeight) / (this.Size.Height - marginHeight);
                var offsetX = 0f;
                var offsetRowMax = 0f;
                foreach(var item in group)
                {
                    var controlWidth = item.Size.Width * rateX;
                    var controlHeight = item.Size.Height * rateY;
                    item.Location = new PointF(offsetX + item.Margin.Left, offsetY + item.Margin.Top);
                    item.OnMeasure(new System.Drawing.SizeF(controlWidth, controlHeight), VirtualPanelLayoutMode.Grid);

                    offsetX += item.GetActualWidthWithMargin();
                    offsetRowMax = Math.Max(offsetRowMax, item.GetActualHeightWithMargin());
                }
                offsetY += offsetRowMax;

            }
        }

        /// <summary>
        ///  Measure for wrap contantes flow mode and change currentwithd
        /// </summary>
        /// <param name="currentPanelWidth"></param>
        /// <param name="currentPanelHeight"></param>
        /// <param name="panelWidth"></param>
        /// <param name="panelHeight"></param>
        public virtual void OnMeasureFlowContents(float currentPanelWidth, float currentPanelHeight, out float panelWidth, out float panelHeight)
        {
            panelWidth = currentPanelWidth;
            OnMeasureWrapContents(panelWidth, currentPanelHeight, out panelHeight);
        }

        /// <summary>
        /// Horizontal layout and measure children width
        /// </summary>
        /// <param name="panelHeight"></param>
        /// <param name="panelWidth"></param>
        public virtual void DoFlowHorizontal(float panelWidth, out float sumWidth, out float maxHeight)
        {
            maxHeight = 0f;
            sumWidth = 0f;
            foreach(var item in this.Controls)
            {
                // Each child is offered the full panel width and its own design height. A child
                // that takes the offered size, such as VirtualImage or VirtualTextBlock, therefore
                // becomes as wide as the panel.
                item.OnMeasure(new SizeF(panelWidth, item.Size.Height), VirtualPanelLayoutMode.FlowHorizontal);
                item.Location = new PointF(sumWidth, item.Margin.Top);

                //Hor controls align top
                var maxHeightTemp = item.GetActualHeightWithMargin();
                if(maxHeight < maxHeightTemp)
                {
                    maxHeight = maxHeightTemp;
                }
                sumWidth += item.GetActualWidthWithMargin();
            }
        }

        /// <summary>
        /// Vertical layout and measure children height 
        /// </summary>
        /// <param name="panelWidth"></param>
        /// <param name="panelHeight"></param>
        public virtual void DoFlowVertical(float panelWidth, out float maxWidth, out float sumHeight)
        {
            maxWidth = 0f;
            sumHeight = 0f;
            foreach(var child in this.Controls)
            {
                // Children are offered their own design Size, and panelWidth is not used. Each is
                // stacked under the one before at its left margin, and the returned width is the
                // widest child with margins.
                child.OnMeasure(child.Size, VirtualPanelLayoutMode.FlowVertical);
                child.Location = new PointF(child.Margin.Left, sumHeight);

                //Vertial control will aligen left not center
                var maxWidthTemp = child.GetActualWidthWithMargin();
                if(maxWidth < maxWidthTemp)
                {
                    maxWidth = maxWidthTemp;
                }

                sumHeight += child.GetActualHeightWithMargin();
            }
        }

        /// <summary>
        /// Get rows as candidates for a row that fits panel with/height by considering MinXX properties
        /// </summary>
        /// <param name="width"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private List<BaseVirtualControl> GetRows(float width, ref int index, out float measureRowWidth)
        {
            // Fills one row greedily from index. A child fits when the row so far plus its MinSize
            // width and margins stays within width, but the row then grows by its design Size
            // width. With width 300 and children of Size 120, MinSize 80 and margins 10: 90 fits
            // (row 130), 220 fits (row 260), 350 does not, so the row holds two and index stops at
            // the third.
            measureRowWidth = 0f;
            var list = new List<BaseVirtualControl>();
            var controls = this.Controls;

            for(; index < controls.Count; index++)
            {
                var control = this.Controls[index];
                if(width >= measureRowWidth + control.MinSize.Width + control.Margin.Left + control.Margin.Right)
                {
                    measureRowWidth += (control.Size.Width + control.Margin.Left + control.Margin.Right);
                    list.Add(control);
                }
                else
                {
                    // A child that does not fit even in an empty row is skipped by advancing
                    // index, so the caller's loop still ends. The returned list is then empty, and
                    // that child is neither placed nor measured.
                    if(list.Count == 0)
                    {
                        index = index + 1;
                    }
                    break;
                }
            }
            return list;
        }

        /// <summary>
        /// Wrap contants
        /// </summary> 
        public virtual void OnMeasureWrapContents(float width, float panelHeight, out float height)
        {
            height = panelHeight;
            // Uniform mode sizes every child from one template, DefaultCell or else the first
            // child, and fills rows with a fixed count. With no template the height stays the
            // offered height.
            if(this.UniformWidthInChilds)
            {
                var control = this.DefaultCell;

                if(this.DefaultCell == null)
                {
                    control = this.Controls.FirstOrDefault();
                }

                float x = 0;
                float startX = 0;
                float offsetX = 0f;
                float offsetYTemp = 0f;
                float offsetY = 0f;
                float countPerRow = 0;

                if(control != null)
                {
                    var offset = width % (control.Size.Width + control.Margin.Left + control.Margin.Right);

                    countPerRow = (int)(width / (control.Size.Width + control.Margin.Left + control.Margin.Right));

                    if(countPerRow == 0)
                        countPerRow = 1;

                    var offsetCanSetemp = (control.MaxSize.Width - control.Size.Width) * countPerRow;
                    var offsetAcceptable = control.MinSize.Width + control.Margin.Left + control.Margin.Right;

                    // The leftover width is used in one of three ways: each cell is widened when
                    // the template's MaxSize allows, extra cells are squeezed in when the leftover
                    // holds a MinSize cell, or the width is kept and the row is centered. With
                    // width 500, Size 100 and margins 10, cells are 110 wide, four fit and offset
                    // is 60; a MaxSize of 120 leaves room for 80, so cells become 115.
                    if(offset <= offsetCanSetemp)
                    {
                        x = control.Size.Width + (offset / countPerRow);
                        startX = 0;
                    }
                    else if((offset >= (control.MinSize.Width + control.Margin.Left + control.Margin.Right))
                        && (control.MinSize.Width > 0))
                    {
                        // Example: MaxSize 100 and MinSize 40 leave no room to grow, and 60 holds
                        // one 50-wide minimum cell. That gives five cells of 100 - 60/5 = 88, and
                        // startX (500 - 98 × 5) / 2 = 5 centers them.
                        countPerRow = countPerRow + ((int)(offset / offsetAcceptable));
                        x = control.Size.Width - (offset / countPerRow);
                        startX = (width - ((x + control.Margin.Left + control.Margin.Right) * countPerRow)) / 2;
                    }
                    else
                    {
                        x = control.Size.Width;
                        startX = offset / 2;
                    }

                    var list = new List<BaseVirtualControl>();
                    for(int i = 0; i < this.Controls.Count; i++)
                    {
                        var child = this.Controls[i];
                        child.Location = new PointF(startX + offsetX + child.Margin.Left, offsetY + child.Margin.Top);
                        // Every child is offered the template width x, whatever its own
                        // Size.Width, together with its own design height.
                        child.OnMeasure(new System.Drawing.SizeF(x, child.Size.Height), VirtualPanelLayoutMode.FlowWrapContents);

                        var offsetYmax = child.GetActualHeightWithMargin();
                        if(offsetYTemp < offsetYmax)
                        {
                            offsetYTemp = offsetYmax;
                        }
                        //the new line if ((i+1) mod n == 0)  
                        if(((i + 1) % countPerRow) != 0)
                        {
                            offsetX += child.GetActualWidthWithMargin();
                            list.Add(child);
                        }
                        else
                        {
                            // A row is full. With UniformHeightInChilds, each of its children gets
                            // a Height that makes its height with margins equal the row's tallest:
                            // a child 40 high, 50 with margins, in a 60 row gets Height 50. A last
                            // partial row is not equalized here.
                            offsetX = 0;
                            list.Add(child);
                            if(this.UniformHeightInChilds)
                            {
                                foreach(var tc in list)
                                {
                                    var oh = tc.GetActualHeightWithMargin();
                                    oh = tc.ActualSize.Height + (offsetYTemp - oh);
                                    tc.Height = oh;
                                }
                            }
                            offsetY += offsetYTemp;
                            offsetYTemp = 0;
                            list.Clear();
                        }
                    }

                    // Pads the last row by adding the same DefaultCell instance into each empty
                    // slot. countrest is 2 for 10 children at 4 per row, and 0 when the rows are
                    // full.
                    if(this.UseDefaultCellFullRow && this.DefaultCell != null)
                    {
                        var countrest = (countPerRow - this.Controls.Count % countPerRow) % countPerRow;
                        if(this.UniformHeightInChilds)
                        {
                            var oh = this.DefaultCell.GetActualHeightWithMargin();
                            oh = this.DefaultCell.ActualSize.Height + (offsetYTemp - oh);
                            this.DefaultCell.Height = oh;
                        }
                        for(int i = 0; i < countrest; i++)
                        {
                            this.Controls.Add(this.DefaultCell);
                        }
                    }

                    height = offsetY + offsetYTemp;
                }

            }
            else
            {
                float maxHegihtTemp = 0f;
                float offsetXTestTemp = 0f;
                float offsetYTestTemp = 0f;
                int index = 0;
                while(index < this.Controls.Count)
                {
                    float oldRowMeasureWidth;
                    var list = this.GetRows(width, ref index, out oldRowMeasureWidth);
                    // With Width and Size.Width both 120 in a 300 row measured at 260, ratio is 40
                    // / 240. Each child is then offered 140, which with margins fills exactly 300.
                    var ratio = (width - oldRowMeasureWidth) / list.Sum(o => o.Width);
                    foreach(var item in list)
                    {
                        item.Location = new PointF(offsetXTestTemp + item.Margin.Left, offsetYTestTemp + item.Margin.Top);
                        var width1 = item.Size.Width * (ratio + 1);
                        item.OnMeasure(new System.Drawing.SizeF(width1, item.Size.Height), VirtualPanelLayoutMode.FlowWrapContents);
                        var maxHeigheTempTemp = item.GetActualHeightWithMargin();
                        if(maxHegihtTemp < maxHeigheTempTemp)
                        {
                            maxHegihtTemp = maxHeigheTempTemp;
                        }
                        offsetXTestTemp += item.GetActualWidthWithMargin();
                    }
                    if(this.UniformHeightInChilds)
                    {
                        foreach(var child in list)
                        {
                            var oh = child.GetActualHeightWithMargin();
                            oh = child.ActualSize.Height + (maxHegihtTemp - oh);
                            child.Height = oh;
                        }
                    }
                    offsetYTestTemp += maxHegihtTemp;
                    //reset
                    maxHegihtTemp = 0;
                    offsetXTestTemp = 0;
                }
                height = offsetYTestTemp;
            }

            // The panel is never shorter than offered, even when its rows need less.
            if(height < panelHeight)
            {
                height = panelHeight;
            }
        }
    }

    /// <summary>
    /// Lookups by key match the control's Name and return the first match or null.
    /// </summary>
    [Serializable]
    public class VirtualControlCollection : List<BaseVirtualControl>
    {
        public VirtualPanel Owner { get; internal set; }

        public virtual BaseVirtualControl this[string key]
        {
            get
            {
                return this.FirstOrDefault(o => o.Name == key);
            }
        }

        public virtual void RemoveByKey(string key)
        {
            var control = this[key];
            if(control != null)
            {
                control.RemoveListenClick();
                this.Remove(control);
            }
        }

        /// <summary>
        /// Moves or inserts child at newIndex, counted after the child is taken out: moving A to 2
        /// in [A, B, C] gives [B, C, A]. A negative newIndex does nothing, and an index past the
        /// end makes List.Insert throw ArgumentOutOfRangeException. Insert does not run Add, so it
        /// sets no Parent, Canvas or Depth.
        /// </summary>
        public virtual void SetChildIndex(BaseVirtualControl child, int newIndex)
        {
            var timap = this.IndexOf(child);
            if(timap == newIndex && (newIndex >= 0))
            {
                return;
            }
            else if(timap == -1 && (newIndex >= 0))
            {
                this.Insert(newIndex, child);
            }
            else if(timap >= 0 && (newIndex >= 0))
            {
                this.Remove(child);
                this.Insert(newIndex, child);
            }
        }

        /// <summary>
        /// Hides List.Add, so it runs only when called through a VirtualControlCollection
        /// reference. The owner's Depth becomes at least one more than the child's: a Depth 2 child
        /// under a Depth 1 owner raises the owner to 3. Duplicates are not rejected.
        /// </summary>
        public new void Add(BaseVirtualControl item)
        {
            item.Parent = this.Owner;
            var depth = item.Depth + 1;
            if(Owner.Depth < depth)
            {
                Owner.Depth = depth;
            }
            item.Canvas = this.Owner.Canvas;
            base.Add(item);
        }

        public bool ContainsKey(string key)
        {
            return this[key] != null;
        }
    }
}
