/*
 * Builds the gift platter's category list and the product list of the chosen category as two
 * pagers. Each loader rebuilds its whole list on every page request and cuts one page from it with
 * Page. Choosing a category node sets CurrentCategory, which reloads the products. Product
 * pictures are not loaded when the nodes are built; a caller passes the shown nodes to
 * RefreshProductImage.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.GiftPackage
{
    /// <summary>
    /// The product selector of the gift platter (GiftPlatterProductSelector): the categories
    /// (the store's categories, then the special nodes) and the products of the category chosen,
    /// each list a page at a time. Current is the selector the cart's gift platter shows.
    /// </summary>
    public class GiftPlatterSelectorViewModel : BaseWPFViewModel<GiftPlatterSelectorViewModel>
    {
        /// <summary>
        /// Null until a node is chosen; while null, LoadProducts lists nothing.
        /// </summary>
        private GiftPlatterNodeViewModel currentCategory;

        public GiftPlatterSelectorViewModel()
        {
            BigCategory = new GiftPlatterBigCategoryViewModel();
            Categorys = new ViewPager<GiftPlatterNodeViewModel> { UseAsyncLoad = false, LoadPage = LoadCategories };
            Products = new ViewPager<GiftPlatterProductNodeViewModel> { UseAsyncLoad = false, LoadPage = LoadProducts };
        }

        /// <summary>
        /// Static and settable by any caller; nothing in this class assigns it.
        /// </summary>
        public static GiftPlatterSelectorViewModel Current { get; set; }

        public GiftPlatterBigCategoryViewModel BigCategory { get; private set; }

        public ViewPager<GiftPlatterNodeViewModel> Categorys { get; private set; }

        public ViewPager<GiftPlatterProductNodeViewModel> Products { get; private set; }

        /// <summary>
        /// The category whose products are listed; choosing one lists them from the first page.
        /// </summary>
        public GiftPlatterNodeViewModel CurrentCategory
        {
            get { return currentCategory; }
            set
            {
                currentCategory = value;
                NotifyPropertyChanged(o => o.CurrentCategory);
                // Runs after the field is written, so LoadProducts reads the new category. The
                // setter has no equality check, so choosing the same node again also reloads the
                // products.
                Products.Refresh(true);
            }
        }

        /// <summary>
        /// Loads the pictures of the products shown.
        /// </summary>
        public void RefreshProductImage(IEnumerable<GiftPlatterProductNodeViewModel> items)
        {
            // A null sequence loads nothing. Each item fetches its picture through its own
            // LoadProductImage.
            foreach (var item in items ?? Enumerable.Empty<GiftPlatterProductNodeViewModel>())
            {
                item.LoadProductImage();
            }
        }

        private IEnumerable<GiftPlatterNodeViewModel> LoadCategories(ViewPager<GiftPlatterNodeViewModel> pager)
        {
            // The categories are read again on every page load, and a null result counts as no
            // categories. The special nodes always come last. For example, 10 categories, the pass
            // node and the create node make 12 entries; with a page size of 5 that gives 3 pages,
            // and the last page holds 2.
            var nodes = (CategoryManager.GetAllCategories() ?? new List<Category>())
                .Select(T => (GiftPlatterNodeViewModel)new GiftPlatterNodeViewModel(T, this)).ToList();
            // This can be null, and then no pass node is added.
            var passProducts = PassProductNodeViewModel.GetPassProductNodeViewModelCategory(this);
            if (passProducts != null)
            {
                nodes.Add(passProducts);
            }
            nodes.Add(NewCategoryNodeViewModel.GetCreateCategory(this));
            return Page(nodes, pager);
        }

        private IEnumerable<GiftPlatterProductNodeViewModel> LoadProducts(ViewPager<GiftPlatterProductNodeViewModel> pager)
        {
            IEnumerable<Product> products = Enumerable.Empty<Product>();
            // The pass node is tested first, so it lists its own uid set and not any category's
            // products.
            var passNode = CurrentCategory as PassProductNodeViewModel;
            if (passNode != null)
            {
                // A null ProductUids gives an empty set and no products. The HashSet keeps the uid
                // test cheap across all products. Products whose enable is 0 are left out here as
                // well.
                var uids = new HashSet<long>(passNode.ProductUids ?? Enumerable.Empty<long>());
                products = PosTouch.DAL.ProductService.GetAllProducts().Where(T => T.enable != 0 && uids.Contains(T.uId));
            }
            else if (CurrentCategory?.Category != null)
            {
                // Any other node that has no Category, and a null CurrentCategory, leaves products
                // empty.
                products = PosTouch.DAL.ProductService.GetAllProducts().Where(T => T.enable != 0 && T.categoryUId == CurrentCategory.Category.uid);
            }
            return Page(products.Select(T => new GiftPlatterProductNodeViewModel(T, this)).ToList(), pager);
        }

        /// <summary>
        /// A PageSize of 0 or less makes the whole list one page, and a page number below 1 is read
        /// as 1. For example, size 6 and page 3 skip 12 items and take 6. A page past the end comes
        /// back empty.
        /// </summary>
        private static IEnumerable<T> Page<T>(List<T> all, ViewPager<T> pager)
        {
            var size = pager.PageSize > 0 ? pager.PageSize : all.Count;
            var page = pager.CurrentPageNum > 0 ? pager.CurrentPageNum : 1;
            return size == 0 ? all : all.Skip((page - 1) * size).Take(size);
        }
    }

    /// <summary>
    /// The big category (category type) the gift platter shows; null shows every category.
    /// </summary>
    public class GiftPlatterBigCategoryViewModel : BaseWPFViewModel<GiftPlatterBigCategoryViewModel>
    {
        public int? CurrentBigCategory { get; set; }
    }

    /// <summary>
    /// A category node of the gift platter selector: a store category, or a special node
    /// (derived) with a caption of its own; choosing it lists its products.
    /// </summary>
    public class GiftPlatterNodeViewModel : BaseWPFViewModel<GiftPlatterNodeViewModel>
    {
        public GiftPlatterNodeViewModel(string displayText, GiftPlatterSelectorViewModel parentViewModel)
        {
            DisplayText = displayText;
            SelectorViewModel = parentViewModel;
        }

        /// <summary>
        /// A null category leaves both DisplayText and Category null.
        /// </summary>
        public GiftPlatterNodeViewModel(Category category, GiftPlatterSelectorViewModel parentViewModel)
            : this(category?.name, parentViewModel)
        {
            Category = category;
        }

        public string DisplayText { get; private set; }

        public Category Category { get; private set; }

        public GiftPlatterSelectorViewModel SelectorViewModel { get; set; }

        public virtual bool IsCategory
        {
            get { return true; }
        }

        public virtual IViewCommand SelectCommand
        {
            // Does nothing when no selector is attached.
            get { return new ActionCommand(obj => { if (SelectorViewModel != null) SelectorViewModel.CurrentCategory = this; }); }
        }
    }

    /// <summary>
    /// A product node of the gift platter selector: name, price and picture.
    /// </summary>
    public class GiftPlatterProductNodeViewModel : BaseWPFViewModel<GiftPlatterProductNodeViewModel>
    {
        private ImageSource productImage;

        public GiftPlatterProductNodeViewModel(GiftPlatterSelectorViewModel parentViewModel)
        {
            SelectorViewModel = parentViewModel;
        }

        /// <summary>
        /// product is read without a null check. Its name, price and picture path are copied once,
        /// so later changes to the Product are not shown.
        /// </summary>
        public GiftPlatterProductNodeViewModel(Product product, GiftPlatterSelectorViewModel parentViewModel)
            : this(parentViewModel)
        {
            Product = product;
            ProductName = product.name;
            Price = product.sellPrice;
            ProductImagePath = product.minPicPath;
        }

        public GiftPlatterSelectorViewModel SelectorViewModel { get; private set; }

        public Product Product { get; private set; }

        public string ProductName { get; set; }

        public decimal Price { get; set; }

        public string ProductImagePath { get; set; }

        public ImageSource ProductImage
        {
            get { return productImage; }
            set
            {
                productImage = value;
                NotifyPropertyChanged(o => o.ProductImage);
            }
        }

        /// <summary>
        /// Runs only when called, for example through RefreshProductImage. The ProductImage setter
        /// raises the change notice so a bound view picks up the picture.
        /// </summary>
        internal virtual void LoadProductImage()
        {
            ProductImage = PeltaLin.Domain.Objects.ProductImage.GetProductImageSourceWithIndustryVersion(ProductImagePath);
        }
    }
}
