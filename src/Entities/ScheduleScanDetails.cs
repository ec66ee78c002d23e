using FluentNHibernate.Mapping;
using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Represents the auto scan and schedule scan related details.
    /// </summary>
    [Serializable]
    public class ScheduleScanDetails
    {
        /// <summary>
        /// Gets the ID.
        /// </summary>
        public virtual int Id { get; protected set; }

        /// <summary>
        /// Gets or sets whether auto scan is enabled or not.
        /// </summary>
        public virtual bool IsAutoScanEnabled { get; set; }

        /// <summary>
        /// Gets or sets the frequency type of scheduled scan.
        /// </summary>
        public virtual string FrequencyType { get; set; }

        /// <summary>
        /// Gets or sets the frequency period of scheduled scan.
        /// </summary>
        public virtual int FrequencyPeriod { get; set; }

        /// <summary>
        /// Gets or sets the scheduled time of scan.
        /// </summary>
        public virtual int FrequencyTime { get; set; }

        /// <summary>
        /// Gets or sets the modified time.
        /// </summary>
        public virtual long ModifiedTime { get; set; }

        /// <summary>
        /// Gets or sets the name of scheduled scan.
        /// </summary>
        public virtual string ScanName { get; set; }

        /// <summary>
        /// Gets the start time of automatic scan.
        /// </summary>
        public virtual string StartTime { get; set; } = "00:00"; //default value

        /// <summary>
        /// Gets the end time of automatic scan.
        /// </summary>
        public virtual string EndTime { get; set; } = "23:00"; //default value

        /// <summary>
        /// Gets or sets the last run time of an auto scan.
        /// </summary>
        public virtual long LastScanRunTimeUnixFormat { get; set; } = 0;
    }

    /// <summary>
    /// Represents the fluent hibernate mapping configuration of <see cref="ScheduleScanDetails"/>
    /// </summary>
    public class ScheduleScanDetailsMap : ClassMap<ScheduleScanDetails>
    {
        /// <summary>
        /// StartTime and EndTime start as "00:00" and "23:00" in the class, so a new row saved
        /// without setting them stores those defaults.
        /// </summary>
        public ScheduleScanDetailsMap()
        {
            Id(x => x.Id);
            Map(x => x.IsAutoScanEnabled);
            Map(x => x.FrequencyType);
            Map(x => x.FrequencyPeriod);
            // FrequencyTime is an int, not a time string like StartTime, so the two time fields
            // use different formats.
            Map(x => x.FrequencyTime);
            Map(x => x.ModifiedTime);
            Map(x => x.ScanName);
            Map(x => x.StartTime);
            Map(x => x.EndTime);
            // A LastScanRunTimeUnixFormat of 0 is the initial value and marks an auto scan that
            // has never recorded a run.
            Map(x => x.LastScanRunTimeUnixFormat);
        }
    }
}
