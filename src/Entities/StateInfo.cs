using System;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
    /// <summary>
    /// Maintains the state information.
    /// </summary>
    [Serializable]
    public class StateInfo
    {

        /// <summary>
        /// Gets the ID.
        /// </summary>
        public virtual long Id { get; protected set; }

        /// <summary>
        /// Gets or sets the service busy 
        /// </summary>
        public virtual bool IsServiceBusy { get; set; }

        /// <summary>
        /// Gets or sets the context 
        /// </summary>
        public virtual string Context { get; set; }

        /// <summary>
        /// Gets or sets the UI busy
        /// </summary>
        public virtual bool IsUIBusy { get; set; }

        /// <summary>
        /// Gets or sets the current owner
        /// </summary>
        public virtual string CurrentOwner { get; set; }

        /// <summary>
        /// Gets or sets the OperationType
        /// </summary>
        public virtual string OperationType { get; set; }

    }
    /// <summary>
    /// This class represents the fluent hibernate configuration for the <see cref="StateInfo"/> 
    /// </summary>
    public class StateInfoMap : ClassMap<StateInfo>
    {
        /// <summary>
        /// Sets up the mapping configuration of the class object
        /// </summary>
        public StateInfoMap()
        {
            // StateInfo holds the busy flags for the service and the UI with their owner and
            // operation type; the Id is generated, so the row is found by query rather than by a
            // fixed key.
            Id(x => x.Id);
            // Both busy flags are non-nullable bools, so a newly saved row reads as not busy
            // unless they were set to true.
            Map(x => x.IsServiceBusy);
            Map(x => x.Context);
            Map(x => x.IsUIBusy);
            // CurrentOwner and OperationType are free text; this mapping does not check them
            // against IsServiceBusy or IsUIBusy.
            Map(x => x.CurrentOwner);
            Map(x => x.OperationType);
        }
    }
}
