/*
 * Queues SQL commands with their parameters in memory, then runs them together in one
 * ReadCommitted transaction against a SQLite file. ExecuteCommand only records a step. SaveChanges
 * opens a connection from the stored path, password and WAL flag, runs each step in order and
 * commits, or rolls back and rethrows. Dispose empties the queue.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Data;

namespace PeltaLin.Infrastructure.Data.Sqlite
{
	/// <summary>
	/// 数据库操作单元，支持事务
	/// </summary>
	public class SqliteUnitOfWork : ISqliteUnitOfWork
	{
		/// <summary>
		/// Steps are kept in the order ExecuteCommand was called, which is the order SaveChanges
		/// runs them.
		/// </summary>
		protected List<SqliteUnitOfWorkStep> Steps { get; set; }

		public SqliteUnitOfWork()
		{
			Steps = new List<SqliteUnitOfWorkStep>();  
		}  

        public SqliteUnitOfWork(string dbFilePath, string passsword, bool isWal)
        {
            Steps = new List<SqliteUnitOfWorkStep>();

            if (string.IsNullOrEmpty(dbFilePath))
            {
                throw new ArgumentNullException("dbFilePath 不能为空！");
            }

            this.DBFilePath = dbFilePath;
            this.DBPassword = passsword;
            this.UseWal = isWal;
		}

        public string DBFilePath { get; protected set; }
        public string DBPassword { get; protected set; }
        public bool UseWal { get; protected set; }
        

        public virtual void ExecuteCommand(string commandText, params SQLiteParameter[] param)
		{
			// Nothing touches the database here; the step waits for SaveChanges.
			Steps.Add(new SqliteUnitOfWorkStep()
			{
				CommandText = commandText, 
				Parameters = param
			});
		}

		public virtual void Dispose()
		{
            // Unsaved steps are discarded; no connection is held between calls.
            Steps.Clear(); 
		}

		public virtual bool SaveChanges()
		{
			try
            {
                bool result = false;

                using (var con = SqliteConnectionFactory.Create(DBFilePath, DBPassword, UseWal, true))
                {
                    using (var transaction = con.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        try
                        {
                            // Steps are not cleared after commit, so calling SaveChanges twice
                            // runs the same commands twice.
                            foreach (var step in Steps)
                            {
                                var cmd = transaction.SetCommand(step.CommandText, step.Parameters); 
                                cmd.ExecuteNonQuery();
                            }

                            transaction.Commit();
                            // With no steps, an empty transaction commits and true is still
                            // returned.
                            result = true;
                        }
                        catch
                        {
                            // This undoes every step already executed, so either all commands
                            // apply or none do.
                            transaction.Rollback();
                            throw;
                        } 
                    }
                }

                return result; 
			}
			catch
			{
                throw;  
			}


		}
	}

	public class SqliteUnitOfWorkStep
	{
		public string CommandText { get; set; }
		public SQLiteParameter[] Parameters { get; set; }
	}

}
