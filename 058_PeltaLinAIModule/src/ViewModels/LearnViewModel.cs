/*
 * Shows learned images grouped by product, page by page through a ViewPager, with an optional
 * keyword filter. The pager calls Load for each page. Load takes the V4 path for fresh, retail,
 * baking, plate and dishes scan types and the V3 path otherwise. The V3 path asks the knowledge
 * service for one page and its total. The V4 path fetches every image ID, looks up products for
 * the derived barcodes, pages the products and builds one group per product.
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
    public class LearnViewModel : Bindable
    {
        /// <summary>
        /// Set while a V4 load runs; a call that sees it set returns an empty collection. Because
        /// the lock is reentrant, this flag also stops a nested load on the same thread.
        /// </summary>
        private bool isLoad = false;
        private string keyWord;
        private string loadTxt = "已学习列表".Localize("PeltaLin.AIModule");
        private int countImages;
        private ViewPager<AIProductImageGroup> imageGroups;
        private readonly object lockObj = new object();
        public LearnViewModel()
        {
            // The pager is wired to Load with a page size of 9 and starts on page 1.
            imageGroups = new ViewPager<AIProductImageGroup>();            imageGroups.LoadPage = Load;            imageGroups.PageSize = 9;            imageGroups.CurrentPageNum = 1;
        }
        public bool IsBakingPlateAIV4 => GlobalProperty.AIScanEnumType == AISettingsEnum.AIPlateDllV4 || GlobalProperty.AIScanEnumType == AISettingsEnum.AIDishesDllV4 || GlobalProperty.AIScanEnumType == AISettingsEnum.AIBakingDllV4;

        private bool IsFreshRetailAIV4 => GlobalProperty.AIScanEnumType == AISettingsEnum.AIFreshDllV4 || GlobalProperty.AIScanEnumType == AISettingsEnum.AIRetailDllV4;        public IEnumerable<AIProductImageGroup> Load(ViewPager<AIProductImageGroup> viewPager)
        {
            // Fresh and retail types share the V4 path with baking, plate and dishes; they differ
            // only in the image folder BulidImageGroup reads.
            if (IsBakingPlateAIV4 || IsFreshRetailAIV4)
            {
                return LoadAIImagesV4(viewPager);
            }
            return LoadImageListV3(viewPager);
        }

        private IEnumerable<AIProductImageGroup> LoadImageListV3(ViewPager<AIProductImageGroup> viewPager)
        {
            int totalcount = 0;
            // Paging and keyword filtering happen inside the service, and totalcount becomes the
            // pager's DatasCount.
            var imgs = AIProductKnowledgeServices.Current.LoadData(KeyWord, viewPager.CurrentPageNum, viewPager.PageSize, out totalcount);
            var imageGroups = new ObservableCollection<AIProductImageGroup>();
            foreach (var img in imgs)
            {
                // Images are grouped by barcode in the order returned, so a group only gathers
                // images from this page. Each group gets the new collection as its parent so it
                // can remove itself when emptied.
                var imageGroup = imageGroups.FirstOrDefault(o => o.Barcode == img.Barcode);
                if (imageGroup == null)
                {
                    imageGroup = new AIProductImageGroup(imageGroups)
                    {
                        Barcode = img.Barcode,
                        Name = img.Name
                    };
                    imageGroup.Images = new ObservableCollection<AIProductKnowledgeModel>();
                    imageGroups.Add(imageGroup);
                }
                imageGroup.Images.Add(new AIProductImageViewModel(img, imageGroup));
            }
            viewPager.DatasCount = totalcount;
            return imageGroups;
        }
        private IEnumerable<AIProductImageGroup> LoadAIImagesV4(ViewPager<AIProductImageGroup> viewPager)
        {
            var imageGroups = new ObservableCollection<AIProductImageGroup>();
            if (isLoad)
            {
                return imageGroups;
            }
            lock (lockObj)
            {
                isLoad = true;
                try
                {
                // Stays 0 when the service fails or returns no IDs, so the pager then holds an
                // empty list with a total of 0.
                int datasCount = 0;
                var currentAIProductScanResponseModel = AIRecognitionServiceFactory.Create().AIGetImageIds();
                if (currentAIProductScanResponseModel.Result)
                {
                    if (currentAIProductScanResponseModel.ScanResultNameList != null && currentAIProductScanResponseModel.ScanResultNameList.Count > 0)
                    {
                        var imageList = currentAIProductScanResponseModel.ScanResultNameList;
                        // Counts every learned image ID, including IDs whose barcode has no
                        // product.
                        CountImages = imageList.Count;
                        // Each ID's barcode is the text before its last underscore, so "a_b_2"
                        // gives "a_b". Duplicates collapse, so each product is looked up once.
                        var productIdList = imageList.Select(t => t.Substring(0, t.LastIndexOf('_'))).Distinct().ToList();
                        var productServices = ObjectsContainer.GetObject<IProductRepository>();
                        IEnumerable<Product> products = new List<Product>();
                        // Without a keyword, all products for those barcodes are fetched; with a
                        // keyword, the repository also receives it to narrow the result.
                        if (string.IsNullOrWhiteSpace(KeyWord))
                        {
                            products = productServices.GetProducts(productIdList.ToArray());
                            if (products != null && products.Count() > 0)
                            {
                                datasCount = products != null ? products.Count() : 0;
                                // Paging is by product, not by image: with PageSize 9 and page 3,
                                // products 19 to 27 are used. DatasCount is the product count, so
                                // the pager's page total is based on products.
                                var productList = products.Skip((viewPager.CurrentPageNum - 1) * viewPager.PageSize).Take(viewPager.PageSize).ToList();
                                if (productList != null && productList.Count > 0)
                                {
                                    foreach (var item in productList)
                                    {
                                        BulidImageGroup(imageGroups, imageList, item);
                                    }
                                }
                            }
                            else
                            {
                                LoggerFactory.GetLogger().DebugAsync("[AI学习]已学习的商品不存在".Localize());
                            }
                        }
                        else
                        {
                            products = productServices.GetProducts(KeyWord, productIdList.ToArray());
                            datasCount = products.Count();
                            var productList = products.Skip((viewPager.CurrentPageNum - 1) * viewPager.PageSize).Take(viewPager.PageSize).ToList();
                            if (products != null && products.Count() > 0)
                            {
                                foreach (var item in productList)
                                {
                                    BulidImageGroup(imageGroups, imageList, item);
                                }
                            }
                        }
                    }
                }
                // The page is written into the pager here as well as returned to it.
                viewPager.Items = imageGroups;
                viewPager.DatasCount = datasCount;
                isLoad = false;
                return imageGroups;
                }
                finally
                {
                    isLoad = false;
                }
            }
        }
        private void BulidImageGroup(ObservableCollection<AIProductImageGroup> imgGroups, List<string> imageList, Product item)
        {

            // One group per product fullBarcode, named after the product.
            var imageGroup = imgGroups.FirstOrDefault(o => o.Barcode == item.fullBarcode);
            if (imageGroup == null)
            {
                imageGroup = new AIProductImageGroup(imgGroups)
                {
                    Barcode = item.fullBarcode,
                    Name = item?.name
                };
                imageGroup.Images = new ObservableCollection<AIProductKnowledgeModel>();
                imgGroups.Add(imageGroup);
            }
            var currentImgIdentityId = item.fullBarcode + "_";
            // The trailing underscore keeps barcode "12" from taking images of "123". Bytes are
            // read from OAIRecognizer, or TAIRecognizer for baking, plate and dishes; a missing
            // file leaves ImageBuffer unset.
            foreach (var img in imageList.Where(t => t.StartsWith(currentImgIdentityId)))
            {
                AIProductKnowledgeModel aIProductKnowledgeModel = new AIProductKnowledgeModel()
                {
                    Barcode = item.fullBarcode,
                    IdentityId = img,
                    Name = item?.name
                };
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
        public string KeyWord
        {
            get
            {
                return keyWord;
            }
            set
            {
                // Each keyword change puts the pager back on page 1, so a new filter starts from
                // its first page.
                keyWord = value;                ImageGroups.CurrentPageNum = 1;                RaiseNotifyPropertyChanged("KeyWord");
            }
        }
        public string LoadTxt
        {
            get
            {
                return loadTxt;
            }
            set
            {
                loadTxt = value;
                RaiseNotifyPropertyChanged("LoadTxt");
            }
        }
        public int CountImages
        {
            get
            {
                return countImages;
            }
            set
            {
                countImages = value;
                RaiseNotifyPropertyChanged(nameof(CountImages));
            }
        }

        public ViewPager<AIProductImageGroup> ImageGroups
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
        /// <summary>
        /// The sync button is always hidden. ShowTipText uses the scan type label for V4 types, and
        /// otherwise the manage version: 2 gives the cloud label and anything else gives the local
        /// label.
        /// </summary>
        public bool IsShowSyncButton => false;        public string ShowTipText
        {
            get
            {
                var showText = string.Empty;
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
    }
}
