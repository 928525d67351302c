/*
 * Drives the label and price-tag print menu. Its commands move the parent LabelPriceTagViewModel
 * into one print mode, either by opening a filter sub-view first or, for single products, by
 * changing the main view directly. It keeps two mutually exclusive flags for label versus
 * price-tag printing, copies the label flag onto the parent and keeps the settings-panel title in
 * step with both. The settings panel is filled by ShowSettingCommand from stored templates, a row
 * click records the choice through the nested PrintMenuItemViewModel, and ConfirmCommand writes
 * that choice to the system setting for the active mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PosTouch.Views;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using System.Collections.ObjectModel;

namespace PosTouch.ViewModels.Print.LabelPriceTag
{
    public class LabelPriceTagMainViewModel : BaseWinFormViewModel<LabelPriceTagMainViewModel>
    {
        #region 基础数据
        #region 页面父级数据
        /// <summary>
        /// Parent host that every menu command calls into. It must be assigned before IsLabelPrint
        /// is set, because that setter writes the flag straight into it.
        /// </summary>
        public LabelPriceTagViewModel PageViewModel { get; set; }
        #endregion
        #region 页面图片数据

        /// <summary>
        /// 初始化页面图片
        /// </summary>
        private void InitImageSource()
        {
            // The image properties are plain auto-properties that raise no change notice
            // themselves, so each assignment is followed by an explicit notification for the
            // bindings.
            ImgSourceBatch = GetImageSourceWithDefaultResources("Images.Print.Batch.png");
            NotifyPropertyChanged(o => o.ImgSourceBatch);
            ImgSourceDate = GetImageSourceWithDefaultResources("Images.Print.Date.png");
            NotifyPropertyChanged(o => o.ImgSourceDate);
            ImgSourceFlowBill = GetImageSourceWithDefaultResources("Images.Print.FlowBill.png");
            NotifyPropertyChanged(o => o.ImgSourceFlowBill);
            ImgSourcePriceAdjus = GetImageSourceWithDefaultResources("Images.Print.PriceAdjus.png");
            NotifyPropertyChanged(o => o.ImgSourcePriceAdjus);
            ImgSourcePromotion = GetImageSourceWithDefaultResources("Images.Print.Promotion.png");
            NotifyPropertyChanged(o => o.ImgSourcePromotion);
            ImgSourceSingleProduct = GetImageSourceWithDefaultResources("Images.Print.SingleProduct.png");
            NotifyPropertyChanged(o => o.ImgSourceSingleProduct);
        }

        internal static ImageSource GetImageSourceWithDefaultResources(string key)
        {
            // Loads the named resource, casts it to System.Drawing.Bitmap and converts it into a
            // WPF ImageSource. A resource of any other image type makes the cast throw.
            return CommonResourceManager.ConvertBitmapToBitmapImage((System.Drawing.Bitmap)ResourceManager.GetImageWithDefaultResources(key));
        }

        public ImageSource ImgSourceBatch { get; set; }

        public ImageSource ImgSourceDate { get; set; }

        public ImageSource ImgSourceFlowBill { get; set; }

        public ImageSource ImgSourcePriceAdjus { get; set; }

        public ImageSource ImgSourcePromotion { get; set; }

        public ImageSource ImgSourceSingleProduct { get; set; }

        #endregion
        #region 基础命令

        /// <summary>
        /// Each read returns a new ActionCommand. Like the other filter-first commands, it sets
        /// IsShowSubViewFirst and records the target main type but leaves the menu on screen. The
        /// parent swaps in the batch page only when the filter is confirmed, and resets the type to
        /// Main if the filter is cancelled. Batch printing starts from the category filter.
        /// </summary>
        public IViewCommand BatchCommand
        {
            get 
            {
                return new ActionCommand(obj =>
                {
                    PageViewModel.IsShowSubViewFirst = true;
                    PageViewModel.CurrentPageMainType = PrintPriceTagPageEnum.Batch;
                    PageViewModel.ShowSubView(PrintPriceTagSubPageEnum.Category, null);
                });
            }
        }      

        /// <summary>
        /// Same filter-first pattern as BatchCommand, starting from the stock-flow filter.
        /// </summary>
        public IViewCommand StockFlowCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    PageViewModel.IsShowSubViewFirst = true;
                    PageViewModel.CurrentPageMainType = PrintPriceTagPageEnum.StockFlow;
                    PageViewModel.ShowSubView(PrintPriceTagSubPageEnum.StockFlow, null);
                });
            }
        }
        
        /// <summary>
        /// Same filter-first pattern, starting from the creation-date filter.
        /// </summary>
        public IViewCommand CreateDateCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    PageViewModel.IsShowSubViewFirst = true;
                    PageViewModel.CurrentPageMainType = PrintPriceTagPageEnum.CreateDate;
                    PageViewModel.ShowSubView(PrintPriceTagSubPageEnum.CreateDate, null);
                });
            }
        }

        /// <summary>
        /// Same filter-first pattern, starting from the promotion filter.
        /// </summary>
        public IViewCommand PromotionCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    PageViewModel.IsShowSubViewFirst = true;
                    PageViewModel.CurrentPageMainType = PrintPriceTagPageEnum.Promotion;
                    PageViewModel.ShowSubView(PrintPriceTagSubPageEnum.Promotion, null);
                });
            }
        }

        /// <summary>
        /// Unlike the other menu commands, this switches straight to the single-product page with
        /// no filter step, so IsShowSubViewFirst is left as it was.
        /// </summary>
        public IViewCommand SingleProductCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    PageViewModel.ChangeMainView(PrintPriceTagPageEnum.SingleProduct);
                });
            }
        }

        /// <summary>
        /// Same filter-first pattern, starting from the price-schedule filter.
        /// </summary>
        public IViewCommand PriceScheduleCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    PageViewModel.IsShowSubViewFirst = true;
                    PageViewModel.CurrentPageMainType = PrintPriceTagPageEnum.PriceSchedule;
                    PageViewModel.ShowSubView(PrintPriceTagSubPageEnum.PriceSchedule, null);
                });
            }
        }

        /// <summary>
        /// Same filter-first pattern, starting from the product-collect filter.
        /// </summary>
        public IViewCommand ProductCollectCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    PageViewModel.IsShowSubViewFirst = true;
                    PageViewModel.CurrentPageMainType = PrintPriceTagPageEnum.ProductCollect;
                    PageViewModel.ShowSubView(PrintPriceTagSubPageEnum.ProductCollect, null);
                });
            }
        }

        /// <summary>
        /// Backing field that ShowSettingCommand, SetSettingInMainTitle and ConfirmCommand read
        /// directly instead of the property.
        /// </summary>
        private bool isLabelPrint;
        /// <summary>
        /// 标签打印
        /// </summary>
        public bool IsLabelPrint
        {
            get
            {
                return isLabelPrint;
            }

            set
            {
                isLabelPrint = value;
                // Only this flag is copied to the parent, not IsPriceTagPrint. ChangeMainView's
                // default branch reads it, so a rebuilt menu comes back in the same mode.
                PageViewModel.IsLabelPrint = IsLabelPrint;
                SetSettingInMainTitle();
                NotifyPropertyChanged(o => o.IsLabelPrint);
            }
        }

        /// <summary>
        /// The order matters: PageViewModel is assigned before IsLabelPrint because that setter
        /// writes into it. With isMainLabelPrint true, the label setter sets the label title while
        /// the price flag is still false, and then setting IsPriceTagPrint to false leaves that
        /// title in place.
        /// </summary>
        public LabelPriceTagMainViewModel(LabelPriceTagViewModel viewModel , bool isMainLabelPrint)
        {
            InitImageSource();
            PageViewModel = viewModel;
            IsLabelPrint = isMainLabelPrint;
            IsPriceTagPrint = !isMainLabelPrint;
            CloseCommand = new ActionCommand(obj =>
                {
                    // PageViewModel.CloseCommand is read when the command runs, not when it is
                    // built, so the host's close command may be assigned after this view model
                    // exists.
                    PageViewModel.CloseCommand.Execute(null);
                });
        }

        /// <summary>
        /// 价签打印
        /// </summary>
        private bool isPriceTagPrint;
        public bool IsPriceTagPrint
        {
            get
            {
                return isPriceTagPrint;
            }
            set
            {
                // Unlike IsLabelPrint, this flag stays local and is not copied to the parent.
                isPriceTagPrint = value;
                SetSettingInMainTitle();
                NotifyPropertyChanged(o => o.IsPriceTagPrint);
            }
        }

        /// <summary>
        /// 是否显示主界面的设置选中
        /// </summary>
        private bool isShowSettingInMain;
        public bool IsShowSettingInMain
        {
            get
            {
                return isShowSettingInMain;
            }
            set
            {
                isShowSettingInMain = value;
                // True shows the template settings panel. ShowSettingCommand sets it, and
                // CloseSettingCommand and ConfirmCommand clear it.
                NotifyPropertyChanged(o => o.IsShowSettingInMain);
            }
        }

        /// <summary>
        /// 是否当前版本只有能显示标签打印
        /// </summary>
        public bool IsOnlyLabelPrint
        {
            get
            {
                // Evaluated from PosClientContext on every read and true for six IndustryVersion
                // values. Nothing here raises a change notice for it.
                return PosClientContext.IndustryVersion == IndustryVersion.Silver
                    || PosClientContext.IndustryVersion == IndustryVersion.Gold
                    || PosClientContext.IndustryVersion == IndustryVersion.Supermarket
                    || PosClientContext.IndustryVersion == IndustryVersion.ChineseBBQ
                    || PosClientContext.IndustryVersion == IndustryVersion.WesternBBQ
                    || PosClientContext.IndustryVersion == IndustryVersion.KoreanBBQ;
            }
        }

        /// <summary>
        /// 选中的本地模板标记
        /// </summary>
        internal string SelectTemplateTag {get;set;}

        /// <summary>
        /// One row of the template settings list. KeyTemp holds the template uid as text, or an
        /// empty string for the fixed local-template row, and IsShow marks the row that is picked.
        /// </summary>
        public class PrintMenuItemViewModel : BaseWinFormViewModel<PrintMenuItemViewModel>
        {
            public string KeyTemp { get; set; }
            public string TemplateName { get; set; }
            public string TemplateSpec { get; set; }
            private bool isShow;
            public bool IsShow
            {
                get
                {
                    return isShow;
                }
                set
                {
                    isShow = value;
                    NotifyPropertyChanged(o => o.IsShow);
                }
            }

            public LabelPriceTagMainViewModel ParentModel { get; set; }

            public IViewCommand ItemSelectCommand
            {
                get
                {
                    return new ActionCommand(obj =>
                    {
                        // Marks this row, stores its key on the parent and clears every row with a
                        // different key. Nothing is saved until ConfirmCommand runs.
                        IsShow = true;
                        ParentModel.SelectTemplateTag = KeyTemp;
                        ParentModel.RefreshCheckBox(KeyTemp);
                    });
                }
            }
        }
        private string settingInMainTitle;
        public string SettingInMainTitle
        {
            get
            {
                return settingInMainTitle;
            }
            set
            {
                settingInMainTitle = value;
                NotifyPropertyChanged(o => o.SettingInMainTitle);
            }
        }
        public ObservableCollection<PrintMenuItemViewModel> PrintTemplateList { get; set; }
        /// <summary>
        /// Private, yet callable from the nested row class. It does nothing when the list is null
        /// or empty. Rows whose key equals the chosen key are not touched, so the clicked row stays
        /// marked.
        /// </summary>
        private void RefreshCheckBox(string keyTemp)
        {
            if (PrintTemplateList == null || PrintTemplateList.Count == 0)
                return;
            foreach (var pm in PrintTemplateList)
            {
                if (pm.KeyTemp != keyTemp)
                    pm.IsShow = false;
            }
        }
        #endregion
        #endregion
        #region 页面命令

        public IViewCommand CloseCommand { get; set; }

        /// <summary>
        /// 选中标签打印单选框
        /// </summary>
        public IViewCommand ChooseLabelPrint
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // The title is set twice here: setting IsLabelPrint while isPriceTagPrint is
                    // still true briefly gives the price-tag title, and clearing IsPriceTagPrint
                    // then sets the label title.
                    IsLabelPrint = true;
                    IsPriceTagPrint = false;
                });
            }
        }

        /// <summary>
        /// 选中价签打印单选框
        /// </summary>
        public IViewCommand ChoosePriceTagPrint
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    IsLabelPrint = false;
                    IsPriceTagPrint = true; 
                });
            }
        }

        /// <summary>
        /// 显示模板选择界面
        /// </summary>
        public IViewCommand ShowSettingCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Rebuilds the whole list on each call. The label branch runs only when
                    // isLabelPrint is true; otherwise price-tag templates are listed, which also
                    // happens when both flags are false.
                    IsShowSettingInMain = true;
                    var labelPrintingTemplateRepository = ObjectsContainer.GetObject<ILabelPrintingTemplateRepository>();
                    var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                    //获取选中的模板数据
                    var AllPrintTemplateList = new List<LabelPrintingTemplate>();
                    string specTypeValue = string.Empty;
                    var itemList = new ObservableCollection<PrintMenuItemViewModel>();
                    if (isLabelPrint)
                    {
                        // Label mode keeps templates with labelType 0 and puts a fixed local entry
                        // first, with an empty key and a 40×30mm spec.
                        AllPrintTemplateList = labelPrintingTemplateRepository.GetAllLabelPrintingTemplate().Where(t => t.labelType == 0).ToList();
                        itemList.Add(new PrintMenuItemViewModel()
                        {
                            KeyTemp = "",
                            TemplateName = "本地模板",
                            TemplateSpec = "规格:40×30mm",
                            ParentModel = this
                        });
                        //获取打印模板列表
                        foreach (var temp in AllPrintTemplateList)
                        {
                            var item = new PrintMenuItemViewModel();
                            item.KeyTemp = temp.uid.ToString();
                            // specType 10000 carries its own size text. Any other code is looked
                            // up in PosClientContext.SpecTypeArr, with an empty string when no
                            // entry matches.
                            if (temp.specType == 10000)
                                specTypeValue = temp.specTypeValue;
                            else
                                specTypeValue = PosClientContext.SpecTypeArr.FirstOrDefault(T => T.SpecType == temp.specType)?.SpecTypeValue ?? "";
                            // "*" becomes "×" and "mm" is appended, so "40*30" is shown as
                            // "40×30mm".
                            specTypeValue = specTypeValue.Replace("*", "×") + "mm";
                            item.TemplateName = temp.title;
                            item.TemplateSpec = "规格:" + (string.IsNullOrEmpty(specTypeValue) ? "" : specTypeValue);
                            item.ParentModel = this;
                            itemList.Add(item);
                        }
                        // The stored label key is matched against the row keys. Because the local
                        // entry has an empty key, an empty stored value selects it, and a key with
                        // no matching row leaves every row unmarked.
                        SelectTemplateTag = systemSettingRepository.GetValue(SystemSettingKey.SettingLabeImageTemplateKey, "");
                        var selectedItem = itemList.FirstOrDefault(o => o.KeyTemp == SelectTemplateTag);
                        if (selectedItem != null)
                            selectedItem.IsShow = true;
                    }
                    else
                    {
                        // Price-tag mode keeps labelType 2 templates. Its local entry has no spec
                        // text, and both specType 10000 and 10001 use the template's own size
                        // text.
                        AllPrintTemplateList = labelPrintingTemplateRepository.GetAllLabelPrintingTemplate().Where(t => t.labelType == 2).ToList();
                        itemList.Add(new PrintMenuItemViewModel()
                        {
                            KeyTemp = "",
                            TemplateName = "本地模板",
                            ParentModel = this
                        });
                        //获取打印模板列表
                        foreach (var temp in AllPrintTemplateList)
                        {
                            var item = new PrintMenuItemViewModel();
                            item.KeyTemp = temp.uid.ToString();
                            if (temp.specType == 10000 || temp.specType == 10001)
                                specTypeValue = temp.specTypeValue;
                            else
                                specTypeValue = PosClientContext.SpecTypeArr.FirstOrDefault(T => T.SpecType == temp.specType)?.SpecTypeValue ?? "";
                            specTypeValue = specTypeValue.Replace("*", "×") + "mm";
                            item.TemplateName = temp.title;
                            item.TemplateSpec = "规格:" + (string.IsNullOrEmpty(specTypeValue) ? "" : specTypeValue);
                            item.ParentModel = this;
                            itemList.Add(item);
                        }
                        // Restores the selection the same way as label mode, but reads the
                        // price-tag setting key.
                        SelectTemplateTag = systemSettingRepository.GetValue(SystemSettingKey.SettingPriceImageTemplateKey, "");
                        var selectedItem = itemList.FirstOrDefault(o => o.KeyTemp == SelectTemplateTag);
                        if (selectedItem != null)
                            selectedItem.IsShow = true;
                    }
                    // The collection is replaced rather than edited in place, so the change notice
                    // is needed for the view to rebind to the new list.
                    PrintTemplateList = itemList;
                    NotifyPropertyChanged(o => o.PrintTemplateList);
                });
            }
        }

        /// <summary>
        /// The two checks are separate ifs. When both flags are true the price-tag title wins, and
        /// when both are false the title keeps its previous value.
        /// </summary>
        private void SetSettingInMainTitle()
        {
            if (isLabelPrint)
                SettingInMainTitle = "设置标签打印模板".Localize();
            if (isPriceTagPrint)
                SettingInMainTitle = "设置价签打印模板".Localize();
        }
        /// <summary>
        /// 关闭
        /// </summary>
        public IViewCommand CloseSettingCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Hides the panel without saving. SelectTemplateTag keeps the clicked key
                    // until the panel is reopened, which reloads the key from settings.
                    IsShowSettingInMain = false;
                });
            }
        }

        /// <summary>
        /// 确定
        /// </summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Saves the picked key, which is empty for the local entry, under the label or
                    // the price-tag setting depending on isLabelPrint, then hides the panel.
                    var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                    if (isLabelPrint)
                        systemSettingRepository.Set(SystemSettingKey.SettingLabeImageTemplateKey, SelectTemplateTag,"商品标签设置默认模板");
                    else
                        systemSettingRepository.Set(SystemSettingKey.SettingPriceImageTemplateKey, SelectTemplateTag,"标价签设置默认模板");
                    IsShowSettingInMain = false;
                });
            }
        }
        #endregion
    }
}
