/*
 * Per-group safe flag for antivirus results, with a long modification time and a link to an
 * AntiVirus run.
 */
using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    [Serializable]
    public class AntiVirusPreferences
    {
        public virtual long ID { get; protected set; }
        public virtual string AvGroup { get; set; }
        public virtual bool IsSafe { get; set; }
        public virtual long ModifiedTime { get; set; }
        public virtual AntiVirus AntiVirus { get; set; }
    }
}
