/*
 * Code-behind for the fixed-gift editor dialog, whose DataContext the gift handler sets to a
 * fixed-gift view model. Resize events are debounced through a DispatcherTimer, so that the window
 * is re-centred and its scroll area resized once the size settles. Item buttons forward to the
 * item view models. Confirm sets DialogResult to true only after the view model's Confirm passes;
 * closing any other way makes ShowDialog return false, and the handler then cancels the items.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.CodeDom.Compiler;
using PeltaLin.ShoppingcartModule.PromotionGiftMatchEditor;
using PeltaLin.ShoppingcartModule.Editors.PromotionGiftMatchEditor.ViewModels;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Util;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System.Windows.Threading;

namespace PeltaLin.ShoppingcartModule.Editors.PromotionGiftMatchEditor.Views
{
    public partial class PromotionFixedGiftMatchEditorView : WindowEx
    {
        /// <summary>
        /// Created on the first SizeChanged and reused for every later one.
        /// </summary>
        private DispatcherTimer timer;

        public PromotionFixedGiftMatchEditorView()
        {
            InitializeComponent();
            Loaded += PromotionMatchEditorView_Loaded;
            this.ProductImageLoader = InstanceFactory.Current.GetInstance<IProductImageLoader>();
            SizeChanged += PromotionFixedGiftMatchEditorView_SizeChanged;
        }

        void PromotionFixedGiftMatchEditorView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Each size change restarts the 100 ms countdown, so three changes 30 ms apart produce
            // a single tick 100 ms after the last one.
            if (timer == null)
            {
                timer = new DispatcherTimer();
                timer.Tick += Timer_Tick;
            }
            else
            {
                timer.Stop();
            }
            timer.Interval = TimeSpan.FromMilliseconds(100);
            timer.Start();
        }

        /// <summary>
        /// The timer is stopped here, so this handler runs once per settled resize.
        /// </summary>
        void Timer_Tick(object sender, EventArgs e)
        {
            timer.Stop();
            // Nothing happens while the window is hidden; otherwise it is centred on its owner
            // when it has one, or else on the primary screen.
            if (IsVisible)
            {
                var handle = this.GetOwnerHandle ();
                if (handle != IntPtr.Zero)
                {
                    PeltaLinWindowStartupLocationHelper.SetCenterWithOwner(this, handle, Width, Height);
                }
                else
                {
                    PeltaLinWindowStartupLocationHelper.SetCenterScreenOfPrimaryScreen(this, Width, Height);
                }

                // A WPF window's Height is NaN when not set, and so can ActualHeight be here,
                // hence the check; for example 600 - 120 - 80 - 40 leaves a 360-unit scroll area.
                if (!double.IsNaN(promotionInfo.ActualHeight) && !double.IsNaN(options.ActualHeight) && !double.IsNaN(Height))
                {
                    scrollViewer.Height = Height - promotionInfo.ActualHeight - options.ActualHeight - TitleBarHeight;
                }
            }
        }

        public object ProductImageLoader { get; set; }

        void PromotionMatchEditorView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as PromotionFixedGiftMatchEditorViewModel;
            if (vm != null)
            {
                // Replaces the handle given by the handler with this dialog's own, or IntPtr.Zero
                // when none is available, so later uses of WindowHandle refer to this dialog.
                vm.WindowHandle = this.GetWindowHandle ().GetValueOrDefault();
            }
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            var btnRemove = sender as Button;
            if (btnRemove != null)
            {
                var vm = btnRemove.DataContext as PromotionGiftMatchItemViewModel;
                if (vm != null)
                {
                    vm.Remove();
                }
            }
        }

        private void btnItem_Click(object sender, RoutedEventArgs e)
        {
            var btnItem = sender as Button;
            if (btnItem != null)
            {
                var vm = btnItem.DataContext as PromotionGiftMatchItemViewModel;
                if (vm != null)
                {
                    vm.OpenItemEditor();
                }
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false, so the handler
            // calls CancelItems.
            Close();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            var btnItem = sender as Button;
            if (btnItem != null)
            {
                // Cast to the base type; Confirm is overridden, so the fixed-gift version runs.
                var vm = btnItem.DataContext as PromotionGiftMatchEditorViewModel;
                if (vm != null)
                {
                    string msg;
                    if (!vm.Confirm(out msg))
                    {
                        var msgController = InstanceFactory.Current.GetInstance<IMessageController>();
                        msgController.SetOwner(this);
                        msgController.Alert(msg);
                    }
                    else
                    {
                        // Setting DialogResult to true is what lets the handler keep the items and
                        // check out without CancelItems.
                        this.DialogResult = true;
                        this.Close();
                    }
                }
            }
        }
    }
}
