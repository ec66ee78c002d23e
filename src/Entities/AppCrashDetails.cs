/*
 * Crash record with date-time and status as strings and a long modification time; bug-check and
 * event records reference it.
 */
using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    [Serializable]
    public class AppCrashDetails
    {
        public virtual long Id { get; protected set; }
        public virtual string DateTime { get; set; }
        public virtual string Status { get; set; }
        public virtual long ModifiedTime { get; set; }
    }
}
