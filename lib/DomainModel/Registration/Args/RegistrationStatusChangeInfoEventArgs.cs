namespace Torritix.DordeTor.Client.DomainModel.Registration.Args
{
    /// <summary>
    /// What changed when the registration of the device changed.
    /// </summary>
    public class RegistrationStatusChangeInfoEventArgs
    {
        public string OldTenantId { get; set; }
        public string NewTenantId { get; set; }
        public bool IsSuccess { get; set; }
        public bool IsAnonymous { get; set; }
        public string OldStatusCode { get; set; }
        public string StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }
}
