/*
 * Fetches a customer's shopping cards from a remote API and passes rule lookups straight through
 * to ShoppingCardRuleService. A static, lazily filled flag records whether any rule exists, and
 * ClearIsExistsRule resets it so the next read queries the service again. GetShoppingCards and
 * LoadShoppingCard both call GetShoppingCardForCustomer with the current account and turn a
 * non-empty result into DTOs through the container-resolved IShoppingCardServices.
 * LoadShoppingCard does this inside a WaitingWorkerThread.Lock call.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PosTouch.DAL;
using System;
using System.Collections.Generic;

namespace PosTouch
{
	internal class ShoppingCardRuleManager
	{
		/// <summary>
		/// Null means not loaded yet; the value is shared by every caller of the class.
		/// </summary>
		private static bool? isExistsRule;

		/// <summary>
		/// The first read after startup or a clear calls the service once, and later reads return
		/// the cached result.
		/// </summary>
		public static bool IsExistsRule
		{
			get
			{
				bool? flag = ShoppingCardRuleManager.isExistsRule;
				if (!flag.HasValue)
				{
					ShoppingCardRuleManager.isExistsRule = new bool?(ShoppingCardRuleService.IsExistsRule());
				}
				return ShoppingCardRuleManager.isExistsRule.Value;
			}
		}

		static ShoppingCardRuleManager()
		{
		}

		public ShoppingCardRuleManager()
		{
		}

		public static void ClearIsExistsRule()
		{
			ShoppingCardRuleManager.isExistsRule = null;
		}

		public static List<ShoppingCardRule> GetChargeShoppingCardRuleByChargeRule(long customerCategoryUid, decimal currAmount)
		{
			return ShoppingCardRuleService.GetChargeShoppingCardRuleByChargeRule(customerCategoryUid, currAmount);
		}

		public static IEnumerable<ShoppingCardRule> GetAllShoppingCardRules()
		{
			return ShoppingCardRuleService.GetAllShoppingCardRules();
		}

		public static List<ShoppingCardDto> GetShoppingCards(long customerUId, out string msg)
		{
			msg = "";
			List<ShoppingCardDto> shoppingCardDtos = new List<ShoppingCardDto>();
			// The callee overwrites msg, so a failure message reaches the caller while the
			// returned list stays empty.
			List<ShoppingCard> shoppingCardForCustomer = ShoppingCardRuleManager.GetShoppingCardForCustomer(SecurityContext.Account, customerUId, out msg);
			if (shoppingCardForCustomer != null && shoppingCardForCustomer.Count > 0)
			{
				shoppingCardDtos = ObjectsContainer.GetObject<IShoppingCardServices>(false).BuildToShoppingCardDtos(shoppingCardForCustomer);
			}
			return shoppingCardDtos;
		}

		public static ShoppingCardRule GetShoppingCardRuleByUId(long uid)
		{
			return ShoppingCardRuleService.GetShoppingCardRuleByUId(uid);
		}

		public static List<ShoppingCard> GetShoppingCardForCustomer(Owner user, long customerUid, out string msg)
		{
			// The card label used in every message depends on the industry version.
			string str = (PosClientContext.IndustryVersion == IndustryVersion.电竞 ? "折扣卡" : "购物卡");
			msg = string.Concat("未请求到会员的", str, "！");
			// msg starts as the not-fetched message so a null response returns it with this empty
			// list.
			List<ShoppingCard> shoppingCards = new List<ShoppingCard>();
			string apiUrl = APIHelper.GetApiUrl("peltalin-api2/pos/v1/shoppingCard/queryCustomerShoppingCards");
			ShoppingCardRequestModel shoppingCardRequestModel = new ShoppingCardRequestModel(user)
			{
				customerUid = customerUid
			};
			string str1 = WebHelper.RequestUrl(apiUrl, shoppingCardRequestModel.ToString(), 30000, null);
			// An unparsable or empty reply yields null, which keeps the preset msg and returns the
			// empty list.
			ShoppingCardResponeModel shoppingCardResponeModel = JsonHelper.ToObject<ShoppingCardResponeModel>(str1, null);
			if (shoppingCardResponeModel == null)
			{
				return shoppingCards;
			}
			// A failed status takes the server's message, a success with null data reports that
			// the customer has no cards, and only a success with data clears msg.
			if (shoppingCardResponeModel.Status != Status.success)
			{
				msg = shoppingCardResponeModel.GetMsg();
			}
			else if (shoppingCardResponeModel.data == null)
			{
				msg = string.Concat("该会员没有", str, "！");
			}
			else
			{
				shoppingCards = shoppingCardResponeModel.data;
				msg = "";
			}
			return shoppingCards;
		}

		public static List<ShoppingCardDto> LoadShoppingCard(long customerUId, out string msg)
		{
			// Out parameters cannot be captured in a lambda, so the message goes through this
			// local and is copied to msg afterwards.
			string empty = string.Empty;
			List<ShoppingCardDto> vShoppingCards = new List<ShoppingCardDto>();
			string str = (PosClientContext.IndustryVersion == IndustryVersion.电竞 ? "折扣卡" : "购物卡");
			WaitingWorkerThread.Lock(string.Concat("查询当前会员的", str), string.Concat("系统正在进行当前会员的", str, "查询，请稍后..."), () => {
				List<ShoppingCard> shoppingCards = ShoppingCardRuleManager.GetShoppingCardForCustomer(SecurityContext.Account, customerUId, out empty);
				// On a null or empty result the lambda returns false and vShoppingCards stays the
				// empty list created above.
				if (shoppingCards == null || shoppingCards.Count <= 0)
				{
					return false;
				}
				vShoppingCards = ObjectsContainer.GetObject<IShoppingCardServices>(false).BuildToShoppingCardDtos(shoppingCards);
				return true;
			}, 0, false, true);
			msg = empty;
			return vShoppingCards;
		}
	}
}
