namespace PosTouch.ViewModels.ChineseFoodPage
{
    public partial class DishTableSearchProductInput
    {
        /// <summary>The dish search shows the selector as a plain product list.</summary>
        public CategoryProductSelectorEntry GetEntry()
        {
            return CategoryProductSelectorEntry.Default;
        }
    }
}
