using PeltaLin.Core;

namespace PeltaLin.CustomerDisplayModule
{
    /// <summary>
    /// A sub-line of a customer display line: one product of a combo (PackageItems) or one chosen
    /// attribute (TagItems) of CustomerDisplayProductItemViewModel, shown by name with its quantity
    /// or price text. Held in no part; written from the line view model that lists them.
    /// </summary>
    public class CustomerDisplayPackItemViewModel : Bindable
    {
        public CustomerDisplayPackItemViewModel(string name, string detail)
        {
            Name = name;
            Detail = detail;
        }

        public string Name { get; private set; }

        /// <summary>
        /// Quantity of a combo product ("×2") or price of an attribute ("￥1.5"); empty when none.
        /// </summary>
        public string Detail { get; private set; }
    }
}
