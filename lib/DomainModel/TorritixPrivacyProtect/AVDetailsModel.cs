namespace Torritix.DordeTor.Client.DomainModel.TorritixPrivacyProtect
{
    /// <summary>
    /// The state of the antivirus product on the device.
    /// </summary>
    public class AVDetailsModel
    {
        public string ProductStatus { get; set; }
        public string SignatureStatus { get; set; }
        public string ProductName { get; set; }
        public string ProductType { get; set; }
        public bool IsMcAfeeAV { get; set; }
    }
}
