/*
 * Handles clicks on product buttons in the supermarket search view. A right click deletes learned
 * mappings between the clicked product's barcode and the names the AI camera last detected, after
 * the cashier confirms. Depending on a system setting, it first asks a service to delete the
 * remote study results and only then deletes the local rows. A left click puts hidden AI scan
 * items back into the visible AI scan list.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Products.AIProduct;
using PeltaLin.ProductModule;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PosTouch.Views {
    public partial class CategoryProductResources : ResourceDictionary {
        public CategoryProductResources() {
            this.InitializeComponent();
        }

        private void btnProduct_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only supermarket builds in search mode react; in any other state the right click is
            // ignored.
            if (PosClientContext.IndustryVersion == IndustryVersion.Supermarket && CategoryProductSelectorViewModel.Current.UseSearchMode)
            {
                if (sender is Button)
                {
                    var repository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                    object context = (sender as Button).DataContext;
                    // Acts only when the AI scan type is SuperMarketAIDVICE and the button is
                    // bound to a ProductNodeViewModel.
                    if (context is ProductNodeViewModel && GlobalProperty.AIScanEnumType == AISettingsEnum.SuperMarketAIDVICE)
                    {
                        var detectList = ProductImageRecognitionCameraViewModel.Current.AIProductScanDetectResult;
                        if (detectList?.Count > 0)
                        {
                            ProductNodeViewModel nodeViewModel = context as ProductNodeViewModel;
                            string sqlWhere = string.Empty;
                            string detectResultParam = string.Empty;
                            foreach (var item in detectList)
                            {
                                // Each detected name is quoted with its single quotes doubled, so
                                // names "A" and "O'B" give "'A','O''B',"; a null name yields ''.
                                detectResultParam += string.Format("'{0}',", item.name?.Replace("'", "''"));
                            }
                            if (detectResultParam.EndsWith(","))
                            {
                                // Drops the trailing comma; detectList is non-empty here, so at
                                // least one entry remains.
                                detectResultParam = detectResultParam.Substring(0, detectResultParam.Length - 1);
                            }
                            // With barcode 690 and the names above, the clause is
                            // clickResult='690' and detectResult in ('A','O''B'); a null barcode
                            // gives clickResult=''.
                            sqlWhere = string.Format("clickResult='{0}' and detectResult in ({1})", nodeViewModel.Product.barcode?.Replace("'", "''"), detectResultParam);
                            var AIrepository = ObjectsContainer.GetObject<IAIProductMappingRepository>(false);
                            var result = AIrepository.GetAllProductMapping(sqlWhere);
                            if (result != null && result.Count() > 0)
                            {
                                if (AppMessageBox.Show($"是否删除AI识别学习【{nodeViewModel.ProductName}】商品？", "提示", "确定", "取消") == System.Windows.Forms.DialogResult.OK)
                                {
                                    if (nodeViewModel.Product != null)
                                    {
                                        // When the AI_NEW_UPLOAD setting equals "1.0", only the
                                        // local mappings are deleted. Otherwise the remote study
                                        // results for the found keys are deleted first.
                                        var newUpload = repository.EqualsValue(SystemSettingKey.AI_NEW_UPLOAD, "1.0");
                                        if (newUpload)
                                        {
                                            DeleteAiProductMappingMethod(sqlWhere);
                                        }
                                        else
                                        {
                                            var services = ObjectsContainer.GetObject<IAIProductMappingServices>(false);
                                            var isOkScanResult = services.DelAIStudyResult(result.Select(t => t.StudyReultKey).ToList());
                                            if (isOkScanResult)
                                            {
                                                // Local rows are deleted only after the service
                                                // reports success, so they are kept when the remote
                                                // call fails.
                                                DeleteAiProductMappingMethod(sqlWhere);
                                            }
                                            else
                                            {
                                                AppMessageBox.Show("删除AI商品上传失败");
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                AppMessageBox.Show("查询不到AI学习商品，无需删除");
                            }
                        }
                        else
                        {
                            AppMessageBox.Show("没有识别到商品，无法删除");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the mappings that match the clause and reports the outcome. On success it
        /// re-fetches the camera image through GetCameraImage, which must be set at that point.
        /// </summary>
        private static void DeleteAiProductMappingMethod(string sqlWhere)
        {
            var AIrepository = ObjectsContainer.GetObject<IAIProductMappingRepository>(false);
            var res = AIrepository.DeleteAIProductMapping(sqlWhere);
            AppMessageBox.Show($"删除{(res ? "成功" : "失败")}");
            if (res && GlobalProperty.AIScanEnumType == AISettingsEnum.SuperMarketAIDVICE)
            {
                ProductImageRecognitionCameraViewModel.Current.GetCameraImage.Invoke();
            }
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            if (PosClientContext.IndustryVersion == IndustryVersion.Supermarket && CategoryProductSelectorViewModel.Current.UseSearchMode)
            {
                var monitorItems = ProductImageRecognitionCameraViewModel.Current.AIHideScanProductNodeItem;
                if (monitorItems?.Count() > 0)
                {
                    // Builds a new list of the visible items with AIDataType 0 followed by all
                    // hidden items, then assigns it; other visible items are left out of the new
                    // list.
                    var exatItems = ProductImageRecognitionCameraViewModel.Current.AIScanProductNodeItem.Where(t => t.AIDataType == 0).ToList();
                    var monitorList = ProductImageRecognitionCameraViewModel.Current.AIHideScanProductNodeItem.ToList();
                    exatItems.AddRange(monitorList);
                    ProductImageRecognitionCameraViewModel.Current.AIScanProductNodeItem = exatItems;
                }
            }
        }
    }
}
