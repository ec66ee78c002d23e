namespace Torritix.DordeTor.Client.DataStore
{
    /// <summary>
    /// Gives access to the store's tables and the transactions around them; T names the assembly that holds the maps.
    /// </summary>
    public interface IUnitOfWork<T>
    {
        void BeginTransaction();
        void CommitTransaction();
        void RollbackTransaction();
        IRepository<TEntity> Repository<TEntity>() where TEntity : class;
        void RunSqlQuery(string query);
        bool CheckIfColumnExists(string tableName, string columnName);
        void DisposeUnitOfWork();
    }
}
