namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The error returned by a failed device registration.
    /// </summary>
    public class RegistrationError
    {
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
