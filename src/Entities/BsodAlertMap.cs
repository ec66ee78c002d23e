/*
 * Maps BsodAlertDetails, a bug-check record tied to an alert: code, four parameters, device,
 * driver version and path, report ID and two time values as columns.
 */
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{ 
  public class BsodAlertMap : ClassMap<BsodAlertDetails>
    {
        public BsodAlertMap()
        {  
            Id(x => x.Id);
            Map(x => x.BugCheckCode);
            Map(x => x.Parameter1);
            Map(x => x.Parameter2);
            Map(x => x.Parameter3);
            Map(x => x.Parameter4);
            Map(x => x.DeviceName);
            Map(x => x.DriverVersion);
            Map(x => x.DriverPath);
            Map(x => x.ReportId);
            Map(x => x.BsodTimeStamp);
            Map(x => x.ModifiedTime);
            // Many-to-one to AlertDetails, loaded eagerly.
            References(x => x.AlertDetails).Not.LazyLoad();
       }
    }
}
