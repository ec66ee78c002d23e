/*
 * Persistable support case: created, closed, last-updated and modified times as longs, a
 * closed-by-user flag, and case ID, status, sub-status, source, title, severity, request type and
 * dispatch fields as strings.
 */
using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    [Serializable]
    public class CaseDetails
    {
        /// <summary>
        /// Id is the table key, separate from the string CaseId.
        /// </summary>
        public virtual long Id { get; protected set; }
        public virtual string CaseId { get; set; }
        public virtual long CreatedOn { get; set; }
        public virtual long ClosedOn { get; set; }
        public virtual long LastUpdatedOn { get; set; }
        public virtual bool IsClosedByUser { get; set; }
        public virtual string Status { get; set; }
        public virtual string SubStatus { get; set; }
        public virtual string CaseSource { get; set; }
        public virtual string Title { get; set; }
        public virtual string Severity { get; set; }
        public virtual string ServiceRequestType { get; set; }
        public virtual string DispatchNumber { get; set; }
        public virtual string DispatchStatus { get; set; }
        public virtual long ModifiedTime { get; set; }
    }
}
