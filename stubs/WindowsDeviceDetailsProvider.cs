// Stands in for the device's WMI and firmware data: what .NET tells about this machine, and the firmware-only values from standins.json.
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.SystemInformation.Interfaces;
using Torritix.DordeTor.Client.Utilities;

namespace Torritix.DordeTor.Client.SystemInformation
{
    /// <summary>
    /// Fills DeviceDetails from the running machine. ServiceTag, Model, BiosVersion and
    /// SerialNumber are read from standins.json (same names); when ServiceTag is missing there, a
    /// stable tag derived from the machine name is used, because the store treats a blank or
    /// changed service tag as a different device. Firmware dates (manufacturing, first boot,
    /// OOBE) stay DateTime.MinValue.
    /// </summary>
    public class WindowsDeviceDetailsProvider : IDeviceDetailsProvider
    {
        public WindowsDeviceDetailsProvider()
        {
        }

        public DeviceDetails GetDeviceDetails()
        {
            return new DeviceDetails
            {
                DeviceName = Environment.MachineName,
                OperatingSystem = RuntimeInformation.OSDescription,
                OSVersion = Environment.OSVersion.Version.ToString(),
                Platform = Environment.OSVersion.Platform.ToString(),
                OSArchitecture = RuntimeInformation.OSArchitecture.ToString(),
                ProcessorArchitecture = RuntimeInformation.ProcessArchitecture.ToString(),
                Processor = $"{Environment.ProcessorCount} logical processors ({RuntimeInformation.ProcessArchitecture})",
                SystemType = $"{RuntimeInformation.OSArchitecture}-based PC",
                SystemRam = GC.GetGCMemoryInfo().TotalAvailableMemoryBytes.ToString(CultureInfo.InvariantCulture),
                IPAddress = FindIPv4Address(),
                TimeZone = TimeZoneInfo.Local.Id,
                OSLocale = CultureInfo.CurrentCulture.Name,
                LastBootUpTime = DateTime.Now - TimeSpan.FromMilliseconds(Environment.TickCount64),
                ServiceTag = StandInsFile.GetString("ServiceTag") ?? DeriveServiceTag(),
                Model = StandInsFile.GetString("Model"),
                BiosVersion = StandInsFile.GetString("BiosVersion"),
                SerialNumber = StandInsFile.GetString("SerialNumber")
            };
        }

        /// <summary>
        /// First IPv4 unicast address of an interface that is up and not loopback; null when there
        /// is none or the interfaces cannot be listed. Sends nothing on the network.
        /// </summary>
        private static string FindIPv4Address()
        {
            try
            {
                return NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                    .Select(a => a.Address)
                    .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a))
                    ?.ToString();
            }
            catch (NetworkInformationException)
            {
                return null;
            }
        }

        /// <summary>
        /// Seven upper-case hex characters of the SHA-256 hash of the machine name: the same on
        /// every call on this machine.
        /// </summary>
        private static string DeriveServiceTag()
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName.ToUpperInvariant()));
            return Convert.ToHexString(hash)[..7];
        }
    }
}
