using PeltaLin.Persistence;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Common
{
    /// <summary>
    /// Each factory ignores its id or account and picks by config name only: HostDB, PeltalinDB or
    /// OrderDB. A subclass set on Instance can route by argument. Every call returns a new wrapper.
    /// </summary>
    public class ConnBuilder
    {
        public static ConnBuilder Instance { get; set; } = new ConnBuilder();

        #region HOST_DATABASES
        public virtual ConnectionWrapper CreateHostConnByUserId(int userId = 0)
        {
            return new PeltaLinConnectionWrapper("HostDB");
        }

        public virtual ConnectionWrapper CreateHostConnByAreaId(int areaId = 0)
        {
            return new PeltaLinConnectionWrapper("HostDB");
        }

        #endregion

        #region PELTALIN_DATABASES
        /// <summary>
        /// 根据用户获取Conn.pospal库
        /// </summary>
        public virtual ConnectionWrapper CreatePeltalinConnByUserId(int userId = 0)
        {
            return new PeltaLinConnectionWrapper("PeltalinDB");
        }

        public virtual ConnectionWrapper CreatePeltalinConnByAreaId(int areaId = 0)
        {
            return new PeltaLinConnectionWrapper("PeltalinDB");
        }

        public virtual ConnectionWrapper CreatePeltalinConnByAccount(string account)
        {
            return new PeltaLinConnectionWrapper("PeltalinDB");
        }
        #endregion

        #region ORDER_DATABASES
        /// <summary>
        /// 根据用户获取Conn订单数据库
        /// </summary>
        public virtual ConnectionWrapper CreateOrderConnByUserId(int userId = 0)
        {
            return new PeltaLinConnectionWrapper("OrderDB");
        }

        /// <summary>
        /// 根据门店Id获取Conn订单数据库
        /// </summary>
        public virtual ConnectionWrapper CreateOrderConnByAreaId(int areaId = 0)
        {
            return new PeltaLinConnectionWrapper("OrderDB");
        }
        #endregion

        public virtual List<int> GetAreaIds()
        {
            // Returns one area, 0, the same default the factories take.
            return new List<int> { 0 };
        }
    }
}
