namespace Torritix.DordeTor.Client.Utilities
{
    /// <summary>
    /// Kind of ALTER TABLE statement CommonUtility.GenerateAlterSqlQuery builds.
    /// </summary>
    public enum AlterSqlCommandType
    {
        Add,
        Drop
    }
}
