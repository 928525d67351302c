/*
 * Exposes the POS point-exchange product operations as static methods. Each one passes its
 * arguments straight to the matching static method of
 * PosTouch.Service.CustomerPointExchangeProductService and returns that result unchanged. The
 * existence check is the only method with logic of its own. No state is kept between calls, so the
 * methods can be called in any order.
 */
using System.Collections.Generic;
using PosTouch.Service;
using PosTouch.DAL;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain;

namespace PosTouch
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal, and even its public method is
    /// reachable only within this assembly.
    /// </summary>
    class CustomerPointExchangeProductManager
    {
        internal static bool AddCustomerPointExchangeProduct(CustomerPointExchangeProduct customerPointExchangeProduct)
        {
            return PosTouch.Service.CustomerPointExchangeProductService.AddCustomerPointExchangeProduct(customerPointExchangeProduct);

        }

        /// <summary>
        /// 批量新增可兑换商品
        /// </summary>
        /// <param name="customerPointExchangeProductList"></param>
        /// <returns></returns>
        internal static bool AddCustomerPointExchangeProductList(List<CustomerPointExchangeProduct> customerPointExchangeProductList)
        {
            // The whole list goes to the service in a single call, so any per-item handling and
            // the meaning of the returned flag belong to the service.
            return PosTouch.Service.CustomerPointExchangeProductService.AddCustomerPointExchangeProductList(customerPointExchangeProductList);
        }
        /// <summary>
        /// 删除兑换商品
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        internal static bool DeleteCustomerPointExchangeProductByUId(long uid)
        {
            return PosTouch.Service.CustomerPointExchangeProductService.DeleteCustomerPointExchangeProductByUId(uid);
        }
        /// <summary>
        /// 修改会员可兑换商品
        /// </summary>
        /// <param name="customerPointExchangeProduct"></param>
        /// <returns></returns>
        public static bool ModifyCustomerPointExchangeProduct(CustomerPointExchangeProduct customerPointExchangeProduct)
        {
            return PosTouch.Service.CustomerPointExchangeProductService.ModifyCustomerPointExchangeProduct(customerPointExchangeProduct);
        }

        /// <summary>
        /// 根据Uid查询兑换商品
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        internal static CustomerPointExchangeProduct GetCustomerPointExchangeProductByUId(long uid)
        {
            return PosTouch.Service.CustomerPointExchangeProductService.GetCustomerPointExchangeProductByUId(uid);
        }

        /// <summary>
        /// Asks the service for the entry matching both the product uid and the point amount, and
        /// answers true only when an entry comes back with a positive productUid.
        /// </summary>
        internal static bool IsExistsCustomerPointExchangeProduct(long productUId, decimal customerPoint)
        {
            CustomerPointExchangeProduct customerPointExchangeProduct = PosTouch.Service.CustomerPointExchangeProductService.GetCustomerPointExchangeProductByProductUId(productUId, customerPoint);
            // For example, a returned object whose productUid is 0 gives false, just as null does,
            // while one with productUid 15 gives true.
            return customerPointExchangeProduct != null && customerPointExchangeProduct.productUid > 0;
        }
        /// <summary>
        /// 查询全部兑换商品
        /// </summary>
        /// <returns></returns>
        internal static IEnumerable<CustomerPointExchangeProduct> GetAllCustomerPointExchangeProduct()
        {
            return PosTouch.Service.CustomerPointExchangeProductService.GetAllCustomerPointExchangeProduct();
        }

        /// <summary>
        /// 判断是否有兑换产品
        /// </summary>
        /// <returns></returns>
        internal static bool IsExistsExchangeProduct()
        {
            return PosTouch.Service.CustomerPointExchangeProductService.IsExistsExchangeProduct();
        }
    }
}
