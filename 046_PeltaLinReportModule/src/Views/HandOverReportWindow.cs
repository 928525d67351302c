/*
 * Modal hand-over report window bound to a HandOverReportPageViewModel. It places either the
 * standard or the Chinese-food content control and wires keyboard shortcuts for the window's
 * lifetime. The view model is handed a back-reference to this window. Shortcuts are added once on
 * load and removed once on unload, so they do not outlive the window. Closing through the cancel
 * shortcut or the close button sets a Cancel result, which callers read from DialogResultEx.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;
using PeltaLin.ReportModule.ViewModels.HandOver;
using PosTouch;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.ReportModule.Views;

/// <summary>
/// HandOverReportWindow.xaml 的交互逻辑
/// </summary>
public partial class HandOverReportWindow : WindowEx
{
    private PeltaLinShortcutKeyInfo closeKeyInfo;

    private PeltaLinShortcutKeyInfo showSaleProductKeyInfo;

    public HandOverReportWindow(HandOverReportPageViewModel currViewModel)
    {
        this.InitializeComponent();
        // The back-reference is set before DataContext, so the view model already knows its window
        // when bindings start.
        currViewModel.HandOverWindow = this;
        base.DataContext = currViewModel;
        content.Content = !PosClientContext.IsChineseFood ? (object)new HandOverReportContent() : (object)new HandOverReportContentChineseFood();
        base.ShowInTaskbar = false;
        // With the global maximize flag on, the window covers the primary screen from the top-left
        // corner while staying in the Normal state rather than the Maximized state.
        if (GlobalProperty.IsWinMax)
        {
            base.WindowState = WindowState.Normal;
            base.Top = 0.0;
            base.Left = 0.0;
            base.Width = SystemParameters.PrimaryScreenWidth;
            base.Height = SystemParameters.PrimaryScreenHeight;
        }
        // DataContext is read at load time, and if it is not the hand-over view model, no
        // shortcuts are added. Cancel routes through Btn_Close, and SaleProductReport routes to
        // the view model's ShowSaleProductCommand.
        this.ExecuteOneTimeTaskOnControlLoaded(delegate
        {
            HandOverReportPageViewModel handOverReportPageViewModel = base.DataContext as HandOverReportPageViewModel;
            if (handOverReportPageViewModel != null)
            {
                closeKeyInfo = new PeltaLinShortcutKeyInfo(HotKeyActionType.Cancel, delegate
                {
                    Btn_Close(null, null);
                });
                showSaleProductKeyInfo = new PeltaLinShortcutKeyInfo(HotKeyActionType.SaleProductReport, handOverReportPageViewModel.ShowSaleProductCommand);
                if (closeKeyInfo != null)
                {
                    this.AddShortcutKeyPreview(closeKeyInfo);
                }
                if (showSaleProductKeyInfo != null)
                {
                    this.AddShortcutKeyPreview(showSaleProductKeyInfo);
                }
            }
        });
        // Removal uses the same instances created on load; if load added nothing, both are null
        // and nothing is removed.
        this.ExecuteOneTimeTaskOnControlUnloaded(delegate
        {
            if (closeKeyInfo != null)
            {
                this.RemoveShortcutKeyPreview(closeKeyInfo);
            }
            if (showSaleProductKeyInfo != null)
            {
                this.RemoveShortcutKeyPreview(showSaleProductKeyInfo);
            }
        });
    }

    /// <summary>
    /// The Cancel result is set before Close, so code waiting on ShowDialog, such as
    /// HandOverReportAction, sees Cancel.
    /// </summary>
    private void Btn_Close(object sender, RoutedEventArgs e)
    {
        base.DialogResultEx = MessageBoxResult.Cancel;
        this.Close();
    }
}
