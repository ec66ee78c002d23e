/*
 * Persistable record of one antivirus product: name, type, product status and signature status, a
 * flag, and a long modification date; AVDetailsMap maps it.
 */
using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    [Serializable]
    public class AVDetails
    {
        public virtual int Id { get; set; }
        public virtual string ProductStatus { get; set; }
        public virtual bool IsMcAfeeAV { get; set; }
        public virtual string ProductName { get; set; }
        public virtual string SignatureStatus { get; set; }
        public virtual string ProductType { get; set; }
        public virtual long ModifiedDate { get; set; }
    }
}
