/*
 * Drives two fresh-produce learning flows that share this view model. In the study flow,
 * SearchKeyWords fills a product list, and a node's select command opens the camera page and
 * becomes SelectAIProductNodeViewModel. Captured images collect in SelectAIProductBitmapImages,
 * and SaveCommand writes one mapping and one study-log record for each detected name. In the
 * recognition flow, GetScanTop1ProductList sends an image to the "FreshMode" AI service, takes the
 * highest-scoring name and loads the products already mapped to it. Nodes removed from that list
 * gather in DelMappingProductList until ScanMappingSaveCommand deletes their mappings. Frame, the
 * two pages and NavigationWindowService must be set before any command runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.PluginManage;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.AIModule.ViewModels
{
    /// <summary>生鲜AIVM</summary>
    public class FreshAIManageViewModel : Bindable
    {
        /// <summary>窗口处理服务</summary>
        public INavigationWindowService NavigationWindowService { get; set; }
        /// <summary>框架</summary>
        public FrameEx Frame { get; set; }
        /// <summary>生鲜学习页面</summary>
        public Views.FreshStudyPage FreshStudyPage { get; set; }
        /// <summary>相机搜索</summary>
        public Views.FreshStudyCameraPage FreshStudyCameraPage { get; set; }
        /// <summary>搜索商品</summary>
        public void SearchKeyWords(string keyword)
        {
            // A blank keyword hides the list and replaces it with an empty collection.
            if (string.IsNullOrWhiteSpace(keyword))
            {
                IsShowList = false;
                AIProductNodeList = new System.Collections.ObjectModel.ObservableCollection<AIProductNodeViewModel>();
            }
            // The thread connection scope surrounds the repository call so the query runs against
            // the AppData database, and the using block disposes the connection afterwards.
            using (DBThreadConnection.GetThreadConnection(Databases.AppData))
            {
                var repository = ObjectsContainer.GetObject<IProductRepository>();
                int totalCount = 0;
                // Only the first page, of up to 20 products, is requested.
                var products = repository.GetProductsWithKeyword(keyword, 1, 20, out totalCount);
                // When no product matches, the previous list and IsShowList stay as they were.
                if (products.Count() > 0)
                {
                    AIProductNodeList = new ObservableCollection<AIProductNodeViewModel>(products.Select(t =>
                    {
                        return new AIProductNodeViewModel(t, this);
                    }));
                    // Every matching product becomes a node that holds a reference back to this
                    // view model, so the node's commands can change the selection and the lists
                    // here.
                    IsShowList = AIProductNodeList.Count > 0;
                }
            }
        }
        /// <summary>搜索商品匹配列表</summary>
        public ObservableCollection<AIProductNodeViewModel> AIProductNodeList { get { return aiProductNodeList; } set { aiProductNodeList = value; RaiseNotifyPropertyChanged("AIProductNodeList"); } }
        /// <summary>搜索商品匹配列表</summary>
        private ObservableCollection<AIProductNodeViewModel> aiProductNodeList = new ObservableCollection<AIProductNodeViewModel>();
        /// <summary>是否显示列表</summary>
        private bool isShowList;
        /// <summary>是否显示列表</summary>
        public bool IsShowList { get { return isShowList; } set { isShowList = value; RaiseNotifyPropertyChanged("IsShowList"); } }
        /// <summary>是否显示提示</summary>
        public bool IsShowTip { get; set; } = true;
        /// <summary>图片数</summary>
        private int totalCount;
        /// <summary>图片数</summary>
        public int TotalCount
        {
            get { return totalCount; }
            set
            {
                totalCount = value;
                // IsShowTip is true only when the count is zero or less. Both notifications are
                // raised here because IsShowTip has no notifying setter of its own.
                IsShowTip = (totalCount > 0 ? false : true);
                RaiseNotifyPropertyChanged("TotalCount");
                RaiseNotifyPropertyChanged("IsShowTip");
            }
        }

        /// <summary>选中的商品VM</summary>
        private AIProductNodeViewModel selectAIProductNodeViewModel = new AIProductNodeViewModel();
        /// <summary>当前选中的商品</summary>
        public AIProductNodeViewModel SelectAIProductNodeViewModel { get { return selectAIProductNodeViewModel; } set { selectAIProductNodeViewModel = value; } }
        /// <summary>当前选中商品的拍摄的图片</summary>
        private ObservableCollection<CameraImageViewModel> selectAIProductBitmapImages = new System.Collections.ObjectModel.ObservableCollection<CameraImageViewModel>();
        /// <summary>当前选中商品的拍摄的图片</summary>
        public ObservableCollection<CameraImageViewModel> SelectAIProductBitmapImages { get { return selectAIProductBitmapImages; } set { selectAIProductBitmapImages = value; TotalCount = selectAIProductBitmapImages?.Count ?? 0; RaiseNotifyPropertyChanged("SelectAIProductBitmapImages"); } }
        /// <summary>进入生鲜学习命令</summary>
        public IViewCommand GoFreshStudyPageCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Clearing before navigating means the study page always opens with no
                    // captured images and no selected product.
                    ClearStudyPageData();
                    Frame.Navigate(FreshStudyPage);
                });
            }
        }
        /// <summary>进入生鲜学习拍摄页面命令</summary>
        public IViewCommand GoFreshStudyCameraPageCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // This clears the selection too, which is why a node's select command sets
                    // itself as the selection only after running this command.
                    ClearStudyPageData();
                    Frame.Navigate(FreshStudyCameraPage);
                });
            }
        }
        /// <summary>保存匹配命令</summary>
        public IViewCommand SaveCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // The prompt appears only for an empty collection. A null collection compares
                    // as not equal to 0, goes on to the confirmation, and then fails the Count > 0
                    // check below.
                    if (SelectAIProductBitmapImages?.Count == 0)
                    {
                        MessageBox.Show(NavigationWindowService.CurrentWindow, LocalizeExtensions.Localize("请先拍照", "PeltaLin.AIModule"), LocalizeExtensions.Localize("提示", "PeltaLin.AIModule"), MessageBoxButton.OK);
                        return;
                    }
                        if (MessageBox.Show(NavigationWindowService.CurrentWindow, LocalizeExtensions.Localize("确定保存此次操作吗？", "PeltaLin.AIModule"), LocalizeExtensions.Localize("提示", "PeltaLin.AIModule"), MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        // After confirmation, the save runs only when images exist and a node is
                        // selected.
                        if (SelectAIProductBitmapImages?.Count > 0 && SelectAIProductNodeViewModel != null)
                        {
                            try
                            {
                                var aiProductMappingRepository = ObjectsContainer.GetObject<IAIProductMappingRepository>();
                                var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                                
                                // Images are grouped by their AI-detected name, so each distinct
                                // detection becomes one mapping from that name to the selected
                                // product's barcode.
                                var values = SelectAIProductBitmapImages.GroupBy(t => t.AIScanProductName);
                                foreach (var item in values)
                                {
                                    // The score is the group's average. For example, three images
                                    // named X with scores 0.6, 0.7 and 0.8 give a sum of 2.1 and a
                                    // count of 3, so Score is 0.7.
                                    var score = SelectAIProductBitmapImages.Where(t => t.AIScanProductName == item.Key).Sum(t => t.Score);
                                    var cout = SelectAIProductBitmapImages.Count(t => t.AIScanProductName == item.Key);
                                    PeltaLin.Domain.Objects.AIProductMapping result = new PeltaLin.Domain.Objects.AIProductMapping()
                                    {
                                        Uid = UIdGenerator.CreateNew(),
                                        ClickResultName = SelectAIProductNodeViewModel.ProductName,
                                        ClickResult = SelectAIProductNodeViewModel.CurrentProduct.barcode,
                                        DetectResult = item.Key,
                                        Score = (decimal)score / (decimal)cout,
                                        UserId = Convert.ToInt64(SecurityContext.Account.UserId)
                                    };
                                    // Each mapping is written before its study-log record is
                                    // built, and that record copies ClickResult, DetectResult,
                                    // Score and UserId from it.
                                    aiProductMappingRepository.ModifyAIProductMappingV3(result);
                                    //保存生鲜算法学习记录
                                    AIStudyProductMapping studyProductMapping = new AIStudyProductMapping()
                                    {
                                        ClickCount = 1,     //默认学习次数为1次
                                        ClickResult = result.ClickResult,
                                        DetectResult = result.DetectResult,
                                        HitCount = 1,       //默认命中次数为1次
                                        Score = result.Score,   //匹配商品图片的置信度，例如：0.678
                                        UserId = result.UserId,  //获取操作人的Id
                                        algorithmVersion = systemSettingRepository.GetValue(SystemSettingKey.ProductImageRecognitionServiceAIVersion, "1.0"), //抓拍图片团标版本号
                                        deviceNumber = PosClientContext.DeviceId,     //收银设备机
                                        model = LocalizeExtensions.Localize("生鲜", "PeltaLin.AIModule")
                                    };
                                    // Each detected name gets one study-log record, tagged with
                                    // the configured recognition version (default "1.0") and this
                                    // device's id.
                                    var aiStudyLogRepository = ObjectsContainer.GetObject<IAiStudyLogRepository>();
                                    aiStudyLogRepository.Add(studyProductMapping);
                                }
                                // On success the user sees an alert and returns to the study page.
                                // That navigation also clears the images and the selection through
                                // ClearStudyPageData.
                                InstanceFactory.Current.GetInstance<IMessageController>(null).Alert(LocalizeExtensions.Localize("保存成功", "PeltaLin.AIModule"));
                                GoFreshStudyPageCommand.Execute(null);

                            }
                            catch (Exception ex)
                            {
                                // An exception in any group stops the loop. The user sees the
                                // exception message and the error is logged.
                                InstanceFactory.Current.GetInstance<IMessageController>(null).Alert(LocalizeExtensions.Localize("保存失败：", "PeltaLin.AIModule") + ex.Message);
                                LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("生鲜学习SaveCommand保存出错"), ex);
                            }
                        }
                    }
                });
            }
        }
        /// <summary>清空数据</summary>
        public void ClearStudyPageData()
        {
            // Clearing empties the old collection for any view still bound to it. Setting null
            // runs the setter, which sets TotalCount to 0 through the ?? fallback. The new empty
            // collection then gives 0 again and keeps the property non-null, so IsShowTip becomes
            // true.
            SelectAIProductBitmapImages.Clear();
            SelectAIProductBitmapImages = null;
            SelectAIProductBitmapImages = new ObservableCollection<CameraImageViewModel>();
            // The selection goes back to an empty node with no product.
            SelectAIProductNodeViewModel = new AIProductNodeViewModel();
        }

#region 生鲜识别匹配记录
        /// <summary>匹配总数</summary>
        private int mappingTotalCount;
        /// <summary>匹配总数</summary>
        public int MappingTotalCount
        {
            get { return mappingTotalCount; }
            set
            {
                mappingTotalCount = value;
                // This follows the TotalCount pattern: the tip shows whenever the count is zero or
                // less, and both properties are notified.
                IsShowMappingTip = (mappingTotalCount > 0 ? false : true);
                RaiseNotifyPropertyChanged("MappingTotalCount");
                RaiseNotifyPropertyChanged("IsShowMappingTip");
            }
        }
        /// <summary>
        /// The tip starts visible, so it shows before any recognition result is loaded.
        /// </summary>
        private bool isShowMappingTip = true;
        /// <summary>是否显示提示</summary>
        public bool IsShowMappingTip { get { return isShowMappingTip; } set { isShowMappingTip = value; RaiseNotifyPropertyChanged("IsShowMappingTip"); } }

        /// <summary>匹配的top 1</summary>
        public string ScanTop1Name { get; set; }
        /// <summary>识别匹配的商品</summary>
        private System.Collections.ObjectModel.ObservableCollection<AIProductNodeViewModel> scanMappingProductList = new System.Collections.ObjectModel.ObservableCollection<AIProductNodeViewModel>();
        /// <summary>识别匹配的商品</summary>
        public ObservableCollection<AIProductNodeViewModel> ScanMappingProductList { get { return scanMappingProductList; } set { scanMappingProductList = value; MappingTotalCount = scanMappingProductList.Count; RaiseNotifyPropertyChanged("ScanMappingProductList"); } }
        /// <summary>待删除的匹配商品</summary>
        public ObservableCollection<AIProductNodeViewModel> DelMappingProductList = new ObservableCollection<AIProductNodeViewModel>();
        /// <summary>获取匹配的商品列表</summary>
        /// <param name="bytes">图片数据</param>
        public void GetScanTop1ProductList(byte[] bytes)
        {
            //AI预测
            var aiResults = AIScanProduct(bytes);
            // With no AI result, ScanTop1Name and ScanMappingProductList keep their previous
            // values.
            if (aiResults != null && aiResults.Count > 0)
            {
                // AIScanProduct returns results sorted by descending score, so the first entry is
                // the top-1 detection.
                var model = aiResults.FirstOrDefault();
                if (model != null)
                {
                    if (model != null)
                    {
                        // The top-1 name is stored because ScanMappingSaveCommand uses it as the
                        // detectResult value in its delete filter.
                        ScanTop1Name = model.AIScanProductName;
                        using (DBThreadConnection.GetThreadConnection(Databases.AppData))
                        {
                            var repository = ObjectsContainer.GetObject<IAIProductMappingRepository>();
                            // The repository receives the whole top-1 response model and returns
                            // the products mapped to it.
                            var products = repository.GetAIProductMapping(model)?.ToList();
                            // When nothing is mapped, the previous ScanMappingProductList stays in
                            // place.
                            if (products != null && products.Count > 0)
                            {
                                var nodeList = products.Select(t =>
                                {
                                    return new AIProductNodeViewModel(t, this);
                                });
                                // The setter also updates MappingTotalCount, which hides the empty
                                // tip when nodes are present.
                                ScanMappingProductList = new ObservableCollection<AIProductNodeViewModel>(nodeList);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>保存命令</summary>
        public IViewCommand ScanMappingSaveCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (MessageBox.Show(NavigationWindowService.CurrentWindow, LocalizeExtensions.Localize("确定保存此次操作吗？", "PeltaLin.AIModule"), LocalizeExtensions.Localize("提示", "PeltaLin.AIModule"), MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        // When no node has been removed, confirming does nothing further.
                        if (DelMappingProductList?.Count > 0)
                        {
                            try
                            {
                                // Single quotes in barcodes are doubled so they can sit inside
                                // quoted SQL literals; for example, A'1 becomes A''1.
                                var clickResults = DelMappingProductList.Select(t => t.BarCode?.Replace("'", "''"));
                                // For example, ScanTop1Name apple with removed barcodes 111 and
                                // 222 gives: detectResult = 'apple' and  clickResult in
                                // ('111','222').
                                string strDelSql = string.Format("detectResult = '{0}' and  clickResult in ('{1}')", ScanTop1Name?.Replace("'", "''"), string.Join("','", clickResults));
                                var aiProductMappingRepository = ObjectsContainer.GetObject<IAIProductMappingRepository>();
                                // The filter first reads the matching rows. A delete runs only
                                // when at least one row exists, and the same filter is later
                                // passed to the delete.
                                var list = aiProductMappingRepository.GetAllProductMapping(strDelSql);
                                if (list.Count() > 0)
                                {
                                    //先删除生鲜的识别结果
                                    if (ObjectsContainer.GetObject<ISystemSettingRepository>().EqualsValue(SystemSettingKey.ProductImageRecognitionServiceAIVersion, "1.0", "1.0"))
                                    {
                                        aiProductMappingRepository.DeleteAIProductMapping(strDelSql);
                                    }
                                    else
                                    {
                                        //其他的都先删除算法的识别结果
                                        var result = ObjectsContainer.GetObject<IAIProductMappingServices>()
                                        .DelAIStudyResult(list.Select(t => t.StudyReultKey).ToList());
                                        // Local rows are deleted only after the service reports
                                        // success, so a failed service call leaves them in place.
                                        if (result)
                                        {
                                            //再删除收银的
                                            aiProductMappingRepository.DeleteAIProductMapping(strDelSql);
                                        }
                                        else
                                        {
                                            // When the service call fails, the user sees a failure
                                            // alert and the method returns before the success
                                            // alert.
                                            InstanceFactory.Current.GetInstance<IMessageController>(null).Alert(LocalizeExtensions.Localize("保存失败：", "PeltaLin.AIModule"));
                                            return;
                                        }
                                    }
                                    // The success alert shows only when matching rows were found,
                                    // so a filter that matches nothing ends silently.
                                    InstanceFactory.Current.GetInstance<IMessageController>(null).Alert(LocalizeExtensions.Localize("保存成功", "PeltaLin.AIModule"));
                                }

                            }
                            catch (Exception ex)
                            {
                                InstanceFactory.Current.GetInstance<IMessageController>(null).Alert(LocalizeExtensions.Localize("保存失败：", "PeltaLin.AIModule") + ex.Message);
                                LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("生鲜学习SaveCommand保存出错"), ex);
                            }

                        }

                    }
                });
            }
        }
        /// <summary>清除识别匹配数据</summary>
        public void ClearScanMappingData()
        {
            // Resets the recognition flow. The ScanMappingProductList setter sets
            // MappingTotalCount to 0, which shows the tip again.
            ScanTop1Name = string.Empty;
            ScanMappingProductList = new ObservableCollection<AIProductNodeViewModel>();
            DelMappingProductList = new ObservableCollection<AIProductNodeViewModel>();
        }
        /// <summary>
        /// 预测图片,生鲜算法，不走threshold
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public List<ProductImageRecognitionResponseModel> AIScanProduct(byte[] bytes)
        {
            // The method always returns a list and never null. Null bytes return an empty list
            // without calling the service.
            List<ProductImageRecognitionResponseModel> aiResults = new List<ProductImageRecognitionResponseModel>();
            if (bytes == null)
            {
                return aiResults;
            }
            //AIModule的Service接口
            var aiService = ObjectsContainer.GetObject<IAIProductServices>("FreshMode");
            // The request carries the raw image bytes and a CheckScore of 0.1f.
            AIProductScanRequestModel model = new AIProductScanRequestModel() { CheckScore = 0.1f, Buffer = bytes };
            //预测图片,生鲜算法，不走threshold & 不走shopId
            var response = aiService.FindProduct(model);
            // When Result is false, the empty list is returned. A null ProductAreas also yields an
            // empty list.
            if (response.Result)
            {
                aiResults = response.ProductAreas?.ToList() ?? new List<ProductImageRecognitionResponseModel>();
                if (aiResults != null && aiResults.Any())
                {
                    // Sorting by descending score makes the first element the best match, which
                    // GetScanTop1ProductList relies on.
                    aiResults = aiResults.OrderByDescending(t => t.Score).ToList();
                }
            }

            // Each detected name is logged as JSON together with its score, and this happens even
            // when the list is empty.
            LoggerFactory.GetLogger().InfoAsync(JsonHelper.ToJson(aiResults.Select(t => new {k_identificationGoods = t.AIScanProductName, v_confidenceResults = t.Score })));
            return aiResults;
        }
#endregion
    }
}
