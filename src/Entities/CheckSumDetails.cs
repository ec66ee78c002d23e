/*
 * Checksum record holding a type string, the checksum value string and a long modification time,
 * keyed by a protected ID.
 */
using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    [Serializable]
    public class CheckSumDetails
    {
        public virtual long ID { get; protected set; }
        public virtual string Type { get; set; }
        public virtual string CheckSumValue { get; set; }
        public virtual long ModifiedTimeUnixFormat { get; set; }
    }
}
