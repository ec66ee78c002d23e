/*
 * Key-value setting with a flag telling whether Value is encrypted and a long modification time;
 * Key is the primary key.
 */
using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    [Serializable]
    public class AppSettings
    {
        public virtual string Key { get; set; }
        public virtual string Value { get; set; }
        public virtual bool IsEncrypted { get; set; }
        public virtual long ModifiedTime { get; set; }
    }
}
