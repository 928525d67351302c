/*
 * Code-behind for a payment page's navigation buttons: the constructor loads the XAML, and the
 * rest reacts to UI events. A visibility handler rebuilds the grid's columns so two controls share
 * the row only while both are shown. A loaded handler ties a sibling panel's visibility to a
 * StackPanelEx's HasEllipsisItem state. Each click handler only logs the click, with the page's
 * view model, and adds one to that button's report counter.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Converters;
using System.Windows.Data;

namespace PeltaLin.PaymentModule.Views
{
    public partial class NavigationButtonsView
    {
        public NavigationButtonsView()
        {
            InitializeComponent();
        }

        private void ControlIsVisibleChangedHandler(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Existing definitions are cleared and three are added each time both controls are
            // visible; the layout relies on columns 0 and 2
            // existing.
            if (PrivilegeCardsButton.Visibility == Visibility.Visible && IntelligenceRechargeViewControlLoader.Visibility == Visibility.Visible)
            {
                Grid.ColumnDefinitions.Clear();
                Grid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                // Two star columns of equal weight split the width left over after this fixed
                // 4-pixel gap; for example, 204 pixels gives 100 to each side.
                Grid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition {Width = new GridLength(4, GridUnitType.Pixel)});
                Grid.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            }
            else
            {
                // With no definitions, WPF gives the grid one implicit column and clamps larger
                // Grid.Column values into it, so the single visible control fills the whole row.
                Grid.ColumnDefinitions.Clear();
            }
        }

        private void GuidersStackPanelExLoadedHandler(object sender, RoutedEventArgs e)
        {
            // Any sender that is not a StackPanelEx is ignored, and no binding is made.
            var guider = sender as StackPanelEx;
            if (guider != null)
            {
                var parent = guider.FindParent<Panel>(null);
                // Only the first StackPanel among the parent's children is bound; without a parent
                // or such a child, nothing is bound.
                var boundStackPanel = parent?.Children.OfType<StackPanel>().FirstOrDefault();
                if (boundStackPanel != null)
                {
                    // The binding's Source is the guider itself, so later changes to its
                    // HasEllipsisItem value reach the panel through True2VisibleConverter without
                    // further code here.
                    boundStackPanel.SetBinding(VisibilityProperty, new Binding
                                                        {
                                                            Path = new PropertyPath(StackPanelEx.HasEllipsisItemProperty), 
                                                            Converter = new True2VisibleConverter(), 
                                                            Mode = BindingMode.OneWay, 
                                                            Source = guider
                                                        });
                }
            }
        }

        private void RemarkClick(object sender, RoutedEventArgs e)
        {
            // The "as" cast yields null when DataContext is not a PaymentPageViewModel; the other
            // click handlers below build their log entries the same way.
            Logger.Info(LogBuilder.Create(DataContext as PaymentPageViewModel).AddUIBehavior("NavigationButtonsView.备注按钮", "Click"));
            // Every click adds exactly 1 to this button's own counter key.
            DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.备注捷径_点击次数, 1);
        }

        private void TagClick(object sender, RoutedEventArgs e)
        {
            Logger.Info(LogBuilder.Create(DataContext as PaymentPageViewModel).AddUIBehavior("NavigationButtonsView.标签按钮", "Click"));
            DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.标签捷径_点击次数, 1);
        }

        private void CustomerClick(object sender, RoutedEventArgs e)
        {
            Logger.Info(LogBuilder.Create(DataContext as PaymentPageViewModel).AddUIBehavior("NavigationButtonsView.会员按钮", "Click"));
            DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.会员捷径_点击次数, 1);
        }

        private void GuiderClick(object sender, RoutedEventArgs e)
        {
            Logger.Info(LogBuilder.Create(DataContext as PaymentPageViewModel).AddUIBehavior("NavigationButtonsView.导购按钮", "Click"));
            DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.导购捷径_点击次数, 1);
        }

        private void TicketPointClick(object sender, RoutedEventArgs e)
        {
            Logger.Info(LogBuilder.Create(DataContext as PaymentPageViewModel).AddUIBehavior("NavigationButtonsView.积分抵现按钮", "Click"));
            DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.积分按钮_点击次数, 1);
        }

         private void CouponClick(object sender, RoutedEventArgs e)
        {
            Logger.Info(LogBuilder.Create(DataContext as PaymentPageViewModel).AddUIBehavior("NavigationButtonsView.优惠券按钮", "Click"));
            DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.优惠券捷径_点击次数, 1);
        }
    }
}
