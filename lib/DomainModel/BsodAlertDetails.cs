/*
 * Blue-screen data for an alert, with the bug check parameters as four separate strings and the
 * time as a DateTime.
 */
using System;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The blue-screen data carried by a blue-screen alert.
    /// </summary>
    public class BsodAlertDetails
    {
        public DateTime BsodTimeStamp { get; set; }
        public string BugCheckCode { get; set; }
        public string Parameter1 { get; set; }
        public string Parameter2 { get; set; }
        public string Parameter3 { get; set; }
        public string Parameter4 { get; set; }
        public string DeviceName { get; set; }
        public string DriverPath { get; set; }
        /// <summary>
        /// CopyTo matches names case-sensitively, so Bsod.ReportID does not fill ReportId.
        /// </summary>
        public string ReportId { get; set; }
        public string DriverVersion { get; set; }
    }
}
