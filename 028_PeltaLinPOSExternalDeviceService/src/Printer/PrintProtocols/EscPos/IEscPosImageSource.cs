/*
 * A disposable bitmap source for ESC/POS printing. Code reading ImageData locks ImageLock while it
 * uses the bitmap.
 */
using System;
using System.Drawing;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public interface IEscPosImageSource : IDisposable
    {
        /// <summary>
        /// 图片数据
        /// </summary>
        Bitmap ImageData { get; }

        /// <summary>
        /// 访问时锁定
        /// </summary>
        object ImageLock { get; }
    }
}
