using System;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// This entity class is a mapping to the table where the Device details are stored 
    /// </summary>
    [Serializable]
    public class DeviceDetails
    {
        #region Properties

        /// <summary>
        /// This property holds the Service Tag of the System
        /// </summary>
        public virtual string ServiceTag { get; set; }

        /// <summary>
        /// This property holds the Express Service Code of the System
        /// </summary>
        public virtual string ExpressServiceCode { get; set; }

        /// <summary>
        /// This property holds the Model details of the System
        /// </summary>
        public virtual string Model { get; set; }

        /// <summary>
        /// This property holds the Type details of the System
        /// </summary>
        public virtual string Type { get; set; }

        /// <summary>
        /// This property holds the  Name of the Device
        /// </summary>
        public virtual string DeviceName { get; set; }

        /// <summary>
        /// This property holds the Operating System details of the System
        /// </summary>
        public virtual string OperatingSystem { get; set; }

        /// <summary>
        /// This property holds the IP Address details of the System
        /// </summary>
        public virtual string IPAddress { get; set; }

        /// <summary>
        /// This property holds the System Type details of the System
        /// </summary>
        public virtual string SystemType { get; set; }

        /// <summary>
        /// This property holds the Processor details of the System
        /// </summary>
        public virtual string Processor { get; set; }

        /// <summary>
        /// This property holds the System RAM (in MB) details of the System
        /// </summary>
        public virtual string SystemRam { get; set; }

        /// <summary>
        /// This property holds the System ID of the System
        /// </summary>
        public virtual string SystemId { get; set; }

        /// <summary>
        /// This property holds the Platform details of the System
        /// </summary>
        public virtual string Platform { get; set; }

        /// <summary>
        /// This property holds the Manufacturing Date of the System
        /// </summary>
        public virtual DateTime ManufacturingDate { get; set; }

        /// <summary>
        /// This property holds the Manufacturing Date of the System in UnixTimeStamp format
        /// </summary>
        public virtual long ManufacturingDateUnixFormat { get; set; }

        /// <summary>
        /// This property holds the Service Pack details of the System
        /// </summary>
        public virtual string ServicePack { get; set; }

        /// <summary>
        /// This property holds the Edition ID of the System
        /// </summary>
        public virtual string EditionID { get; set; }

        /// <summary>
        /// This property holds the OS Architecture of the System
        /// </summary>
        public virtual string OSArchitecture { get; set; }

        /// <summary>
        /// This property holds the Processor Architecture of the System
        /// </summary>
        public virtual string ProcessorArchitecture { get; set; }

        /// <summary>
        /// This property holds the Country details of the System
        /// </summary>
        public virtual string Country { get; set; }

        /// <summary>
        /// This property holds the Company Name details of the System
        /// </summary>
        public virtual string Company { get; set; }

        /// <summary>
        /// This property holds the Install ID of the System
        /// </summary>
        public virtual string InstallID { get; set; }

        /// <summary>
        /// This property holds the MAC ID address of the System
        /// </summary>
        public virtual string MACAddress { get; set; }

        /// <summary>
        /// This property holds the File source of the System
        /// </summary>
        public virtual string SystemImageSrc { get; set; }

        /// <summary>
        /// This property holds the Manufacturer Code of the System
        /// </summary>
        public virtual string ManufacturerCode { get; set; }

        /// <summary>
        /// This property holds the Serial Number of the System
        /// </summary>
        public virtual string SerialNumber { get; set; }

        /// <summary>
        /// This property holds the TimeZone details of the System
        /// </summary>
        public virtual string TimeZone { get; set; }

        /// <summary>
        /// This property holds the First Boot date details of the system
        /// </summary>
        public virtual long FirstBootDate { get; set; }

        /// <summary>
        /// This property holds the OS version details of the system
        /// </summary>
        public virtual string OSVersion { get; set; }

        /// <summary>
        /// This property holds the OS SP version details of the system
        /// </summary>
        public virtual string OSSPVersion { get; set; }

        /// <summary>
        /// This property holds the BIOS Version details of the system
        /// </summary>
        public virtual string BiosVersion { get; set; }

        /// <summary>
        /// This property holds the Last BootUp Time of the system
        /// </summary>
        public virtual long LastBootUpTime { get; set; }

        /// <summary>
        /// This property holds the Disk Size of the system
        /// </summary>
        public virtual string DiskSize { get; set; }

        /// <summary>
        /// This property holds the OS Locale details of the system
        /// </summary>
        public virtual string OSLocale { get; set; }

        /// <summary>
        /// The key defaults to 1 in the map, so the table holds one device record that is updated
        /// in place.
        /// </summary>
        public virtual long Id { get; set; }

        /// <summary>
        /// This property holds the end of life  of the system in unixtime format
        /// </summary>
        public virtual long SystemEndOfLife { get; set; }

        /// <summary>
        /// This property holds the Age of the system
        /// </summary>
        public virtual long SystemAge { get; set; }

        /// <summary>
        /// This property holds the CountryCode of the system
        /// </summary>
        public virtual string CountryCode { get; set; }
        /// <summary>
        /// This property holds the out of box experience date of the system
        /// </summary>
        public virtual long OOBEDate { get; set; }
        #endregion
    }
    public class DeviceDetailsMap : ClassMap<DeviceDetails>
    {

        #region Constructors
        public DeviceDetailsMap()
        {
            // Defaulting the key to 1 keeps a single device row; a second record with another Id
            // would break that one-row use.
            this.Id(x => x.Id).Default(1);
            this.Map(x => x.ServiceTag);
            this.Map(x => x.ExpressServiceCode);
            this.Map(x => x.Model);
            this.Map(x => x.Type);
            this.Map(x => x.DeviceName);
            this.Map(x => x.OperatingSystem);
            this.Map(x => x.IPAddress);
            this.Map(x => x.SystemType);
            this.Map(x => x.Processor);
            this.Map(x => x.SystemRam);
            this.Map(x => x.SystemId);
            this.Map(x => x.Platform);
            // The manufacturing date is stored both as DateTime and as Unix time, and callers must
            // fill both since neither is derived from the other.
            this.Map(x => x.ManufacturingDate);
            this.Map(x => x.ManufacturingDateUnixFormat);
            this.Map(x => x.Country);
            this.Map(x => x.Company);
            this.Map(x => x.ServicePack);
            this.Map(x => x.EditionID);
            this.Map(x => x.OSArchitecture);
            this.Map(x => x.ProcessorArchitecture);
            this.Map(x => x.InstallID);
            this.Map(x => x.MACAddress);
            this.Map(x => x.SystemImageSrc);
            this.Map(x => x.ManufacturerCode);
            this.Map(x => x.SerialNumber);
            this.Map(x => x.TimeZone);
            // First boot, last boot, end of life and OOBE dates are longs rather than DateTime, so
            // conversion happens outside this entity.
            this.Map(x => x.FirstBootDate);
            this.Map(x => x.OSVersion);
            this.Map(x => x.OSSPVersion);
            this.Map(x => x.BiosVersion);
            this.Map(x => x.LastBootUpTime);
            this.Map(x => x.DiskSize);
            this.Map(x => x.SystemEndOfLife);
            this.Map(x => x.SystemAge);
            // OSLocale is declared earlier in the class but mapped here; column order in the map
            // has no effect on how properties bind.
            this.Map(x => x.OSLocale);
            this.Map(x => x.CountryCode);
            this.Map(x => x.OOBEDate);
        }
        #endregion
    }
}
