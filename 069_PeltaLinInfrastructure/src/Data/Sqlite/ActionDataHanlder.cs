/*
 * Adapts a delegate to IDataHandler so that each DataRow passed to Item goes to the action given
 * at construction.
 */
using System;
using System.Data;

namespace PeltaLin.Infrastructure.Data.Sqlite
{
    public class ActionDataHanlder : IDataHandler
    {
        Action<DataRow> action;

        public ActionDataHanlder(Action<DataRow> action)
        {
            this.action = action;
        }

        public void Item(DataRow row)
        {
            this.action(row);
        }
    }
}
