/*
 * Code-behind for the standard hand-over report content control; once its grid loads, keyboard
 * focus moves to the confirm button.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit.Controls;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit;

namespace PeltaLin.ReportModule.Views;


public partial class HandOverReportContent : UserControl
{
    public HandOverReportContent()
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// Tab index 1 puts the confirm button first in tab order. Any failure is logged instead of
    /// thrown, so a focus problem cannot break loading of the content.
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
            LoggerFactory.GetLogger().Error("交接班焦点设置失败 ex：" + ex);
        }
    }
}
