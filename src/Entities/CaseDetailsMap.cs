/*
 * Maps CaseDetails with Id as key and every other property, including CaseId, as a plain column.
 */
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    public class CaseDetailsMap: ClassMap<CaseDetails>
    {
        public CaseDetailsMap() 
        {
                Id(x => x.Id);
                // CaseId is an ordinary column; no uniqueness is declared here, so the key stays
                // Id.
                Map(x => x.CaseId);
                Map(x => x.CreatedOn);
                Map(x => x.ClosedOn);
                Map(x => x.LastUpdatedOn);
                Map(x => x.Status);
                Map(x => x.SubStatus);
                Map(x => x.CaseSource);
                Map(x => x.Title);
                Map(x => x.Severity);
                Map(x => x.ServiceRequestType);
                Map(x => x.DispatchNumber);
                Map(x => x.DispatchStatus);
                Map(x => x.IsClosedByUser);
                Map(x => x.ModifiedTime);
        }
    }
}
