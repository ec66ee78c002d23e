/*
 * One blue-screen crash. Its bug check parameters are a list, its date is a string, and its
 * troubleshooting steps are a list of TroubleshootingSteps.
 */
using System.Collections.Generic;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// One blue-screen crash with its cause and troubleshooting steps.
    /// </summary>
    public class Bsod
    {
        public string Key { get; set; }
        public string Message { get; set; }
        public string Cause { get; set; }
        public string Date { get; set; }
        public string BugCheckCode { get; set; }
        /// <summary>
        /// Left null until assigned; no empty list is created by default.
        /// </summary>
        public List<string> BugCheckParams { get; set; }
        public string Driver { get; set; }
        public string DriverVersion { get; set; }
        public string Device { get; set; }
        public string ReportID { get; set; }
        public List<TroubleshootingSteps> TroubleshootingSteps { get; set; }
    }
}
