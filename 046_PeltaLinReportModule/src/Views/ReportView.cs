/*
 * Report list window. Clicking a report item checks the cashier's permission and opens the report
 * by URL, or alerts that permission is missing. The title-bar back action closes the window.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;
using PeltaLin.ReportModule.ViewModels;

namespace PeltaLin.ReportModule.Views;

/// <summary>
/// ReportView.xaml 的交互逻辑
/// </summary>
public partial class ReportView : WindowEx
{
    public ReportView()
    {
        InitializeComponent();
    }

    private void TitleBar_Back(object sender, RoutedEventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Only clicks from elements bound to a ReportItemViewModel are handled. CashierAuthentication
    /// is called with false, and a denial shows a localized alert instead of opening the report.
    /// </summary>
    private void btnReport_Click(object sender, RoutedEventArgs e)
    {
        if (!(sender is FrameworkElement { DataContext: ReportItemViewModel vm }))
        {
            return;
        }
        if (!vm.CashierAuthentication(false))
        {
            InstanceFactory.Current.GetInstance<IMessageController>().Alert("您无此报表权限，请联系管理员在云端为您进行授权。".Localize());
            return;
        }
        vm.OpenForUrl();
    }
}
