/*
 * Response model carrying two lookup lists, cancel reasons and cargo types; neither is
 * initialized, so each stays null unless set.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
   public class QueryPlatformConstantsResponeModel
    {
        /// <summary>
        /// 取消原因
        /// </summary>
        public List<CancelReasonsItem> cancelReasons { get; set; }
        /// <summary>
        /// 配送商信息
        /// </summary>
        public List<CargoTypesItem> cargoTypes { get; set; }
    }
}
