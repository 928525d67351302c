/*
 * Pairs an entity property name with a table column name; the constructor sets both at once, and
 * both properties stay writable afterwards.
 */
using cn.dalrerio.peltalin.sync;
using System.Linq.Expressions;
using cn.dalrerio.peltalin.sync.entity;
using cn.dalrerio.peltalin.sync.query;

namespace PeltaLin.Domain.Objects
{
    public class CustomFieldMapping
    {
        public CustomFieldMapping(string fieldOfEntity, string fieldOfTable)
        {
            this.FieldOfEntity = fieldOfEntity;
            this.FieldOfTable = fieldOfTable;
        }
        /// <summary>
        /// 实体属性名称
        /// </summary>
        public string FieldOfEntity { get; set; }
        /// <summary>
        /// 表字段名称
        /// </summary>
        public string FieldOfTable { get; set; }
    }
}
