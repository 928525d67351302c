// Stand-in for DevAge.Drawing (the drawing library shipped with SourceGrid), which NuGet does not
// serve. Holds only the members FenreLor.VirtualControls calls: a Graphics with caches of solid
// brushes and pens keyed by their settings.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DevAge.Drawing
{
    public class GraphicsCache
    {
        public GraphicsCache(Graphics graphics)
        {
            Graphics = graphics;
            BrushsCache = new BrushsCache();
            PensCache = new PensCache();
        }

        public Graphics Graphics { get; private set; }

        public BrushsCache BrushsCache { get; private set; }

        public PensCache PensCache { get; private set; }
    }

    public class BrushsCache
    {
        private readonly Dictionary<Color, SolidBrush> brushes = new Dictionary<Color, SolidBrush>();

        public SolidBrush GetBrush(Color color)
        {
            SolidBrush brush;
            if (!brushes.TryGetValue(color, out brush))
            {
                brush = new SolidBrush(color);
                brushes.Add(color, brush);
            }
            return brush;
        }
    }

    public class PensCache
    {
        private readonly Dictionary<Tuple<Color, float, DashStyle>, Pen> pens = new Dictionary<Tuple<Color, float, DashStyle>, Pen>();

        public Pen GetPen(Color color, float width, DashStyle dashStyle)
        {
            var key = Tuple.Create(color, width, dashStyle);
            Pen pen;
            if (!pens.TryGetValue(key, out pen))
            {
                pen = new Pen(color, width) { DashStyle = dashStyle };
                pens.Add(key, pen);
            }
            return pen;
        }
    }
}
