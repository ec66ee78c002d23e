/*
 * Maps CheckSumDetails with ID as key and Type, CheckSumValue and ModifiedTimeUnixFormat as plain
 * columns.
 */
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    public class CheckSumDetailsMap : ClassMap<CheckSumDetails>
    {
        public CheckSumDetailsMap()
        {
            Id(x => x.ID);
            Map(x => x.Type);
            Map(x => x.CheckSumValue);
            Map(x => x.ModifiedTimeUnixFormat);
        }
    }
}
