using Torritix.DordeTor.Client.DomainModel;

namespace Torritix.DordeTor.Client.SystemInformation.Interfaces
{
    /// <summary>
    /// Collects the current device's details.
    /// </summary>
    public interface IDeviceDetailsProvider
    {
        DeviceDetails GetDeviceDetails();
    }
}
