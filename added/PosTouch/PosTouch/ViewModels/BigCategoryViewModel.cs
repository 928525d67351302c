using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// The big category buttons over the selling page's categories (BigCategory: card, services,
    /// product; BigCategoryPiano: course, product): each command makes its big category the current
    /// one, and BigCategoryChanged tells the category list to show that big category's categories
    /// (ICategoryRepository.GetCategoryList(bigCategory, ...)).
    /// </summary>
    public class BigCategoryViewModel : BaseWPFViewModel<BigCategoryViewModel>
    {
        private BigCategoryType currentBigCategory = BigCategoryType.FullInOneBigCategory;

        public BigCategoryViewModel()
        {
            CardCategorySelectCommand = new ActionCommand(o => CurrentBigCategory = BigCategoryType.CardCategory);
            ProductCategorySelectCommand = new ActionCommand(o => CurrentBigCategory = BigCategoryType.ProductCategory);
            ServicesCategorySelectCommand = new ActionCommand(o => CurrentBigCategory = BigCategoryType.ServiceCategory);
            CourseCategorySelectCommand = new ActionCommand(o => CurrentBigCategory = BigCategoryType.CourseCategory);
        }

        /// <summary>
        /// Raised when another big category is chosen.
        /// </summary>
        public event EventHandler BigCategoryChanged;

        public BigCategoryType CurrentBigCategory
        {
            get { return currentBigCategory; }
            set
            {
                if (currentBigCategory == value) return;
                currentBigCategory = value;
                NotifyPropertyChanged(o => o.CurrentBigCategory);
                BigCategoryChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public IViewCommand CardCategorySelectCommand { get; private set; }

        public IViewCommand ProductCategorySelectCommand { get; private set; }

        public IViewCommand ServicesCategorySelectCommand { get; private set; }

        public IViewCommand CourseCategorySelectCommand { get; private set; }
    }
}
