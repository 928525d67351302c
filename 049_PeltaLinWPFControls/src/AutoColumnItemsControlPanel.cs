/*
 * A UniformGrid that, each time its items-host status changes in either direction, finds an
 * AutoColumnItemsControl ancestor through VisualTreeHelperEx.FindSingleVisualParent and stores
 * itself in that control's ItemsHostUniformGrid; with no such ancestor it does nothing.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace PeltaLin.WPFControls
{
    public class AutoColumnItemsControlPanel : UniformGrid
    {
        protected override void OnIsItemsHostChanged(bool oldIsItemsHost, bool newIsItemsHost)
        {
            base.OnIsItemsHostChanged(oldIsItemsHost, newIsItemsHost);

            var ic = VisualTreeHelperEx.FindSingleVisualParent<AutoColumnItemsControl>(this);
            if (ic != null)
                ic.ItemsHostUniformGrid = this;
        }
    }
}
