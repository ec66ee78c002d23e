using System;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The state of the Torritix Connect session and tool kit upload.
    /// </summary>
    public class TorritixConnectDetails
    {
        public string Passcode { get; set; }
        public DateTime TorritixConnectTimeStamp { get; set; }
        public bool? TorritixConnectStatus { get; set; }
        public DateTime ToolKitTimeStamp { get; set; }
        public bool? FileUploadStatus { get; set; }
        public string Type { get; set; }
    }
}
