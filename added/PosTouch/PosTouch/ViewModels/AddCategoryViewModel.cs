using PeltaLin.Core;
using PosTouch.Views.ChildViews.Products.NewProductEditor;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// The "new category" window of the product editor (AddCategoryWindow): the name typed;
    /// confirming a name that is not empty closes the window with true, closing with false.
    /// </summary>
    public class AddCategoryViewModel : BaseWPFViewModel<AddCategoryViewModel>
    {
        private string categoryName;

        /// <summary>
        /// The open window (AddCategoryWindow.ShowDialog sets it while shown).
        /// </summary>
        public AddCategoryWindow AddCategoryWindow { get; set; }

        public string CategoryName
        {
            get { return categoryName; }
            set
            {
                categoryName = value;
                NotifyPropertyChanged(o => o.CategoryName);
            }
        }

        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (string.IsNullOrWhiteSpace(CategoryName) || AddCategoryWindow == null)
                    {
                        return;
                    }
                    CategoryName = CategoryName.Trim();
                    AddCategoryWindow.DialogResult = true;
                });
            }
        }

        public IViewCommand CloseCommand
        {
            get { return new ActionCommand(obj => { if (AddCategoryWindow != null) AddCategoryWindow.DialogResult = false; }); }
        }
    }
}
