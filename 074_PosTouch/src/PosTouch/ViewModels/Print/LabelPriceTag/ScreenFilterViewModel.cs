/*
 * Two filter pickers for the label and price tag page, one for product categories and one for
 * brands. Each keeps a dictionary mapping selected uids to names and hands it to the page's
 * ScreenConfirmCommand on confirm. Both take the starting selection as an object and adopt it when
 * it is a Dictionary<long, string>. Both defer loading until the dispatcher reaches Loaded
 * priority. Each list item holds a back reference to its picker and reports every IsSelected
 * change, which updates the dictionary and the selected-count text. The category picker adds
 * drill-down: ClickCategoryList records the chain of parent categories entered, and selecting
 * inside a level also selects or clears that chain.
 */
namespace PosTouch.ViewModels.Print.LabelPriceTag
{
    using System.Linq;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using PeltaLin;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure;
    using PeltaLin.Core;
    using PosTouch.Views;
    using System.Windows.Forms;
    /// <summary>
    /// 商品分类
    /// </summary>
    public class ScreenCategoryViewModel : BaseWinFormViewModel<ScreenCategoryViewModel>
    {
        private string _haveSelectString;
        private string _currentCategoryName;
        private ObservableCollection<CategoryItemViewModel> _categoryList;

        public ScreenCategoryViewModel(LabelPriceTagViewModel viewModel, object obj)
        {
            this.PageViewModel = viewModel;
            // Setup runs later at Loaded priority, so SelectCategoryDic, ClickCategoryList and
            // CategoryList stay null until then.
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                // A passed dictionary is kept as the same instance, not copied, so every selection
                // change here is made on the caller's dictionary. Any other argument starts an
                // empty selection.
                this.SelectCategoryDic = (obj is Dictionary<long, string> dic) ? dic : new Dictionary<long, string>();
                this.InitData();
            }), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        private void InitData()
        {
            // Each opening starts at the root level with an empty drill-down path, even when
            // categories are already selected.
            this.ClickCategoryList = new Dictionary<long, string>();
            this.LoadCategoryList();
            // The count covers every selected category, including parents added through the
            // drill-down path.
            this.HaveSelectString = string.Format("已选中{0}款".Localize(), this.SelectCategoryDic.Count);
        }

        private LabelPriceTagViewModel PageViewModel { get; set; }
        /// <summary>
        /// 选中分类集合
        /// </summary>
        private Dictionary<long, string> SelectCategoryDic { get; set; }
        /// <summary>
        /// 点击了分类集合
        /// </summary>
        private Dictionary<long, string> ClickCategoryList { get; set; }
        /// <summary>
        /// 已选分类
        /// </summary>
        public string HaveSelectString
        {
            get => this._haveSelectString;
            set
            {
                this._haveSelectString = value;
                this.NotifyPropertyChanged(o => o.HaveSelectString);
            }
        }
        /// <summary>
        /// 当前分类名
        /// </summary>
        public string CurrentCategoryName
        {
            get => this._currentCategoryName;
            set
            {
                this._currentCategoryName = value;
                this.NotifyPropertyChanged(o => o.CurrentCategoryName);
            }
        }
        /// <summary>
        /// 分类集合
        /// </summary>
        public ObservableCollection<CategoryItemViewModel> CategoryList
        {
            get => this._categoryList;
            set
            {
                this._categoryList = value;
                this.NotifyPropertyChanged(o => o.CategoryList);
            }
        }
        /// <summary>
        /// 是否为子分类
        /// </summary>
        public bool IsChildCategory => this.ClickCategoryList.Count > 0;

        /// <summary>
        /// 关闭页面命令
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Closing goes through the page's command, so the selection is not passed on.
                    ViewCommandExecutor.RunCommand(this.PageViewModel.CloseSubViewCommand, null);
                });
            }
        }
        /// <summary>
        /// 确认命令
        /// </summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Confirm requires at least one selected category. The brand picker's confirm
                    // has no such check.
                    if (this.SelectCategoryDic?.Count > 0)
                    {
                        ViewCommandExecutor.RunCommand(this.PageViewModel.ScreenConfirmCommand, this.SelectCategoryDic);
                    }
                    else
                        AppMessageBox.Show("未选择任何分类，请确认！", FormStartPosition.CenterScreen, null);
                });
            }
        }
        /// <summary>
        /// 子分类后退命令
        /// </summary>
        public IViewCommand ItemBackCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // An empty path means the root is shown and there is nothing to go back from.
                    if (this.ClickCategoryList.Count == 0) return;
                    // The last path entry is the level on screen. Example: with path A then B,
                    // back removes B and loads A's children. Backing again removes A and reloads
                    // the root.
                    var lastCategory = this.ClickCategoryList.LastOrDefault();
                    // A default entry has key 0, so the key check only removes real categories.
                    if (lastCategory.Key > 0)
                        this.ClickCategoryList.Remove(lastCategory.Key);
                    if (this.ClickCategoryList.Count == 0)
                        this.LoadCategoryList(0);
                    else
                    {
                        lastCategory = this.ClickCategoryList.LastOrDefault();
                        if (lastCategory.Key > 0)
                            this.LoadCategoryList(lastCategory.Key);
                    }
                    // IsChildCategory is computed from the path, so it must be notified by hand
                    // after each change to it.
                    this.NotifyPropertyChanged(o => o.IsChildCategory);
                });
            }
        }
        /// <summary>
        /// 添加到已选择的分类
        /// </summary>
        /// <param name="isSelected"></param>
        /// <param name="uid"></param>
        /// <param name="name"></param>
        private void AddToSelectedCategoryDic(bool isSelected, long uid, string name)
        {
            // Adding and removing are checked first, so repeating the same flag leaves the
            // dictionary unchanged.
            if (isSelected)
                if (!this.SelectCategoryDic.ContainsKey(uid)) this.SelectCategoryDic.Add(uid, name);
            if (!isSelected)
                if (this.SelectCategoryDic.ContainsKey(uid)) this.SelectCategoryDic.Remove(uid);

            // selected ends true if any category in the level now shown is in the selection.
            bool selected = false;
            foreach (var item in this.CategoryList)
            {
                if (this.SelectCategoryDic.ContainsKey(item.Uid))
                {
                    selected = true;
                    continue;
                };
            }

            // Any selected category in this level selects every category on the drill-down path;
            // none selected clears them all. Example: in path A then B, checking child C adds C, A
            // and B. Unchecking C with no sibling checked removes A and B. At the root the path is
            // empty, so only the clicked category changes.
            if (selected)
            {
                foreach (var item in this.ClickCategoryList)
                {
                    if (!this.SelectCategoryDic.ContainsKey(item.Key))
                        this.SelectCategoryDic.Add(item.Key, item.Value);
                };
            }
            else
            {
                foreach (var item in this.ClickCategoryList)
                {
                    if (this.SelectCategoryDic.ContainsKey(item.Key))
                        this.SelectCategoryDic.Remove(item.Key);
                };
            }
            this.HaveSelectString = string.Format("已选中{0}款".Localize(), this.SelectCategoryDic.Count);
        }
        /// <summary>
        /// 加载分类列表
        /// </summary>
        private void LoadCategoryList(long? parentUid = 0)
        {
            // parentUid goes straight to the repository. The default 0 is the root, used by
            // InitData and by going back past the first level.
            var _categoryRepository = ObjectsContainer.GetObject<ICategoryRepository>();
            ObservableCollection<CategoryItemViewModel> itemList = new ObservableCollection<CategoryItemViewModel>();
            var p = _categoryRepository.GetCategoriesForLabelPrint(parentUid, false);
            foreach (Category category in p)
            {
                // The flag goes through the constructor to the field, bypassing the IsSelected
                // setter, so loading a level never changes the selection. ParentModel is set after
                // construction.
                var item = new CategoryItemViewModel(category, this.SelectCategoryDic.ContainsKey(category.uid)) { ParentModel = this };
                itemList.Add(item);
            }
            // Replacing the whole collection raises the CategoryList notice so the view rebinds to
            // the new level.
            this.CategoryList = new ObservableCollection<CategoryItemViewModel>(itemList);
        }

        /// <summary>
        /// 添加到二级分类
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="name"></param>
        private void AddToCategoryLevel(long uid, string name)
        {
            // Dictionary.Add throws if the uid is already on the path.
            this.ClickCategoryList.Add(uid, name);
            // The header shows the most recently entered category.
            this.CurrentCategoryName = name;
            this.NotifyPropertyChanged(o => o.IsChildCategory);
        }

        /// <summary>
        /// 商品分类列表Item
        /// </summary>
        public class CategoryItemViewModel : BaseWinFormViewModel<CategoryItemViewModel>
        {
            private bool isSelected;
            /// <summary>
            /// Copies the fields it needs from the category. The selection state is set on the
            /// field, so no parent callback runs here.
            /// </summary>
            public CategoryItemViewModel(PeltaLin.Domain.Objects.Category category, bool isSelect)
            {
                Uid = category.uid;
                Name = category.name;
                IsParentNode = category.IsParentNode;
                this.isSelected = isSelect;
            }
            /// <summary>
            ///  分类Uid
            /// </summary>
            public long Uid { get; set; }
            /// <summary>
            /// 分类名称
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// 是否有子分类
            /// </summary>
            public bool IsParentNode { get; set; }
            /// <summary>
            /// 父Model
            /// </summary>
            public ScreenCategoryViewModel ParentModel { get; set; }
            /// <summary>
            /// 是否选中
            /// </summary>
            public bool IsSelected
            {
                get => this.isSelected;
                set
                {
                    // The field is set before the parent is told, so the item already reflects the
                    // new state during the parent's recount.
                    this.isSelected = value;
                    // 添加到已选择的分类
                    this.ParentModel?.AddToSelectedCategoryDic(value, this.Uid, this.Name);
                    this.NotifyPropertyChanged(o => o.IsSelected);
                }
            }
            /// <summary>
            /// 选择子分类命令
            /// </summary>
            public IViewCommand ItemSelectCommand
            {
                get
                {
                    // Leaf categories do nothing on this command. A parent node loads its children
                    // first and then joins the path, so the new level is in place before
                    // IsChildCategory is notified.
                    return new ActionCommand(obj =>
                    {
                        // 是否有子分类
                        if (this.IsParentNode)
                        {
                            // 加载子分类
                            this.ParentModel?.LoadCategoryList(this.Uid);
                            // 添加到点击分类字典
                            this.ParentModel?.AddToCategoryLevel(this.Uid, this.Name);
                        }
                    });
                }
            }
        }
    }

    /// <summary>
    /// 品牌
    /// </summary>
    public class ScreenBrandViewModel : BaseWinFormViewModel<ScreenBrandViewModel>
    {
        private string _haveSelectString;
        private ObservableCollection<BrandItemViewModel> _brandList;

        public ScreenBrandViewModel(LabelPriceTagViewModel viewModel, object obj)
        {
            this.PageViewModel = viewModel;
            // Same deferral as the category picker: SelectBrandDic and BrandList stay null until
            // the dispatcher reaches Loaded priority.
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                // The passed dictionary is kept as the same instance, so changes here are made on
                // the caller's dictionary.
                this.SelectBrandDic = (obj is Dictionary<long, string> dic) ? dic : new Dictionary<long, string>();
                this.InitData();
            }), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        private void InitData()
        {
            this.LoadBrandList();
            // Unlike the category picker, this text is not passed through Localize.
            this.HaveSelectString = string.Format("已选中{0}个品牌", this.SelectBrandDic.Count);
        }

        private LabelPriceTagViewModel PageViewModel { get; set; }
        /// <summary>
        /// 选中品牌
        /// </summary>
        private Dictionary<long, string> SelectBrandDic { get; set; }
        /// <summary>
        /// 已选中X个品牌
        /// </summary>
        public string HaveSelectString
        {
            get => this._haveSelectString;
            set
            {
                this._haveSelectString = value;
                this.NotifyPropertyChanged(o => o.HaveSelectString);
            }
        }
        /// <summary>
        /// 品牌集合
        /// </summary>
        public ObservableCollection<BrandItemViewModel> BrandList
        {
            get => this._brandList;
            set
            {
                this._brandList = value;
                this.NotifyPropertyChanged(o => o.BrandList);
            }
        }
        /// <summary>
        /// 关闭页面命令
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Closes through the page's command without passing the selection on.
                    ViewCommandExecutor.RunCommand(this.PageViewModel.CloseSubViewCommand, null);
                });
            }
        }
        /// <summary>
        /// 确认命令
        /// </summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Passes the selection even when it is empty; there is no count check here.
                    ViewCommandExecutor.RunCommand(this.PageViewModel.ScreenConfirmCommand, this.SelectBrandDic);
                });
            }
        }
        /// <summary>
        /// 添加到已选择品牌
        /// </summary>
        /// <param name="isSelected"></param>
        /// <param name="uid"></param>
        /// <param name="name"></param>
        private void AddToBrandDic(bool isSelected, long uid, string name)
        {
            // Both branches check the dictionary first, so repeated clicks with the same flag
            // cause no duplicate or missing-key error.
            if (isSelected)
                if (!this.SelectBrandDic.ContainsKey(uid)) this.SelectBrandDic.Add(uid, name);
            if (!isSelected)
                if (this.SelectBrandDic.ContainsKey(uid)) this.SelectBrandDic.Remove(uid);
            this.HaveSelectString = string.Format("已选中{0}个品牌", this.SelectBrandDic.Count);
        }
        /// <summary>
        /// 加载品牌列表
        /// </summary>
        private void LoadBrandList()
        {
            var _brandRepository = ObjectsContainer.GetObject<IProductBrandRepository>();
            ObservableCollection<BrandItemViewModel> itemList = new ObservableCollection<BrandItemViewModel>();
            // All brands come in one flat list; brands have no drill-down.
            var p = _brandRepository.GetAllBrandsForLabelPrint();
            foreach (ProductBrand brand in p)
            {
                // A brand without a BrandUid is looked up under 0, matching how BrandItemViewModel
                // stores its Uid.
                var item = new BrandItemViewModel(brand, this.SelectBrandDic.ContainsKey(brand.BrandUid ?? default(long))) { ParentModel = this };
                itemList.Add(item);
            }
            this.BrandList = new ObservableCollection<BrandItemViewModel>(itemList);
        }

        /// <summary>
        /// 品牌列表Item
        /// </summary>
        public class BrandItemViewModel : BaseWinFormViewModel<BrandItemViewModel>
        {
            private bool isSelected;
            public BrandItemViewModel(ProductBrand brand, bool isSelect)
            {
                // A missing BrandUid becomes 0, so any brand lacking one is stored and matched
                // under key 0.
                Uid = brand.BrandUid ?? default(long);
                Name = brand.Brand;
                this.isSelected = isSelect;
            }
            /// <summary>
            ///  品牌Uid
            /// </summary>
            public long Uid { get; set; }
            /// <summary>
            /// 品牌名称
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// 父Model
            /// </summary>
            public ScreenBrandViewModel ParentModel { get; set; }
            /// <summary>
            /// 是否选中
            /// </summary>
            public bool IsSelected
            {
                get => this.isSelected;
                set
                {
                    // The field is set before notifying the parent, which then adds or removes
                    // this uid and refreshes the count text.
                    this.isSelected = value;
                    // 添加到已选择的品牌
                    this.ParentModel?.AddToBrandDic(value, this.Uid, this.Name);
                    this.NotifyPropertyChanged(o => o.IsSelected);
                }
            }
        }
    }
}
