/*
 * Handles system notifications of type 602. It parses the content as a JSON list of product uids,
 * fetches those products from the server, and writes their stock and buy price to the local
 * product store. Null or empty content is ignored, and any failure is logged instead of thrown.
 */
using cn.dalrerio.peltalin.sync.entity;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 系统通知更新商品类型，此类型的通知目前是用来通知商户成本变了
    /// </summary>
    public class UpdateProductsNotificationSubscriber : ISystemNotificationSubscriber
    {

        public int TypeNumber
        {
            get
            {
                return 602;
            }
        }

        public void Process(SyncSystemNotification notification)
        {
            if (notification == null || string.IsNullOrEmpty(notification.content))
                return;
            try
            {
                //notification.content  例如：[1, 2, 3, 4, 5, 6, 7, 8, 9, 10]
                string content = notification.content;
                // Content such as [1, 2, 3] yields uids 1, 2 and 3; an empty list or a null parse
                // result stops here.
                List<long> productUids = JsonHelper.ToObject<List<long>>(content);
                if (productUids != null && productUids.Count() > 0)
                {
                    ProductServices productServices = new ProductServices();
                    // 查询这些商品在服务器上的最新数据
                    var products = productServices.QueryProductByUids(productUids.ToList());
                    // Local data changes only when the server returns at least one product.
                    if (products != null && products.Any())
                    {
                        // 更新到本地
                        ProductRepository productRepository = new ProductRepository();
                        productRepository.ModifyStockAndBuyPriceByProducts(products.ToList());
                    }
                }
            }
            catch(Exception ex)
            {
                LoggerFactory.GetLogger().Error("通过SystemNotification更新商品数据失败：" + ex.ToString());
            }
        }
    }
}
