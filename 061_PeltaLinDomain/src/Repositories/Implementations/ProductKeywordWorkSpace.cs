/*
 * Builds a SQLite product search for one keyword. BuildSQL takes the base statement from the
 * inherited BuildSQL overload and restricts p.uid to a union of uid subqueries. WhereProductUids
 * asks each Search method to add conditions for the fields enabled in the options, either on the
 * product table or as separate subqueries on related tables. Each Search method chooses exact or
 * substring matching. Every condition uses the same @keyword placeholder, so the caller must bind
 * the array from BuildParameters when running the statement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using System.Data.Common;
using System.Data.SQLite;
using PosCheckout;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ProductKeywordWorkSpace:ProductWorkSpace
    {
        /// <summary>
        /// Every generated condition and BuildParameters use this one constant, which keeps the
        /// placeholder and the bound parameter in step.
        /// </summary>
        private const string KEYWORD_PARAMETER_NAME = "@keyword";

        private SearchProductOptionsByKeyword _options;
        public ProductKeywordWorkSpace(SearchProductOptionsByKeyword options)
        {
            _options = options;
        }
        public SelectStatement BuildSQL()
        {
            // WhereProductUids runs on every call and throws when no search field is enabled, so
            // BuildSQL then fails instead of returning a statement.
            SelectStatement statement = BuildSQL(_options);
            return statement.WhereInSetQuery("p.uid", WhereProductUids(), false);
        }

        /// <summary>
        /// 获取产品
        /// </summary>
        /// <param name="whereClauses">搜索条件</param>
        private  void SearchName(SubWhereClause whereClauses)
        {
            //精准查询 当前配置精确匹配或者读码器来源则采用精准查询
            if (_options.SearchNameUsePrecision())
            {
                // Exact mode compares the whole name by equality. The Enable flag is checked in
                // both branches, so a disabled field adds nothing in either mode.
                if (_options.EnableSearchName)
                {
                    string sql = string.Format("p.name ={0} ", KEYWORD_PARAMETER_NAME);
                    whereClauses.Add(new WhereClause(sql));
                }
            }
            else
            {
                if (_options.EnableSearchName)
                {
                    // SQLite's || concatenates strings, so the keyword "cola" becomes the pattern
                    // %cola% and matches any name containing it. The keyword stays a bound
                    // parameter and is never spliced into the SQL text.
                    string sql = string.Format(" p.name like '%'||{0}||'%'", KEYWORD_PARAMETER_NAME);
                    whereClauses.Add(new WhereClause(sql));
                }
            }
        }

        /// <summary>
        /// 获取产品产品条码
        /// </summary>
        /// <param name="whereClauses">搜索条件</param>
        private void SearchBarcode(SubWhereClause whereClauses, List<ISetQuery> queries)
        {
            //精准查询 当前配置精确匹配或者读码器来源则采用精准查询
            if (_options.SearchBarcodeUsePrecision())
            {
                if (_options.EnableSearchBarcode)
                {
                    // One condition tests both fullbarcode and barcode. A second query looks the
                    // keyword up in the external barcode table, so products found only there still
                    // join the union.
                    string sql = string.Format("p.fullbarcode ={0} or p.barcode ={0}", KEYWORD_PARAMETER_NAME);
                    whereClauses.Add(new WhereClause(sql));

                    //查询外部条码
                    SelectStatement viewStatement = SqlStatements.Select("peb.productUid").From("productextbarcodes peb").Where(string.Format("peb.extBarcode={0}", KEYWORD_PARAMETER_NAME));
                    queries.Add(viewStatement);
                }
            }
            else
            {
                if (_options.EnableSearchBarcode)
                {
                    // Substring mode tests fullbarcode only, not barcode.
                    string sql = string.Format("p.fullbarcode like '%'||{0}||'%'", KEYWORD_PARAMETER_NAME);
                    whereClauses.Add(new WhereClause(sql));

                    //查询外部条码
                    SelectStatement viewStatement = SqlStatements.Select("peb.productUid").From("productextbarcodes peb").Where(string.Format("peb.extBarcode like '%'||{0}||'%'", KEYWORD_PARAMETER_NAME));
                    queries.Add(viewStatement);
                }
            }
        }

        /// <summary>
        /// 获取产品拼音
        /// </summary>
        /// <param name="whereClauses">搜索条件</param>

        private void SearchPinyin(SubWhereClause whereClauses)
        {
            //精准查询 当前配置精确匹配或者读码器来源则采用精准查询
            if (_options.SearchPinyinUsePrecision())
            {
                if (_options.EnableSearchPinyin)
                {
                    string sql = string.Format("p.pinyin ={0} ", KEYWORD_PARAMETER_NAME);
                    whereClauses.Add(new WhereClause(sql));
                }
            }
            else
            {
                if (_options.EnableSearchPinyin)
                {
                    string sql = string.Format("p.pinyin like '%'||{0}||'%'", KEYWORD_PARAMETER_NAME);
                    whereClauses.Add(new WhereClause(sql));
                }
            }
        }
        /// <summary>
        /// 通过产品SN码查询 
        /// </summary>
        private void SearchProductSN(SubWhereClause whereClauses, List<ISetQuery> queries)
        {
            //精准查询 当前配置精确匹配或者读码器来源则采用精准查询
            if (_options.SearchProductSNUsePrecision())
            {
                if (_options.EnableSearchProductSN)
                {
                    //查询SN码
                    SelectStatement viewStatement = SqlStatements.Select("productUId").From("productsn").Where(string.Format("state==1 And SN ={0}", KEYWORD_PARAMETER_NAME));
                    queries.Add(viewStatement);
                }
            }
            else
            {
                if (_options.EnableSearchProductSN)
                {
                    //查询SN码
                    SelectStatement viewStatement = SqlStatements.Select("productUId").From("productsn").Where(string.Format("state==1 And SN like '%'||{0}||'%'", KEYWORD_PARAMETER_NAME));
                    queries.Add(viewStatement);
                }
            }

        }
        /// <summary>
        /// 通过产品货号查询 
        /// </summary>
        private void SearchProductNo(SubWhereClause whereClauses)
        {
            //精准查询 当前配置精确匹配或者读码器来源则采用精准查询
            if (_options.SearchProductNoUsePrecision())
            {
                if (_options.EnableSearchProductNo)
                {
                    string sql = string.Format("p.attribute4 ={0}", KEYWORD_PARAMETER_NAME);
                    whereClauses.Add(new WhereClause(sql));
                }
            }
            else
            {
                if (_options.EnableSearchProductNo)
                {
                    string sql = string.Format("p.attribute4 like '%'||{0}||'%'", KEYWORD_PARAMETER_NAME);
                    whereClauses.Add(new WhereClause(sql));
                }
            }
        }
        /// <summary>
        ///  通过助记码查询
        /// </summary>
        private void SearchMnemonicCode(SubWhereClause whereClauses, List<ISetQuery> queries)
        {
            //精准查询 当前配置精确匹配或者读码器来源则采用精准查询
            if (_options.SearchMnemonicCodeUsePrecision())
            {
                if (_options.EnableSearchMnemonicCode)
                {
                    //查询助记码
                    SelectStatement viewStatement = SqlStatements.Select("productUId").From("productCommonAttribute pca").Where(string.Format("pca.mnemonicCode ={0}", KEYWORD_PARAMETER_NAME));
                    queries.Add(viewStatement);
                }
            }
            else
            {
                if (_options.EnableSearchMnemonicCode)
                {
                    //查询助记码
                    SelectStatement viewStatement = SqlStatements.Select("productUId").From("productCommonAttribute pca").Where(string.Format("pca.mnemonicCode like '%'||{0}||'%'", KEYWORD_PARAMETER_NAME));
                    queries.Add(viewStatement);
                }
            }

        }
        private ISetQuery WhereProductUids()
        {
            var selectView = SqlStatements.Select("p.uid").From("product p");
            // This enable filter applies only to the product-table subquery, and a NULL enable
            // value counts as enabled.
            if (!_options.IncludeProductDisable)
            {
                selectView = selectView.Where("(p.enable IS NULL OR p.enable == 1)");
            }

            List<ISetQuery> multiSetQueries = new List<ISetQuery>();

            // Collects the conditions on the product table itself. They become one subquery below,
            // while the barcode, SN and mnemonic searches supply their own subqueries.
            var productSetWhere = new SubWhereClause(false);
            SearchName(productSetWhere);
            SearchBarcode(productSetWhere, multiSetQueries);
            SearchPinyin(productSetWhere);
            SearchProductSN(productSetWhere, multiSetQueries);
            SearchProductNo(productSetWhere);
            SearchMnemonicCode(productSetWhere, multiSetQueries);

            if (productSetWhere.Count > 0)
            {
                // The product-table subquery is appended last, after any barcode, SN or mnemonic
                // subqueries.
                multiSetQueries.Add(selectView.SubWhere(productSetWhere));
            }
            if (multiSetQueries.Count == 0)
            {
                // Thrown when no search field is enabled, because there would be no query to start
                // the union from.
                throw new Exception("No search condition");
            }
            // Example: with name and barcode enabled in substring mode, the list holds the
            // external-barcode subquery and then the product subquery. Joined by Union, a uid
            // found by either subquery is included once.
            var query = multiSetQueries[0];
            for (int i = 1; i < multiSetQueries.Count; i++)
            {
                query = query.Union(multiSetQueries[i]);
            }
            return query;
        }

        public DbParameter[] BuildParameters(string keyword)
        {
            return new DbParameter[] { 
                new SQLiteParameter(KEYWORD_PARAMETER_NAME, keyword)
            };
        }
    }
}
