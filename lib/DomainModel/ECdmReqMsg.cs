namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The state or component of a data migration run.
    /// </summary>
    public enum ECdmReqMsg
    {
        NoDataMigration
    }
}
