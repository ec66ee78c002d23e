/*
 * Defines a record of connection and toolkit activity and the FluentNHibernate map that persists
 * every property under its own name. Each time is kept both as a DateTime and as a numeric
 * Unix-format value, alongside nullable status flags.
 */
using System;
using FluentNHibernate.Mapping;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{

    /// <summary>
    /// This entity class is a mapping to the table where the Torritix Connect details are stored 
    /// </summary>
    [Serializable]
    public class TorritixConnectDetails
    {
        #region Properties
        public virtual int Id { get; protected set; }
        public virtual string Passcode { get; set; }
        public virtual DateTime TorritixConnectTimeStamp { get; set; }
        /// <summary>
        /// This is stored separately from the DateTime above, and nothing here keeps the two in
        /// step, so each must be set on its own.
        /// </summary>
        public virtual long TorritixConnectTimeStampUnixFormat { get; set; }
        /// <summary>
        /// Because it is nullable, the column can hold null as well as true or false, so an
        /// unrecorded status stays distinct from false.
        /// </summary>
        public virtual bool? TorritixConnectStatus { get; set; }
        public virtual DateTime ToolKitTimeStamp { get; set; }
        public virtual long ToolKitTimeStampUnixFormat { get; set; }
        public virtual bool? FileUploadStatus { get; set; }
        public virtual string Type { get; set; }
        #endregion
    }
    public class TorritixConnectDetailsMap : ClassMap<TorritixConnectDetails>
    {

        #region Constructors
        public TorritixConnectDetailsMap()
        {
            this.Id(x => x.Id);
            this.Map(x => x.Passcode);
            this.Map(x => x.TorritixConnectTimeStamp);
            this.Map(x => x.TorritixConnectTimeStampUnixFormat);
            this.Map(x => x.TorritixConnectStatus);
            this.Map(x => x.ToolKitTimeStamp);
            this.Map(x => x.ToolKitTimeStampUnixFormat);
            this.Map(x => x.FileUploadStatus);
            this.Map(x => x.Type);
        }
        #endregion
    }
}
