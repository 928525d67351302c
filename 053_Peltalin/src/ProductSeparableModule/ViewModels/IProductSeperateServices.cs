/*
 * Declares product separation services. One call separates a product described by a DTO and
 * returns success. The other returns one page of separation logs for a list of products. Both
 * return a message through msg.
 */
using PeltaLin.Domain.Services;
using System.Collections.Generic;

namespace Peltalin.ProductSeparableModule.ViewModels
{
    internal interface IProductSeperateServices : IBaseServices
    {
        bool SeperateProduct(SeperateProductDto seperateProductDto, out string msg);
        List<QueryProductSeparateItem> QueryProductSeparateLogs(List<string> productList, int currentPage, int pageSize, out string msg);
    }
}
