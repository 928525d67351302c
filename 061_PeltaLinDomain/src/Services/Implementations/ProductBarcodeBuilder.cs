/*
 * Matches a scanned or typed barcode against configured barcode rules. InitBarcodeRule turns each
 * rule into a parser for its rule type and keeps the rules and parsers in static properties, so
 * every instance shares them and a later call replaces them. Build reads that parser list and
 * returns the first successful parse, or null when InitBarcodeRule has not yet stored a list. The
 * Load methods build rule objects from system settings or from localized default texts, in a form
 * InitBarcodeRule accepts.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;


namespace PeltaLin.Domain.Services.Implementations
{
	public class ProductBarcodeBuilder
	{
		/// <summary>
		/// Set only by InitBarcodeRule, and its order is the order in which Build tries the
		/// parsers.
		/// </summary>
		public static IEnumerable<IBarcodeRuleParser> BarcodeRuleParsers
		{
			get;
			private set;
		}

		/// <summary>
		/// Holds the last initialized rules sorted by the integer value of BarcodeType.
		/// </summary>
		public static BarcodeRule[] BarcodeRules { get; private set; }

		/// <summary>
		/// 初始化同步下载的条码规则
		/// </summary>
		public static void InitBarcodeRule(params BarcodeRule[] barcodeRules)
		{
			// A null or empty call returns early, so the rules and parsers from any earlier call
			// stay in place.
			if (barcodeRules == null || !barcodeRules.Any())
				return;

			BarcodeRules = barcodeRules.OrderBy(o => (int)o.BarcodeType).ToArray();
			var barcodeRuleParsers = new List<IBarcodeRuleParser>();
			IBarcodeRuleParser parser = null;
			// Parsers are created in the order of the passed array, not of the sorted
			// BarcodeRules, and a rule whose type has no case below gets no parser.
			foreach (var item in barcodeRules)
			{
				parser = null;
				switch (item.BarcodeType)
				{
					case ProductBarcodeRuleType.WeightBarcode:
						parser = new ProductWeightBarcodeRuleParser();
						break;
					case ProductBarcodeRuleType.ProductBarcode:
						parser = new ProductBarcodeRuleParser();
						break;
					case ProductBarcodeRuleType.ProductSN:
						parser = new ProductSNBarcodeRuleParser();
						break;
					case ProductBarcodeRuleType.UniqueBarcode:
						parser = new ProductUniqueBarcodeRuleParser();
						break;
					case ProductBarcodeRuleType.PromotionComboGroup:
						parser = new PromotionComboGroupBarcodeRuleParser();
						break;
				}

				if (parser != null)
				{
					parser.InitBarcodeRule(item);
					barcodeRuleParsers.Add(parser);
				}
			}

			// The list is assigned only after every parser has been initialized, so Build never
			// picks up a partly filled list.
			BarcodeRuleParsers = barcodeRuleParsers;
		}

		/// <summary>
		/// 获取系统设置中的称重条码
		/// </summary>
		/// <returns></returns>
		public static BarcodeRule LoadSystemSettingWeightBarcodeRule()
		{
			var settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
			var barcodeRuleString = settingRepository.GetValue(SystemSettingKey.WeightBarcodeRuleString, "");
			// A setting equal to the localized "none" text counts as no rule, the same as an unset
			// or empty setting, and yields null.
			if (barcodeRuleString == global::PeltaLin.LocalizeExtensions.Localize("Key_WeightBarcode_Normal", "Full", defaultText: "无"))
				barcodeRuleString = string.Empty;
			if (string.IsNullOrEmpty(barcodeRuleString))
			{
				return null;
			}
			else
			{
				// The rule keeps the setting text as its rule text, with a one-slot Entries array
				// and a fixed Uid.
				var barcodeRule = new BarcodeRule
				{
					BarcodeRuleText = barcodeRuleString,
					Entries = new BarcodeInputEntry[1],
					Name = global::PeltaLin.LocalizeExtensions.Localize("Key_DefaultWeightBarcodeRuleName", "Full", defaultText: "默认称重条码规则"),
					Uid = 202010271017,
					BarcodeType = ProductBarcodeRuleType.WeightBarcode,
				};

				return barcodeRule;
			}
		}

		/// <summary>
		/// 获取系统设置中的唯一码条码规则
		/// </summary>
		/// <returns></returns>
		public static BarcodeRule LoadSystemSettingUniqueBarcodeRule()
		{
			var settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
			var barcodeRuleString = settingRepository.GetValue(SystemSettingKey.BarcodeRuleString, "");
			if (barcodeRuleString == global::PeltaLin.LocalizeExtensions.Localize("Key_UniqueBarcode_Normal", "Full", defaultText: "无"))
				barcodeRuleString = string.Empty;
			if (string.IsNullOrEmpty(barcodeRuleString))
			{
				return null;
			}
			else
			{
				// Unlike the weight rule, no Uid is assigned here, so it keeps the BarcodeRule
				// default.
				var barcodeRule = new BarcodeRule
				{
					BarcodeRuleText = barcodeRuleString,
					Entries = new BarcodeInputEntry[1],
					Name = global::PeltaLin.LocalizeExtensions.Localize("Key_DefaultUniqueBarcodeRuleName", "Full", defaultText: "默认唯一码规则"),
					BarcodeType = ProductBarcodeRuleType.UniqueBarcode,
				};

				return barcodeRule;
			}
		}

		/// <summary>
		/// 获取默认商品条码规则
		/// </summary>
		public static BarcodeRule LoadProductBarcodeRule()
		{
			// Built only from localized texts, so it exists whatever the system settings hold; the
			// serial number and combo group rules below work the same way.
			var barcodeRule = new BarcodeRule
			{
				BarcodeRuleText = global::PeltaLin.LocalizeExtensions.Localize("Key_DefaultProductBarcodeRule", "Full", defaultText: "商品条码与输入完全匹配"),
				Entries = new BarcodeInputEntry[1],
				Name = global::PeltaLin.LocalizeExtensions.Localize("Key_DefaultProductBarcodeRuleName", "Full", defaultText: "默认商品条码规则"),
				Uid = 202010271018,
				BarcodeType = ProductBarcodeRuleType.ProductBarcode,
			};

			return barcodeRule;
		}

		/// <summary>
		/// 获取默认设备序列号条码规则
		/// </summary>
		/// <returns></returns>
		public static BarcodeRule LoadProductSNBarcodeRule()
		{
			var barcodeRule = new BarcodeRule
			{
				BarcodeRuleText = global::PeltaLin.LocalizeExtensions.Localize("Key_DefaultProductSNBarcodeRule", "Full", defaultText: "设备序列号与输入完全匹配"),
				Entries = new BarcodeInputEntry[1],
				Name = global::PeltaLin.LocalizeExtensions.Localize("Key_DefaultProductSNBarcodeRuleName", "Full", defaultText: "默认设备序列号规则"),
				Uid = 202010271019,
				BarcodeType = ProductBarcodeRuleType.ProductSN,
			};

			return barcodeRule;
		}

		/// <summary>
		/// 根据条码规则解析条码
		/// </summary>
		/// <param name="barcode"></param>
		/// <returns></returns>
		public virtual BarcodeInfo Build(string barcode, SearchProductOptionsByKeyword searchProductOptions = null)
		{
			// Copying the static reference into a local keeps the whole loop on one list even if
			// InitBarcodeRule replaces it meanwhile.
			var barcodeRuleParsers = BarcodeRuleParsers;

			if (barcodeRuleParsers == null)
				return null;

			if (searchProductOptions == null)
			{
				//按下面的格式，构建SearchProductOptionsByKeyword
				searchProductOptions = SearchProductOptionsByKeyword.GetKeywordSaleRangeOptions();
				// A zero PrecisionMode is replaced by binary 111111, which is 63, setting the six
				// lowest bits.
				if (searchProductOptions.PrecisionMode == 0)
					searchProductOptions.PrecisionMode = Convert.ToInt32("111111", 2);
			}

			BarcodeInfo barcodeInfo;
			// The first parser whose TryParse succeeds decides the result, and if none does, null
			// is returned.
			foreach (var parser in barcodeRuleParsers)
			{
				if (parser.TryParse(barcode, searchProductOptions, out barcodeInfo))
					return barcodeInfo;
			}

			return null;
		}

		/// <summary>
		/// 获取默认套餐条码规则
		/// </summary>
		/// <returns></returns>
		internal static BarcodeRule LoadPromotionComboGroup()
		{
			// Internal, unlike the other Load methods, and tagged PromotionComboGroup so that
			// InitBarcodeRule pairs it with the combo group parser.
			var barcodeRule = new BarcodeRule
			{
				BarcodeRuleText = global::PeltaLin.LocalizeExtensions.Localize("Key_DefaultPromotionComboGroupBarcodeRule", "Full", defaultText: "套餐条码与输入完全匹配"),
				Entries = new BarcodeInputEntry[1],
				Name = global::PeltaLin.LocalizeExtensions.Localize("Key_DefaultPromotionComboGroupBarcodeRuleName", "Full", defaultText: "默认套餐条码规则"),
				Uid = 202010271020,
				BarcodeType = ProductBarcodeRuleType.PromotionComboGroup
			};

			return barcodeRule;
		}
	}
}
