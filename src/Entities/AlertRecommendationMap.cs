/*
 * Maps AlertRecommendations as the dependent side of a one-to-one with AlertDetails, sharing that
 * alert's primary key.
 */
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{ 
    public class AlertRecommendationMap : ClassMap<AlertRecommendations>
    {
        public AlertRecommendationMap()
        {
           // The key is copied from the AlertDetails property, so that property must be set before
           // saving.
           Id(x => x.Id).Column("Id").GeneratedBy.Foreign("AlertDetails");
           Map(x => x.RecommendationId);
           Map(x => x.ODEDiagnosticId);
           Map(x => x.RecommendationCode);
           Map(x => x.RecommendationStatus);
           Map(x => x.RecommendationMessage);
           Map(x => x.ServiceType);
           Map(x => x.ReplacebleUnit);
           Map(x => x.RecommendedServiceType);
           Map(x => x.RecommendationDateTime);
           // Constrained means this key must match an existing alert; no cascade runs from here
           // back to the alert.
           HasOne(x => x.AlertDetails).Constrained().Cascade.None();
        }
    }
}
