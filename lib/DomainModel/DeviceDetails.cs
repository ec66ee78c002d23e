/*
 * Flat record of device facts. Most values, including RAM, disk size and versions, are strings,
 * and the four dates are DateTime values.
 */
using System;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// Identity, hardware and operating system facts of the device.
    /// </summary>
    public class DeviceDetails
    {
        public long SystemEndOfLife { get; set; }
        public long SystemAge { get; set; }
        public string InstallID { get; set; }
        /// <summary>
        /// ServiceTag and ExpressServiceCode are independent strings; nothing here keeps them in
        /// step.
        /// </summary>
        public string ServiceTag { get; set; }
        public string CountryCode { get; set; }
        public string ExpressServiceCode { get; set; }
        public string OperatingSystem { get; set; }
        public string Model { get; set; }
        public string Type { get; set; }
        public string Country { get; set; }
        public string Company { get; set; }
        public string DeviceName { get; set; }
        public string IPAddress { get; set; }
        public string SystemType { get; set; }
        public string Processor { get; set; }
        /// <summary>
        /// SystemRam and DiskSize are text, so CopyTo from a numeric property of the same name
        /// skips them.
        /// </summary>
        public string SystemRam { get; set; }
        public string SystemId { get; set; }
        public string Platform { get; set; }
        /// <summary>
        /// The DateTime members are not nullable, so each holds DateTime.MinValue until assigned;
        /// CopyTo from a nullable DateTime source copies a value but skips a null.
        /// </summary>
        public DateTime ManufacturingDate { get; set; }
        public DateTime OOBEDate { get; set; }
        public string ServicePack { get; set; }
        public string EditionID { get; set; }
        public string OSArchitecture { get; set; }
        public string ProcessorArchitecture { get; set; }
        public string SystemImageSrc { get; set; }
        public string ManufacturerCode { get; set; }
        public string SerialNumber { get; set; }
        public DateTime FirstBootDate { get; set; }
        public DateTime LastBootUpTime { get; set; }
        /// <summary>
        /// OSVersion, OSSPVersion, ServicePack and Version are separate strings; none is filled
        /// from another here.
        /// </summary>
        public string OSVersion { get; set; }
        public string TimeZone { get; set; }
        public string OSSPVersion { get; set; }
        public string BiosVersion { get; set; }
        public string DiskSize { get; set; }
        public string OSLocale { get; set; }
        public long Id { get; set; }
        public string Version { get; set; }
        public string MacAddress { get; set; }
        public string IdentificationInformation { get; set; }
    }
}
