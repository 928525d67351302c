using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.sync
{
    /// <summary>
    /// How a synced entity is stored: the local table, the server's name of the table, how the
    /// entity's fields map onto the table's columns and which column identifies a row.
    /// </summary>
    public class Mapping
    {
        public string entityName { get; private set; }

        public string tableName { get; private set; }

        public string remoteTableName { get; private set; }

        public FieldMapping fieldMapping { get; private set; }

        /// <summary>
        /// The columns a row is identified by (the entity's [UniqueField], by default uid).
        /// </summary>
        public string[] uniqueFieldMapping { get; private set; }

        /// <summary>
        /// Columns of this table that hold the key of a row of another table, by column.
        /// </summary>
        public IDictionary<string, string> foreignKeyFieldMappings { get; private set; }

        public Mapping setEntityName(string entityName)
        {
            this.entityName = entityName;
            return this;
        }

        public Mapping setTableName(string tableName)
        {
            this.tableName = tableName;
            return this;
        }

        public Mapping setRemoteTableName(string remoteTableName)
        {
            this.remoteTableName = remoteTableName;
            return this;
        }

        public Mapping setFieldMapping(FieldMapping fieldMapping)
        {
            this.fieldMapping = fieldMapping;
            return this;
        }

        public Mapping setUniqueFieldMapping(string[] uniqueFieldMapping)
        {
            this.uniqueFieldMapping = uniqueFieldMapping;
            return this;
        }

        public Mapping setForeignKeyFieldMappings(IDictionary<string, string> foreignKeyFieldMappings)
        {
            this.foreignKeyFieldMappings = foreignKeyFieldMappings;
            return this;
        }

        /// <summary>
        /// The column an entity field is stored in, or null when the table keeps no such field.
        /// </summary>
        public string getFieldNameOfTable(string fieldOfEntity)
        {
            if (fieldMapping == null)
            {
                return fieldOfEntity;
            }
            return fieldMapping.getFieldNameOfTable(fieldOfEntity);
        }
    }

    /// <summary>
    /// Entity field to table column. A mapping built from the entity's fields (and, where the table's
    /// columns are known, only those the table has) stores no other field; a mapping with no known
    /// field stores every field under its own name. Names compare without regard to case, as SQLite's.
    /// </summary>
    public class FieldMapping
    {
        private readonly Dictionary<string, string> fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> renames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Adds a field that is stored in the column of the same name (or of its rename).
        /// </summary>
        public FieldMapping addField(string fieldOfEntity)
        {
            if (!string.IsNullOrEmpty(fieldOfEntity))
            {
                string column;
                fields[fieldOfEntity] = renames.TryGetValue(fieldOfEntity, out column) ? column : fieldOfEntity;
            }
            return this;
        }

        /// <summary>
        /// Stores a field under another column name (parentUid in parentId), whether the field is
        /// added before or after.
        /// </summary>
        public FieldMapping map(string fieldOfEntity, string fieldOfTable)
        {
            renames[fieldOfEntity] = fieldOfTable;
            if (fields.ContainsKey(fieldOfEntity))
            {
                fields[fieldOfEntity] = fieldOfTable;
            }
            return this;
        }

        /// <summary>
        /// Drops the fields whose column the table does not have.
        /// </summary>
        public FieldMapping retainColumns(ICollection<string> columnsOfTable)
        {
            var keep = new HashSet<string>(columnsOfTable, StringComparer.OrdinalIgnoreCase);
            foreach (var key in new List<string>(fields.Keys))
            {
                if (!keep.Contains(fields[key]))
                {
                    fields.Remove(key);
                }
            }
            return this;
        }

        public bool isOpen
        {
            get { return fields.Count == 0; }
        }

        public IEnumerable<string> filedNamesOfEntity
        {
            get { return new List<string>(fields.Keys); }
        }

        public IEnumerable<string> filedNamesOfTable
        {
            get { return new List<string>(fields.Values); }
        }

        public string getFieldNameOfTable(string fieldOfEntity)
        {
            if (string.IsNullOrEmpty(fieldOfEntity))
            {
                return null;
            }
            string column;
            if (fields.TryGetValue(fieldOfEntity, out column))
            {
                return column;
            }
            if (isOpen)
            {
                return renames.TryGetValue(fieldOfEntity, out column) ? column : fieldOfEntity;
            }
            return null;
        }
    }

    /// <summary>
    /// The mappings the sync knows, by entity name.
    /// </summary>
    public class MappingCollection
    {
        private readonly Dictionary<string, Mapping> mappings = new Dictionary<string, Mapping>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Registers the mappings; an entity already registered keeps its mapping unless replace is true.
        /// </summary>
        public void addRange(IEnumerable<Mapping> items, bool replace)
        {
            if (items == null)
            {
                return;
            }
            lock (mappings)
            {
                foreach (var item in items)
                {
                    if (item == null || string.IsNullOrEmpty(item.entityName))
                    {
                        continue;
                    }
                    if (replace || !mappings.ContainsKey(item.entityName))
                    {
                        mappings[item.entityName] = item;
                    }
                }
            }
        }

        public Mapping getMapping(string entityName)
        {
            if (string.IsNullOrEmpty(entityName))
            {
                return null;
            }
            lock (mappings)
            {
                Mapping mapping;
                return mappings.TryGetValue(entityName, out mapping) ? mapping : null;
            }
        }
    }
}
