/*
 * Builds the menu page of the label window on top of the window's LabelPriceTagViewModel, which it
 * reaches through PageViewModel. The tiles only set the window's page type and then open a filter
 * or the single-product list, and the close command is passed on to the window. The
 * label/price-tag switch is kept in two flags: the label flag is also written into the window, and
 * every change re-titles the template panel. The template panel is rebuilt from the repositories
 * each time it opens, and its rows tick one at a time through SelectTemplateTag. Only
 * ConfirmCommand writes the choice back to the system setting of the current mode.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.LabelPriceTagModule
{
    /// <summary>
    /// The menu page of the label window (held in no part as the module's class; PosTouch's older
    /// screen has the same menu): the label/price-tag switch, one tile per way of choosing the
    /// products (each opens its filter first, the single-product tile its list), and the panel
    /// that sets the default template of labels (ProductTag) or price tags (FixedProductTag).
    /// </summary>
    public class LabelPriceTagMainViewModel : Bindable
    {
        private bool isLabelPrint;
        private bool isPriceTagPrint;
        private bool isShowSettingInMain;
        private string settingInMainTitle;

        public LabelPriceTagMainViewModel(LabelPriceTagViewModel viewModel, bool isMainLabelPrint)
        {
            // Assigned before the flags, because the IsLabelPrint setter writes through
            // PageViewModel and would fail on null.
            PageViewModel = viewModel;
            IsLabelPrint = isMainLabelPrint;
            IsPriceTagPrint = !isMainLabelPrint;
            viewModel.Title = LocalizeExtensions.Localize("标价签打印");
            // Closing is delegated to the window; when the window has no close command, nothing
            // happens.
            CloseCommand = new ActionCommand(obj => PageViewModel.CloseCommand?.Execute(null));
            // Each picture is null when its resource is missing or is not a bitmap.
            ImgSourceBatch = GetImageSourceWithDefaultResources("Images.Print.Batch.png");
            ImgSourceDate = GetImageSourceWithDefaultResources("Images.Print.Date.png");
            ImgSourceFlowBill = GetImageSourceWithDefaultResources("Images.Print.FlowBill.png");
            ImgSourcePriceAdjus = GetImageSourceWithDefaultResources("Images.Print.PriceAdjus.png");
            ImgSourcePromotion = GetImageSourceWithDefaultResources("Images.Print.Promotion.png");
            ImgSourceSingleProduct = GetImageSourceWithDefaultResources("Images.Print.SingleProduct.png");
        }

        public LabelPriceTagViewModel PageViewModel { get; set; }

        /// <summary>
        /// A picture of the shared resources, or null when they are not installed.
        /// </summary>
        internal static ImageSource GetImageSourceWithDefaultResources(string key)
        {
            // The as cast turns both a missing resource and one that is not a
            // System.Drawing.Bitmap into null, and null is returned without conversion.
            var image = ResourceManager.GetImageWithDefaultResources(key) as System.Drawing.Bitmap;
            return image == null ? null : CommonResourceManager.ConvertBitmapToBitmapImage(image);
        }

        public ImageSource ImgSourceBatch { get; set; }
        public ImageSource ImgSourceDate { get; set; }
        public ImageSource ImgSourceFlowBill { get; set; }
        public ImageSource ImgSourcePriceAdjus { get; set; }
        public ImageSource ImgSourcePromotion { get; set; }
        public ImageSource ImgSourceSingleProduct { get; set; }

        public IViewCommand CloseCommand { get; set; }

        /// <summary>Opens the filter of a tile; its page is built when the filter is confirmed.</summary>
        private IViewCommand OpenFilter(PrintPriceTagPageEnum page, PrintPriceTagSubPageEnum filter)
        {
            // A new command is built on every read of a tile property. It records the page type
            // and then opens the filter with null as its current choice, so every tile starts its
            // filter with nothing ticked.
            return new ActionCommand(obj =>
            {
                // Both values are set before ShowSubView, so they are already in place while the
                // filter is shown and when it is confirmed.
                PageViewModel.IsShowSubViewFirst = true;
                PageViewModel.CurrentPageMainType = page;
                PageViewModel.ShowSubView(filter, null);
            });
        }

        /// <summary>
        /// Batch opens the category filter and SupplierProduct opens the supplier filter; every
        /// other tile opens the filter of the same name.
        /// </summary>
        public IViewCommand BatchCommand { get { return OpenFilter(PrintPriceTagPageEnum.Batch, PrintPriceTagSubPageEnum.Category); } }
        public IViewCommand StockFlowCommand { get { return OpenFilter(PrintPriceTagPageEnum.StockFlow, PrintPriceTagSubPageEnum.StockFlow); } }
        public IViewCommand CreateDateCommand { get { return OpenFilter(PrintPriceTagPageEnum.CreateDate, PrintPriceTagSubPageEnum.CreateDate); } }
        public IViewCommand PromotionCommand { get { return OpenFilter(PrintPriceTagPageEnum.Promotion, PrintPriceTagSubPageEnum.Promotion); } }
        public IViewCommand PriceScheduleCommand { get { return OpenFilter(PrintPriceTagPageEnum.PriceSchedule, PrintPriceTagSubPageEnum.PriceSchedule); } }
        public IViewCommand ProductCollectCommand { get { return OpenFilter(PrintPriceTagPageEnum.ProductCollect, PrintPriceTagSubPageEnum.ProductCollect); } }
        public IViewCommand SupplierProductCommand { get { return OpenFilter(PrintPriceTagPageEnum.SupplierProduct, PrintPriceTagSubPageEnum.Supplier); } }
        public IViewCommand ProductPlanListCommand { get { return OpenFilter(PrintPriceTagPageEnum.ProductPlanList, PrintPriceTagSubPageEnum.ProductPlanList); } }

        public IViewCommand SingleProductCommand
        {
            // The single-product tile skips any filter and switches the window straight to the
            // list page.
            get { return new ActionCommand(obj => PageViewModel.ChangeMainView(PrintPriceTagPageEnum.SingleProduct)); }
        }

        public bool IsLabelPrint
        {
            get { return isLabelPrint; }
            set
            {
                // The field is written before SetSettingInMainTitle, which reads it. The window's
                // IsLabelPrint follows this flag but the price-tag flag does not, so a mode change
                // goes through the two commands below, which set both.
                isLabelPrint = value;
                PageViewModel.IsLabelPrint = value;
                SetSettingInMainTitle();
                RaiseNotifyPropertyChanged("IsLabelPrint");
            }
        }

        public bool IsPriceTagPrint
        {
            get { return isPriceTagPrint; }
            set
            {
                isPriceTagPrint = value;
                // The title depends only on the label flag, so here it is recomputed from that
                // flag.
                SetSettingInMainTitle();
                RaiseNotifyPropertyChanged("IsPriceTagPrint");
            }
        }

        public IViewCommand ChooseLabelPrint
        {
            // The label flag is set first because the panel title is computed from it.
            get { return new ActionCommand(obj => { IsLabelPrint = true; IsPriceTagPrint = false; }); }
        }

        public IViewCommand ChoosePriceTagPrint
        {
            get { return new ActionCommand(obj => { IsLabelPrint = false; IsPriceTagPrint = true; }); }
        }

        public bool IsShowSettingInMain
        {
            get { return isShowSettingInMain; }
            set
            {
                isShowSettingInMain = value;
                RaiseNotifyPropertyChanged("IsShowSettingInMain");
            }
        }

        public string SettingInMainTitle
        {
            get { return settingInMainTitle; }
            set
            {
                settingInMainTitle = value;
                RaiseNotifyPropertyChanged("SettingInMainTitle");
            }
        }

        private void SetSettingInMainTitle()
        {
            SettingInMainTitle = isLabelPrint ? LocalizeExtensions.Localize("设置标签打印模板") : LocalizeExtensions.Localize("设置价签打印模板");
        }

        /// <summary>The key of the template ticked in the panel ("" is the local template).</summary>
        internal string SelectTemplateTag { get; set; }

        /// <summary>
        /// Null until the panel is first opened, which RefreshCheckBox allows for; after that the
        /// whole list is replaced on each opening.
        /// </summary>
        public ObservableCollection<PrintMenuItemViewModel> PrintTemplateList { get; set; }

        private SystemSettingKey TemplateSettingKey
        {
            // Read both when the panel loads and when it confirms, so the saved default belongs to
            // whichever mode is current at that moment.
            get { return isLabelPrint ? SystemSettingKey.ProductTag : SystemSettingKey.FixedProductTag; }
        }

        /// <summary>
        /// Opens the template panel: the local template, then the shop's templates of the mode
        /// (labels labelType 0, price tags labelType 2), the saved default ticked.
        /// </summary>
        public IViewCommand ShowSettingCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // The panel is shown before its rows are built; PrintTemplateList is announced
                    // only at the end.
                    IsShowSettingInMain = true;
                    // Only templates whose labelType matches the mode are listed: 0 for labels, 2
                    // for price tags.
                    short labelType = (short)(isLabelPrint ? 0 : 2);
                    var items = new ObservableCollection<PrintMenuItemViewModel>();
                    // The local template is always the first row, with the empty key and a fixed
                    // size.
                    items.Add(new PrintMenuItemViewModel { KeyTemp = "", TemplateName = LocalizeExtensions.Localize("本地模板"), TemplateSpec = "40×30mm", ParentModel = this });
                    var templates = ObjectsContainer.GetObject<ILabelPrintingTemplateRepository>().GetAllLabelPrintingTemplate();
                    // A null template list is treated as empty, which leaves just the local row.
                    foreach (var temp in (templates ?? Enumerable.Empty<LabelPrintingTemplate>()).Where(t => t.labelType == labelType))
                    {
                        // A specType of 10000 or more carries its own size text. Lower values are
                        // looked up in PosClientContext.SpecTypeArr, and an unknown value yields
                        // null.
                        string spec = temp.specType >= 10000
                            ? temp.specTypeValue
                            : PosClientContext.SpecTypeArr.FirstOrDefault(t => t.SpecType == temp.specType)?.SpecTypeValue;
                        // The size is shown with × in place of * and an mm suffix, so "60*40"
                        // becomes "60×40mm"; a missing size gives an empty string.
                        items.Add(new PrintMenuItemViewModel
                        {
                            KeyTemp = temp.uid.ToString(),
                            TemplateName = temp.title,
                            TemplateSpec = string.IsNullOrEmpty(spec) ? string.Empty : spec.Replace("*", "×") + "mm",
                            ParentModel = this
                        });
                    }
                    string saved = ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(TemplateSettingKey, "");
                    // A saved "0" means the local template, whose row key is "", and any other
                    // saved value is used as the uid key. When that key matches no row, nothing is
                    // ticked.
                    SelectTemplateTag = saved == "0" ? "" : saved;
                    var selected = items.FirstOrDefault(o => o.KeyTemp == SelectTemplateTag);
                    if (selected != null)
                        selected.IsShow = true;
                    // The list is swapped in whole, and the change is raised by hand because the
                    // property setter raises nothing.
                    PrintTemplateList = items;
                    RaiseNotifyPropertyChanged("PrintTemplateList");
                });
            }
        }

        /// <summary>
        /// Keeps the panel single-choice: every row except the one with keyTemp loses its tick, and
        /// the named row is left as it is. A null list is skipped.
        /// </summary>
        internal void RefreshCheckBox(string keyTemp)
        {
            foreach (var item in PrintTemplateList ?? new ObservableCollection<PrintMenuItemViewModel>())
            {
                if (item.KeyTemp != keyTemp)
                    item.IsShow = false;
            }
        }

        public IViewCommand CloseSettingCommand
        {
            // Hides the panel without saving; the next opening reloads the tick from the saved
            // setting.
            get { return new ActionCommand(obj => IsShowSettingInMain = false); }
        }

        /// <summary>Saves the ticked template as the default of the mode ("0" for the local one).</summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // An empty key is stored as "0", the value ShowSettingCommand maps back to the
                    // local template. The third argument is the setting's description, chosen by
                    // mode.
                    ObjectsContainer.GetObject<ISystemSettingRepository>().Set(TemplateSettingKey, string.IsNullOrEmpty(SelectTemplateTag) ? "0" : SelectTemplateTag,
                        isLabelPrint ? "商品标签设置默认模板" : "标价签设置默认模板");
                    IsShowSettingInMain = false;
                });
            }
        }

        /// <summary>One template of the panel.</summary>
        public class PrintMenuItemViewModel : Bindable
        {
            private bool isShow;

            public string KeyTemp { get; set; }
            public string TemplateName { get; set; }
            public string TemplateSpec { get; set; }
            /// <summary>
            /// The menu page that owns the row; a selection is reported back through it.
            /// </summary>
            public LabelPriceTagMainViewModel ParentModel { get; set; }

            public bool IsShow
            {
                get { return isShow; }
                set
                {
                    isShow = value;
                    RaiseNotifyPropertyChanged("IsShow");
                }
            }

            public IViewCommand ItemSelectCommand
            {
                get
                {
                    return new ActionCommand(obj =>
                    {
                        // The row ticks itself, then records its key in the page and clears the
                        // others, so clicking a row that is already ticked leaves it ticked.
                        IsShow = true;
                        ParentModel.SelectTemplateTag = KeyTemp;
                        ParentModel.RefreshCheckBox(KeyTemp);
                    });
                }
            }
        }
    }
}
