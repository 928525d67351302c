/*
 * Adds serial-number checks to placing a retail order, but only after the base TryPlaceOrder
 * succeeds. Every cart item whose product attribute has enableSN == 1 must carry a comma-separated
 * SN list whose entry count equals its quantity. No serial may appear twice anywhere in the order.
 * The checks run while holding the inherited asyncState lock and stop at the first failing item.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.Payments;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch._Model
{
    /// <summary>
    /// 零售购物车
    /// </summary>
    internal class DigitJuicerShoppingcartInstance : RetailShoppingcartInstance
    {
        public override bool TryPlaceOrder(bool fullCheck, out string msg)
        {
            if (!base.TryPlaceOrder(fullCheck, out msg))
            {
                return false;
            }

            lock (asyncState)
            {
                List<string> dpCheckItems = new List<string>();
                List<string> dpCheckNames = new List<string>();
                foreach (var item in shoppingcart.Items)
                {
                    var attribute = productRepository.GetProductCommonAttributeByProductUId(item.ProductUId);
                    if (attribute?.enableSN == 1)
                    {
                        string sn = item.SN;
                        if (string.IsNullOrWhiteSpace(sn))
                        {
                            msg = string.Format(LocalizeExtensions.Localize("Request_Shoppingcart_Item_Device_SN", "Full", "商品【{0}】请输入序列号！"), item.Name);
                            return false;
                        }
                        // Empty entries are dropped, so "A,,B" counts as two serials. Quantity 2
                        // passes and quantity 3 fails.
                        string[] snSplit = sn.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        if (snSplit.Length != item.Quantity)
                        {//不完全，是不允许提交，节点需要重新扫，扫完才给下一步
                            msg = string.Format(LocalizeExtensions.Localize("Request_Shoppingcart_Item_Device_SN_Multiple", "Full", "商品【{0}】数量与序列号不一致！"), item.Name);
                            return false;
                        }

                        // dpCheckItems holds every serial seen so far. A repeat records the item's
                        // name once, so a repeat within one item and a repeat across items both
                        // block the order.
                        foreach (string snStr in snSplit)
                        {
                            if (!dpCheckItems.Contains(snStr))
                                dpCheckItems.Add(snStr);
                            else if (!dpCheckNames.Contains(item.Name))
                                dpCheckNames.Add(item.Name);
                        }
                    }
                }
                if (dpCheckNames.Count > 0) //订单商品序列号重复则不允许挂单
                {//不完全，是不允许提交，节点需要重新扫，扫完才给下一步
                    // All item names with repeated serials are joined with "、" into one message.
                    msg = string.Format(LocalizeExtensions.Localize("Request_Shoppingcart_Item_Device_SN_Multiple", "Full", "商品【{0}】数量与序列号不一致！"), string.Join("、", dpCheckNames));
                    return false;
                }
            }

            return true;
        }
    }
}
