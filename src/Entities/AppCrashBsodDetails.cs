/*
 * One bug-check record attached to an AppCrashDetails entry: key, message, cause, date, bug-check
 * code and parameters, driver, driver version, device and report ID, all as strings, plus a long
 * modification time.
 */
using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    [Serializable]
    public class AppCrashBsodDetails
    {
        public virtual long Id { get; protected set; }
        public virtual AppCrashDetails AppCrash { get; set; }
        public virtual string Key { get; set; }
        public virtual string Message { get; set; }
        public virtual string Cause { get; set; }
        /// <summary>
        /// Stored as text, so sorting on it compares strings.
        /// </summary>
        public virtual string Date { get; set; }
        public virtual string BugCheckCode { get; set; }
        public virtual string BugCheckParams { get; set; }
        public virtual string Driver { get; set; }
        public virtual string DriverVersion { get; set; }
        public virtual string Device { get; set; }
        public virtual string ReportID { get; set; }
        public virtual long ModifiedTime { get; set; }
    }
}
