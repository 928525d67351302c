/*
 * Holds the settings for printing a product label: a template file name and a print type.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch._Common.Printer.Template
{
    [Serializable]
    public class ProductLabelPrintParams
    {
        /// <summary>
        /// Defaults to the inventoryLabel.dpt template until a caller sets another file name.
        /// </summary>
        public string FileName { get; set; } = "inventoryLabel.dpt";
        public PrintTypeEnum PrintType { get; set; }
    }
}
