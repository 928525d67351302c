/*
 * Lists, page by page, learned image groups whose barcode has no matching product, and deletes
 * them from the recognition service. LoadAIImagesV4 fetches every image ID and derives a barcode
 * from each. It keeps the barcodes the product repository does not return and groups their images
 * through BulidImageGroup. It then publishes one page into ImageGroups and the total into
 * DatasCount. Setting CurrentPageNum triggers a load, and both delete paths reload afterwards;
 * deletes search the ID list kept from the most recent load.
 */
using Newtonsoft.Json;
using PeltaLin.AIModule.Views.LearnViews;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace PeltaLin.AIModule.ViewModels
{
    public class LearnInvalidViewModel : Bindable
    {
        /// <summary>
        /// Set while a load runs; a call that sees it set returns an empty collection at once.
        /// Because the lock is reentrant, this flag is what stops a load started from inside
        /// another load on the same thread.
        /// </summary>
        private bool isLoad = false;
        private ObservableCollection<AIProductImageGroup> imageGroups;
        private int datasCount;
        /// <summary>
        /// All image IDs from the last successful load; DeleteBarCodeGroup selects the IDs to
        /// delete from this list.
        /// </summary>
        private List<string> aiImageList = new List<string>();
        /// <summary>
        /// Distinct barcode prefixes of aiImageList from the last load, before filtering out those
        /// that have products.
        /// </summary>
        private List<string> aiBarCodeGroupList = new List<string>();
        private readonly object lockObj = new object();
        public LearnInvalidViewModel()
        {

        }
        /// <summary>
        /// True for the plate, dishes and baking scan types, for which BulidImageGroup reads image
        /// files from the TAIRecognizer folder instead of OAIRecognizer.
        /// </summary>
        public bool IsBakingPlateAIV4 => GlobalProperty.AIScanEnumType == AISettingsEnum.AIPlateDllV4 || GlobalProperty.AIScanEnumType == AISettingsEnum.AIDishesDllV4 || GlobalProperty.AIScanEnumType == AISettingsEnum.AIBakingDllV4;      private IEnumerable<AIProductImageGroup> LoadAIImagesV4(int currentPageNum)
        {
            var newImageGroups = new ObservableCollection<AIProductImageGroup>();
            if (isLoad)
            {
                return newImageGroups;
            }
            lock (lockObj)
            {
                // The flag is cleared on every path, including when an exception is thrown inside
                // the lock.
                isLoad = true;
                try
                {
                var currentAIProductScanResponseModel = AIRecognitionServiceFactory.Create().AIGetImageIds();
                if (currentAIProductScanResponseModel != null && currentAIProductScanResponseModel.Result)
                {
                    if (currentAIProductScanResponseModel.ScanResultNameList != null && currentAIProductScanResponseModel.ScanResultNameList.Count > 0)
                    {
                        aiImageList = currentAIProductScanResponseModel.ScanResultNameList;
                        // The barcode is the text before the last underscore, so an ID "a_b_2"
                        // gives "a_b"; an ID with no underscore makes LastIndexOf return -1 and
                        // Substring throw, and the finally block still clears the flag.
                        var newImageList = aiImageList.Select(t => t.Substring(0, t.LastIndexOf('_')));
                        if (newImageList != null && newImageList.Count() > 0)
                        {
                            aiBarCodeGroupList = newImageList.Distinct().ToList();
                            var productServices = ObjectsContainer.GetObject<IProductRepository>();
                            IEnumerable<Product> products = new List<Product>();
                            if (aiBarCodeGroupList != null && aiBarCodeGroupList.Count > 0)
                            {
                                // Only barcodes for which no product has an exactly equal
                                // fullBarcode get a group, which is what marks them as invalid
                                // entries.
                                products = productServices.GetProducts(aiBarCodeGroupList.ToArray());
                                foreach (var item in aiBarCodeGroupList)
                                {
                                    var newproduct = products.FirstOrDefault(t => t.fullBarcode == item);
                                    if (newproduct == null)
                                    {
                                        BulidImageGroup(newImageGroups, aiImageList, item);
                                    }
                                }
                            }

                            // DatasCount counts invalid groups, not images. With PageSize 9 and
                            // CurrentPageNum 2 the page skips 9 groups and takes groups 10 to 18;
                            // a page past the end yields an empty list.
                            DatasCount = newImageGroups.Count;                            var imageGroupList = newImageGroups.Skip((CurrentPageNum - 1) * PageSize).Take(PageSize).ToList();
                            ImageGroups = new ObservableCollection<AIProductImageGroup>(imageGroupList);
                        }
                        else
                        {
                            LoggerFactory.GetLogger().DebugAsync("[AI学习列表]获取newImageList对象为空".Localize());
                        }
                    }
                    else
                    {
                        LoggerFactory.GetLogger().DebugAsync("[AI学习列表]获取AIGetImageIds对象为空".Localize());
                    }
                }
                else
                {
                    LoggerFactory.GetLogger().DebugAsync("[AI学习列表]获取AIGetImageIds对象为空".Localize());
                }
                // The full unpaged set of groups is returned, while only the current page goes
                // into ImageGroups. When the fetch fails or returns no IDs, ImageGroups and
                // DatasCount keep their previous values.
                return newImageGroups;
                }
                finally
                {
                    isLoad = false;
                }
            }
        }

        public void DeleteBarCodeGroup(string barCodeGroup)
        {
            try
            {
                // Matching on the barcode plus an underscore keeps "12" from also selecting IDs of
                // barcode "123". The result of each AIDelete is not checked; the reload afterwards
                // shows what is left.
                var heldIdLists = aiImageList.Where(t => t.StartsWith(barCodeGroup + "_"));
                foreach (var item in heldIdLists)
                {
                    var currentproducted = new AIProductScanRequestModel();
                    currentproducted.IdentityId = item;
                    var deleteResutl = AIRecognitionServiceFactory.Create().AIDelete(currentproducted);
                }
                // Reloading refreshes aiImageList, ImageGroups and DatasCount; any exception from
                // the deletes or the reload is logged here and not rethrown.
                LoadAIImagesV4(CurrentPageNum);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("AI删除无效数据出错".Localize(), ex);
            }
        }        private void BulidImageGroup(ObservableCollection<AIProductImageGroup> imgGroups, List<string> imageList, string aiBarCode)
        {
            // Reuses an existing group for the barcode or adds a new one. The new group takes the
            // barcode as its name because no product exists to name it.
            var imageGroup = imgGroups.FirstOrDefault(o => o.Barcode == aiBarCode);
            if (imageGroup == null)
            {
                imageGroup = new AIProductImageGroup(imgGroups)
                {
                    Barcode = aiBarCode,
                    Name = aiBarCode
                };
                imageGroup.Images = new ObservableCollection<AIProductKnowledgeModel>();
                imgGroups.Add(imageGroup);
            }
            var currentImgIdentityId = aiBarCode + "_";
            foreach (var img in imageList.Where(t => t.StartsWith(currentImgIdentityId)))
            {
                AIProductKnowledgeModel aIProductKnowledgeModel = new AIProductKnowledgeModel()
                {
                    Barcode = aiBarCode,
                    IdentityId = img,
                    Name = aiBarCode
                };
                // Image bytes come from the recognizer images folder under the application base
                // directory; if the file is missing the item keeps no ImageBuffer but is still
                // listed.
                var currentPathStr = AppDomain.CurrentDomain.BaseDirectory + @"OAIRecognizer\images\" + img;
                
                if (IsBakingPlateAIV4)
                { 
                    currentPathStr = AppDomain.CurrentDomain.BaseDirectory + @"TAIRecognizer\images\" + img;
                }
                if (File.Exists(currentPathStr))
                {
                    byte[] bytes = File.ReadAllBytes(currentPathStr);
                    aIProductKnowledgeModel.ImageBuffer = bytes;
                }
                imageGroup.Images.Add(new AIProductImageViewModel(aIProductKnowledgeModel, imageGroup));
            }
        }
        /// <summary>
        /// Holds only the current page; each load replaces the whole collection instead of editing
        /// it, which raises one change notification.
        /// </summary>
        public ObservableCollection<AIProductImageGroup> ImageGroups
        {
            get
            {
                return imageGroups;
            }
            set
            {
                imageGroups = value;
                RaiseNotifyPropertyChanged("ImageGroups");
            }
        }
        private int pageSize = 9;
        public int PageSize
        {
            get
            {
                return pageSize;
            }
            set
            {
                pageSize = value;
                RaiseNotifyPropertyChanged("PageSize");
            }
        }
        private int currentPageNum = 1;
        public int CurrentPageNum
        {
            get
            {
                return currentPageNum;
            }
            set
            {
                currentPageNum = value;
                // The load runs before the change notification, so listeners see the new page
                // number after ImageGroups and DatasCount are already updated.
                LoadAIImagesV4(currentPageNum);
                RaiseNotifyPropertyChanged(nameof(CurrentPageNum));
            }
        }
        public int DatasCount
        {
            get
            {
                return datasCount;
            }
            set
            {
                datasCount = value;
                RaiseNotifyPropertyChanged(nameof(DatasCount));
            }
        }
        public string ShowTipText
        {
            get
            {
                var showText = string.Empty;
                // V4 scan types show a label for their type. Any other type falls back to the
                // manage version: 2 gives the cloud label, and 1 or any other value gives the
                // local label.
                if (GlobalProperty.AIScanEnumType == AISettingsEnum.AIFreshDllV4)
                {
                    showText = "生鲜识别4.0".Localize("PeltaLin.AIModule");
                }
                else if (GlobalProperty.AIScanEnumType == AISettingsEnum.AIRetailDllV4)
                {
                    showText = "零食识别4.0".Localize("PeltaLin.AIModule");
                }
                else if (GlobalProperty.AIScanEnumType == AISettingsEnum.AIBakingDllV4)
                {
                    showText = "烘焙识别4.0".Localize("PeltaLin.AIModule");
                }
                else if (GlobalProperty.AIScanEnumType == AISettingsEnum.AIDishesDllV4)
                {
                    showText = "菜品识别4.0".Localize("PeltaLin.AIModule");
                }
                else if (GlobalProperty.AIScanEnumType == AISettingsEnum.AIPlateDllV4)
                {
                    showText = "餐盘识别4.0".Localize("PeltaLin.AIModule");
                }
                else
                {
                    var aiMangeVersion = AIProductKnowledgeServices.Current.AIManageVersion;
                    switch (aiMangeVersion)
                    {
                        case 1:
                            showText = "本地模式".Localize("PeltaLin.AIModule");
                            break;
                        case 2:
                            showText = "云端统一管理模式".Localize("PeltaLin.AIModule");
                            break;
                        default:
                            showText = "本地模式".Localize("PeltaLin.AIModule");
                            break;
                    }
                }
                return showText;
            }
        }
        /// <summary>
        /// 清空
        /// </summary>
        public IViewCommand DeleteAllCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // The prompt speaks of the current page because only the groups held in
                    // ImageGroups are deleted.
                    if (InstanceFactory.Current.GetInstance<IMessageController>().OKCancel("是否确定删除当前页无效数据？".Localize("PeltaLin.AIModule")) != MessageBoxResult.OK)
                    {
                        return;
                    }
                    if (ImageGroups != null && ImageGroups.Count > 0)
                    {
                        // foreach reads ImageGroups once. Each DeleteBarCodeGroup call reloads and
                        // replaces the property without disturbing this loop, which keeps walking
                        // the page captured at the start; one more load follows the loop.
                        foreach (var item in ImageGroups)
                        {
                            DeleteBarCodeGroup(item.Barcode);
                        }
                        LoadAIImagesV4(CurrentPageNum);
                    }
                });
            }
        }
    }
}
