/*
 * Supplies WPF resource keys for the default OK and OK/Cancel message box styles, each built from
 * the Template type and a fixed id string.
 */
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    public static class DefaultMessageBoxStyles
    {
        public static ComponentResourceKey OKMessageBoxStyleKey
        {
            // A new key is built on every get, but ComponentResourceKey compares type and id, so
            // repeated lookups still find the same resource.
            get { return new ComponentResourceKey(typeof(Template), "Style.MessageBoxWindowPage.Default.OK"); }
        }

        public static ComponentResourceKey OKCancelMessageBoxStyleKey
        {
            get { return new ComponentResourceKey(typeof(Template), "Style.MessageBoxWindowPage.Default.OKCancel"); }
        }
    }
}
