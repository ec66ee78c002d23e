namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One startup program whose state changed.
    /// </summary>
    public class StartupProgramsChange
    {
        public string ProgramName { get; set; }
        public string ProgramStatus { get; set; }
    }
}
