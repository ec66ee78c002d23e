/*
 * One item found by an antivirus scan, with its identifier, description, path, group and ignore or
 * fix flags, linked to its AntiVirus run.
 */
using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    [Serializable]
    public class AntiVirusDetails
    {
        /// <summary>
        /// Protected setter: NHibernate fills in the key, not callers.
        /// </summary>
        public virtual long RecordId { get; protected set; }
        public virtual string ID { get; set; }
        public virtual string Description { get; set; }
        public virtual string Path { get; set; }
        public virtual string AvGroup { get; set; }
        public virtual bool IsIgnore { get; set; }
        public virtual bool IsFix { get; set; }
        public virtual long ModifiedTime { get; set; }

        public virtual AntiVirus AntiVirus { get; set; }
    }
    
}
