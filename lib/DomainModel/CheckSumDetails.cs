namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// A checksum of a given type.
    /// </summary>
    public class CheckSumDetails
    {
        public string Type { get; set; }
        public string CheckSumValue { get; set; }
    }
}
