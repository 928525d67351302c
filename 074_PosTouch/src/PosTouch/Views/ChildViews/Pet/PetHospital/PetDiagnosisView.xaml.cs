/*
 * Code-behind for the diagnosis view. The title is localized at construction, and ViewBinding from
 * IWPFView supplies the view model, which becomes the DataContext and is kept in tempViewModel.
 * Pressing Return in the search box runs the view model's Search.
 */
using PeltaLin.UIKit;
using PeltaLin.WPFControls;
using PosTouch.ViewModels.Pet;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin;
using PosTouch;
using PeltaLin.ApplicationServices;

namespace PosTouch.Views.ChildViews.Pet.PetHospital
{
    /// <summary>
    /// PetDiagnosisView.xaml 的交互逻辑
    /// </summary>
    public partial class PetDiagnosisView : UserControl, IWPFView
    {
        private PetDiagnosisViewModel tempViewModel;

        public PetDiagnosisView()
        {
            InitializeComponent();

            tbTitle.Text = "诊疗单".Localize();
        }
        #region -->IView 接口方法

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            // A null argument, or a view model of any other type, leaves DataContext and
            // tempViewModel as they were.
            if (viewModel == null) return;

            if (viewModel is PetDiagnosisViewModel)
            {
                this.tempViewModel = viewModel as PetDiagnosisViewModel;
                base.DataContext = this.tempViewModel;
            }
        }
        #endregion

        private void TxtSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Return)
            {
                // tempViewModel is set only by ViewBinding, so this relies on a
                // PetDiagnosisViewModel having been bound first.
                tempViewModel.Search();
            }
        }
    }
}
