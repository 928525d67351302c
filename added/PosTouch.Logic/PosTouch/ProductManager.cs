using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch
{
    /// <summary>
    /// Stock of the products the cart sells, read from the till's database.
    /// </summary>
    internal static partial class ProductManager
    {
        /// <summary>
        /// The stock left of the product once the given quantity is taken. A case product
        /// (isCaseProduct 1) with component items has as much as its scarcest component allows,
        /// and name is then that component's name; otherwise name stays null.
        /// </summary>
        internal static decimal GetProductStock(Product product, decimal quantity, out string name)
        {
            name = null;
            var productRepository = ObjectsContainer.GetObject<IProductRepository>();
            var stockProduct = productRepository.GetProductByUId(product.uId) ?? product;
            decimal stock = stockProduct.stock;

            var caseItems = GlobalProperty.CURRENTCASEPRODUCTITEM;
            if (product.isCaseProduct == 1 && caseItems != null && caseItems.ContainsKey(product.uId))
            {
                decimal? caseStock = null;
                foreach (var caseItem in caseItems[product.uId].Where(o => o.caseItemProductQuantity > decimal.Zero))
                {
                    var itemProduct = productRepository.GetProductByUId(caseItem.caseItemProductUid);
                    if (itemProduct == null) continue;
                    var itemStock = itemProduct.stock / caseItem.caseItemProductQuantity;
                    if (caseStock == null || itemStock < caseStock)
                    {
                        caseStock = itemStock;
                        name = itemProduct.name;
                    }
                }
                if (caseStock.HasValue) stock = caseStock.Value;
            }

            return stock - quantity;
        }

        /// <summary>
        /// Whether the product's stock, after the quantity already held (existQuantity), covers
        /// the quantity; result carries the stock and what is left.
        /// </summary>
        internal static bool CheckInvertory(Product product, decimal quantity, decimal existQuantity, out InventoryResultEx result)
        {
            string name;
            var currentStock = GetProductStock(product, existQuantity, out name);
            result = new InventoryResultEx
            {
                Stock = currentStock + existQuantity,
                CurrentStock = currentStock
            };
            if (currentStock < quantity)
            {
                result.Message = string.IsNullOrEmpty(name) ? product.name : name;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gives back case items the cart held for the product (GlobalProperty.AWAITCASEITEM);
        /// nothing is held below zero.
        /// </summary>
        internal static void ReturnAwaitCaseItem(long productUId, decimal quantity)
        {
            var awaitCaseItems = GlobalProperty.AWAITCASEITEM;
            if (awaitCaseItems == null || !awaitCaseItems.ContainsKey(productUId)) return;
            var left = awaitCaseItems[productUId] - quantity;
            if (left > decimal.Zero)
                awaitCaseItems[productUId] = left;
            else
                awaitCaseItems.Remove(productUId);
        }

        /// <summary>
        /// The enabled products of a combo group, as the repository reads them with their option package;
        /// quantities gives by product uid how many of its option package are picked (optionQuantity, empty when none).
        /// </summary>
        internal static List<Product> GetProductListByCombos(long promotionComboGroupUId, out Dictionary<long, string> quantities)
        {
            var products = ObjectsContainer.GetObject<IProductRepository>().GetProductListByCombos(promotionComboGroupUId) ?? new List<Product>();
            quantities = new Dictionary<long, string>();
            foreach (var product in products)
            {
                quantities[product.uId] = product.optionQuantity?.ToString() ?? string.Empty;
            }
            return products;
        }

        /// <summary>The product of the uid, read from the till's database (null when there is none).</summary>
        internal static Product GetProductByUId(long productUId)
        {
            return ObjectsContainer.GetObject<IProductRepository>().GetProductByUId(productUId);
        }

        /// <summary>
        /// The enabled products a barcode, name or pinyin matches (DAL.ProductService.GetProductMatching, in every
        /// category), narrowed by sqlWhere.
        /// </summary>
        internal static List<Product> GetProductMatching(string conditions, bool isOrder, bool isHide, bool isAppointment, string sqlWhere, bool canPrecision)
        {
            return DAL.ProductService.GetProductMatching(conditions, null, false, isOrder, isHide, isAppointment, sqlWhere, canPrecision);
        }

        /// <summary>The products of the uids (as text) the till holds.</summary>
        internal static List<Product> GetProductByUIds(List<string> productUIds)
        {
            var repository = ObjectsContainer.GetObject<IProductRepository>();
            var products = new List<Product>();
            foreach (var uid in productUIds ?? new List<string>())
            {
                long productUId;
                if (long.TryParse(uid, out productUId))
                {
                    var product = repository.GetProductByUId(productUId);
                    if (product != null) products.Add(product);
                }
            }
            return products;
        }

        /// <summary>A mixed-sale combo's components and their stock.</summary>
        internal static Dictionary<long, decimal> GetCombProductSubStock(long productUId)
        {
            return DAL.ProductService.GetCombProductSubStock(productUId);
        }

        /// <summary>A portion-sale combo's components: {stock, part of it one item uses}.</summary>
        internal static Dictionary<long, decimal[]> GetCombProductSubStockSellPart(long productUId)
        {
            return DAL.ProductService.GetCombProductSubStockSellPart(productUId);
        }
    }
}
