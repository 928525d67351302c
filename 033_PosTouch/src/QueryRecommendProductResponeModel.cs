/*
 * Response for recommended products and the conversion of each entry into a domain Product.
 * ToProduct fills two dictionaries the caller owns: one maps product uids to image urls whose
 * small local image is missing on disk, the other maps product uids to their unit lists. Each
 * entry also gets a category object with a fixed name when its category uid is positive. Its
 * request unit is picked from the units list.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Helpers;
using System;
using System.Collections.Generic;
using System.IO;

namespace PosTouch
{
    [Serializable]
    class QueryRecommendProductResponeModel : NewJsonResult
    {
        public new QueryRecommendProductResult data { get; set; }
    }

    [Serializable]
    class QueryRecommendProductResult
    {
        /// <summary>
        /// 分页相关参数
        /// </summary>
        public PostBackParameter postBackParameter { get; set; }
        
        public List<RecommendProduct> products { get; set; }
        /// <summary>
        /// 推荐商品 上报数据会传入pageSize为0 暂不处理 使用数据源长度替代
        /// </summary>
        public int pageSize { get; set; }
    }

    [Serializable]
    class RecommendProduct
    {
        public string barcode { get; set; }
        public string productImageUrl { get; set; }
        public string productName { get; set; }
        public decimal? stock { get; set; }
        public decimal? minStock { get; set; }
        public decimal? maxStock { get; set; }
        public long productUid { get; set; }
        public long categoryUid { get; set; }
        public decimal sellPrice { get; set; }
        public decimal buyPrice { get; set; }
        /// <summary>
        /// 1 称重商品 0：非称重
        /// </summary>
        public string attribute1 { get; set; }
        public string attribute2 { get; set; }
        public string attribute3 { get; set; }
        public string attribute4 { get; set; }
        public List<RecommendProductUnit> productUnits { get; set; }
        /// <summary>
        /// Both dictionaries are filled as a side effect, so they must be created by the caller and
        /// reused across a batch of conversions.
        /// </summary>
        public Product ToProduct(Dictionary<long,string> dictNotExistImg, Dictionary<long, List<RecommendProductUnit>> dictRecommendProductUnit)
        {
            string imagepath = productImageUrl;
            if (!String.IsNullOrEmpty(productImageUrl))
            {
                // Makes the local small image path by inserting _60x60 before the last dot, so
                // img/p/1.jpg becomes img/p/1_60x60.jpg under the application path.
                imagepath = PathHelper.Combine(PeltaLin.Domain.Objects.PosClientContext.ApplicationPath, imagepath.Insert(imagepath.LastIndexOf('.'), "_60x60"));
                // The Product still gets this local path even when the file is absent; only the
                // dictionary records that it is missing.
                if (!File.Exists(imagepath))
                {
                    // Dictionary.Add throws ArgumentException when the uid is already present, so
                    // each productUid can be converted only once per dictionary.
                    dictNotExistImg.Add(productUid, productImageUrl);
                }
            }
            if (productUnits != null)
            {
                // Units are recorded only when the list is not null; an empty list is still added,
                // and a repeated uid throws here as well.
                dictRecommendProductUnit.Add(productUid,productUnits);
            }
            var product = new PeltaLin.Domain.Objects.Product
            {
                barcode = this.barcode,
                minPicPath = imagepath,
                name = productName,
                stock = stock,
                minStock = minStock,
                maxStock = maxStock,
                uId = productUid
            };            
            // A uid of 0 or below leaves categoryUId and sdkCategory unset; a positive uid
            // attaches a new Category that always carries the same fixed name.
            if(categoryUid > 0)
            {
                product.categoryUId = categoryUid;
                //为了分类存在，目前实现只有一个推荐商品分类，固指定到固定分类
                var category = new Category();
                category.uid = categoryUid;
                category.name = "推荐商品";
                product.sdkCategory = category;
            }
            product.sellPrice = sellPrice;
            product.buyPrice = buyPrice;
            product.attribute1 = attribute1;
            product.attribute2 = attribute2;
            product.attribute3 = attribute3;
            product.attribute4 = attribute4;
            // Takes the first unit whose IsRequest is 1; with no unit list or no such unit,
            // RequestUnit is null.
            product.RequestUnit = productUnits?.Find(T=>T.IsRequest==1)?.ToProductUnit();
            return product;
        }
    }

    [Serializable]
    class RecommendProductUnit : ProductUnitExchange
    {
        public string unitName { get; set; }

        public ProductUnit ToProductUnit()
        {
            // The ProductUnit gets only the unit name and the inherited ProductUnitUId.
            return new ProductUnit() { Name = unitName, UId = ProductUnitUId };
        }
    }
}
