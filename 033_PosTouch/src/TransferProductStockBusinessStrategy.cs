/*
 * Supplies the stock rule for transfers. Blocking and unpacking are read from user configuration,
 * stock checking is enabled, and no extra inventory strategies are added, so the factory uses only
 * its defaults.
 */
using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using System.Collections.Generic;

namespace PosTouch
{
    /// <summary>
    /// 调拨商品库存业务策略
    /// </summary>
    internal class TransferProductStockBusinessStrategy : IProductStockBusinessStrategy
    {
        /// <summary>
        /// 获取策略对应业务类型
        /// </summary>
        public ProductStockBusinessType BusinessType
        {
            get { return ProductStockBusinessType.Transfer; }
        }

        /// <summary>
        /// 获取调拨库存业务规则
        /// </summary>
        /// <returns>调拨业务库存规则</returns>
        public ProductStockScenarioRule BuildScenarioRule()
        {
            // If reading the configuration throws, the error is logged and a rule with
            // EnableStockCheck false is returned. Transfers then proceed without a stock check
            // instead of failing.
            try
            {
                var userConfigRepository = InstanceFactory.Current.GetInstance<IUserConfigRepository>();
                // Blocking needs BlockTransferWithNoStock to equal "1". Unpacking needs
                // DisassemblyPackage at "1" plus either the General or Standard industry version
                // or the Logistics second industry version.
                return new ProductStockScenarioRule
                {
                    IsBlockWhenLowStock = userConfigRepository.GetValue(UserConfigKeys.BlockTransferWithNoStock) == "1",
                    IsUnPackEnabled = userConfigRepository.EqualsValue(UserConfigKeys.DisassemblyPackage, "1") && (PosClientContext.IndustryVersion == IndustryVersion.General || PosClientContext.IndustryVersion == IndustryVersion.Standard || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.Logistics),
                    StockFlowType = "STOCKFLOW_TRANSFER",
                    EnableStockCheck = true
                };
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取调拨库存业务规则失败：" + ex.ToString());
                return new ProductStockScenarioRule
                {
                    EnableStockCheck = false
                };
            }
        }

        /// <summary>
        /// 获取调拨库存补充策略
        /// </summary>
        /// <returns>默认不追加额外库存策略</returns>
        public IEnumerable<IProductInventoryStrategy> GetProductInventoryStrategies()
        {
            return null;
        }
    }
}
