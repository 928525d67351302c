/*
 * Dialog shown after a hand-over completes, offering reprint or exit. Picking a reprint count
 * closes it with OK and stores the count in Copies, while exit closes it with Cancel. The
 * constructor sets the localized texts, and Dispose only clears DataContext.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.ReportModule.Views;

/// <summary>
/// ReportCompletedWindow.xaml 的交互逻辑
/// </summary>
public partial class ReportCompletedWindow : WindowEx, IDisposable
{
    /// <summary>
    /// The chosen number of copies; it stays 0 unless a reprint button with a numeric Tag is
    /// clicked.
    /// </summary>
    public int Copies { get; set; }
    public ReportCompletedWindow()
    {
        this.InitializeComponent();
        btnTitle.Text = "提示".Localize();
        txtInfo.Text = "已完成交接班，请选择下一步操作。".Localize();
        btnRePrint.Content = "再打印".Localize();
        btnExit.Content = "退出系统".Localize();
    }

    /// <summary>
    /// The exit button gets tab index 1 and focus, and reprint comes second. Buttons are found by
    /// name through the grid, so a missing one is skipped, and any error is logged.
    /// </summary>
    private void CompletedView_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            if (sender is Grid grid)
            {
                if (grid.FindName("btnExit") is Button btnExit)
                {
                    btnExit.TabIndex = 1;
                    btnExit.Focus();
                }
                if (grid.FindName("btnRePrint") is Button btnRePrint)
                {
                    btnRePrint.TabIndex = 2;
                }
            }
        }
        catch (Exception ex)
        {
            LoggerFactory.GetLogger().Error("交接班弹窗焦点设置失败 ex：" + ex);
        }
    }

    /// <summary>
    /// Flips the popup's open state on each click, so a second click closes it.
    /// </summary>
    private void ShowPrintNumber_Click(object sender, RoutedEventArgs e)
    {
        childCategoryPopup.IsOpen = !childCategoryPopup.IsOpen;
    }

    /// <summary>
    /// The copy count comes from the clicked button's Tag. For example, Tag "2" sets Copies to 2
    /// and closes with OK. A missing or non-numeric Tag leaves the window open and unchanged.
    /// </summary>
    private void ReprintButton_Click(object sender, RoutedEventArgs e)
    {
        string s = (sender as Button)?.Tag as string;
        int result = 0;
        if (int.TryParse(s, out result))
        {
            this.Copies = result;
            this.DialogResultEx = MessageBoxResult.OK;
            this.Close();
        }
    }

    private void Exit_Click(object sender, RoutedEventArgs e)
    {
        this.DialogResultEx = MessageBoxResult.Cancel;
        this.Close();
    }

    /// <summary>
    /// Dispose only drops the DataContext reference; it does not close the window.
    /// </summary>
    public void Dispose()
    {
        this.DataContext = null;
    }
}
