/*
 * Holds one row of the PrinterImage table as read by PrinterImageService.
 */
using System;

namespace PeltaLin.PrintService
{
    class PrinterImage
    {
        public long uid { get; set; }
        public string imageName { get; set; }
        public string imagePath { get; set; }
        public DateTime datetime { get; set; }
    }
}
