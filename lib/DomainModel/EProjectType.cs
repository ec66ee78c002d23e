namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The kind of product installation.
    /// </summary>
    public enum EProjectType
    {
        Commercial,
        Consumer,
        SA,
        SAProject
    }
}
