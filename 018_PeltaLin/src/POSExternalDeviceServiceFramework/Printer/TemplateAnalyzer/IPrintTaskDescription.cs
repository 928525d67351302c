/*
 * Describes the page geometry of a print task: the output size and the margins, both as Windows
 * Forms Padding and in graphics units, plus common properties read from a data model.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public interface IPrintTaskDescription
    {
        /// <summary>
        /// 打印输出区域大小
        /// </summary>
        Size PageSize { get; }

        /// <summary>
        /// 页边距，指的是PageSize的区域，减去有效内容区域的实际差额。
        /// </summary>
        Padding Margin { get; }

        /// <summary>
        /// 以GraphicsUnit表达的页边距大小。
        /// </summary>
        PaddingWithGraphicsUnit MarginWithGraphicsUnit { get; }

        /// <summary>
        /// Takes the model untyped, so each implementer must cast it itself.
        /// </summary>
        CommonProperty GetCommonProperty(object model);
    }
}
