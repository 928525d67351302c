/*
 * Dialog window that uses the given HostActionViewModel as DataContext and hands itself to it
 * through SetWindow. A null view model leaves DataContext null and skips SetWindow.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit;
using PosTouch.ViewModels.ChineseFoodPage.AreaManager.AreaSelect;
using PeltaLin.UIKit.Controls;
namespace PosTouch.Views.ChildViews.ChineseFoodPage.AreaSelect.TableSelectAction
{
    public partial class HostActionWindow : WindowEx
    {
        public HostActionWindow(HostActionViewModel hostActionViewModel)
        {
            InitializeComponent();
            this.DataContext = hostActionViewModel;  
            hostActionViewModel?.SetWindow(this);
        }

    

        
    }
}
