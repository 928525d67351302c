namespace PeltaLin.Domain.Services
{
    using cn.dalrerio.peltalin.sync;
    using cn.dalrerio.peltalin.sync.entity;
    using PeltaLin.Domain.Objects;

    /// <summary>
    /// handle sync data how to persistent
    /// </summary>
    public class PosMapping : Mapping
    {
        /// <summary>
        /// 获取当前sql执行结果处理类
        /// </summary>
        public ISyncSQLResultHandler SQLResultHandler { get; private set; }

        /// <summary>
        /// 通过T泛型创建PosMapping
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static PosMapping create<T>() where T : Entity
        {
            // The entity name is taken from the type's simple name, so renaming an entity class
            // changes which sync data this mapping handles.
            var map = new PosMapping();
            map.setEntityName(typeof(T).Name);

            return map;
        }

        /// <summary>
        /// 设置sql执行结果处理类
        /// </summary>
        /// <param name="Handler"></param>
        /// <returns></returns>
        public virtual PosMapping setSQLResultHandler(ISyncSQLResultHandler Handler)
        {
            // Returns this so calls can be chained after create.
            this.SQLResultHandler = Handler;
            return this;
        }
    }
}
