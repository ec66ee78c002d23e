/*
 * Opens one SQLite file through NHibernate and gives each thread its own session while a
 * transaction is open. Commit and Rollback close that session and clear the thread's slot.
 * Repositories and raw SQL go through InSession, which joins the open transaction or wraps the
 * single call in a transaction of its own. BeginTransaction does not nest, so the first Commit or
 * Rollback on a thread ends the work of every caller on it.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Threading;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using Microsoft.Data.Sqlite;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Tool.hbm2ddl;

namespace Torritix.DordeTor.Client.DataStore
{
    /// <summary>
    /// NHibernate over one SQLite file: a session per transaction, held per thread, with the maps of T's assembly.
    /// </summary>
    public class UnitOfWork<T> : IUnitOfWork<T>
    {
        private readonly ISessionFactory _sessionFactory;
        /// <summary>
        /// trackAllValues is true so that DisposeUnitOfWork can reach the sessions of every thread.
        /// </summary>
        private readonly ThreadLocal<ISession> _session = new ThreadLocal<ISession>(true);

        public UnitOfWork(string dbFilePath)
        {
            string fullPath = Path.GetFullPath(dbFilePath);
            // Checked before anything opens a connection, because opening one creates the file.
            bool isNewFile = !File.Exists(fullPath);
            // Foreign keys are not enforced on these connections, and commands wait up to 60
            // seconds before timing out.
            string connectionString = new SqliteConnectionStringBuilder
            {
                DataSource = fullPath,
                ForeignKeys = false,
                DefaultTimeout = 60
            }.ToString();

            // Setting keyword handling to none stops NHibernate from reading reserved words from
            // the database or quoting identifiers for them.
            Configuration configuration = Fluently.Configure()
                .Database(SQLiteConfiguration.Standard.ConnectionString(connectionString).Driver<SqliteDriver>())
                .Mappings(m => m.FluentMappings.AddFromAssemblyOf<T>())
                .ExposeConfiguration(c => c.SetProperty(NHibernate.Cfg.Environment.Hbm2ddlKeyWords, "none"))
                .BuildConfiguration();

            // A new file gets every mapped table; an existing file is upgraded by the plug-in's own SQL.
            if (isNewFile)
            {
                new SchemaExport(configuration).Create(false, true);
            }

            _sessionFactory = configuration.BuildSessionFactory();
        }

        public void BeginTransaction()
        {
            // A transaction already open on this thread is continued.
            if (_session.Value != null)
            {
                return;
            }

            ISession session = _sessionFactory.OpenSession();
            try
            {
                // A session whose transaction fails to start is disposed and never stored, so the
                // thread stays without a transaction.
                session.BeginTransaction();
            }
            catch
            {
                session.Dispose();
                throw;
            }
            _session.Value = session;
        }

        public void CommitTransaction()
        {
            ISession session = _session.Value;
            if (session == null)
            {
                return;
            }

            try
            {
                // Close runs even when the commit throws, so a later Rollback on this thread finds
                // no session and does nothing.
                session.GetCurrentTransaction().Commit();
            }
            finally
            {
                Close(session);
            }
        }

        public void RollbackTransaction()
        {
            ISession session = _session.Value;
            if (session == null)
            {
                return;
            }

            try
            {
                session.GetCurrentTransaction().Rollback();
            }
            catch (Exception)
            {
                // The session is closed below whatever the rollback did.
            }
            finally
            {
                Close(session);
            }
        }

        public IRepository<TEntity> Repository<TEntity>() where TEntity : class
        {
            return new Repository<TEntity>(InSession);
        }

        public void RunSqlQuery(string query)
        {
            // The affected-row count is dropped; the statement runs in the thread's transaction or
            // in one of its own.
            InSession(session =>
            {
                using DbCommand command = CreateCommand(session, query);
                return command.ExecuteNonQuery();
            });
        }

        public bool CheckIfColumnExists(string tableName, string columnName)
        {
            return (bool)InSession(session =>
            {
                using DbCommand command = CreateCommand(session, "SELECT COUNT(*) FROM pragma_table_info(@table) WHERE name = @column COLLATE NOCASE");
                command.Parameters.Add(new SqliteParameter("@table", tableName));
                command.Parameters.Add(new SqliteParameter("@column", columnName));
                return Convert.ToInt64(command.ExecuteScalar()) > 0;
            });
        }

        public void DisposeUnitOfWork()
        {
            // Sessions of every thread go first, then the factory, then the pooled SQLite
            // connections that could keep the file open.
            foreach (ISession session in _session.Values)
            {
                session?.Dispose();
            }
            _session.Dispose();
            _sessionFactory.Dispose();
            SqliteConnection.ClearAllPools();
        }

        /// <summary>
        /// Runs the work on the session of the transaction open on this thread, or, with none open,
        /// in a short transaction of its own.
        /// </summary>
        private object InSession(Func<ISession, object> work)
        {
            if (_session.Value != null)
            {
                return work(_session.Value);
            }

            // If CommitTransaction throws, the catch still calls RollbackTransaction, which then
            // does nothing because Close already cleared the session.
            BeginTransaction();
            try
            {
                object result = work(_session.Value);
                CommitTransaction();
                return result;
            }
            catch
            {
                RollbackTransaction();
                throw;
            }
        }

        private static DbCommand CreateCommand(ISession session, string text)
        {
            DbCommand command = session.Connection.CreateCommand();
            // Commands built straight on the connection must carry its open transaction for
            // Microsoft.Data.Sqlite to run them; with none open, the command runs without one.
            session.GetCurrentTransaction()?.Enlist(command);
            command.CommandText = text;
            return command;
        }

        private void Close(ISession session)
        {
            // Cleared first so the thread counts as having no transaction even if Dispose throws.
            _session.Value = null;
            session.Dispose();
        }
    }
}
