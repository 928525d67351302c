using System.Collections.Generic;

namespace PosTouch.P
{
    /// <summary>
    /// The attribute (flavour) label printer of a sale: the checkout hands it to each line it prints
    /// (addToPrint), which queues the lines whose product prints a label of its attributes.
    /// </summary>
    internal class AttrPrinter
    {
        /// <summary>The label lines queued for the sale.</summary>
        public List<string> Lines { get; } = new List<string>();

        public void Add(string line)
        {
            Lines.Add(line);
        }

        /// <summary>
        /// The sale's cashier labels for the label printer: one label's printer commands each
        /// (AppPrinter.AddTagItem's tag contents).
        /// </summary>
        public List<string> AttrPrint_01 { get; } = new List<string>();

        /// <summary>The same labels as text for the driver label printer (AddTagItem's drive contents).</summary>
        public List<string> LabelDrivePrints { get; } = new List<string>();
    }
}
