/*
 * Decides whether a client's action must be blocked because its version is below a minimum set for
 * some limit rule. Rules come from versionLimit rows matched by action code and platform. For each
 * rule, the client version is compared first; the rule's condition is checked against the tables'
 * current orders only when the client is older, or when either version string is blank. The first
 * rule whose condition holds yields a code-300 ActionResponse and true. The public overloads keep
 * only metas with a positive TableStatusUid and open the connection themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using PeltaLin.Persistence;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Entity;

namespace PeltaLin.HostExtension.DataServices
{
    public class VersionLimitService : BaseDataService
    {
        #region DB
        /// <summary>
        /// 获取点菜端版本限制
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="userId"></param>
        /// <param name="actionCode"></param>
        /// <param name="platform"></param>
        /// <returns></returns>
        public List<VersionLimit> getCores(ISQLExecutor conn, int userId, int actionCode, int platform)
        {
            // actionCodes is matched as a comma-wrapped list: a stored value ",3,7," matches
            // actionCode 7 through LIKE '%,7,%' but not 37. actionCode is an int, so the
            // concatenated text is only digits.
            var sql = @"SELECT `code`,`desc`,minVersion FROM versionLimit WHERE actionCodes like '%," + actionCode + ",%' AND platform=@platform ";
            var dataTable = conn.GetDataTable(sql, CreateHostDbParameter("@platform", platform));
            return dataTable.ToObjects(o => VersionLimit.Create(o));
        }
        #endregion

        #region 版本限制


         //单桌
        public bool isVersionLimit(AsyncUserToken token, int actionCode, TableStatusMeta meta, out ActionResponse res)
        {
            if (meta.TableStatusUid <= 0) //非单桌
            {
                res = null;
                return false;
            }
            using (var conn = CreateHostConn(token.UserId))
            {
                return isVersionLimit(conn, token, actionCode, new List<TableStatusMeta> { meta }, out res);
            }
        }
         //点外卖
        public bool isVersionLimit(AsyncUserToken token, int actionCode, IEnumerable<TableStatusMeta> metas, out ActionResponse res)
        {
            // With no qualifying metas, nothing is queried and the action is allowed.
            metas = metas.Where(i => i.TableStatusUid > 0); //非单桌
            if (metas.Count() <= 0)
            {
                res = null;
                return false;
            }

            using (var conn = CreateHostConn(token.UserId))
            {
                return isVersionLimit(conn, token, actionCode, metas, out res);
            }
        }

        private bool isVersionLimit(PeltaLin.Persistence.ConnectionWrapper conn,AsyncUserToken token,int actionCode, IEnumerable<TableStatusMeta> metas, out ActionResponse res)
        {
            var context = new VersionLimitContext();
            var cores = getCores(conn,token.UserId, actionCode, token.Platform);
            foreach (var core in cores)
            {
                // When either version is blank, the comparison is skipped and the rule's condition
                // is checked as if the client were too old.
                if (!String.IsNullOrWhiteSpace(core.MinVersion) && !String.IsNullOrWhiteSpace(token.ClientVersionName))//都不为空 才比较版本
                {
                    if (!isLowLimitVersion(token.Platform, core.MinVersion, token.ClientVersionName)) //客户端版本不低于限制版本 不阻拦
                    {
                        continue;
                    }
                }

                if (checkActionLimit(conn, token, context, core, metas))
                {
                    var msg = buildLimitMsg(actionCode, core);
                    res = ActionResponse.Create(300, msg, false, 0);
                    return true;
                }
            }
            res = null;
            return false;            
        }

        /// <summary>
        /// Returns true when the client version is lower than the limit's minimum. For platform 1,
        /// only the last dot segment is compared as an integer, and an unparsable segment counts as
        /// 0: min "2.3.15" against client "2.3.9" gives 15 &gt; 9, so true.
        /// </summary>
        private bool isLowLimitVersion(int platform,string limitMinVer,string tokenVer)
        {
            if (platform == 1) //主版本号一样 只比较子版本
            {
                var minVcs = limitMinVer.Split('.');
                int minCode;
                int.TryParse(minVcs[minVcs.Length - 1], out minCode);
                var clientVer = tokenVer.Split('.');
                int clientCode;
                int.TryParse(clientVer[clientVer.Length - 1], out clientCode);
                return minCode > clientCode;
            }
            else
            {
                // Other platforms compare each dot segment as an integer, so "10.0" sorts after
                // "9.0". A missing segment counts as 0; a segment that is not a number falls back
                // to the string comparison of the whole versions.
                var minVcs = limitMinVer.Split('.');
                var clientVer = tokenVer.Split('.');
                // Example: min "1.10" against client "1.9" gives 1 = 1, then 10 > 9, so true. Min
                // "2.1" against client "2.1.0" gives all segments equal, so false.
                for (int i = 0; i < Math.Max(minVcs.Length, clientVer.Length); i++)
                {
                    int minCode = 0, clientCode = 0;
                    if ((i < minVcs.Length && !int.TryParse(minVcs[i], out minCode))
                        || (i < clientVer.Length && !int.TryParse(clientVer[i], out clientCode)))
                    {
                        return limitMinVer.CompareTo(tokenVer) > 0;
                    }
                    if (minCode != clientCode) return minCode > clientCode;
                }
                // Equal versions are not lower, so the rule is skipped.
                return false;
            }
        }

        //当且仅当 条件成立 返回true 是阻拦
        private bool checkActionLimit(PeltaLin.Persistence.ConnectionWrapper conn,AsyncUserToken token, VersionLimitContext context, VersionLimit limit, IEnumerable<TableStatusMeta> metas)
        {
            // Rule codes are compared with the enum names. Any other code returns false and never
            // blocks.
            if (limit.Code == VersionLimitCode.limit_client_scan_code_order.ToString()) //扫码下单只能下单点单
            {
                return checkScanCodeOrder(conn, token, context, metas);
            }
            else if (limit.Code == VersionLimitCode.limit_client_multi_payment.ToString()) //多种付款方式并存
            { 
                return checkMultiPayment(conn, token, context, metas);
            }
            return false;
        }
      
        
        //多种付款方式并存
        private bool checkMultiPayment(PeltaLin.Persistence.ConnectionWrapper conn, AsyncUserToken token, VersionLimitContext context, IEnumerable<TableStatusMeta> metas)
        {
            var service = new TableStatusService();
            // Only the uids GetOrderedUids returns are checked for multiple payments; if it
            // returns none, there is no block.
            var tableStatusUids = service.GetOrderedUids(conn, token.UserId, metas.Select(i=>i.TableStatusUid));
            if (tableStatusUids.Count <= 0)
            {
                return false;
            }            

            var pendingService = new PendingOrderService();
            if (!pendingService.hasMultiPayment(conn, token.UserId, tableStatusUids))
            {
                return false;
            }
            return true;
        }

        //扫码点单 只能点单
        private bool checkScanCodeOrder(PeltaLin.Persistence.ConnectionWrapper conn,AsyncUserToken token, VersionLimitContext context, IEnumerable<TableStatusMeta> metas)
        {
            var service = new TableStatusService();
            // Only the pending-order uids found for these tables are checked for scan-code orders;
            // if there are none, there is no block.
            var pendingOrderUids = service.GetPendingOrderUids(conn,token.UserId, metas.Select(i=>i.TableStatusUid));

            if (pendingOrderUids.Count <= 0)
            {
                return false;
            }

            var pendingService = new PendingOrderService();
            if (!pendingService.hasScanCouponOrder(conn, token.UserId, pendingOrderUids))
            {
                return false;
            }
            return true;
        }
        
        private string buildLimitMsg(int actionCode, VersionLimit limit)
        {
            // Example: code "limit_client_multi_payment", action 12 and desc "D" give
            // "limit_client_multi_payment:12, D".
            return limit.Code + ":" + actionCode + ", " + limit.Desc;
        }


        private class VersionLimitContext
        {
        }
        #endregion 
    }   
}
