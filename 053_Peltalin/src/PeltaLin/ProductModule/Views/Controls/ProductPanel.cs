/*
 * Debounces size changes for derived WPF panels. Each render-size change restarts a 20 ms
 * dispatcher timer, so OnLazySizeChanged runs only after 20 ms with no further resize, on the
 * dispatcher thread. OnPageSizeChanged separately raises the routed
 * ProductItemsControl.PageSizeChangedEvent carrying the old and new page sizes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ProductModule.Views.Controls
{
  public abstract class ProductPanel : Panel
  {
    System.Windows.Threading.DispatcherTimer panelSizeChangeMonitor =
      new System.Windows.Threading.DispatcherTimer();

    public ProductPanel()
    {
      panelSizeChangeMonitor.Interval = new TimeSpan(0, 0, 0, 0, 20);
      panelSizeChangeMonitor.Tick += new EventHandler(PanelSizeChangeMonitor_Tick);
    }

    void PanelSizeChangeMonitor_Tick(object sender, EventArgs e)
    {
      // Stopping first makes the hook fire once per burst of resizes rather than every 20 ms.
      panelSizeChangeMonitor.Stop();
      OnLazySizeChanged();
    }

    protected virtual void OnLazySizeChanged()
    {
    }

    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
      if (panelSizeChangeMonitor.IsEnabled) { panelSizeChangeMonitor.Stop(); }
      panelSizeChangeMonitor.Start();

      base.OnRenderSizeChanged(sizeInfo);
    }

    protected virtual void OnPageSizeChanged(int oldPageSize, int newPageSize)
    {
      this.RaiseEvent(
        new PageSizeChangedEventArgs(ProductItemsControl.PageSizeChangedEvent, this)
        {
          Old = oldPageSize,
          New = newPageSize
        });
    }
  }
}
