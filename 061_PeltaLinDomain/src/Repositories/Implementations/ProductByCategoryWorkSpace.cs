/*
 * Derives from ProductWorkSpace and adds only a private constant holding a SQL parameter name, so
 * all of its behaviour comes from the base class.
 */
using System.Data.SQLite;
using System.Linq.Expressions;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 按分类显示商品功能对应仓储层
    /// </summary>
    public class ProductByCategoryWorkSpace:ProductWorkSpace
    {
        #region const fields
        private const string CATEGORYUID_PARAMETER_NAME = "@categoryuid";
        #endregion
    }
}
