/*
 * Hands every operation to the session delegate it was built with; UnitOfWork passes its
 * InSession, so a call joins the transaction open on the calling thread or, with none open,
 * commits in a short transaction of its own. The collection overloads therefore commit entity by
 * entity when no transaction is open, and a failure part way leaves the earlier items committed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;

namespace Torritix.DordeTor.Client.DataStore
{
    /// <summary>
    /// Repository over one mapped type; every call acts on the transaction open on the calling thread when it is made.
    /// </summary>
    public class Repository<TEntity> : IRepository<TEntity> where TEntity : class
    {
        private readonly Func<Func<ISession, object>, object> _inSession;

        public Repository(Func<Func<ISession, object>, object> inSession)
        {
            _inSession = inSession;
        }

        public IEnumerable<TEntity> Read()
        {
            // The rows are loaded into a list, so the result stays usable after the transaction ends.
            return (List<TEntity>)_inSession(session => session.QueryOver<TEntity>().List().ToList());
        }

        /// <summary>
        /// Every row is loaded through Read and the predicate runs in memory.
        /// </summary>
        public IEnumerable<TEntity> Filter(Func<TEntity, bool> predicate)
        {
            return Read().Where(predicate).ToList();
        }

        public void Create(TEntity entity)
        {
            _inSession(session => session.Save(entity));
        }

        public void Create(IEnumerable<TEntity> entities)
        {
            foreach (var entity in entities.ToList())
            {
                Create(entity);
            }
        }

        public void Update(TEntity entity)
        {
            // An entity the session already tracks is saved by dirty checking at commit; a
            // detached one is merged, which copies its state onto the session's instance and
            // leaves the passed object detached.
            _inSession(session => session.Contains(entity) ? entity : session.Merge(entity));
        }

        public void Update(IEnumerable<TEntity> entities)
        {
            foreach (var entity in entities.ToList())
            {
                Update(entity);
            }
        }

        public void Delete()
        {
            Delete(Read());
        }

        public void Delete(TEntity entity)
        {
            _inSession(session =>
            {
                session.Delete(session.Contains(entity) ? entity : session.Merge(entity));
                return null;
            });
        }

        public void Delete(IEnumerable<TEntity> entities)
        {
            foreach (var entity in entities.ToList())
            {
                Delete(entity);
            }
        }
    }
}
