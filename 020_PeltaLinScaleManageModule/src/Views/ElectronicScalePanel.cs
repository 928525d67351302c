/*
 * A WPF control that creates its own ElectronicScalePanelViewModel as DataContext, hands it the
 * hosting window handle once loaded, and lets a StyleKey string choose its Style from application
 * resources.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.ScaleManageModule.ViewModels;
using PeltaLin.UIKit.Util;

namespace PeltaLin.ScaleManageModule.Views
{
    public class ElectronicScalePanel : Control
    {
        public static readonly DependencyProperty StyleKeyProperty =
            DependencyProperty.Register("StyleKey", typeof(string), typeof(ElectronicScalePanel), new PropertyMetadata(String.Empty, StyleKeyPropertyChangedCallback));

        private ElectronicScalePanelViewModel viewModel;

        public ElectronicScalePanel()
        {
            DataContext = viewModel = new ElectronicScalePanelViewModel();
            Loaded += ElectronicScalePanel_Loaded;
        }

        private void ElectronicScalePanel_Loaded(object sender, RoutedEventArgs e)
        {
            // GetValueOrDefault turns a missing handle into zero, which UpdateOwner ignores.
            viewModel.UpdateOwner(WindowUtility.GetWindowHandle(this).GetValueOrDefault());
        }

        private void OnSetNetWeight()
        {
            viewModel.SetNetWeight();
        }

        private void OnRestWeight()
        {
            viewModel.RestWeight();
        }

        public string StyleKey
        {
            get { return (string)GetValue(StyleKeyProperty); }
            set { SetValue(StyleKeyProperty, value); }
        }

        private static void StyleKeyPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as ElectronicScalePanel;
            if (element != null)
            {
                var styleKey = e.NewValue as string;
                if (!String.IsNullOrEmpty(styleKey))
                {
                    // A key that finds nothing, or a resource that is not a Style, sets Style to
                    // null; a null or empty key leaves the current Style in place.
                    element.Style = Application.Current.TryFindResource(styleKey) as Style;
                }
            }
        }
    }
}
