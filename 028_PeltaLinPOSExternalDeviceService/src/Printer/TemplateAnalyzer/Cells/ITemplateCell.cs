/*
 * Declares a float rectangle tagged with its GraphicsUnit, and a cell interface whose only member
 * reports the cell's content type.
 */
using System.Drawing;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{

    public struct RecF
    {
        public float x;
        public float y;
        public float width;
        public float height;
        public GraphicsUnit graphicsUnit;
    }


    public interface ITemplateCell
    {

        ContentType ContentType { get; }

    }

   
}
