/*
 * Copies the product table from the source to the target database, reading productionDate through
 * SQLite datetime() and acting as its own row hook, which turns a zero id into null.
 */
namespace PeltaLin.Domain.Objects
{
    using log4net;
    using PeltaLin.Infrastructure.Data;
    using PeltaLin.Infrastructure.Data.Sqlite;
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Data.SQLite;
    using System.Linq;

    using PeltaLin.Infrastructure.Data.SqlBuilder;
    using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
    using PeltaLin.Infrastructure.Data.SqlBuilder.Insert;
    using PeltaLin.Infrastructure.Data.SqlBuilder.Update;

    using Newtonsoft.Json;


    public class ProductMigrationHandler : SqliteMigrationCopyModeHandler, IDataHandler
    {

        public ProductMigrationHandler() : base("product", "product")
        {
            // Registers this instance as its own DataHandler, the hook implemented by
            // IDataHandler.Item below.
            this.DataHandler = this;
        }

        public override string GetQuerySourceSql(SQLiteConnection source)
        {
            return SqlStatements.Select("datetime(productionDate) as productionDate,*")
                              .From("product").ToSql();
        }

        void IDataHandler.Item(DataRow row)
        {
            if (row.Table.Columns.Contains("id"))
            {
                // Rows without an id column or with a null id are left unchanged; an id whose text
                // is "0" becomes DBNull, so 0 turns into null while 15 stays 15.
                if (row["id"] == DBNull.Value || row["id"] == null) return;
                if (row["id"].ToString() == "0")
                {
                    row["id"] = DBNull.Value;
                }
            }
        }
    }
}
