/*
 * Declares the two server calls, one for splitting a product and one for reading split logs, each
 * returning its failure message through an out parameter.
 */
using PeltaLin.Domain.Services;
using System.Collections.Generic;

namespace Peltalin.ProductSeparableModule.ViewModels
{
    interface IProductSeperateServices : IBaseServices
    {
        bool SeperateProduct(SeperateProductDto seperateProductDto, out string msg);

        List<QueryProductSeparateItem> QueryProductSeparateLogs(List<string> productList, int currentPage, int pageSize, out string msg);
    }
}
