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
    }
}
