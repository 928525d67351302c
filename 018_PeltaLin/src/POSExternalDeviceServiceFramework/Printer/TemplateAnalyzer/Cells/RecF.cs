/*
 * Mutable rectangle made of a float position and size, tagged with the GDI+ unit those values use.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    public class RecF
    {
        public float x;
        public float y;
        public float width;
        public float height;
        public System.Drawing.GraphicsUnit graphicsUnit;
    }
}
