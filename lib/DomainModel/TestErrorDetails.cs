namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// An error code reported by one test.
    /// </summary>
    public class TestErrorDetails
    {
        public string Test { get; set; }
        public string ErrorCode { get; set; }
    }
}
