/*
 * Code-behind for the hand-over report settings control; it only loads its markup and adds no
 * logic.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ReportModule.Views;

/// <summary>
/// HandOverReportSettingView.xaml 的交互逻辑
/// </summary>
public partial class HandOverReportSettingView : UserControl
{
	public HandOverReportSettingView()
	{
		this.InitializeComponent();
	}
}
