/*
 * Collects a product photo for AI training: it derives a storage path and file name from the store
 * account and the products' barcodes, then writes a Pascal VOC-style XML annotation that lists
 * each product box. GetImageInfoXml calls FormatPath first, so ImageName and XmlFileName are set
 * before the XML is built, and both keep any name already assigned by SetImageName or a caller.
 * Automatic, manually deleted, replaced and manually added objects are each written through their
 * own per-item template.
 */
using Newtonsoft.Json;
using PeltaLin.Core.Json;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    public class CollectProductImage: CollectAIImage
    {
        public CollectProductImage(byte[] buffer) : base(buffer)
        {
            Floder = "collect";
        }

        /// <summary>
        /// Starts empty, so GetImageInfoXml returns an empty string rather than failing when
        /// nothing was recognized; assigning null gives the same empty result there.
        /// </summary>
        public IEnumerable<ProductImageRecognitionResponseModel> ProductAreaInfos { get; set; } = new List<ProductImageRecognitionResponseModel>();

        public string XmlFileName { get; set; }

        /// <summary>
        /// Sets a name like {key}_yyyyMMddHHmmss.jpg, at one-second resolution, which FormatPath
        /// then keeps instead of building one from barcodes.
        /// </summary>
        public void SetImageName(string key)
        {
            ImageName = $"{key}_{DateTime.Now.ToString("yyyyMMddHHmmss")}.jpg";
        }

        public IEnumerable<Product> Products { get; set; }

        public override string FormatPath()
        {
            var storeName = SecurityContext.Account.Account.ToLower();
            // Fills ImagePath only when it is empty, so a path set earlier survives; the date part
            // is the day of the first call.
            if (string.IsNullOrEmpty(ImagePath))
                ImagePath = $"/images/{Floder}/{storeName}/{DateTime.Now.ToString("yyyyMMdd")}/";

            var productBarCodeList = "";
            // Barcodes from Products take priority; without them the recognized areas' Barcode
            // values are used, which relies on ProductAreaInfos not being null.
            if (Products != null && Products.Any())
            {
                productBarCodeList = string.Join("_", Products.Select(o => o.fullBarcode));
            }
            else
            {
                productBarCodeList = string.Join("_", ProductAreaInfos.Select(o => o.Barcode));
            }
            // Builds a name only when none exists: products 111 and 222 give
            // 111_222_yyyyMMddHHmmss.jpg, while no products and no areas give _yyyyMMddHHmmss.jpg.
            if (string.IsNullOrEmpty(ImageName))
            {
                ImageName = $"{productBarCodeList}_{DateTime.Now.ToString("yyyyMMddHHmmss")}.jpg";
            }
            if (string.IsNullOrEmpty(XmlFileName))
            {
                // Derived from ImageName by replacing every .jpg with .xml, so 111_222_t.jpg
                // becomes 111_222_t.xml.
                XmlFileName = ImageName.Replace(".jpg",".xml");
            }

            return ImagePath + ImageName;
        }

        /// <summary>
        /// Builds the annotation XML: areas named in the remove and replace lists are dropped from
        /// the automatic set and re-emitted with their own templates, and added areas are appended
        /// last.
        /// </summary>
        public string GetImageInfoXml(List<ProductImageRecognitionResponseModel> removeProductAreas,
            List<ProductImageRecognitionResponseModel> replaceProductAreas,
            List<ProductImageRecognitionResponseModel> addProductAreas)
        {
            try
            {
                // No recognized areas means no annotation at all, even when remove, replace or add
                // lists are given.
                if (ProductAreaInfos == null || !ProductAreaInfos.Any())
                {
                    return string.Empty;
                }
                var xmlTemplate = @"
                            <annotation>
                                <folder>JPEGImages</folder>
                                <filename>{0}</filename>
                                <size>
                                    <width>{1}</width>
                                    <height>{2}</height>
                                    <depth>3</depth>
                                </size>
                                <segmented>0</segmented>
                            {3}
                            </annotation>";

                var itemXmlTemplate = @"
                            <object>
                                <barcode>{0}</barcode>
                                <name>{1}</name>
                                <pose>Unspecified</pose>
                                <truncated>0</truncated>
                                <difficult>0</difficult>
                                <manuallyAdd>{2}</manuallyAdd>
                                <detectResult>{8}</detectResult>
                                <bndbox>
                                    <xmin>{3}</xmin>
                                    <ymin>{4}</ymin>
                                    <xmax>{5}</xmax>
                                    <ymax>{6}</ymax>
                                </bndbox>
                            </object>";
                // Ensures ImageName is set, since it fills the filename element below.
                FormatPath();
                var items = string.Empty;
                // Works on a copy, so removing entries leaves ProductAreaInfos itself unchanged.
                var productAreaList = ProductAreaInfos.ToList();
                if (removeProductAreas != null && removeProductAreas.Count > 0 && ProductAreaInfos?.Count() > 0)
                {
                    foreach (var item in removeProductAreas)
                    {
                        // Matches on both Barcode and Area and removes only the first match per
                        // entry, so duplicate areas need duplicate entries.
                        var model = productAreaList.FirstOrDefault(t => t.Barcode == item.Barcode && t.Area == item.Area);
                        if (model != null)
                        {
                            productAreaList.Remove(model);
                        }
                    }
                }
                if (replaceProductAreas != null && replaceProductAreas.Count > 0 && ProductAreaInfos?.Count() > 0)
                {
                    foreach (var item in replaceProductAreas)
                    {
                        var model = productAreaList.FirstOrDefault(t => t.Barcode == item.Barcode && t.Area == item.Area);
                        if (model != null)
                        {
                            productAreaList.Remove(model);
                        }
                    }
                }
                items = GetItemXML(productAreaList != null ? productAreaList.ToList() : null, itemXmlTemplate);

                if (removeProductAreas != null && removeProductAreas.Count > 0)
                {
                    var removeItemXmlTemplate = @"
                                        <object>
                                            <barcode>{0}</barcode>
                                            <name>{1}</name>
                                            <pose>Unspecified</pose>
                                            <truncated>0</truncated>
                                            <difficult>0</difficult>
                                            <manuallyAdd>{2}</manuallyAdd>
                                            <manuallyDelete>1</manuallyDelete>
                                            <originalBarcode>{7}</originalBarcode>
                                            <detectResult>{8}</detectResult>
                                            <bndbox>
                                                <xmin>{3}</xmin>
                                                <ymin>{4}</ymin>
                                                <xmax>{5}</xmax>
                                                <ymax>{6}</ymax>
                                            </bndbox>
                                        </object>";
                    // Removed areas are still written, flagged manuallyDelete 1 and carrying
                    // originalBarcode from OriginalProduct.
                    items += GetItemXML(removeProductAreas, removeItemXmlTemplate);
                }

                if (replaceProductAreas != null && replaceProductAreas.Count > 0)
                {
                    var replaceItemXmlTemplate = @"
                                        <object>
                                            <barcode>{0}</barcode>
                                            <name>{1}</name>
                                            <pose>Unspecified</pose>
                                            <truncated>0</truncated>
                                            <difficult>0</difficult>
                                            <manuallyAdd>{2}</manuallyAdd>
                                            <originalBarcode>{7}</originalBarcode>
                                            <detectResult>{8}</detectResult>
                                            <bndbox>
                                                <xmin>{3}</xmin>
                                                <ymin>{4}</ymin>
                                                <xmax>{5}</xmax>
                                                <ymax>{6}</ymax>
                                            </bndbox>
                                        </object>";
                    // Replaced areas keep their box and add originalBarcode, so the annotation
                    // shows both the new and the previous barcode.
                    items += GetItemXML(replaceProductAreas, replaceItemXmlTemplate);
                }

                if (addProductAreas != null && addProductAreas.Count > 0)
                {
                    var addItemXmlTemplate = @"
                                        <object>
                                            <barcode>{0}</barcode>
                                            <name>{1}</name>
                                            <manuallyAdd>1</manuallyAdd>
                                        </object>";
                    // Added areas carry only barcode, name and manuallyAdd 1, with no box;
                    // GetItemXML still computes every argument, and string.Format ignores the
                    // unused ones.
                    items += GetItemXML(addProductAreas, addItemXmlTemplate);
                }

                // Fills filename, width and height from this image; Width and Height come from
                // CollectAIImage.
                return string.Format(xmlTemplate, this.ImageName, this.Width, this.Height, items);
            }
            catch (Exception ex)
            {
                // Any exception is logged with its stack trace only and becomes an empty string,
                // so callers cannot tell a failure apart from having no areas.
                LoggerFactory.GetLogger().Error($"GetImageInfoXml日志出错：{ex.StackTrace}");
                return string.Empty;
            }
        }

        /// <summary>
        /// Formats each area through the given template and concatenates the results; null or empty
        /// input gives an empty string.
        /// </summary>
        private string GetItemXML(List<ProductImageRecognitionResponseModel> productAreas, string xmlTemplate)
        {
            var sb = string.Empty;
            if (productAreas == null || productAreas.Count == 0)
                return sb;
            foreach (var productArea in productAreas)
            {
                // Areas without a Product are skipped, since barcode and name are read from
                // Product rather than from Barcode.
                if (productArea == null || productArea.Product == null)
                    continue;
                // Text values pass through SecurityElement.Escape so characters such as < and &
                // stay valid XML; the box runs from (X, Y) to (X + Width, Y + Height), so X 10, Y
                // 20, Width 30, Height 40 gives 10, 20, 40, 60.
                sb += string.Format(xmlTemplate, System.Security.SecurityElement.Escape(productArea.Product.fullBarcode), System.Security.SecurityElement.Escape(productArea.Product.name),
                    productArea.Confidence == ProductImageRecognitionResponseModel.ManualAdd ? 1 : 0, productArea.Location.X,
                    productArea.Location.Y, productArea.Location.X + productArea.Location.Width, productArea.Location.Y + productArea.Location.Height, System.Security.SecurityElement.Escape(productArea.OriginalProduct?.fullBarcode), System.Security.SecurityElement.Escape(productArea.DetectResultList.ToJson()));
                // 人工编辑标签：manuallyAdd（0:系统生成标签 1:手动增加标签）；manuallyDelete（0:系统生成标签 1:手动删除标签）
            }
            return sb;
        }
    }
}
