/*
 * Records a serializable blue-screen crash tied to an alert: the bug check code, its four
 * parameters, the device and driver involved, a report id and timestamps.
 */
using System;

namespace Torritix.DordeTor.Client.Plugin.CentralDataStore.Entities
{
  [Serializable]
  public class BsodAlertDetails
  {
        #region Properties

        public virtual long Id { get; protected set; }

        /// <summary>
        /// Links to the alert this crash belongs to; AlertDetails has no property pointing back
        /// here.
        /// </summary>
        public virtual AlertDetails AlertDetails { get; set; }

        public virtual string BugCheckCode { get; set; }

        /// <summary>
        /// Parameter1 to Parameter4 are stored as strings, so the code that fills them decides
        /// their format.
        /// </summary>
        public virtual string Parameter1 { get; set; }

        public virtual string Parameter2 { get; set; }

        public virtual string Parameter3 { get; set; }

        public virtual string Parameter4 { get; set; }

        public virtual string DeviceName { get; set; }

        public virtual string DriverVersion { get; set; }

        public virtual string DriverPath { get; set; }

        public virtual string ReportId { get; set; }

        public virtual long BsodTimeStamp { get; set; }

        public virtual long ModifiedTime { get; set; }

        #endregion

        #region Constructor
        public BsodAlertDetails()
        {

        }

        #endregion
    }
}
