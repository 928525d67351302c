/*
 * Accepts cache-clear requests tagged with a SyncId, ignores any not newer than the highest seen,
 * and folds bursts into one delayed run. Execute, under lockKey, raises maxSyncId and resets a
 * five-step countdown, and starts a background thread only when the countdown was zero. That
 * thread sleeps one second per step, clears, notifies other hosts through ForHostServices, and on
 * a failed step puts maxSyncId back to its value from before the request.
 */
using PeltaLin.HostExtension.Communication;
using System;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Services;
using PeltaLin.HostExtension.Objects;
using System.Threading;

namespace PeltaLin.HostExtension
{
	public class ClearCacheAction : IAction
	{
		private readonly object lockKey = new object();
		private long maxSyncId;
		private int optTimes;
		public ActionResponse Execute(int userId, ActionItem actionItem, System.Action<object> callBack = null)
		{
			AsyncUserToken token = actionItem?.Token;
			if (actionItem.SyncId == 0L)
			{
				return ActionResponse.Fail("请求参数\"actionItem.SyncId\"无效！");
			}
			lock (this.lockKey)
			{
				// Example: with maxSyncId 12, a request carrying 11 or 12 returns success and does
				// no work.
				if (this.maxSyncId >= actionItem.SyncId)
				{
					return ActionResponse.Success(null);
				}
				long num = this.maxSyncId;
				this.maxSyncId = actionItem.SyncId;
				// A running countdown is only reset to 5, so a request with SyncId 13 arriving
				// mid-wait delays the run by up to five more seconds and starts no second thread.
				bool flag = this.optTimes == 0;
				if (flag)
				{
					this.optTimes = 5;
					this.ExecuteClearCache(token, actionItem, num);
				}
				else
				{
					this.optTimes = 5;
				}
			}
			return ActionResponse.Success(null);
		}
		private void ExecuteClearCache(AsyncUserToken token, ActionItem actionItem, long curSyncId)
		{
			new Thread(delegate ()
			{
				try
				{
					while (this.optTimes > 0)
					{
						Thread.Sleep(1000);
						this.optTimes--;
					}
					bool flag2 = !this.ClearCache();
					if (flag2)
					{
						lock (this.lockKey)
						{
							this.maxSyncId = curSyncId;
						}
					}
					bool flag3 = !this.NotifyClearCache(token, actionItem, curSyncId);
					if (flag3)
					{
						lock (this.lockKey)
						{
							this.maxSyncId = curSyncId;
						}
					}
				}
				catch (Exception ex)
				{
					LoggerFactory.GetLogger().Error(string.Format("【主分机】UserId:{0},ClearCacheAction异常.", token.UserId), ex);
				}
			})
			{
			}.Start();
		}
		private bool ClearCache()
		{
			return true;
		}
		private bool NotifyClearCache(AsyncUserToken token, ActionItem actionItem, long curSyncId)
		{
			ActionRequest action = new ActionRequest
			{
				Sequence = actionItem.Sequence,
				Action = actionItem
			};
			return ForHostServices.GetInstance().NotifyClearCache(token, action);
		}
	}
}
