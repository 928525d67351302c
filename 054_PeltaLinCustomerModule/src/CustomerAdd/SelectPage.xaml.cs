/*
 * Holds two pieces. One is a level-selection page that binds the view model it is given and, once
 * loaded, hands it the page's navigation service. The other is a template selector that picks the
 * add-customer content from the edit flag and the industry version.
 */
using System.Windows;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.CustomerAdd
{
    /// <summary>
    /// 选择客户等级
    /// </summary>
    public partial class SelectPage : WindowPage
    {
        private CustomerLevelSelectViewModel _viewModel;
        public SelectPage(CustomerLevelSelectViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            this.DataContext = _viewModel;
        }

        protected override void OnLoaded()
        {
            if (_viewModel is not null)
            {                
                // The service is handed over here rather than in the constructor, so the view
                // model only receives it after the page has loaded.
                _viewModel.navigationWindowService = this.NavigationWindowService;
            }
        }
    }
}

namespace PeltaLin.CustomerModule.CustomerAdd.Views
{
    internal class AddCustomerContentTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        public override System.Windows.DataTemplate? SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            var param = container as System.Windows.FrameworkElement;

            var viewModel = item as AddCustomerViewModel;

            // A null item, or a view model that is not editing, counts as a new customer.
            // Mother-and-baby and pet industries then get the combined template, and every edit
            // uses AddCustomerContent.
            if (true != viewModel?.IsEdit)
            {
                if (PosClientContext.IndustryVersion == IndustryVersion.MotherAndBaby ||
                    PosClientContext.IndustryVersion == IndustryVersion.Pet)
                {
                    return param.FindResource("MotherAndBabyAndPetContent") as System.Windows.DataTemplate;
                }
            }
            return param.FindResource("AddCustomerContent") as System.Windows.DataTemplate;
        }
    }
}
