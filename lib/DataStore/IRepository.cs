using System;
using System.Collections.Generic;

namespace Torritix.DordeTor.Client.DataStore
{
    /// <summary>
    /// Reads and writes the rows of one mapped table within the transaction open on the calling thread.
    /// </summary>
    public interface IRepository<TEntity> where TEntity : class
    {
        IEnumerable<TEntity> Read();
        IEnumerable<TEntity> Filter(Func<TEntity, bool> predicate);
        void Create(TEntity entity);
        void Create(IEnumerable<TEntity> entities);
        void Update(TEntity entity);
        void Update(IEnumerable<TEntity> entities);
        void Delete();
        void Delete(TEntity entity);
        void Delete(IEnumerable<TEntity> entities);
    }
}
