/*
 * Serializable record of a printer image: its uid, name, file path and a timestamp.
 */
namespace PosTouch
{
    using PeltaLin;
    using System;

    [Serializable]
    internal class PrinterImage
    {
        public long uid { get; set; }

        public string imageName { get; set; }

        public string imagePath { get; set; }

        public DateTime datetime { get; set; }
    }
}
