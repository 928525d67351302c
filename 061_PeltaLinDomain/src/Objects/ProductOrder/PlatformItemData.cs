/*
 * Serializable item pairing a display name and property name with a checked flag.
 */
using System;
using System.Windows.Controls;

namespace PeltaLin.Domain.Objects.ProductOrder
{
    [Serializable]
    public class PlatformItemData
    {
        public string Name { get; set; }
        public bool IsChecked { get; set; }
        public string PropertyName { get; set; }
    }
}
