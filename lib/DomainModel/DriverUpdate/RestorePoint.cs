using System;

namespace Torritix.DordeTor.Client.DomainModel.DriverUpdate
{
    /// <summary>
    /// A system restore point made before a driver install.
    /// </summary>
    public class RestorePoint
    {
        public uint SequenceNumber { get; set; }
        public bool IsUsed { get; set; }
        public DateTime ModifiedTime { get; set; }
        public string Name { get; set; }
        public long ID { get; set; }
    }
}
