/*
 * Handles received SyncCrossStoreKdsSetting delete actions. When the delete's conditions name a
 * positive uid, every user printer pointing at that cross-store entry is reset to no cross-store
 * target and saved. Printers come from IUserPrinterRepository, resolved through ObjectsContainer.
 * Filter returns false on every path.
 */
using cn.dalrerio.peltalin.sync;
using PeltaLin.Domain.Objects;
using cn.dalrerio.peltalin.sync.query;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.Linq;

namespace PeltaLin.Domain.Services
{
	/// <summary>
	/// 跨门店Kds操作设置同步规则
	/// </summary>
	public class CrossStoreKdsSettingSyncFilter : ISyncFilter
	{
		/// <summary>
		/// 收到网络同步状态过滤器
		/// </summary>
		public SyncState FilterInState => SyncState.Received;

		/// <summary>
		/// 过滤同步实体的名称
		/// </summary>
		public System.Collections.Generic.IEnumerable<string> FilterSyncEntitieNames => new string[] { "SyncCrossStoreKdsSetting" };

		/// <summary>
		/// 执行过滤动作
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public bool Filter(SyncDefinitionItem data)
		{
			// A null item or a null condition returns at once, with no repository access.
			if (data == null || data.condition == null) return false;

			// The comparison is case-insensitive through ToLower. When actionName is null, ?.
			// yields null, so the branch is skipped.
			if (data.actionName?.ToLower() == "delete")
			{
				var count = data.condition.conditionExpressions.Count;
                for (int i = 0; i < count; i++)
                {
                    var expression = data.condition.conditionExpressions.ElementAt(i);
                    // Expressions without a field name are skipped rather than failing the whole
                    // item.
                    if (expression == null || expression.field == null || expression.field.name == null) continue;
                    if (expression.field?.name.Equals("uid", StringComparison.CurrentCultureIgnoreCase) == true)
					{
						string pkValue = expression?.parameter?.ToString() ?? "";
						// An empty or whitespace parameter leaves the uid unresolved, and nothing
						// is touched.
						if (!string.IsNullOrWhiteSpace(pkValue))
						{
							Int64 uid = 0;
							// A non-numeric parameter leaves uid at 0. For example, "abc" gives 0,
							// which fails the check below, so no printer is changed.
							Int64.TryParse(pkValue, out uid);
							if (uid > 0)
							{
								var userPrinterRepo = ObjectsContainer.GetObject<IUserPrinterRepository>();
								// Every printer is loaded and then filtered in memory, instead of
								// querying by uid.
								var allPrinters = userPrinterRepo.GetAll();
								if (allPrinters?.Count > 0)
								{
									// Several printers can match the same uid, and each of them is
									// updated on its own.
									var filter = allPrinters.Where(t => t.CrossStorePrintNameUId == uid);
									foreach (var f in filter)
									{
										// Clears the link. The display name is set to the literal
										// text "无".
										f.CrossStorePrintNameUId = 0;
										f.CrossStorePrintName = "无";
										userPrinterRepo.Update(f);
									}
								}
							}
						}
					}
				}
			}

			return false;
		}
	}
}
