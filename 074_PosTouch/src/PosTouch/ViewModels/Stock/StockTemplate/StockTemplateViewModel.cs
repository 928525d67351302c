/*
 * Hosts the stocktaking-template page. PageData holds the child view model on show, starting with
 * the template selection list, and each assignment raises a change notification so the bound view
 * swaps content. A settings view model is shown or hidden through IsShowSetting. Its FormClose
 * delegate hides it again.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PosTouch.Views;

namespace PosTouch.ViewModels.Stock.StockTemplate
{
    public class StockTemplateViewModel : BaseWinFormViewModel<StockTemplateViewModel>
    {
        private object pageData;

        private bool isShowSetting;

        public StockTemplateViewModel()
        {
            PageData = new StockTemplateSelectViewModel(this);
            this.StockTemplateSettingViewModel = new StockTemplateSettingViewModel();
            // Pointing FormClose at CloseSettingForm lets the settings form hide itself by
            // clearing IsShowSetting here.
            this.StockTemplateSettingViewModel.FormClose = new System.Action(CloseSettingForm);
        }

        public StockTemplateSettingViewModel StockTemplateSettingViewModel { get; set; }

        public object PageData
        {
            get { return pageData; }
            set
            {
                pageData = value;
                // Notification is raised on every assignment, even when the same object is set
                // again, since no equality check is made.
                NotifyPropertyChanged(T => T.PageData);
            }
        }

        public bool IsShowSetting
        {
            get
            {
                return isShowSetting;
            }
            set
            {
                isShowSetting = value;
                NotifyPropertyChanged(T => T.IsShowSetting);
            }
        }
        public IViewCommand ShowSettingCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    IsShowSetting = true;
                });
            }
        }



        public void CloseSettingForm()
        {
            IsShowSetting = false;
        }

        public IViewCommand MinCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    CurrentPage.SetWindowState("Minimized");
                });
            }
        }

        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // The Cancel result is stored before Back is called, so it is already set when
                    // the page is left.
                    CurrentPage.PageDialogResult = System.Windows.Forms.DialogResult.Cancel;
                    CurrentPage.Back();
                });
            }
        }
    }
}
