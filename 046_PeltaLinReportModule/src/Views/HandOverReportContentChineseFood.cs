/*
 * Chinese-food variant of the hand-over content control, which HandOverReportWindow uses when the
 * client runs in that mode; on load it focuses the confirm button.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit;

namespace PeltaLin.ReportModule.Views;

/// <summary>
/// 华人版交班报表内容
/// </summary>
public partial class HandOverReportContentChineseFood : UserControl
{
    public HandOverReportContentChineseFood()
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// Same focus steps as the standard content: the confirm button gets tab index 1 and focus, and
    /// any exception is logged rather than propagated.
    /// </summary>
    private void Grid_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            btnConfirm.TabIndex = 1;
            btnConfirm.Focus();
        }
        catch (Exception ex)
        {
            LoggerFactory.GetLogger().Error("Hand-over focus setup failed: " + ex);
        }
    }
}
