/*
 * Maps AlertDetails through FluentNHibernate, storing its alert identifiers, severity, message,
 * status, case and timing properties as plain columns, and links one AlertRecommendations row to
 * each alert.
 */
using FluentNHibernate.Mapping;
using System.Linq;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{ 
    public class AlertDetailsMap : ClassMap<AlertDetails>
    {
        public AlertDetailsMap()
        {  
          Id(x => x.Id);
          Map(x => x.DiagFilePath);
          Map(x => x.EventId);
          Map(x => x.TrapId);
          Map(x => x.BatchId);
          Map(x => x.FusId);
          Map(x => x.EventSource);
          Map(x => x.Severity);
          Map(x => x.AlertMessage);
          Map(x => x.AlertTimeStamp);
          Map(x => x.Commodity);
          Map(x => x.EPpid);
          Map(x => x.EpsaValidationCode);
          Map(x => x.IsEnqueued);
          Map(x => x.AlertStatus);
          Map(x => x.RequestTechnician);
          Map(x => x.CaseId);
          Map(x => x.LastAlertSentTimestamp);
          Map(x => x.AutoCaseType);
          Map(x => x.ShowSkip);
          Map(x => x.ModifiedTime);
          // One-to-one with cascade all, so saving, updating or deleting an alert does the same to
          // its recommendation, whose key is copied from this alert's key.
          HasOne(x => x.AlertRecommendations).Cascade.All();
       }
    }
}
