namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The kinds of recorded system changes.
    /// </summary>
    public enum ESystemChanges
    {
        ProgramsAdded,
        ProgramsChanged,
        ProgramsRemoved,
        Services,
        StartupPrograms
    }
}
