using System;
using System.Collections.Generic;
using cn.dalrerio.peltalin.sync.sqlbuilder;
using cn.dalrerio.peltalin.sync.subscription;

namespace cn.dalrerio.peltalin.sync.configuration
{
    /// <summary>
    /// The sync library's settings, shared by the process: the mappings of the synced entities, the
    /// consumers a received SyncDefinition is handed to, the SQL dialect, the parameter converter and
    /// the exception logger. The SQL executor is set per thread, by the code that consumes a message on
    /// that thread, so two messages applied at once each write through their own executor.
    /// </summary>
    public class SyncConfigurationContainer
    {
        private static readonly SyncConfigurationContainer _instance = new SyncConfigurationContainer();

        [ThreadStatic]
        private static SQLExecutor threadSqlExecutor;

        private readonly List<Consumer> consumerList = new List<Consumer>();
        private readonly MappingCollection _mappingCollection = new MappingCollection();

        public static SyncConfigurationContainer instance
        {
            get { return _instance; }
        }

        public MappingCollection mappingCollection
        {
            get { return _mappingCollection; }
        }

        public ExceptionLogger exceptionLogger { get; private set; }

        public Dialect dialect { get; private set; }

        public ParameterConverter parameterConverter { get; private set; }

        public SQLExecutor sqlExecutor
        {
            get { return threadSqlExecutor; }
        }

        public IList<Consumer> consumers
        {
            get
            {
                lock (consumerList)
                {
                    return consumerList.ToArray();
                }
            }
        }

        public SyncConfigurationContainer setExceptionLogger(ExceptionLogger exceptionLogger)
        {
            this.exceptionLogger = exceptionLogger;
            return this;
        }

        public SyncConfigurationContainer setDialect(Dialect dialect)
        {
            this.dialect = dialect;
            return this;
        }

        public SyncConfigurationContainer setParameterConverter(ParameterConverter parameterConverter)
        {
            this.parameterConverter = parameterConverter;
            return this;
        }

        /// <summary>
        /// Adds a consumer; a consumer of a type already added replaces it, so configuring again does
        /// not apply each message twice.
        /// </summary>
        public SyncConfigurationContainer addConsumer(Consumer consumer)
        {
            if (consumer != null)
            {
                lock (consumerList)
                {
                    consumerList.RemoveAll(o => o.GetType() == consumer.GetType());
                    consumerList.Add(consumer);
                }
            }
            return this;
        }

        public SyncConfigurationContainer setSqlExecutor(SQLExecutor sqlExecutor)
        {
            threadSqlExecutor = sqlExecutor;
            return this;
        }

        internal void logError(Exception ex)
        {
            var logger = exceptionLogger;
            if (logger != null)
            {
                logger.logError(ex);
            }
        }
    }
}
