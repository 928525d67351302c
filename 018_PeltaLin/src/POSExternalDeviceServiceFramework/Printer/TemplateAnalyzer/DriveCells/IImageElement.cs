/*
 * Lets an element produce its WPF Image control through GetImage.
 */
using System.Windows.Controls;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// 获取在WPF中的Image
    /// </summary>
    public interface IImageElement
    {
        Image GetImage();
    }
}
