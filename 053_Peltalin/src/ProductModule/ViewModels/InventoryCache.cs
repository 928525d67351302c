/*
 * Holds a list of inventory row view models together with a timestamp and an integer status.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.ProductModule.ViewModels
{
    public class InventoryCache
    {
        public List<InventoryItemViewModel> AllInventoryItems { get; set; }

        public DateTime InvertoryDateTime { get; set; }

        public int InvertoryStatus { get; set; }
    }
}
