/*
 * A base panel that links itself to a PageItemsControl owner and reports page-size changes to it.
 * Each render size change restarts a 20 ms DispatcherTimer, so a burst of resizes ends in one
 * OnLazySizeChanged call once the size stops changing. Subclasses override that call to compute a
 * page size and pass it on through OnPageSizeChanged.
 */
namespace PeltaLin.ProductModule.Views.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    public abstract class ItemsPanel : Panel
    {
        private PageItemsControl pageItemsControl;

        private DispatcherTimer panelSizeChangeMonitor = new DispatcherTimer();

        public ItemsPanel()
        {
            panelSizeChangeMonitor.Interval = new TimeSpan(0, 0, 0, 0, 20);
            panelSizeChangeMonitor.Tick += PanelSizeChangeMonitor_Tick;
        }

        private void PanelSizeChangeMonitor_Tick(object sender, EventArgs e)
        {
            // Stopping the timer here makes the tick fire once per settled resize instead of
            // repeating.
            this.panelSizeChangeMonitor.Stop();
            this.OnLazySizeChanged();
        }

        protected virtual void OnLazySizeChanged()
        {

        }

        /// <summary>
        /// The owner is looked up when the panel becomes, or stops being, an items host. If the
        /// owner is a PageItemsControl, the panel registers itself so page sizes can flow back to
        /// it.
        /// </summary>
        protected override void OnIsItemsHostChanged(bool oldIsItemsHost, bool newIsItemsHost)
        {
            base.OnIsItemsHostChanged(oldIsItemsHost, newIsItemsHost);

            ItemsControl parent = ItemsControl.GetItemsOwner(this);
            pageItemsControl = parent as PageItemsControl;
            if (pageItemsControl != null)
            {
                pageItemsControl.Panel = this;
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            if (panelSizeChangeMonitor.IsEnabled)
            {
                panelSizeChangeMonitor.Stop();
            }
            panelSizeChangeMonitor.Start();

            base.OnRenderSizeChanged(sizeInfo);
        }

        protected virtual void OnPageSizeChanged(int oldPageSize, int newPageSize)
        {
            if (pageItemsControl != null)
            {
                pageItemsControl.OnPageSizeChanged(newPageSize);
            }
        }
    }
}
