namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One property of a changed program.
    /// </summary>
    public class ProgramsProperty
    {
        public string LocalizedName { get; set; }
        public string Value { get; set; }
    }
}
