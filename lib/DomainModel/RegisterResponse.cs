using System;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The answer to a device registration.
    /// </summary>
    public class RegisterResponse
    {
        public string RegistrationId { get; set; }
        public string ConnectionString { get; set; }
        public bool IsAnonymousRegistration { get; set; }
        public DateTime ModifiedDate { get; set; }
    }
}
