/*
 * One titled event entry belonging to an AppCrashDetails record, with its detail text and a long
 * modification time.
 */
using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    [Serializable]
    public class AppCrashEventDetails
    {
        public virtual long Id { get; protected set; }
        public virtual AppCrashDetails AppCrash { get; set; }
        public virtual string EventTitle { get; set; }
        public virtual string EventDetail { get; set; }
        public virtual long ModifiedTime { get; set; }
    }
}
