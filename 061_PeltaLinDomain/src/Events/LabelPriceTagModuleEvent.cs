/*
 * Opens the label and price-tag module through a lazily created shared event, passing one untyped
 * data object.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Windows;

namespace PeltaLin.Domain.Events
{
    public class LabelPriceTagModuleEvent : BaseEvent<LabelPriceTagModuleArgs>
    {
        private static LabelPriceTagModuleEvent current;
        public static LabelPriceTagModuleEvent Current
        {
            get
            {
                if (current == null)
                    current = new LabelPriceTagModuleEvent();
                return current;
            }
        }

    }
    public class LabelPriceTagModuleArgs : BaseWindowOwner
    {
        #region - Constructor -
        /// <summary>
        /// ObjData has a private setter, so this constructor is the only place it is assigned;
        /// subscribers must cast it to the type the publisher used.
        /// </summary>
        public LabelPriceTagModuleArgs(object objData)
        {
            ObjData = objData;
        }
        #endregion - Constructor -

        /// <summary>
        /// 数据对象
        /// </summary>
        public object ObjData { get; private set; }
    }
}
