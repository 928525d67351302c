/*
 * Shows the remark page over the shared view model; on load it focuses the text box with the caret
 * after any existing text and hands the view model this page's navigation service.
 */
using PeltaLin.CommonModule.ViewModels;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CommonModule.Views
{
    /// <summary>
    /// RemarkPage.xaml 的交互逻辑
    /// </summary>
    public partial class RemarkPage : WindowPage
    {
        private EditDomainViewModel _editDomainViewModel;
        public RemarkPage()
        {
            InitializeComponent();
        }
        public RemarkPage(EditDomainViewModel editDomainViewModel)
        {
            InitializeComponent();
            _editDomainViewModel = editDomainViewModel;
            this.DataContext = editDomainViewModel;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            this.textBox.Focus();
            // Caret at the end makes typing append to the current remark instead of inserting at
            // its start.
            this.textBox.CaretIndex = this.textBox.Text.Length;
            _editDomainViewModel.windowService = NavigationWindowService;
        }
    }
}
