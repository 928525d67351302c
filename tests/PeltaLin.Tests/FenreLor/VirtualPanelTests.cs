/*
 * Checks the layouts of virtual panels through worked sizes. The cases are vertical flow with
 * margins, fixed layout on resize by anchor, rows wrapped and stretched to the width, padding with
 * a default cell, the depth of nested panels, and the zoom rectangle of an image.
 */
using System.Drawing;
using System.Windows.Forms;
using FenreLor.VirtualControls;
using Xunit;

namespace PeltaLin.Tests.FenreLor
{
    public class VirtualPanelTests
    {
        private static VirtualImage Cell(float width, float height, AnchorStyles anchor = AnchorStyles.None)
        {
            return new VirtualImage { Size = new SizeF(width, height), Anchor = anchor };
        }

        [Fact]
        public void FlowVerticalStacksChildrenWithMargins()
        {
            var panel = new VirtualPanel();
            var first = Cell(50, 20);
            first.Margin = new Padding(5, 2, 5, 3);
            var second = Cell(80, 10);
            panel.AddVirtualControl(first);
            panel.AddVirtualControl(second);

            // The first child's height plus its top and bottom margins, 20 + 2 + 3 = 25, places
            // the second child at y 25. That gives sumHeight 25 + 10 = 35. The wider second child
            // gives maxWidth 80.
            panel.DoFlowVertical(200, out var maxWidth, out var sumHeight);

            Assert.Equal(new PointF(5, 0), first.Location);
            Assert.Equal(new PointF(0, 25), second.Location);
            Assert.Equal(80f, maxWidth);
            Assert.Equal(35f, sumHeight);
        }

        [Fact]
        public void FixedLayoutMovesOrStretchesByAnchor()
        {
            var panel = new VirtualPanel { Size = new SizeF(100, 100) };
            var right = Cell(20, 20, AnchorStyles.Top | AnchorStyles.Right);
            var none = Cell(20, 20);
            var stretch = Cell(20, 20, AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            foreach (var c in new[] { right, none, stretch })
            {
                c.Location = new PointF(10, 10);
                panel.AddVirtualControl(c);
            }

            // The panel grows by 40 in width. A Right-anchored child moves the full 40, from x 10
            // to 50. An unanchored child moves half of it, to 30. A child anchored Left and Right
            // keeps x 10 and widens by 40, to 60.
            panel.OnMeasureFixed(140, 100);

            Assert.Equal(new PointF(50, 10), right.Location);
            Assert.Equal(new PointF(30, 10), none.Location);
            Assert.Equal(new PointF(10, 10), stretch.Location);
            Assert.Equal(new SizeF(60, 20), stretch.ActualSize);
        }

        [Fact]
        public void WrapContentsBreaksRowsAndFitsThemToTheWidth()
        {
            var panel = new VirtualPanel();
            var cells = new[] { Cell(100, 30), Cell(100, 30), Cell(100, 30), Cell(100, 30) };
            foreach (var c in cells) panel.AddVirtualControl(c);

            // With 250 of width, the third cell ends exactly at 250. The fourth cell starts a
            // second row at y 30, stretched to the full 250, so the height is two rows of 30.
            panel.OnMeasureFlowContents(250, 40, out var width, out var height);

            Assert.Equal(250f, cells[2].Location.X + cells[2].Width, 3);
            Assert.Equal(new PointF(0, 30), cells[3].Location);
            Assert.Equal(250f, cells[3].Width, 3);
            Assert.Equal(60f, height);
        }

        [Fact]
        public void DefaultCellPadsTheLastRowOnlyOnceWhenMeasuredAgain()
        {
            var panel = new VirtualPanel { UniformWidthInChilds = true, UseDefaultCellFullRow = true, DefaultCell = Cell(100, 30) };
            foreach (var c in new[] { Cell(100, 30), Cell(100, 30), Cell(100, 30) }) panel.AddVirtualControl(c);

            // Measured twice on purpose. Three 100-wide cells in 200 leave the second row half
            // full, and one default cell pads it. The second pass must not add another cell, so
            // the count stays 4.
            panel.OnMeasureWrapContents(200, 0, out var height);
            panel.OnMeasureWrapContents(200, 0, out height);

            Assert.Equal(4, panel.Controls.Count);
        }

        [Fact]
        public void NestedPanelsAreDeeperThanTheirChildren()
        {
            var outer = new VirtualPanel();
            var inner = new VirtualPanel();
            var leaf = Cell(10, 10);
            leaf.Name = "leaf";
            outer.AddVirtualControl(inner);
            inner.AddVirtualControl(leaf);

            // Setting the leaf's depth to 2 gives its panel 3 and the outer panel 4, one more at
            // each level up.
            leaf.Depth = 2;

            Assert.Same(inner, leaf.Parent);
            Assert.Same(leaf, inner.Controls["leaf"]);
            Assert.Equal(3, inner.Depth);
            Assert.Equal(4, outer.Depth);
        }

        [Fact]
        public void ZoomKeepsAspectRatioAndCentres()
        {
            using (var image = new Bitmap(100, 100))
            {
                // A 100 by 100 image zoomed into 200 by 100 is bounded by the height. It stays 100
                // by 100 and is centred with (200 - 100) / 2 = 50 on the left.
                var rect = ImageHelper.CalculateImageRectangle(new Rectangle(0, 0, 200, 100), image, ImageLayout.Zoom);

                Assert.Equal(new Rectangle(50, 0, 100, 100), rect);
            }
        }
    }
}
