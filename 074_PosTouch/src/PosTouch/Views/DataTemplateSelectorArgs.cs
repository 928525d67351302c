/*
 * Carries the two ways an item template can be chosen: by the item's runtime type or by a string
 * key.
 */
using System;

namespace PosTouch.Views {
    public class DataTemplateSelectorArgs {
        /// <summary>
        /// 如果一个容器里面的元素类型不唯一的话，那么应该用这种方式来区分ItemTemplate。
        /// </summary>
        public Type ElementType { get; set; }

        /// <summary>
        /// 如果一个容器绑定了一个Dictionary，或者KeyValuePair，或者任何类似的具有Key值的数据源，
        /// 那么ItemTemplate可以依紧来类Key进行选择
        /// </summary>
        public string Key { get; set; }
    }
}
