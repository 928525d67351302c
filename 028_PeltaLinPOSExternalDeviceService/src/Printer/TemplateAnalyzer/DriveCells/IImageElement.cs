/*
 * Supplies a WPF Image control for a template image element.
 */
using System.Windows.Controls;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    public interface IImageElement
    {
        Image GetImage();
    }
}
