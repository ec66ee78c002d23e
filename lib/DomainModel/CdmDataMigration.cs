/*
 * One migration run. Status and component type share the ECdmReqMsg enum, and TimeElapsedInSeconds
 * is stored on its own rather than computed from StartDate and EndDate.
 */
using System;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One data migration run from another PC.
    /// </summary>
    public class CdmDataMigration
    {
        public string Id { get; set; }
        public DateTime EndDate { get; set; }
        public ECdmReqMsg MigrationStatus { get; set; }
        public string SourcePC { get; set; }
        public long TimeElapsedInSeconds { get; set; }
        public string MigrationReportPath { get; set; }
        public ECdmReqMsg ComponentType { get; set; }
        public DateTime StartDate { get; set; }
    }
}
